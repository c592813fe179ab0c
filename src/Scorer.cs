using UnityEngine;

public class Scorer : HatBase
	{
	public Scorer()
	{}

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
			// Scorer is never added to the stack; a hit only scores the top hat.
			m_HSpawner.ScoreTopHat();
		}
	}
}
