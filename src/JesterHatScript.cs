/*
 * Makes a hat that dodges sideways when near the last caught hat, or the head if there is none, by
 * pushing away from the target's x by escapeRate each frame, with speed capped at ±clamp.
 */
using UnityEngine;


public class JesterHatScript : HatBase
	{

	private float escapeRate = 20.0f;
	private float escapeRange = 150.0f;
	private float clamp = 150.0f;

	public JesterHatScript(){}

	// Use this for initialization
	public override void Start () 
		{
		base.Start();
		}

	public override void Update () 
		{
		if (m_CanBeCaught)
			{
			Vector3 hatPos = m_HeadSprite.transform.position;
			HatBase btm = m_HSpawner.GetLastHat();
			if (btm != null)
				hatPos = btm.transform.position;

    		float xPos;
			Vector3 tVec = transform.position;

    		xPos = tVec.x - hatPos.x;
    		float yPos = transform.position.y - hatPos.y;
	
			// The dodge zone reaches from 20 below to 175 above the target and up to 150 to either
			// side. Outside it, sideways speed is set to zero.
			if (yPos < 175 && yPos > -20 && m_CanBeCaught)
				{
				if (xPos >=0 && xPos < escapeRange)
					m_XVel = m_XVel + escapeRate; //may pass clamp
				else if (xPos < 0 && xPos > -escapeRange)
					m_XVel = m_XVel - escapeRate; //may pass clamp
				else if (m_XVel != 0.0f) //not in range
					m_XVel = 0;
				}
			else if (m_XVel != 0.0f) //not in top Y range 
				m_XVel = 0;
				
			if (m_XVel > clamp)
				m_XVel = clamp;

			if (m_XVel < -clamp)
				m_XVel = -clamp;
			}
		base.Update();
		}
	}
