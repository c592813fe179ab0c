// Stand-in for the community spline script that HatBase.m_Spline declares: nothing in the game
// calls it, so it is an empty component.
using UnityEngine;

public class SplineController : MonoBehaviour { }
