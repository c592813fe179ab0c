using UnityEngine;

/// <summary>
/// Holds a camera reference only; Start does nothing with it.
/// </summary>
public class Mission_GUI : MonoBehaviour {
	
	public Camera _camera;
	
	// Use this for initialization
	void Start () {
	
	}
}
