/*
 * Spawns a background cloud every five seconds at one side of the screen, drifts it horizontally
 * and removes it past x ±750. CloudScript creates the prefab, sets its speed, side, frame and
 * height, and keeps the list. Each CloudBase moves itself and calls RemoveCloud before destroying
 * its object, so the list and the scene stay in step.
 */
using UnityEngine;
using System.Collections.Generic;


public class CloudBase : MonoBehaviour
	{
	public PackedSprite m_Sprite;
	public CloudScript m_HSpawner;
	public GameObject m_go;

	public float m_STime;
	public float m_YVel;
	public float m_XVel;
	public float baseYVel;
	public float baseXVel;

	private Fader fader;

	public eCloudState m_State;

	// Use this for initialization
	void Start () 
		{
		fader = new Fader();
		fader.m_Fade = false;
		fader.m_Color = m_Sprite.color;
		}
	
	// Update is called once per frame
	public virtual void Update () 
		{
		Vector3 tVec = transform.position;

		m_Sprite.SetColor(fader.Update());

		m_STime += Time.deltaTime;

		tVec.y += (m_YVel  * Time.deltaTime);
		tVec.x += (m_XVel * Time.deltaTime);

		transform.position = tVec;
		PosCheck();
		}

	public void PosCheck()
		{
		Vector2 xy = Utils.GetSpriteXY(m_Sprite, m_go.transform);
		if (xy.x < -750.0f || xy.x > 750.0f)
			{
			m_HSpawner.RemoveCloud(this);
			Destroy(m_go);
			}
		}

	}


public class CloudScript : MonoBehaviour
	{
	public GameObject cloudFab;
	public int startX;
	public int startY;

	private float m_LastYSpawnPt;
	private List<CloudBase> clouds = new List<CloudBase>();
	private float timepassed = 5.0f;
	private float startDepth = 2.0f;

	// Use this for initialization
	void Start () 
		{
		}

	// Update is called once per frame
	void Update () 
		{
		timepassed -= Mathf.Clamp01(Time.deltaTime);

		if (timepassed <= 0.0f)
			{
			timepassed = 5.0f;
			SpawnCloud(0);
			}
		}

	public void SpawnCloud(int r)
		{
		GameObject cloudGo = (GameObject)Instantiate(cloudFab, new Vector3(-500.0f, startY, startDepth), Quaternion.identity);
		CloudBase cloud = (CloudBase)cloudGo.GetComponent("CloudBase");
		cloud.m_YVel = cloud.baseYVel;
		cloud.m_XVel = 77.0f;

		Vector3 tVec = cloudGo.transform.position;
		float yPos = -500.0f;
		float xPos = -600.0f;

		// Side 0 starts at x 600 moving left at 77; side 1 starts at x -600 moving right.
		int side = Random.Range(0, 2);
		if (side == 0)
			{
			xPos = 600.0f;
			cloud.m_XVel = -cloud.m_XVel;
			}

		cloud.m_go = cloudGo;
		cloud.m_Sprite = (PackedSprite)cloudGo.GetComponent("PackedSprite");
		cloud.m_HSpawner = this;

		// A random frame is chosen and then paused, so each cloud shows one still image.
		int anim = Random.Range(0, 3);
		cloud.m_Sprite.PlayAnim(anim);
		cloud.m_Sprite.PauseAnim();

		// Heights from 0 to 299 are redrawn until one is more than 30 units from the previous
		// cloud's height, so back-to-back clouds are not level with each other.
		bool searching = true;
		while (searching)
			{
			yPos = Random.Range(0, 300);
			if (yPos < m_LastYSpawnPt - 30.0f || yPos > m_LastYSpawnPt + 30.0f)
				searching = false;
			}

		tVec.x = xPos;
		tVec.y = yPos;
		m_LastYSpawnPt = tVec.y;
		cloudGo.transform.position = tVec;
		clouds.Add(cloud);
		}

	public void RemoveCloud(CloudBase go)
		{
		clouds.Remove(go);
		}
	}
