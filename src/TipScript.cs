/*
 * Drives the renderer's material colour from a Fader each frame. Shadow and SetColor change the
 * Fader's colour and apply it at once instead of waiting for the next Update.
 */
using UnityEngine;

public class TipScript : MonoBehaviour {
    Fader fader = new Fader();
	// Use this for initialization
	void Start () {
        fader.m_Fade = false;
	}
	// Update is called once per frame
	void Update () {
        renderer.material.color = fader.Update();
	}
    public void Shadow()
    {
        fader.m_Color = Color.black;
        fader.m_Alpha = 0.4f;
        renderer.material.color = fader.m_Color;
    }
    public void SetColor(Color c)
    {
        fader.m_Color = c;
        renderer.material.color = fader.m_Color;
    }
}
