/*
 * Makes a clock pickup that, when hit, adds 10 seconds to the level timer, plays a sound, and sets
 * the timer digits to pop between scale 1 and 2 with doScaleDown set.
 */
using UnityEngine;




public class ClockBonusScript : HatBase
	{

	public ClockBonusScript(){}

	// Use this for initialization
	public override void Start () 
		{
		base.Start();
		}
	
	// Update is called once per frame
	public override void Update () 
		{
		base.Update();
		}

	public override void HandleHit(int hitcode)
		{
		if (hitcode == 1)
			{
			m_HSpawner.FlareAt(transform.position.x, transform.position.y, null);
			m_HSpawner.m_TimerDigitScript.m_DoScalePop = true;
			m_HSpawner.m_TimerDigitScript.scaleMin = 1.0f;
			m_HSpawner.m_TimerDigitScript.scaleMax = 2.0f;
			m_HSpawner.m_TimerDigitScript.doScaleDown = true;
			m_HSpawner.timerZoom = 1.0f;
			m_HSpawner.levelTimer.Addtime(10.0f);
			m_HSpawner.AddTimeAudio.Play();
			m_go.active = false;
			}
		}
	}
