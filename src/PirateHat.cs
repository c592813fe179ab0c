/*
 * Makes a hat sway side to side. A timer flips direction every baseTime seconds, and while
 * catchable the hat gains accel per frame toward ±xMax.
 */
using UnityEngine;

public class Piratehat : HatBase
	{

	public float accel = 50.0f;

	public float baseTime = 0.10f;
	private float  phase_timer = 0.30f;
	public float xMax = 200.0f;

	private PirateState state;
	public enum PirateState {Left,Right}


	public Piratehat(){}
	// Use this for initialization
	public override void Start () 
		{
		// The first phase lasts half a period, 0.05 seconds with the defaults.
		phase_timer = baseTime / 2.0f;
		base.Start();
		}
	
	public override void Update () 
		{
		phase_timer -=  Mathf.Clamp01(Time.deltaTime);

		if (phase_timer <= 0.0f)
			{
			if (state == PirateState.Left)
				{
				state = PirateState.Right;
				phase_timer = baseTime;
				}
			else
				{
				phase_timer = baseTime;
				state = PirateState.Left;
				}
			}

		if(m_CanBeCaught)
			{
			if(state == PirateState.Left)
				{
				if(m_XVel > -xMax)
					m_XVel -= accel;
				} 
			else 
				{
				if(m_XVel < xMax)
					m_XVel += accel;
				}
			}
		base.Update();
		}
	}
