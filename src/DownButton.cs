using UnityEngine;

/// <summary>
/// Pages the shared leaderboard down on release over the button.
/// </summary>
public class DownButton : UIControl {
	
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
			Main.m_LeaderBoard.PageDown();
		}
	}
}
