/*
 * Builds a version label from an XML text asset by reading its Major, Minor, Rev and Stage tags.
 * It writes the label to two text meshes; the second is drawn black and offset by (+3,-3).
 */
using UnityEngine;

public class VersionScript : MonoBehaviour {
	public TextAsset text;
	string vStr;
	
	public TextMesh t1;
	public TextMesh t2;
	
	// Use this for initialization
	void Start () {
		
		TinyXmlReader tin = new TinyXmlReader(text.text);
		Color c = Color.black;
		c.a = 1.0f;
		t2.renderer.material.color = c;
		
		t1.transform.position = transform.position;
		Vector3 p = t1.transform.position;
		p.x += 3;
		p.y -= 3;
		t2.transform.position = p;
		string rev = string.Empty;
		string stage = string.Empty;
		try {	
			while(tin.Read()) {
				if(tin.isOpeningTag) {
					if(tin.tagName.Equals("Major")) {
						vStr = tin.content;
						vStr += ".";
					}
					
					if(tin.tagName.Equals("Minor")) {
						vStr += tin.content;
						vStr += ".";
					}
					if(tin.tagName.Equals("Rev")) {
						rev = tin.content;
					}
					if(tin.tagName.Equals("Stage")) {
						stage = tin.content;
					}
				}
			}
			// Example: Major 1, Minor 2, Stage b and Rev 7 yield 1.2.b7; Stage always comes before
			// Rev, whatever the tag order.
			vStr += stage;
			vStr += rev;
			t1.text = vStr;
			t2.text = vStr;
		} catch {
			Debug.Log("Error parsing pro tips");
		}

	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
