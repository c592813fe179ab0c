/*
 * Destroys or deactivates m_Owner on request; GOCache hooks the deactivate call to a sprite's
 * animation-complete event.
 */
using UnityEngine;

public class GOKiller : MonoBehaviour {
	
	public GameObject m_Owner = null;
	
	public void KillAfterAnimation() {
		Destroy(m_Owner);
	}
	
	public void DeActivateAfterAnimation() {
		m_Owner.active = false;
	}
}
