/*
 * Shows the current leaderboard mode on the State object's sprite by playing and at once pausing
 * one animation per mode: 0 for Local, 1 for Friends and 2 for Global. The paused animation acts
 * as a static indicator.
 */
using UnityEngine;

public class StatusScript : MonoBehaviour {

	GameObject m_Obj;
	PackedSprite m_sb;
		
	// Use this for initialization
	void Start () {
		m_Obj = GameObject.Find("State");
		m_sb = (PackedSprite) m_Obj.GetComponent("PackedSprite");
		ChangeState(Main.m_LeaderBoard.state);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void ChangeState(LeaderBoardMgr.BoardState s) {
		switch(s) {
			case LeaderBoardMgr.BoardState.Friends:
				m_sb.PlayAnim(1);
				m_sb.PauseAnim();
			break;
			case LeaderBoardMgr.BoardState.Global:
				m_sb.PlayAnim(2);
				m_sb.PauseAnim();
			break;
			case LeaderBoardMgr.BoardState.Local:
				m_sb.PlayAnim(0);
				m_sb.PauseAnim();
			break;
		}
	}
}
