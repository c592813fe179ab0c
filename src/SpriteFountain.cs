/*
 * Spawns prefab instances while m_Active, capped by a shared counter found on the "IPads" object.
 * Update counts down a 0.03 s timer and, when it has expired and the count is under m_IPadLimit,
 * raises the count and flags a spawn. SpawnRandomIPad performs that spawn on the next frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class SpriteFountain : MonoBehaviour {
	
	public GameObject zombiePrefab;
	
	float startDepth = 0F;
	bool doPad = false;
	GameObject go;
	
	public Counter cc;
	
	public int m_IPadLimit = 0;
	
	float timepassed = 0.03F;
	
	public bool m_Active = false;
	
	List<GameObject> mNodes = new List<GameObject>();
	
	// Use this for initialization
	void Start () 
	{
		GameObject counter = GameObject.Find("IPads");
		cc = (Counter)counter.GetComponent("Counter");
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(m_Active) {
			SpawnRandomIPad();
			// Clamping the frame time to 1 s keeps a long stall from counting as more than one
			// second.
			timepassed -= Mathf.Clamp01(Time.deltaTime);
			// The timer keeps going negative while at the limit, so a spawn is flagged on the
			// first frame there is room.
			if(timepassed <= 0F && cc.count < m_IPadLimit) {
				cc.count++;
				doPad = true;	
				timepassed = 0.03F;
			}
		}
	}
	
	public void KillItems() {
		for (int i = 0; i < mNodes.Count; i++){
			GameObject g = mNodes[i];
			Destroy(g);
		}
		mNodes.Clear();
		cc.count = 0;
	}

	public void SpawnRandomIPad ()
	{
		if(doPad)
		{
			doPad = false;
			go = (GameObject)Instantiate (zombiePrefab, new Vector3 (0, 20, startDepth), Quaternion.identity);	
			// Each spawn sits 0.01 deeper than the previous one, so no two share a depth.
			startDepth += 0.01F;
			mNodes.Add(go);
		}
	}
}
