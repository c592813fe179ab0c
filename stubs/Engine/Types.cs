// Stand-in for the game engine's value types, maths, time, screen, camera, colliders, audio, text
// and assets: only the members the game's scripts use. No drawing, no physics, no sound.
using System;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }

		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public Vector3(float x, float y) : this(x, y, 0) { }

		public static Vector3 right { get { return new Vector3(1, 0, 0); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }

		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }

		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
	}

	public struct Quaternion
	{
		public float x, y, z, w;

		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
	}

	public struct Rect
	{
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }
	}

	public static class Mathf
	{
		public static float Clamp(float v, float min, float max) { return v < min ? min : v > max ? max : v; }

		public static float Clamp01(float v) { return Clamp(v, 0, 1); }

		public static float Abs(float v) { return Math.Abs(v); }
	}

	/// <summary>One generator for both forms; Host.Seed makes a run repeat.</summary>
	public static class Random
	{
		internal static System.Random rng = new System.Random(0);

		/// <summary>max is excluded.</summary>
		public static int Range(int min, int max) { return min >= max ? min : rng.Next(min, max); }

		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
	}

	/// <summary>Fixed step of 1/60 s a frame.</summary>
	public static class Time
	{
		/// <summary>
		/// deltaTime is this constant and time counts Host.Frame steps, so neither follows real
		/// elapsed time as Unity's do.
		/// </summary>
		public static float deltaTime { get { return 1f / 60f; } }
		public static float time { get { return Host.Frame * deltaTime; } }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 960 by 640 here, where Unity reports the actual window or display size.
		/// </summary>
		public static int width { get { return 960; } }
		public static int height { get { return 640; } }
	}

	public static class Application
	{
		/// <summary>Scene n is built at the end of this frame, after every scene object is destroyed.</summary>
		public static void LoadLevel(int n) { Host.pendingLevel = n; }

		public static void Quit() { Host.Quit = true; }

		public static string dataPath { get { return Host.DataPath; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }

		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	/// <summary>Orthographic, one world unit a pixel, the screen's centre at world (0, 0).</summary>
	public class Camera : Behaviour
	{
		/// <summary>
		/// One camera that always exists, where Unity's Camera.main looks up a camera tagged
		/// MainCamera and can be null.
		/// </summary>
		public static Camera main { get; } = new Camera();

		public Ray ScreenPointToRay(Vector3 p)
		{
			return new Ray(new Vector3(p.x - Screen.width / 2f, p.y - Screen.height / 2f, -10), new Vector3(0, 0, 1));
		}
	}

	public class Collider : Component { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		/// <summary>True when the ray's x and y fall inside the box, scaled by the transform.</summary>
		public bool Raycast(Ray ray, out RaycastHit hit, float distance)
		{
			Vector3 p = transform.position, s = transform.localScale;
			hit = new RaycastHit { point = new Vector3(ray.origin.x, ray.origin.y, p.z) };
			// The distance and the ray's direction are ignored and rotation is not applied, unlike
			// Unity, which casts along the ray up to distance against the rotated box.
			return Math.Abs(ray.origin.x - (p.x + center.x * s.x)) <= Math.Abs(size.x * s.x) / 2
				&& Math.Abs(ray.origin.y - (p.y + center.y * s.y)) <= Math.Abs(size.y * s.y) / 2;
		}
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation;
	}

	public class Collision { }

	public class Material
	{
		public Color color = Color.white;
	}

	public class Renderer : Component
	{
		public Material material = new Material();
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
	}

	/// <summary>Tracked, not heard: a sound plays for clipLength seconds after Play.</summary>
	public class AudioSource : Behaviour
	{
		public float pitch = 1f;
		public float clipLength = 1f;
		float startTime;
		bool playing;

		public void Play() { playing = true; startTime = Time.time; }

		public void Stop() { playing = false; }

		public bool isPlaying { get { return playing && Time.time - startTime < clipLength; } }
	}

	public static class AudioListener
	{
		public static float volume = 1f;
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }

		public string text { get; }
	}

	public class Texture2D : Object { }
}
