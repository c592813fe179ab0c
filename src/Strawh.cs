using UnityEngine;

/// <summary>
/// Plain hat with no behaviour of its own; it is caught by the default HandleHit.
/// </summary>
public class Strawh : HatBase
	{

	public Strawh(){}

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
