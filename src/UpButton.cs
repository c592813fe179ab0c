using UnityEngine;

/// <summary>
/// Pages the shared leaderboard up on release over the button.
/// </summary>
public class UpButton : UIControl {
	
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
			Main.m_LeaderBoard.PageUp();
		}
	}
}
