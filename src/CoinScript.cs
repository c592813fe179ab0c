/*
 * Makes a coin that, when hit, scores m_ScoreValue times the multiplier (10 by default, so 20 at
 * multiplier 2), shows that number with a flare, plays a sound and deactivates.
 */
using UnityEngine;




public class CoinScript : HatBase
	{

	public CoinScript(){}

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
			m_HSpawner.Score(m_ScoreValue * m_HSpawner.m_Multiplier);

			m_HSpawner.FlareAt(transform.position.x, transform.position.y, null);
			m_HSpawner.SpawnNumbers(this, m_ScoreValue * m_HSpawner.m_Multiplier);
			m_HSpawner.CoinAudio.Play();
			m_go.active = false;
			}
		}
	}
