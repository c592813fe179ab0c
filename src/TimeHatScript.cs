using UnityEngine;

/// <summary>
/// Adds nothing to HatBase, so a hit is a normal catch.
/// </summary>
public class TimeHatScript : HatBase
	{

	public TimeHatScript(){}

	// Use this for initialization
	public override void Start () 
		{
		base.Start();
		}

	// Update is called once per frame
	public override void Update () 
		{
		base.Update ();
		}
	}
