/*
 * Moves a crow that cruises back and forth with a random flapping bob, dives at the hat from the
 * spawner's GetLastHat once the spawner's mCNodes count exceeds five, and heads back to its home
 * height when the count falls again. Update first picks a steering routine by state, then adds
 * gravity, caps speed, moves, and runs the state, hit and edge checks in that order. On contact
 * with the last hat it asks the spawner to knock off the top hat and plays the crow sound.
 */
using UnityEngine;

public class BirdScript : MonoBehaviour
	{

	public float m_YVel;
	public float m_XVel;

	public float grav = -65f;
	public float fric = 10f;
	public float flapPower = 60f;
	public float baseYVel;
	public float baseXVel;


	public eBirdState bState;
	public eBirdAttitude m_Attitude;

	public HatSpawner m_Spawner;

	private int headChangeCount;
	private PackedSprite ps;
	private bool doFlap;
	/// <summary>
	/// Home keeps the starting height but sets x to 0, so retreating steers toward the horizontal
	/// centre.
	/// </summary>
	private Vector3 homePos;
	private int lastAnim;

	// Use this for initialization
	void Start () 
		{

		m_XVel = 80.0f;
		m_YVel = -15.0f;
		homePos = transform.position;
		homePos.x = 0.0f;
		doFlap = false;

		headChangeCount = 0;

		ps = (PackedSprite)GetComponent("PackedSprite");
		}
	
	public void FlyLevel()
	{
	if (m_XVel < 0.0f)
		m_XVel = -80.0f;
	else
		m_XVel = 80.0f;
	
	m_YVel = -15.0f;
	bState = eBirdState.CRUISING;
	}

	public void Flap()
	{
		if (bState != eBirdState.DIVING)
			{
			// Flapping adds flapPower times 20 per second: 60 * 20 = 1200, far more than gravity's
			// 65, so the bird climbs fast.
			m_YVel += (flapPower * Time.deltaTime * 20f);
			}
	}


	// Update is called once per frame
	void Update () 
		{
		Vector3 tVec = transform.position;

		if (bState == eBirdState.DIVING)
			{
			DiveCalc(tVec);
			}
		else if (bState == eBirdState.RETREATING)
			{
			RetreatCalc(tVec);
			}
		else if (bState == eBirdState.CRUISING)
			{
			// A bird falling faster than 35 starts flapping with a two-in-three chance each frame,
			// and stops once it rises faster than 35, which makes it bob up and down.
			if (m_YVel < -35.0f && !doFlap)
				{
				int flapRand = Random.Range(0, 3);
				if (flapRand > 0)
					doFlap = true;
				}
			else if (doFlap && m_YVel > 35.0f)
				{
				ps.PauseAnim();
				doFlap = false;
				}

			if (doFlap)
				Flap();

			if (m_YVel < -10.0f)
				{
				if (!ps.IsAnimating())
					{
					lastAnim = 1;
					ps.PlayAnim(1);
					}
				}
			}

		m_YVel += (grav * Time.deltaTime);

		CapVelocity();


		tVec.y += (m_YVel  * Time.deltaTime);
		tVec.x += (m_XVel * Time.deltaTime);

		transform.position = tVec;

		StateCheck();
		HitCheck(tVec);
		PosCheck(tVec);
		}

	private void HitCheck(Vector3 v)
		{
		if (BeenHit(ps))
			{
			m_Spawner.KnockOffTopHat(150.0f, -200.0f);
			m_Spawner.CrowAudio.Play();
			}
		}

	private void CapVelocity()
		{
		if (m_YVel > 300.0f)
			m_YVel = 300.0f;
		else if (m_YVel < -300.0f)
			m_YVel = -300.0f;

		if (m_XVel > 300.0f)
			m_XVel = 300.0f;
		else if (m_XVel < -300.0f)
			m_XVel = -300.0f;
		}

	private void RetreatCalc(Vector3 v)
		{
		Vector3 tVec = homePos;

		// The pull toward home is proportional to the height gap. For example, 10 units above home
		// gives diffY 150 and a downward change of 60 * 15 = 900 per second.
		float diffY = ((v.y - tVec.y) * 15f);

		m_YVel -= (flapPower * Time.deltaTime * (diffY  / 10.0f));

		if (v.x < tVec.x)
			m_XVel += flapPower * Time.deltaTime * 40f;
		else
			m_XVel -= flapPower * Time.deltaTime * 40f;

		// Within 15 real units of home height (225 after scaling), the bird levels off once its
		// vertical speed is under 15; until then it brakes by 400 per second.
		if (Mathf.Abs(diffY) < 225.0f)
			{
			if(Mathf.Abs(m_YVel) < 15.0f )
				{
				FlyLevel();
				}
			else
				{
				SlowDown();
				}
			}

		if (m_YVel > -270.0f)
			{
			if (lastAnim != 1)
				ps.PlayAnim(1);

			lastAnim = 1;
			}
	}

	private void SlowDown()
		{
		if (m_YVel < 0.0f)
			m_YVel += (400f * Time.deltaTime);
		else
			m_YVel -= (400f * Time.deltaTime);
		}

	private void DiveCalc(Vector3 v)
		{
		HatBase btm = m_Spawner.GetLastHat();
		Vector3 hatPos = btm.transform.position;

		// This uses the same proportional pull as retreating, but divided by 35 so it is weaker.
		// When super angry, both axes are overwritten with a fixed 200 toward the hat.
		float diffY = ((v.y - hatPos.y) * 15f);

		m_YVel -= (flapPower * (diffY  / 35.0f) * Time.deltaTime);
		if (v.x < hatPos.x)
			m_XVel += flapPower * Time.deltaTime * 40f;
		else
			m_XVel -= flapPower * Time.deltaTime * 40f;

		if (m_Attitude == eBirdAttitude.SUPER_ANGRY)
			{
			if (v.x < hatPos.x)
				m_XVel = 200.0f;
			else
				m_XVel = -200.0f;

			if (v.y < hatPos.y)
				m_YVel = 200.0f;
			else
				m_YVel = -200.0f;
			}

		// Animation 2 plays only while the bird descends faster than 270. lastAnim stops the same
		// animation from restarting every frame.
		if (m_YVel > -270.0f)
			{
			if (lastAnim != 1)
				ps.PlayAnim(1);

			lastAnim = 1;
			}
		else
			{
			if (lastAnim != 2)
				ps.PlayAnim(2);

			lastAnim = 2;
			}
		}

	private void StateCheck()
		{
		// Above 5 the bird turns angry and starts one dive, and the crow sound plays only on that
		// change. Above 14 it turns super angry. At 5 or fewer, only an angry bird goes back to
		// normal and retreats.
		if (m_Spawner.mCNodes.Count > 5)
			{
			if (m_Spawner.mCNodes.Count > 14)
				m_Attitude = eBirdAttitude.SUPER_ANGRY;
			else if(m_Attitude != eBirdAttitude.ANGRY)
				{
				m_Attitude = eBirdAttitude.ANGRY;
				bState = eBirdState.DIVING;
				m_Spawner.CrowAudio.Play();
				}
			}
		else
			{
			if (m_Attitude == eBirdAttitude.ANGRY)
				{
				m_Attitude = eBirdAttitude.NORMAL;
				bState = eBirdState.RETREATING;
				}
			}
		}

	private void PosCheck(Vector3 v)
		{
		// After a bounce at x ±500, the edge test is skipped for 20 frames so the reversed bird is
		// not flipped again while still past the edge.
		if (headChangeCount == 0)
			{
			if (v.x > 500.0f)
				{
				headChangeCount = 20;
				v.x = 500.0f;
				m_XVel = -m_XVel;
				}
			if (v.x < -500.0f)
				{
				headChangeCount = 20;
				v.x = -500.0f;
				m_XVel = -m_XVel;
				}
			}
		else
			{
			headChangeCount--;
			}

		// Switching winding and rebuilding the UVs mirrors the sprite to face the direction of
		// travel.
		if (m_XVel > 0.0f)
			{
			if (ps.winding == SpriteBase.WINDING_ORDER.CCW)
				{
				ps.winding = SpriteBase.WINDING_ORDER.CW;
				ps.UpdateUVs();
				}
			}
		if (m_XVel < 0.0f)
			{
			if (ps.winding == SpriteBase.WINDING_ORDER.CW)
				{
				ps.winding = SpriteBase.WINDING_ORDER.CCW;
				ps.UpdateUVs();
				}
			}
		}

	public bool BeenHit(SpriteBase srcSprite)
		{
		HatBase lastH = m_Spawner.GetLastHat();
		if (lastH == null)
			return (false);

		Vector2 srcMin;
		Vector2 srcMax;
		Vector2 hitMin;
		Vector2 hitMax;
		float temp;

		hitMin = Utils.GetSpriteXY(lastH.m_Sprite, lastH.m_go.transform);
		hitMax = Utils.GetSpriteBR(lastH.m_Sprite, lastH.m_go.transform);
		// The target is a 2-unit strip at the top edge of the last hat. The y swaps below turn the
		// top-left and bottom-right corners into min and max, so the four tests form an
		// axis-aligned overlap check.
		hitMin.y += 2.0f;
		hitMax.y = hitMin.y - 2.0f;

		srcMin = Utils.GetSpriteXY(srcSprite, this.transform);
		srcMax = Utils.GetSpriteBR(srcSprite, this.transform);

		temp = hitMax.y;
		hitMax.y = hitMin.y;
		hitMin.y = temp;

		temp = srcMax.y;
		srcMax.y = srcMin.y;
		srcMin.y = temp;

		if (hitMin.x > srcMax.x)  //hit too far right to be hit
			return (false);

		if(hitMax.x < srcMin.x) //hit too far left to be hit
			return (false);

		if (hitMin.y > srcMax.y) //hit too far up to be hit
			return (false);

		if(hitMax.y < srcMin.y) //hit too far down to be hit
			return (false);

		return (true);
		}

	}
