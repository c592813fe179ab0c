/*
 * Tints a sprite each frame with the colour its Fader returns. When that Fader stops fading, it
 * calls endCallback a single time with the configured target state.
 */
using UnityEngine;

public class Levels : MonoBehaviour
{	
    public Fader fader = null;
	public SpriteBase sb = null;
	public ChangeStageDelagate endCallback;
	public HatSpawner.GameState m_StateChange;
    public float fadeRate = 0.2f;
    public bool changeStage = true;
	// Use this for initialization
	void Start ()
	{
        fader = new Fader();
        fader.m_FadeRate = fadeRate;
	}
	
	// Update is called once per frame
	void Update ()
	{
        sb.SetColor(fader.Update());
        if (!fader.m_Fade && changeStage)
		{
			// Cleared before the callback runs so that later frames never invoke it again.
			changeStage = false;
			endCallback(m_StateChange);
		}
	}
}
