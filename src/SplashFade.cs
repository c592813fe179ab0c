/*
 * Plays the splash audio, tints the splash sprite from a Fader each frame, and loads scene index 1
 * after a 12-second countdown.
 */
using UnityEngine;

public class SplashFade : MonoBehaviour {
	float switchLevelTimer = 0f;
	public AudioSource m_SplashAudio = null;
	public PackedSprite ps ;
    Fader f = null;
	public Texture2D underlay;
	// Use this for initialization
	void Start () {
		switchLevelTimer = 12.0f;
        f = new Fader();
        f.m_Alpha = 2.50f;
        m_SplashAudio.Play();
	}
	// Update is called once per frame
	void Update () {
        ps.SetColor(f.Update());
		// Each frame subtracts at most one second, so a long stall cannot skip the splash at once.
		switchLevelTimer -= Mathf.Clamp01(Time.deltaTime);
		if (switchLevelTimer <= 0f)	
		{
			Application.LoadLevel(1);
		}
	}
}
