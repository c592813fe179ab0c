/*
 * Runs the help screen. On start it tints a fixed set of named text objects with one reddish
 * colour and records the head sprite's starting x. Each frame it shifts that sprite two units left
 * while its current animation is past frame 19. Any mouse press or key press loads scene 1.
 */
using UnityEngine;

public class HelpMain : MonoBehaviour {

	
	float sx;
	public PackedSprite m_HeadSprite;
	GameObject lorveza;
	// Use this for initialization
	void Start () {
		GameObject go;
		
		go = GameObject.Find("Jester text");
		Color c = new Color(.5f, .3f, .3f, 1.0f);
		go.renderer.material.color = c;
		
		go = GameObject.Find("Balloon Text");
		go.renderer.material.color = c;
		
		go = GameObject.Find("Catch");
		go.renderer.material.color = c;
		
		go = GameObject.Find("Pirate text");
		go.renderer.material.color = c;
		
		go = GameObject.Find("Score text");
		go.renderer.material.color = c;
		
		go = GameObject.Find("Straw text");
		go.renderer.material.color = c;
		
		go = GameObject.Find("Timer text");
		go.renderer.material.color = c;
	
		go = GameObject.Find("Ton Text");
		go.renderer.material.color = c;
		
		go = GameObject.Find("Bird text");
		go.renderer.material.color = c;
		
		go = GameObject.Find("3okind");
		go.renderer.material.color = c;
		
		lorveza = GameObject.Find("Lorveza");
		m_HeadSprite = (PackedSprite)lorveza.GetComponent("PackedSprite");
		
		sx = lorveza.transform.position.x;
	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 p = lorveza.transform.position;
		
		// The position is recomputed from sx each frame, so the offset never accumulates; for
		// example, sx = 5 gives x = 3 after frame 19 and x = 5 otherwise.
		if(m_HeadSprite.GetCurAnim().GetCurPosition() > 19) {
			p.x = sx - 2;
		} else {
			p.x = sx;
		}
		lorveza.transform.position = p;
	}
	
	
	void OnGUI() {
		
	switch(Event.current.type) {
		case EventType.MouseDown:
			Application.LoadLevel(1);
		break;
		
		case EventType.KeyDown:
			Application.LoadLevel(1);
		break;
	}
	}
}
