using UnityEngine;

public class Webroutine: MonoBehaviour {
	
	
	public Webroutine() {}
	
	void Start () {
	
	}
	
	
	/// <summary>
	/// Starts the download as soon as this object is created.
	/// </summary>
	void Awake(){
		Debug.Log("awakey!");
		LeaderBoardMgr.InitWebLoad(this);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
