using UnityEngine;

/// <summary>
/// Loads scene index 2 on release over the button.
/// </summary>
public class PlayScript : UIControl {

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
			Application.LoadLevel(2);
		}
	}

	
}
