/*
 * Enumerations of states and modes for birds, clouds, hats, path end points, orientation and
 * wrapping. The explicit values fix each member's integer, and SPRITE values are cast to int and
 * passed as timer bar animation indices.
 */
using UnityEngine;

public enum eBirdAttitude {
	NORMAL = 0,
	ANGRY = 1,
	SUPER_ANGRY = 2
}

public enum eBirdState {
	CRUISING = 0,
	DIVING = 1,
	RETREATING = 2
}

public enum eCloudState {
	FALLING = 0,
	BOUNCING = 1,
	CAUGHT = 2,
	SWINGING = 3,
	SWINGING_DOWN = 4
}

public enum eEndPointsMode {
	AUTO = 0,
	AUTOCLOSED = 1,
	EXPLICIT = 2
}

public enum eHatState {
	FALLING = 0,
	BOUNCING = 1,
	CAUGHT = 2,
	SWINGING = 3,
	SWINGING_DOWN = 4
}

public enum eOrientationMode {
	NODE = 0,
	TANGENT = 1
}

/// <summary>
/// Timer bar animation indices.
/// </summary>
public enum SPRITE {
	WHITE = 0,
	RED = 1
}

public enum eWrapMode {
	ONCE = 0,
	LOOP = 1
}
