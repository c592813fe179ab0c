/*
 * Grows a transform's x and y local scale by rate per second, with each axis clamped to
 * scaleMin..scaleMax. Init snaps both axes to scaleMin so the growth starts over.
 */
using UnityEngine;

public class Scale : MonoBehaviour {
	
	public float	scaleMin = 0F;
	public float	rate = 3F;
	public float	scaleMax = 1F;
	public bool		scaleBack = false;
	public int		loops = 1;
	
	// Use this for initialization
	void Start () {
	}
	
	public void Init(){
		Vector3 sv = transform.localScale;
		sv.x = scaleMin;
		sv.y = scaleMin;
		transform.localScale = sv;
	}
	
	// Update is called once per frame
	void Update () {
		
		Vector3 sv = transform.localScale;
		
		sv.x += rate * Time.deltaTime;
		sv.y += rate * Time.deltaTime;
		
		if(sv.x > scaleMax) {
			
			if(scaleBack) {
				// Only the x check flips rate, so with scaleBack the scale shrinks back after x
				// reaches the maximum. Reaching scaleMin does not flip it again.
				rate = -rate;
			}

			sv.x = scaleMax;
		}
		if(sv.x < scaleMin) {
			sv.x = scaleMin;
		}
		if(sv.y > scaleMax) {
			sv.y = scaleMax;
		}
		if(sv.y < scaleMin) {
			sv.y = scaleMin;
		}

		transform.localScale = sv;
	}
}
