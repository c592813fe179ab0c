using UnityEngine;

/// <summary>
/// Loads scene index 5 on release over the button.
/// </summary>
public class OptionsButton : UIControl {
	
	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
	
	}
	
	public override void OnMouseUp() {
		if(inRect) {
			Application.LoadLevel(5);
		}
	}
	
}
