using UnityEngine;

public class BalloonScript : HatBase
	{

	public BalloonScript(){}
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
		// Popping a balloon scores the top hat of the stack; the balloon itself never joins the
		// stack.
		if (hitcode == 1)
			{
			m_HSpawner.ScoreTopHat();
			m_HSpawner.BallonPopAudio.Play();
			m_go.active = false;
			m_HSpawner.ExplodeAt(transform.position.x, transform.position.y);
			}
		}
	}
