/*
 * Reads tips from an XML text asset into a list and returns a random one. Each Tip tag starts a
 * node that the following Text and Code tags fill.
 */
using UnityEngine;
using System.Collections.Generic;

public class ProTips {
	
	public GameObject pFab;
	
	public class ClueNode{
		internal string tipText;
		internal string clueText;
	}
	
	public List<ClueNode> ProTipsList = new List<ClueNode>();
	
	public ClueNode GetTip(){
		// The integer Range excludes the maximum, so r lies from 0 to Count-1; an empty list
		// throws.
		int r = UnityEngine.Random.Range(0, ProTipsList.Count);
		return ProTipsList[r];
	}
	
	public void InitProTips(TextAsset tipsText){
		
		TinyXmlReader p = new TinyXmlReader(tipsText.text);

		ClueNode clueNode = null; 
		
		try{
			// A Text or Code tag before any Tip throws, and parsing stops at the catch.
			while (p.Read()){
			
				if (p.isOpeningTag){
			
					if (p.tagName.Equals("Tip")){
						clueNode = new ClueNode();
						
						ProTipsList.Add(clueNode);
					}
				
					if (p.tagName.Equals("Text")){
						clueNode.tipText = p.content;
					}
				
					if (p.tagName.Equals("Code")){
						clueNode.clueText = p.content;
					}
				
				}
			
			}
		}
		catch{
			Debug.Log("Error parsing pro tips");
		}
	}
	
	static ProTips() {}
	
	public static bool DoProTip = false;
	public static int sceneLoad;
	
	public float tipTime;
	
	private string tipString;
}
