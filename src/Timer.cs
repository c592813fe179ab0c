/*
 * Spawns a bar sprite in Start and resizes it every frame in proportion to curVal. While counting
 * down and active, it drains curVal by frame time and turns the bar red below 10. On reaching zero
 * it fires tCompleteDelegate once and hides the bar.
 */
using UnityEngine;

public class Timer : MonoBehaviour {
	public delegate void TimerCompleteDelegate();
	public GameObject barfab = null;
	public bool countDown = true;
	public float curVal = 0f;
	public float maxVal;
	public float maxWidth;
	public Color color;
    public bool completed = false;
	public bool m_active = false;
	public TimerCompleteDelegate tCompleteDelegate = null;
	private GameObject bar = null;
	private SpriteBase sb = null;
	// Use this for initialization
	void Start () {
		bar = (GameObject)Instantiate(barfab, new Vector3(transform.position.x,transform.position.y,2), Quaternion.identity);
		sb = (SpriteBase)bar.GetComponent("SpriteBase");
		sb.SetColor(color);
	}
	public void Addtime(float time)
	{
		curVal += time;
	}
	// Update is called once per frame
	void Update () {
        // After completion, Update returns early, so the hidden bar is neither drained nor resized
        // again.
        if (completed == true)
            return;

		if (countDown && m_active)
		{
				curVal -= Time.deltaTime;
				if (curVal <= 0f)
				{
					// called delegate
					tCompleteDelegate();
					completed = true;
					bar.SetActive(false);
					curVal = 0f;
				}
				if (curVal < 10f)
				{
					sb.PlayAnim((int)(SPRITE.RED));
					sb.SetColor(Color.red);
				}
				else 
				{
					sb.PlayAnim((int)(SPRITE.WHITE));
					sb.SetColor(Color.white);
				}
		}
		// Width scales linearly: with maxWidth 300 and maxVal 60, a curVal of 20 gives 100. Widths
		// under 1 are held at 1, and the height is fixed at 32.
		float val = maxWidth / maxVal;
		float barsize = curVal * val;
		if (barsize < 1)
			barsize = 1f;
		sb.SetSize(barsize,32);
	}
}
