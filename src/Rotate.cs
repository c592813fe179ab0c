using UnityEngine;

public class Rotate : MonoBehaviour {
	
	public float	rate = 0.00000001F;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Degrees per second about z, so the spin stays frame-rate independent.
		transform.Rotate(0,0,rate * Time.deltaTime);
	}
}
