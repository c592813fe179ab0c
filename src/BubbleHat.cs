/*
 * Makes a bonus bubble that, when hit while catching is allowed, flares, leaves the spawner's hat
 * list, deactivates and raises the multiplier by one.
 */
using UnityEngine;


public class BubbleHat : HatBase
	{

	public BubbleHat(){}


	// Use this for initialization
	public override void Start () 
		{
		base.Start();
		// The animation index follows the current multiplier, so multiplier 2 plays animation 1.
		m_Sprite.PlayAnim(m_Spawner.m_Multiplier - 1);
		}
	
	// Update is called once per frame
	public override void Update () 
		{
		base.Update();
		}

	public override void HandleHit(int hitcode)
		{
		if (!m_HSpawner.canCatchHats)
			return;

		if(hitcode == 1)
			{
			m_HSpawner.FlareAt(transform.position.x, transform.position.y, null);

			m_HSpawner.RemoveHat(this);
			m_go.active = false;
			m_HSpawner.IncMultiplier(1);
			m_HSpawner.BonusMultAudio.Play();
			}
		}
	}
