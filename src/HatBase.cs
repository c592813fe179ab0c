/*
 * Shared behaviour for falling items. Each frame it applies the fade and an optional red pulse to
 * the sprite colour, moves by velocity, then checks for a catch and for dropping below the screen.
 * A catch is a box overlap with the top of the last caught hat, or with the head when none is
 * caught. Subclasses override HandleHit to score, give bonuses or knock hats off instead of
 * stacking. Init restores base velocities, catchability and fade, and StartSwinging switches to a
 * zig-zag fall.
 */
using UnityEngine;

public class HatBase : MonoBehaviour 
	{
	public HatSpawner m_Spawner;
	public GameObject m_go;
	public GameObject m_Head;
	public PackedSprite m_HeadSprite;
	public SplineController m_Spline;
	public PackedSprite m_Sprite;
	public HatSpawner m_HSpawner;
	public AudioSource m_Audio;
	public float stackX;
	public float stackY;
	public float stackRot;
	public GameObject bonusFab;
	public bool m_HasComboed = false;

	public float m_STime;
	public int m_ScoreValue = 10;

	public int id;
	public bool m_CanBeCaught = true;
	public bool colorLoop;
	public bool goRed;
	public int colorCount;

	private Fader fader;

	private float xDist;
	public float m_YVel;
	public float m_XVel;


	public float baseYVel = -200.0f;
	public float baseXVel;

	public eHatState m_State;

	public int m_BouncePower = 1;

	// Use this for initialization
	public virtual void Start () 
		{
		fader = new Fader();
		fader.m_Fade = false;
		fader.m_Color = m_Sprite.color;
		}

	/// <summary>
	/// Start must run first, because Init uses the fader that Start creates.
	/// </summary>
	public virtual void Init()
	{
		fader.Init(1.0f, fader.m_FadeRate, false);
		m_CanBeCaught = true;
		m_HasComboed = false;
		m_XVel = baseXVel;
		m_YVel = baseYVel;
	}

	public void StartFading()
		{
		fader.m_Fade = true;
		}

	public void StartColorLoop()
		{
		colorLoop = true;
		goRed = true;
		colorCount = 100;
		}
	
	// Update is called once per frame
	public virtual void Update () 
		{
		Vector3 tVec = transform.position;

		Color tCol = fader.Update();

		// The pulse lowers green and blue by 0.01 per frame for 100 frames, then raises them for
		// 100 frames, shifting toward red and back. Writing the result into the fader carries it
		// into the next frame.
		if (colorLoop)
			{
			if (goRed)
				{
				tCol.b -= 0.010f;
				if (tCol.b < 0.0f)
					tCol.b = 0.0f;
				tCol.g -= 0.010f;
				if (tCol.g < 0.0f)
					tCol.g = 0.0f;
				if (colorCount == 0)
					{
					goRed = false;
					colorCount = 100;
					}
				}
			else
				{
				tCol.b += 0.010f;
				if (tCol.b > 1.0f)
					tCol.b = 1.0f;
				tCol.g += 0.010f;
				if (tCol.g > 1.0f)
					tCol.g = 1.0f;
				if (colorCount == 0)
					{
					colorLoop = false;
					}
				}
				fader.m_Color = tCol;
			colorCount--;
			}

		m_Sprite.SetColor(tCol);

		m_STime += Time.deltaTime;

		// While swinging, an upward push of 450 per second slows the fall. After 100 units of
		// sideways travel the hat reverses and its vertical speed resets to -300, which gives a
		// zig-zag descent.
		if (m_State == eHatState.SWINGING_DOWN)
			{
			m_YVel += 450.0f * Time.deltaTime;

			xDist += m_XVel * Time.deltaTime;
			if (Mathf.Abs(xDist) > 100.0f)
				{
				m_STime = 0.0f;
				m_YVel = -300.0f;
				m_XVel = -m_XVel;
				xDist = 0.0f;
				}
			}

		tVec.y += (m_YVel  * Time.deltaTime);
		tVec.x += (m_XVel * Time.deltaTime);


		transform.position = tVec;

		HitCheck();
		PosCheck();
		}

	public void PosCheck()
		{
		Vector2 xy = Utils.GetSpriteXY(m_Sprite, m_go.transform);
		if (xy.y < -400.0f)
			{
			m_HSpawner.RemoveHat(this);
			m_go.active = false;
			}
		}


	public void StartSwinging(float xVel, float yVel)
		{
		m_YVel = yVel;
		m_XVel = xVel;
		m_STime = 0.0f;
		m_State = eHatState.SWINGING_DOWN;
		}

	public int GetId()
	{
		return id;
	}


	public bool BeenHit(SpriteBase srcSprite)
		{
		HatBase lastH = m_HSpawner.GetLastHat();

		Vector2 srcMin;
		Vector2 srcMax;
		Vector2 hitMin;
		Vector2 hitMax;
		float temp;

		// With nothing caught the target is the head sprite. Otherwise it is the top of the last
		// hat, narrowed by 10 units on each side, as the source is below.
		if (lastH == null)
			{
			hitMin = Utils.GetSpriteXY(m_HeadSprite, m_Head.transform);
			hitMax = Utils.GetSpriteBR(m_HeadSprite, m_Head.transform);
			hitMin.y += 2.0f;
			hitMax.y = hitMin.y - 2.0f;
			}
		else
			{
			hitMin = Utils.GetSpriteXY(lastH.m_Sprite, lastH.m_go.transform);
			hitMax = Utils.GetSpriteBR(lastH.m_Sprite, lastH.m_go.transform);
			hitMin.y += 2.0f;
			hitMax.y = hitMin.y - 2.0f;
			hitMin.x += 10.0f;
			hitMax.x -= 10.0f;
			}

		srcMin = Utils.GetSpriteXY(srcSprite, this.transform);
		srcMax = Utils.GetSpriteBR(srcSprite, this.transform);

		srcMin.x += 10.0f;
		srcMax.x -= 10.0f;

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





	public int HitCheck()
		{
		// No catch is checked while the spawner's canCatchHats is false, and the return value is 0
		// in every case.
		if (!m_Spawner.canCatchHats)
			return(0);

		if (BeenHit(m_Sprite))
			{
			HandleHit(1);
			}
		return (0);
		}

	public virtual void HandleHit(int hit)
		{
		if (m_CanBeCaught && m_HSpawner.canCatchHats)
			{
			// A caught hat stops, joins the spawner's caught list and scores 10 times the
			// multiplier, e.g. 30 at multiplier 3. Clearing m_CanBeCaught keeps it from scoring
			// again.
			m_YVel = 0.0f;
			m_XVel = 0.0f;
			m_State = eHatState.CAUGHT;

			m_HSpawner.AddCaughtHat(this);
			m_CanBeCaught = false;

			m_HSpawner.Score(10 * m_HSpawner.m_Multiplier);
			m_HSpawner.SpawnNumbers(this, 10 * m_HSpawner.m_Multiplier);
			}
		}


	public void OnCollisionEnter(Collision cInfo)
		{
		}

	void OnMouseEnter()
		{
		}

	void OnMouseExit()
		{
		}

	void OnMouseOver()
		{
		}

	}
