/*
 * Pools instantiated prefab copies so that inactive objects are reused instead of created anew.
 * InstaCache pre-builds parked, inactive nodes. InstaMake hands out the first inactive node, or
 * builds and caches a fresh one. When a node's sprite has a GOKiller, finishing its animation
 * deactivates the object, which returns it to the pool.
 */
using UnityEngine;
using System.Collections.Generic;

public class GOCache {
	
	public class CacheNode {
		public GameObject go = null;
		public PackedSprite sb = null;
		public InitDelagate iDel = null;
		public bool isNew = false;
		public bool neverUsed = false;
	}
	
	private List<CacheNode> nodes = new List<CacheNode>();
	
	public void CacheIt(CacheNode g) {
		nodes.Add(g);
	}
	
	
	public void InstaCache(GameObject fab, int amount) {
		// Pre-cached copies are created far off-screen at (-1000,-1000) and deactivated straight
		// away.
		Vector3 pos = new Vector3(-1000,-1000,00);
		for(int i = 0; i < amount;i++) {
			CacheNode newGo = MakeCacheNode(fab, pos, null);
			newGo.go.active = false;
			newGo.neverUsed = true;
			CacheIt(newGo);
		}
	}
	
	public CacheNode MakeCacheNode(GameObject fab, Vector3 v, InitDelagate del) {
		CacheNode newNode = new CacheNode();
		newNode.iDel = del;
		newNode.go = (GameObject)GameObject.Instantiate(fab, v, Quaternion.identity);
		newNode.isNew = true;
		
		newNode.sb = (PackedSprite)newNode.go.GetComponent("PackedSprite");
		if(newNode.sb) {
			GOKiller killnode = (GOKiller)newNode.go.GetComponent("GOKiller");
			if(killnode != null) {
				killnode.m_Owner = newNode.go;
				newNode.sb.SetAnimCompleteDelegate(killnode.DeActivateAfterAnimation);
			}
		}
		return newNode;
	}
	
	/// <summary>
	/// Scans in list order, so the earliest inactive node is reused. The fab and del arguments are
	/// used only when nothing is free, and a reused node keeps the delegate it was created with.
	/// </summary>
	public CacheNode InstaMake(GameObject fab, Vector3 v, InitDelagate del) {
		// first find an inactive cache_go
		for(int i = 0; i < nodes.Count; i++) {
			if(nodes[i].go.active == false) {
				nodes[i].go.active = true;
				// A node pre-built by InstaCache counts as new on its first hand-out; later reuses
				// report isNew false.
				if(nodes[i].neverUsed) {
					nodes[i].neverUsed = false;
					nodes[i].isNew = true;
				} else {
					nodes[i].isNew = false;
				}
				nodes[i].go.transform.position = v;
				// Restarts animation 0 so the reused sprite plays from the beginning.
				nodes[i].sb.PlayAnim(0);	
				if(nodes[i].iDel != null) nodes[i].iDel();
				return nodes[i];
			}
		} 
		// if no node is available - create a new one, cache it,
		// then return it
		CacheNode newNode = MakeCacheNode(fab, v, del);
		CacheIt(newNode);
		
		return newNode;
	}
}
