using UnityEngine;

/// <summary>
/// Applies this digit's fader colour to its sprite every frame; fader is set by ScoreRenderer when
/// the digit is first made.
/// </summary>
public class DigiScript : MonoBehaviour {

	public PackedSprite sb;
	public Fader fader;
	
	
	// Use this for initialization
	void Start () 
	{}
	
	// Update is called once per frame
	void Update () 
	{
		sb.SetColor(fader.Update());						
	}
}
