/*
 * Base class for sprite buttons, where mouse events and touches both drive a highlight state held
 * in inRect. A touch that hits the box collider fires enter and up together, and Update fires exit
 * hiliteDelay seconds later. Subclasses that override OnMouseUp and check inRect therefore respond
 * to taps as they do to clicks. Start must run before touches arrive, since Update raycasts
 * through bc.
 */
using UnityEngine;

public class UIControl : MonoBehaviour {
	public delegate void StateChangeDelegate();	
	public delegate void MouseUpDelegate();
	
	
	public StateChangeDelegate tCompleteDelegate = null;
	public MouseUpDelegate mUpCallback = null;
	public PackedSprite m_sb;
	
	public GameObject m_2ndHilite;
	
	public bool inRect = false;
	
	float hiliteCount;
	public float hiliteDelay = 1.0f;
	
	public AudioSource m_RollOver_Audio;
	
	public BoxCollider bc;
	
	public virtual void Start() {
		m_sb = (PackedSprite)GetComponent("PackedSprite");
		bc = (BoxCollider) GetComponent("BoxCollider");
	}
	
	public virtual void Update() {
		if(Input.touches.Length > 0) {
			Touch touch = Input.touches[Input.touches.Length-1];
			RaycastHit hit = new RaycastHit();
			Ray ray = Camera.main.ScreenPointToRay(touch.position);
			// The hiliteCount == 0 check blocks repeat firing while a finger rests on the button;
			// with hiliteDelay 1.0, a held touch retriggers about once per second.
			if(bc.Raycast(ray, out hit, 1000) && hiliteCount == 0) {	
				OnMouseEnter();
				OnMouseUp();
				hiliteCount = hiliteDelay;
			}
		}
		
		if(hiliteCount > 0) {
			hiliteCount -= Time.deltaTime;
			if(hiliteCount <= 0) {
				hiliteCount = 0;
				OnMouseExit();
			}
		}
	}
	
	public virtual void OnMouseEnter() {
		
		if(m_sb != null) {
			if( m_sb.textureAnimations.GetLength(0) > 0) {
				m_sb.PlayAnim(0);
				m_sb.PauseAnim();
			} else {
				Debug.LogError("UI Control has no animations " + m_sb.gameObject.name);
			}
		}
		inRect = true;
		if(m_RollOver_Audio != null) {
			m_RollOver_Audio.Play();
		}
		
		if(m_2ndHilite != null) {
			m_2ndHilite.active = true;
			Vector3 p = m_2ndHilite.transform.position;
			Vector3 tp = this.transform.position;
			p.x = tp.x;
			// The secondary highlight takes this control's x and y but keeps its own z.
			p.y = transform.position.y;
			m_2ndHilite.transform.position = p;	
		}
	}
	
	public virtual void OnMouseUp() {
		if(mUpCallback != null) {
			if(inRect) {
				mUpCallback();
			}
		}
	}
	
	public virtual void OnMouseExit() {
		if(inRect) {
			if(m_sb != null) {
				m_sb.StopAnim();
			}
			inRect = false;
			if(m_2ndHilite != null) {
				m_2ndHilite.active = false;
			}
		}
	}
}
