/*
 * Moves this object sideways from player input and keeps caught hats following it. In MouseX mode,
 * each frame takes the horizontal mouse movement as a fraction of screen width and falls back to
 * the Horizontal axis when that is zero. It also lets a touch drag the object by its box collider,
 * translates by the input, holds x within ±480 and asks the spawner to reposition caught hats. The
 * other modes only accumulate clamped rotation angles.
 */
using UnityEngine;

public class LorvezaXmover : MonoBehaviour
{
    public enum RotationAxes { MouseXAndY = 0, MouseX = 1, MouseY = 2 }
    public RotationAxes axes = RotationAxes.MouseXAndY;
    public float sensitivityX = 15F;
    public float sensitivityY = 15F;

    public float minimumX = -100F;
    public float maximumX = 100F;

    public float minimumY = -60F;
    public float maximumY = 60F;

    public float keyClamp = 1000;

    float rotationX = 0f;
    float rotationY = 0F;

    public float speed = 0f;
    public float decay = 1f;
    int activeID = 0;
    bool canDrag = false;
    float vX = 0f;
    Vector3 prevMouse;
    Vector3 anchor;
    public HatSpawner m_Spawner;

    BoxCollider bc;
    Quaternion originalPos;
    void OnMouseEnter()
    {
    }

    /// <summary>
    /// Returns the horizontal mouse movement since the previous call as a fraction of screen width,
    /// then stores the new position, so a second call in the same frame returns 0. For example, 50
    /// pixels on a 1000-pixel screen gives 0.05, which a sensitivity of 15 in Update turns into
    /// 0.75 units.
    /// </summary>
    float GetXDelta()
    {
        Vector3 res = Input.mousePosition;
        float delta = res.x - prevMouse.x;
        float width = Screen.width;
        float ret = delta / width;
        prevMouse = res;
        return ret;
    }
	// Update is called once per frame
	void Update ()
    {
        if (axes == RotationAxes.MouseXAndY)
        {
            // Read the mouse input axis
            rotationX += Input.GetAxis("Mouse X") * sensitivityX;
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;

            rotationX = ClampAngle(rotationX, minimumX, maximumX);
            rotationY = ClampAngle(rotationY, minimumY, maximumY);
        }
        else if (axes == RotationAxes.MouseX)
        {
            rotationX = GetXDelta();
            // A zero mouse delta means the mouse did not move, so the Horizontal axis is used
            // instead, bounded to ±keyClamp.
            if (rotationX == 0)
            {
                rotationX = Input.GetAxis("Horizontal");
                // up to here has a speed limit... analog clamp
                if (rotationX > keyClamp)
                    rotationX = keyClamp;

                if (rotationX < -keyClamp)
                    rotationX = -keyClamp;
            }
            rotationX *= sensitivityX;
             vX = rotationX;
            if (Input.touches.Length > 0)
            {
                Touch finger = Input.touches[0];
                // look for the finger with the same touch
                for (int k = 0; k < Input.touches.Length; k++)
                {
                    finger = Input.touches[k];
                    if (finger.fingerId == activeID && canDrag)
                        break;

                }
                Vector3 pos = transform.position;
                RaycastHit hit = new RaycastHit();
                Ray r = Camera.main.ScreenPointToRay(finger.position);
                // A drag starts only on a newly begun touch whose ray hits this box collider
                // within 1000 units while no drag is active. anchor.x keeps the ray's x offset
                // from the object; for example, an object at 100 touched at 130 gives 30.
                if (bc.Raycast(r, out hit, 1000f) && canDrag == false && finger.phase == TouchPhase.Began)
                {
                    // COORDINATE CONVERSION - CARE

                    anchor = r.origin;
                    anchor.x -= pos.x;
                    anchor.z = pos.z;
                    canDrag = true;
                    activeID = finger.fingerId;
                }
                // Keeps the grabbed point under the finger: with an anchor of 30, a ray at x 200
                // places the object at 170.
                if (finger.phase == TouchPhase.Moved && canDrag && activeID == finger.fingerId)
                {
                    Vector3 hitPos = r.origin;
                    pos.x = hitPos.x - anchor.x;
                    transform.position = pos;
                }
                // Releasing the tracked finger ends the drag so that a later touch can begin a new
                // one.
                if (finger.phase == TouchPhase.Ended && activeID == finger.fingerId)
                {
                    activeID = 0;
                    canDrag = false;
                }
            }
            // Input movement is applied after any drag placement, then the position is pulled back
            // to the ±480 bound; for example, x -500 moves right by 20.
            transform.Translate(vX, 0, 0);
            if (transform.position.x < -480)
            {
                transform.Translate(Vector3.right * (-480 - transform.position.x));
            }
            if (transform.position.x > 480)
            {
                transform.Translate(Vector3.right * (480 - transform.position.x));
            }
            // Caught hats are repositioned only after the final clamped position is known.
            if (m_Spawner)
            {
                m_Spawner.PositionCaughtHats();
            }
        }
        else
        {
            rotationY += Input.GetAxis("Mouse Y") * sensitivityY;
            rotationY = ClampAngle(rotationY, minimumY, maximumY);
        }
	}

    // Use this for initialization
    void Start()
    {
        bc = (BoxCollider)this.GetComponent("BoxCollider");
        vX = 0f;
        prevMouse = Input.mousePosition;
        // Freezing rotation stops physics from turning the object while it is being translated.
        if (rigidbody)
            rigidbody.freezeRotation = true;
    }

    /// <summary>
    /// Wraps the angle by at most one full turn, then clamps it: -400 becomes -40, which stays -40
    /// with limits of -100 and 100.
    /// </summary>
    public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360F)
            angle += 360F;
        if (angle > 360F)
            angle -= 360F;
        return Mathf.Clamp(angle, min, max);
    }
}
