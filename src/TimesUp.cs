/*
 * Tints a sprite from a Fader each frame. After hangTime seconds it reports TIMESUP_STATE through
 * endCallback, and timeDone ensures this happens only once.
 */
using UnityEngine;

public class TimesUp : MonoBehaviour {
    public Fader fader = new Fader();
	public SpriteBase sb = null;
	public ChangeStageDelagate endCallback = null;
	public float hangTime = 7.0f;
	bool timeDone = false;
	// Use this for initialization
	void Start () {
		sb.SetColor(fader.Update());

	}
	
	
	// Update is called once per frame
	void Update () {
        sb.SetColor(fader.Update());
		// Frame time is capped at one second per frame.
		hangTime -= Mathf.Clamp01(Time.deltaTime);
		if (hangTime <= 0f && timeDone == false)
		{
			timeDone = true;
			endCallback(HatSpawner.GameState.TIMESUP_STATE);
		}

	}
}
