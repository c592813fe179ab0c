/*
 * Drives a transform from mouse input according to axes. In MouseX mode it translates along x by
 * the mouse delta times the sensitivity, per second, and then holds x within ±480. The other modes
 * only accumulate clamped angles in rotationX and rotationY.
 */
using UnityEngine;

public class Xmover : MonoBehaviour {
	
	public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
	
	public RotationAxes axes = RotationAxes.MouseXAndY;
	public float sensitivityX = 15F;
	public float sensitivityY = 15F;
	
	public float minimumX = -100F;
	public float maximumX = 100F;
	
	public float minimumY = -60F;
	public float maximumY = 60F;
	
	float rotationX = 0F;
	float rotationY = 0F;
	
	private Quaternion originalPos;
	
	void OnMouseEnter() {
	}
  
	void Update ()
	{
		if (axes == RotationAxes.MouseXAndY)
		{
			rotationX += Input.GetAxis("Mouse X") * sensitivityX;
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			
			rotationX = ClampAngle (rotationX, minimumX, maximumX);
			rotationY = ClampAngle (rotationY, minimumY, maximumY);
		}
		else if (axes == RotationAxes.MouseX)
		{
			// In this mode rotationX is overwritten each frame and used as a speed, not
			// accumulated.
			rotationX = Input.GetAxis("Mouse X") * sensitivityX;
			transform.Translate(rotationX * Time.deltaTime,0,0);
			
			if(transform.position.x < -480F) {
				// Translates back by the overshoot; at x = -500 it moves +20, landing on -480.
				transform.Translate(Vector3.right * (-480F - transform.position.x));
			}
			if(transform.position.x > 480F) {
				transform.Translate(Vector3.right * (480F - transform.position.x));
			}

			
		}
		else
		{
			rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
			rotationY = ClampAngle (rotationY, minimumY, maximumY);
		}
	}
	
	void Start ()
	{
		// Make the rigid body not change rotation
		if (rigidbody)
			rigidbody.freezeRotation = true;
	}
	
	/// <summary>
	/// Wraps the angle by 360 once when it lies outside ±360, then clamps it to min..max; for
	/// example, 370 becomes 10 before clamping.
	/// </summary>
	public static float ClampAngle (float angle, float min, float max)
	{
		if (angle < -360F)
			angle += 360F;
		if (angle > 360F)
			angle -= 360F;
		return Mathf.Clamp (angle, min, max);
	}
}
