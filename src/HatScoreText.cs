/*
 * Floats a score label by its velocity and destroys its object once alpha, lowered by m_FadeRate
 * each second, drops below zero; at the default 0.2 that takes five seconds.
 */
using UnityEngine;

public class HatScoreText : MonoBehaviour
	{
	public float m_YVel;
	public float m_XVel;
	public float m_STime;
	public GameObject m_Go;
	public float m_Alpha = 1.0f;
	public float m_FadeRate = 0.2f;

	// Use this for initialization
	void Start () 
		{
		}
	
	// Update is called once per frame
	void Update () 
		{
		Vector3 tVec = transform.position;
		
		m_STime += Time.deltaTime;
		m_Alpha -= (m_FadeRate * Time.deltaTime);

		tVec.y += (m_YVel  * Time.deltaTime);
		tVec.x += (m_XVel * Time.deltaTime);

		transform.position = tVec;

		if (m_Alpha < 0.0f)
			Destroy(m_Go);
		}
	}
