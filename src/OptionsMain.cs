/*
 * Wires the music slider and its minus and plus buttons in Start. The buttons step the thumb left
 * or right, and when the thumb reports completion, its horizontal value becomes the global volume.
 */
using UnityEngine;

public class OptionsMain : MonoBehaviour {
    public Thumb musicThumb = null;
    public UIControl musicMinus = null;
    public UIControl musicPlus = null;
	// Use this for initialization
	void Start () {
        musicThumb.tCompleteDelegate = new UIControl.StateChangeDelegate(MusicVolumeChanged);
        musicMinus.mUpCallback = new UIControl.MouseUpDelegate(musicThumb.ArrowLeft);
        musicPlus.mUpCallback = new UIControl.MouseUpDelegate(musicThumb.ArrowRight);
        // Sets the thumb from Main's stored volume before any user input.
        musicThumb.SetValue_X(Main.m_FxVolume);
    }
	// Update is called once per frame
	void Update () {
	
	}
    void MusicVolumeChanged()
    {
        float val = musicThumb.GetValue_X();
        Main.SetGlobalVolume(val);
    }
}
