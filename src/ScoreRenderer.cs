/*
 * Draws an integer as a row of digit sprites taken from a GOCache, placed at a source object's
 * position and scale. SetVal stores the number, and Refresh rebuilds the digit objects only when
 * the text changed or the renderer was reactivated, then lays them out in a row. Update counts
 * down an optional kill timer and, when scale-pop is on, re-lays the digits each frame while their
 * Scale components grow. Activate and DeActivate show or hide the digit objects so the renderer
 * can be pooled.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScoreRenderer {

	public enum Alignment {left = 0, center = 1, right = 2}
	public Alignment alignment;

	public int num = 0;
	public string str;
	string prevStr;
	
	/// <summary>
	/// Activate clears this so the next Refresh rebuilds the digits even if the text is unchanged.
	/// </summary>
	public bool isFresh = true;
	
	public bool active = true;
	public float mx = 0;
	public float my = 0;
	public float mz = 0;
	
	public bool m_DoFade = false;
	public bool m_DoScalePop = false;
	public Color m_Color = Color.white;
	
	public bool m_KillMe = false;
	public float m_KillTimer = 0F;
	
	float fx = 0;
	float fy = 0;
	float fz = 0;
	
	public float scaleRate = 3F;
	public float scaleMax = 1F;
	public float scaleMin = 0F;
	public int loops = 1;
	public bool doScaleDown = false;
	
	public float spacing = 1;
	
	public float scaleX = 0;
	public float scaleY = 0;
	
	public GameObject digitObj;
	public GOCache dCache;
	
	class ScoreNode {
		internal GameObject go;
		internal PackedSprite sb;
	}
	
	List<ScoreNode> nodes = new List<ScoreNode>();
	
	~ScoreRenderer () {
	}
	
	public void Cleanup() {
		
		DeActivate();
	}
	
	void Start () {
	}
	
	public void Update () {
		
		// The timer counts only while positive; when it crosses zero it is pinned at 0 and
		// m_KillMe is raised.
		if(m_KillTimer > 0F) {
			m_KillTimer -= Time.deltaTime;
			if(m_KillTimer < 0F) {
				m_KillTimer  = 0F;
				m_KillMe = true;
			}	
		}
		
		if(m_DoScalePop) 
			PosistionDigits(false);
	}
	
	public static ScoreRenderer Setup(string objName, GameObject digitFab, GOCache cache) {
		GameObject go = GameObject.Find(objName);
		return Setup(go, digitFab, cache);
	}
	
	/// <summary>
	/// Copies scale and position from srcObj, forces centre alignment, and takes the digit prefab
	/// and cache.
	/// </summary>
	public void Init (ScoreRenderer sr, GameObject srcObj, GameObject digitFab, GOCache cache){
		sr.scaleX = srcObj.transform.localScale.x;
		sr.scaleY = srcObj.transform.localScale.y;
		sr.mx = srcObj.transform.position.x;
		sr.my = srcObj.transform.position.y;
		sr.mz = srcObj.transform.position.z;
		sr.alignment = Alignment.center;
		sr.digitObj = digitFab;
		dCache = cache;
	}
	
	// static create
	public static ScoreRenderer Setup (GameObject srcObj, GameObject digitFab, GOCache cache) {
		ScoreRenderer sr = new ScoreRenderer();
		sr.Init(sr, srcObj, digitFab, cache);
		return sr;
	}

	public void SetVal(int i) {
		num = i;
		Refresh();
	}
	
	Vector2 CalcDim(bool updateSprite)
	{
		Vector2 d = default(Vector2);
		
		d.x = 0;
		for (int i = 0; i < nodes.Count; i++) {
			// Subtracting 48 (the code of '0') gives the digit, which is used as the animation
			// index; for example '7' (55) plays animation 7.
			int digit = System.Convert.ToInt32(str[i]) - 48;
			if(updateSprite) {
				nodes[i].sb.PlayAnim(0);			
				nodes[i].sb.PlayAnim(digit);
				nodes[i].sb.CalcSize();
			}
					
			Vector2 d2 = Utils.GetSpriteHW(nodes[i].sb, nodes[i].go.transform);
			d.x += d2.x + spacing;
			if(d2.y > d.y) {
				d.y = d2.y;
			}
		}
		// Removes the trailing spacing, so three digits 2 wide with spacing 1 measure 2+1+2+1+2 =
		// 8. With no nodes d.x ends at -spacing.
		d.x -= spacing;
		
		return d;
	}	
		
	public void Refresh () 
	{
		bool refresh = false;
		SetString();

		// prevStr starts null, so the first call always rebuilds.
		if(!str.Equals(prevStr) || !isFresh)
		{
			isFresh = true;
			refresh = true;
			
			for (int i = 0; i < nodes.Count; i++){
				GameObject g = nodes[i].go;
				g.active = false;
			}
			
			nodes.Clear();
			int n2 = 0;
			while (n2 < str.Length) {
				n2++;
				fx = mx;
				fy = my;
				// Makes one cached digit object per character, all spawned at (mx, my, mz);
				// PosistionDigits spreads them along x afterwards.
				GOCache.CacheNode cn = dCache.InstaMake(digitObj, new Vector3(fx, fy, mz), null);
				GameObject obj = cn.go;
				Vector3 sc = obj.transform.localScale;
				sc.x = scaleX;
				sc.y = scaleY;
				obj.transform.localScale = sc;
				
				ScoreNode sn = new ScoreNode();
				sn.go = obj;
				sn.sb = (PackedSprite)obj.GetComponent("PackedSprite");
				
				// Only freshly made objects get a new Fader, so reused ones keep the colour and
				// fade setting from their first use.
				if(cn.isNew) {
					DigiScript ds = (DigiScript)obj.GetComponent("DigiScript");
					ds.fader = new Fader();
					ds.fader.m_Color = m_Color;
					ds.fader.m_Fade = m_DoFade;
				}
				
				if(m_DoScalePop) {
					Scale s = null; 
					if(cn.isNew) {
						s = (Scale)obj.AddComponent("Scale");
					}
					else {
						s = (Scale)obj.GetComponent("Scale");
					}
					// A reused object may have been made while scale-pop was off and have no
					// Scale, so one is added here.
					if(s == null) 
						s = (Scale)obj.AddComponent("Scale");
					s.rate = scaleRate;
					s.scaleMax = scaleMax;
					s.scaleMin = scaleMin;
					s.scaleBack = doScaleDown;
					s.loops = loops;
					s.Init(); 
				}
				
				nodes.Add(sn);
			}
		}
		
		// refresh is set only on a rebuild, so sprite frames are recalculated and prevStr advances
		// only then.
		if(refresh) {
			PosistionDigits(true);
			prevStr = str;
		}
	}
	
	/// <summary>
	/// Restarts every digit's Scale with the current settings; each digit must already have a Scale
	/// component.
	/// </summary>
	public void InitScaler() {
		for (int i = 0; i < nodes.Count; i++){
			Scale s = (Scale)nodes[i].go.GetComponent("Scale");
			s.rate = scaleRate;
			s.scaleMax = scaleMax;
			s.scaleMin = scaleMin;
			s.scaleBack = doScaleDown;
			s.loops = loops;
			s.Init(); 
		}
	}
	
	void PosistionDigits(bool calcSprite)
	{
		Vector2 d2 = CalcDim(calcSprite);
		
		// Left and right alignment both start at mx; centre shifts the start left by half the
		// total width, so a width of 8 starts at mx - 4.
		float stx = mx;
		
		if(alignment == Alignment.center)
			stx -= d2.x /2F;
		
		for (int i = 0; i < nodes.Count; i++) {
			// Sets each digit to depth mz and keeps its y before x is overwritten.
			nodes[i].go.transform.position = new Vector3(nodes[i].go.transform.position.x, nodes[i].go.transform.position.y, mz);			
			Vector3 nv = nodes[i].go.transform.position;
			nv.x = stx;
			nodes[i].go.transform.position = nv;
			// Advance is the width times current scale, so it follows a popping digit as it grows,
			// plus the spacing, as CalcDim measures it.
			stx += nodes[i].sb.width * nodes[i].go.transform.localScale.x + spacing;
		}
	}
	
	void SetString() {
		str = num.ToString();
	}
	
	public void Activate() {
		active = true;
		isFresh = false;
		for (int i = 0; i < nodes.Count; i++){
			nodes[i].go.active = true;
		}
	}
	
	public void DeActivate()
	{
		active = false;
		for (int i = 0; i < nodes.Count; i++){
			nodes[i].go.active = false;
			// Parks each hidden digit at the origin, at depth mz.
			Vector3 v = new Vector3(0, 0, mz);
			nodes[i].go.transform.position = v;
		}
	}

}
