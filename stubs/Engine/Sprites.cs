// Stand-in for the sprite add-on (SpriteBase, PackedSprite): nothing is drawn, but size, colour,
// facing and the playing animation are real state that the scripts read back. Frames advance by
// Time.deltaTime in the sprite's own Update.
using System;
using UnityEngine;

/// <summary>One numbered animation of a sprite; each sprite instance plays its own copy.</summary>
[Serializable]
public class SpriteAnim
{
	public string name;
	public int frameCount = 1;
	public float framerate = 15f;
	public bool loop = true;
	/// <summary>The frame's size where the art gives one, else 0; CalcSize takes it.</summary>
	public float frameWidth, frameHeight;
	int curFrame;

	public int GetCurPosition() { return curFrame; }

	internal void SetCurPosition(int frame) { curFrame = frame; }
}

public class SpriteBase : MonoBehaviour
{
	public enum WINDING_ORDER { CCW = 0, CW = 1 }

	public delegate void AnimCompleteDelegate();

	public float width, height;
	public Color color = Color.white;
	public WINDING_ORDER winding = WINDING_ORDER.CCW;
	public SpriteAnim[] textureAnimations = new SpriteAnim[0];
	/// <summary>The inspector's "play on start": defaultAnim plays when the sprite starts.</summary>
	public bool playAnimOnStart;
	public int defaultAnim;

	SpriteAnim cur;
	bool animating;
	float frameTime;
	AnimCompleteDelegate animComplete;

	/// <summary>The facing the last UpdateUVs drew.</summary>
	public WINDING_ORDER facing { get; private set; }

	void Start()
	{
		if (playAnimOnStart) PlayAnim(defaultAnim);
	}

	void Update()
	{
		if (!animating || cur.framerate <= 0) return;
		frameTime += Time.deltaTime;
		while (animating && frameTime >= 1f / cur.framerate)
		{
			frameTime -= 1f / cur.framerate;
			int next = cur.GetCurPosition() + 1;
			if (next < cur.frameCount) cur.SetCurPosition(next);
			else if (cur.loop) cur.SetCurPosition(0);
			else
			{
				animating = false;
				if (animComplete != null) animComplete();
			}
		}
	}

	public void PlayAnim(int index)
	{
		cur = textureAnimations[index];
		cur.SetCurPosition(0);
		frameTime = 0;
		animating = true;
	}

	/// <summary>Holds the current frame.</summary>
	public void PauseAnim() { animating = false; }

	/// <summary>Stops and goes back to the sprite's static frame.</summary>
	public void StopAnim()
	{
		animating = false;
		if (cur != null) cur.SetCurPosition(0);
		cur = null;
	}

	public bool IsAnimating() { return animating; }

	public SpriteAnim GetCurAnim() { return cur; }

	public void SetFramerate(float fps)
	{
		if (cur != null) cur.framerate = fps;
	}

	/// <summary>Called when a non-looping animation reaches its last frame.</summary>
	public void SetAnimCompleteDelegate(AnimCompleteDelegate del) { animComplete = del; }

	public void SetColor(Color c) { color = c; }

	public void SetSize(float w, float h) { width = w; height = h; }

	public void CalcSize()
	{
		if (cur != null && cur.frameWidth > 0) SetSize(cur.frameWidth, cur.frameHeight);
	}

	/// <summary>Nothing to draw: records the facing that winding gives.</summary>
	public void UpdateUVs() { facing = winding; }
}

public class PackedSprite : SpriteBase { }
