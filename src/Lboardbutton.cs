using UnityEngine;

public class Lboardbutton : UIControl {
	
	// Use this for initialization
	public override void Start () {
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
	
	}
	
	/// <summary>
	/// Score state is cleared before the leaderboard scene (index 3) loads.
	/// </summary>
	public override void OnMouseUp() {
		if(inRect) {
			Main.m_LeaderBoard.ClearScoreState();
			Application.LoadLevel(3);
		}
	}
}
