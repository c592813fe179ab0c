using UnityEngine;

public class TonWeight : HatBase
	{

	public TonWeight(){}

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
			// A hit knocks the top hat off the stack instead of being caught; the weight stays
			// free.
			m_HSpawner.KnockOffTopHat(150.0f, -200.0f);
			}
		}
	}
