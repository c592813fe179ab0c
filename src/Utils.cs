/*
 * Computes a sprite's world-space box, taking the transform as its centre with y growing upward:
 * the top-left corner, the bottom-right corner and the scaled size.
 */
using UnityEngine;

public class Utils {
	public static Vector2 GetSpriteXY(SpriteBase sb, Transform t) {
		Vector2 ret;
		
		ret.x = t.position.x - sb.width/2 * t.localScale.x;
		ret.y = t.position.y + sb.height/2 * t.localScale.y;
		return ret;
	}
	
	public static Vector2 GetSpriteBR(SpriteBase sb, Transform t) {
		Vector2 ret, tl;
		tl.x = t.position.x - sb.width/2 * t.localScale.x;
		tl.y = t.position.y + sb.height/2 * t.localScale.y;		
		// Example: centre (0,0), width 4, height 2 and scale 1 give top-left (-2,1) and
		// bottom-right (2,-1).
		ret.x = tl.x + sb.width * t.localScale.x;
		ret.y = tl.y - sb.height * t.localScale.y;
		return ret;
	}
	
	public static Vector2 GetSpriteHW(SpriteBase sb, Transform t) {
		Vector2 ret;
		ret.x = sb.width * t.localScale.x;
		ret.y = sb.height * t.localScale.y;
		return ret;
	}
}
