using UnityEngine;

/// <summary>
/// Shared count, found by name ("IPads") and read and raised by SpriteFountain.
/// </summary>
public class Counter : MonoBehaviour {
	public int count;
}
