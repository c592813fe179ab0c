/*
 * Makes a hat that switches on a timer between a normal fall and a short upward push, with its
 * sprite animating faster while it rises.
 */
using UnityEngine;

public class BeanieScript : HatBase
	{

	private BeanieState state;
	private float phase_timer = 1.5f;
	public enum BeanieState {Normal,Up}


	public BeanieScript(){}
	// Use this for initialization
	public override void Start () 
		{
		// The first switch comes after 1.0 to 1.99 seconds, since integer Random.Range(0, 100)
		// never returns 100.
		phase_timer = 1.0f + Random.Range(0, 100) * 0.01f;
		base.Start();
		}
	
	public override void Update () 
		{
		phase_timer -= Mathf.Clamp01(Time.deltaTime);

		if (phase_timer <= 0.0f)
			{
			if (state == BeanieState.Normal)
				{
				state = BeanieState.Up;
				phase_timer = 0.8f;
				m_Sprite.SetFramerate(24.0f);
				}
			else
				{
				phase_timer = 2.0f + Random.Range(0, 100) * 0.01f;
				state = BeanieState.Normal;
				m_Sprite.SetFramerate(8.0f);
				}
			}

		// Velocity is only steered while the hat is catchable, so a caught hat keeps the zero
		// velocity that HandleHit gave it.
		if (m_CanBeCaught)
			{
			if (state == BeanieState.Normal)
				{
				if (m_YVel > baseYVel)
					m_YVel -= 750.0f * Time.deltaTime;
				}
			else
				{
				if (m_YVel < 140.0f)
					m_YVel += 750.0f * Time.deltaTime;
				}
			}
		base.Update();
		}
	}
