/*
 * Holds game-wide static settings and the single LeaderBoardMgr. Instance builds a GameObject with
 * a Main component on first access. Start runs its setup only once per run, guarded by the static
 * m_DidStart, so reloading scenes that contain Main does not recreate the leaderboard.
 */
using UnityEngine;

public class Main : MonoBehaviour {
	
	public enum Platform {
		Web, Exe, Apple, Android, Facebook
	};
	public static Platform m_Platform = Platform.Web;
	
	public enum BuildType {
		debug, release
	};
	public static BuildType m_BuildType = BuildType.release;
	
	public static bool showDebugUI = false;
	
	public static Main instance;
	
	public static bool m_DidStart = false;
	
	public static float m_MusicVolume = 1.0f;
	public static float m_FxVolume = 1.0f;
	
	public static LeaderBoardMgr m_LeaderBoard = null;
	
	public static Main Instance
	{
		get {
			if(instance == null) {
				GameObject go = new GameObject("Main");
				instance = (Main)go.AddComponent(typeof(Main));
			}
			return instance;
		}
		
	}
	
	/// <summary>
	/// Clearing the static reference on quit stops Instance from returning a destroyed component.
	/// </summary>
	public void OnApplicationQuit() {
		instance = null;
	}
	
	public virtual void Start () {
		if(!m_DidStart) {
			Debug.Log("Main started");
			m_DidStart = true;
			m_LeaderBoard = new LeaderBoardMgr();
			
			m_LeaderBoard.m_LocalURL = Application.dataPath + "/Leaderboard.xml";
			m_LeaderBoard.m_GlobalURL = "http://scores.game.example/api/?";
			
			m_LeaderBoard.m_FriendsURL = "http://scores.game.example/api/?";
						
			// Sets both the stored effects volume and the engine-wide listener volume to 0.75.
			SetGlobalVolume(.75f);

			if(m_BuildType == BuildType.debug) {
				showDebugUI = true;
			} else {
				showDebugUI = false;
			}
		}		
	}
	
	public static void SetGlobalVolume(float vol) {
		m_FxVolume = vol;
		AudioListener.volume = vol;
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
