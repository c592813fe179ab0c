using UnityEngine;

/// <summary>
/// Copies only the chosen axes of m_Parent's position each frame; z is always kept.
/// </summary>
public class Follower : MonoBehaviour {
	
	public GameObject m_Parent;
	public bool m_Follow_X;
	public bool m_Follow_Y;
	
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		
		// With no parent the object stays where it is.
		if(m_Parent != null) {
			Vector3 pv = transform.position;
			if(m_Follow_X) {
				pv.x = m_Parent.transform.position.x;	
			}
			if(m_Follow_Y) {
				pv.y = m_Parent.transform.position.y;	
			}
			transform.position = pv;
		}
		
	}
}
