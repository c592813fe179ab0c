using UnityEngine;

public class LButton : UIControl {
	StatusScript m_Stat = null;
	// Use this for initialization
	public override void Start () {
		GameObject go = GameObject.Find("State");
		if(go != null) {
			m_Stat = (StatusScript)go.GetComponent("StatusScript");
		}
		base.Start();
	}
	
	// Update is called once per frame
	public override void Update () {
		base.Update();
	
	}
	
	/// <summary>
	/// Switches board state and refreshes the label. This needs the "State" object found in Start.
	/// </summary>
	public override void OnMouseUp() {
		if(inRect) {
			Main.m_LeaderBoard.HandleStateChange(0);
			m_Stat.ChangeState(Main.m_LeaderBoard.state);
		}
	}
	
}
