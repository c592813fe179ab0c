/*
 * Produces a colour each frame whose alpha moves up or down by m_FadeRate per second. Once the
 * alpha reaches zero it is pinned there and fading stops, so later calls return the last colour
 * unchanged.
 */
using UnityEngine;

public class Fader {
	
	public float m_Alpha =	1F;
	public float m_FadeRate = 0.4F;
	public bool m_Fade = true;
	
	bool fadeUp;
	
	public Color m_Color = Color.white;

	
	public void Init(float alpha, float rate, bool fu){
		m_Alpha = alpha;
		m_FadeRate = rate;
		fadeUp = fu;	
	}
	
	public Color Update () {
		
		if(m_Fade) {
			
			if(fadeUp) {
				m_Alpha += m_FadeRate * Time.deltaTime;
			}
			else {
				m_Alpha -= m_FadeRate * Time.deltaTime;
			}

			if(m_Alpha <= 0F) {
				m_Alpha = 0F;
				m_Fade = false;
			}
						
			m_Color.a = m_Alpha;
 		}
		
		return m_Color;
	}
}
