/*
 * Sets up the leaderboard scene by copying its inspector prefabs, wait icon, debug text and row
 * count into the shared LeaderBoardMgr held by Main. Every Update and OnGUI is then forwarded to
 * that manager. The web build starts on the global board and hides the state indicator and both
 * arrow buttons; other builds start on the local board.
 */
using UnityEngine;

public class LBoardMain : MonoBehaviour {
	
	public GameObject textFab;
	public GameObject textFabLeft;
	public GameObject webFab;
	
	public GameObject waitIcon;
	public TextMesh m_debugText;
	
	public int display_rows = 10;
	
	public int top_index = 0;
	public GUISkin customSkin;
	
	private StatusScript statScript;

	// Use this for initialization
	void Start () {
		Main.m_LeaderBoard.waitIcon = waitIcon;
		Main.m_LeaderBoard.m_DebugTextMesh = m_debugText;
		Main.m_LeaderBoard.textFab = textFab;
		Main.m_LeaderBoard.textFabLeft = textFabLeft;
		Main.m_LeaderBoard.webFab = webFab;
		
		Main.m_LeaderBoard.display_rows = display_rows;
		
		// Starts from the rank offset held in LeaderBoardMgr.last_local_rank_start rather than
		// from the top.
		Main.m_LeaderBoard.display_rank_start = LeaderBoardMgr.last_local_rank_start;
		
		Main.m_LeaderBoard.ClearNodes();
		
		if(Main.m_Platform == Main.Platform.Web) {
			Main.m_LeaderBoard.state = LeaderBoardMgr.BoardState.Global;
		} else {
			Main.m_LeaderBoard.state = LeaderBoardMgr.BoardState.Local;
		}
		
		Main.m_LeaderBoard.HandleStateChange(2);
		
		
		GameObject go = GameObject.Find("State");
		statScript = (StatusScript)go.GetComponent("StatusScript");
		statScript.ChangeState(Main.m_LeaderBoard.state);

		if(Main.m_Platform == Main.Platform.Web) {
			go.active = false;
			go = GameObject.Find("Left_Arrow");
			go.active = false;
			go = GameObject.Find("Right_Arrow");
			go.active = false;
		}
	}
	
	// Update is called once per frame
	void Update () {
		Main.m_LeaderBoard.Update();
	}
	
	
    void OnGUI() {
		Main.m_LeaderBoard.OnGUI();
		
	}
}
