/*
 * Pools ScoreRenderer instances. InstaMake reactivates and re-initialises the first inactive
 * pooled renderer for the given source object, and builds and stores a new node only when every
 * pooled renderer is active.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreCache {
	
	public GOCache dcache;
	
	public void CacheIt(ScoreCacheNode g) {
		nodes.Add(g);
	}
	
	public ScoreCacheNode InstaMake(GameObject go, GameObject fab, InitDelagate del, GOCache dcache) {
		for (int i = 0; i < nodes.Count; i++){
			// A renderer becomes reusable only after its DeActivate has cleared active.
			if(nodes[i].sr.active == false) {
				nodes[i].sr.Activate();
				nodes[i].sr.Init(nodes[i].sr, go, fab, dcache);
				
				return nodes[i];							
			}
		}
		ScoreCacheNode p = new ScoreCacheNode();
		p.iDel = del;
		p.sr = ScoreRenderer.Setup(go, fab, dcache);			
		CacheIt(p);
		return p;
	}
	
	List<ScoreCacheNode> nodes = new List<ScoreCacheNode>();

	public class ScoreCacheNode {
		public ScoreRenderer sr;
		public InitDelagate iDel;
	}
	
}
