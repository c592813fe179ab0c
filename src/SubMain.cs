/*
 * Adds to Main's startup, but only while m_DidStart is false. It sets both leaderboard endpoints
 * and the volume to 0.75, and loads tips from a text asset into a shared static instance.
 */
using UnityEngine;



public class SubMain : Main {

	public static ProTips mTips = null;
	public GameObject pFab;

	public TextAsset tipsText;


	public override void Start () 
		{
		if (m_DidStart == false)
			{
			base.Start();
			Debug.Log("Main started");
			m_LeaderBoard.m_GlobalURL = "http://leaderboard.example/api/?";
			m_LeaderBoard.m_FriendsURL = "http://leaderboard.example/api/?";
			SetGlobalVolume(0.75f);
			mTips = new ProTips(); 
			mTips.InitProTips(tipsText);
		}
		}
	}
