/*
 * A horizontal slider knob whose x position is clamped between xMin and xMax and maps to a value
 * from 0 to 1. It moves by touch drag, mouse drag, or arrow steps of one twentieth of the range.
 * It calls tCompleteDelegate when a drag ends or a step is taken, so listeners can read GetValue_X
 * once a move finishes.
 */
using UnityEngine;

public class Thumb : UIControl {

	bool mDragging;
	
	public float xRange;
	public float yRange;
	
	public float xMin;
	public float xMax;
	
	public float pos;
	
	bool canDrag = false;
	Vector3 anchor, delta;
	
	public override void Start() {
		xRange = xMax - xMin;
		base.Start();
	}
	
	public override void Update() {
		if(Input.touches.Length > 0) {
			// Only the most recent touch is tracked. The base Update is not called, so UIControl's
			// tap handling is not applied to the knob.
			Touch touch = Input.touches[Input.touches.Length-1];
			Vector3 targ = this.transform.position;
			RaycastHit hit = new RaycastHit();
			Ray ray = Camera.main.ScreenPointToRay(touch.position);
			
			if(bc.Raycast(ray, out hit, 1000)) {	
				if(touch.phase == TouchPhase.Began) {
					anchor = ray.origin;
					// anchor holds the finger's x offset from the knob, so later moves keep that
					// offset instead of snapping the knob's centre to the finger.
					anchor.x -= targ.x;
					anchor.z = targ.z;
					canDrag = true;
				}
			}
			
			
			if(touch.phase == TouchPhase.Moved) {
				if(canDrag) {
					targ.x = ray.origin.x - anchor.x;
					transform.position = targ;
					Contrain();
					if(!m_sb.IsAnimating()) {
						m_sb.PlayAnim(0);
					}
				}
			}
			if(touch.phase == TouchPhase.Ended) {
				if(canDrag) {
					if(tCompleteDelegate != null) tCompleteDelegate();
				}
				canDrag = false;	
			}
			
		}
		
	}
	
	
	
	public void SetValue_X(float v) {
		// Example: xMin = -2 and xMax = 4 give xRange = 6, so v = 0.5 places the knob at x = 1;
		// the result is not clamped here.
		float xp = xMin + (xRange * v);
		Vector3 p = this.transform.position;
		p.x = xp;
		transform.position = p;
	}
	
	public void ArrowLeft() {
		
		Vector3 p = this.transform.position;
		p.x -= xRange/20;
		transform.position = p;
		Contrain();
		if(tCompleteDelegate != null) tCompleteDelegate();
	}
	
	public void ArrowRight() {
		Vector3 p = this.transform.position;
		p.x += xRange/20;
		transform.position = p;
		Contrain();
		if(tCompleteDelegate != null) tCompleteDelegate();
	}
	
	
	public float GetValue_X() {
		float res = 0;
		Vector3 p = this.transform.position;
		float dif = p.x - xMin;
		res = dif / xRange;
		return res;
	}
	
	void Contrain() {
		Vector3 p = this.transform.position;
		if(p.x < xMin) p.x = xMin;
		if(p.x > xMax) p.x = xMax;
		transform.position = p;
	}				
	
	void OnMouseDrag() {
		
		Vector3 newPoint = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
		Vector3 p = this.transform.position;
		p.x = newPoint.x + delta.x;
		transform.position = p;
		Contrain();
		if(!m_sb.IsAnimating()) {
			m_sb.PlayAnim(0);
		}
	}
	
	public override void OnMouseUp() {
		if(mDragging == true) {
			if(tCompleteDelegate != null) tCompleteDelegate();
		}
		mDragging = false;
		m_sb.PauseAnim();
	}
	
	void OnMouseDown() {
		anchor = Camera.main.ScreenPointToRay(Input.mousePosition).origin;
		delta = transform.position;
		delta -= anchor;
		mDragging = true;
		
	}
}
