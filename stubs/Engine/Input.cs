// Stand-in for the game engine's input, immediate-mode GUI and web request (Input, Touch, Event,
// GUI, WWW): the input is what Host feeds in; the GUI records what it would draw.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public Vector2 position;
		public int fingerId;
		public TouchPhase phase;
	}

	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow
	}

	public static class Input
	{
		/// <summary>The pointer in screen pixels, y up.</summary>
		public static Vector3 mousePosition { get { return Host.pointer; } }

		/// <summary>This frame's touches.</summary>
		public static Touch[] touches { get { return Host.touches.ToArray(); } }

		/// <summary>"Mouse X"/"Mouse Y": the pointer's movement this frame; others: what the host holds.</summary>
		public static float GetAxis(string axisName)
		{
			if (axisName == "Mouse X") return Host.pointerDelta.x;
			if (axisName == "Mouse Y") return Host.pointerDelta.y;
			return Host.axes.TryGetValue(axisName, out float v) ? v : 0f;
		}
	}

	public enum EventType { MouseDown, MouseUp, KeyDown, Repaint }

	public class Event
	{
		public static Event current;
		public EventType type;
		public KeyCode keyCode;
		public char character;
		/// <summary>GUI coordinates: y from the top.</summary>
		public Vector2 mousePosition;
	}

	public class GUIStyle
	{
		public string name;
	}

	public class GUISkin : Object
	{
		public GUIStyle GetStyle(string styleName) { return new GUIStyle { name = styleName }; }
	}

	public static class GUI
	{
		public static GUISkin skin = new GUISkin();

		static void Draw(string kind, string text, Rect r)
		{
			if (Event.current.type == EventType.Repaint) Host.Gui.Add((kind, text, r));
		}

		/// <summary>True on a MouseUp inside its rect.</summary>
		public static bool Button(Rect position, string text)
		{
			Draw("Button", text, position);
			return Event.current.type == EventType.MouseUp && position.Contains(Event.current.mousePosition);
		}

		public static void Box(Rect position, string text, GUIStyle style) { Draw("Box", text, position); }

		/// <summary>Typed characters are added up to maxLength; Backspace removes one.</summary>
		public static string TextField(Rect position, string text, int maxLength)
		{
			Event e = Event.current;
			if (e.type == EventType.KeyDown)
			{
				if (e.keyCode == KeyCode.Backspace && text.Length > 0) text = text.Substring(0, text.Length - 1);
				else if (e.character >= ' ' && text.Length < maxLength) text += e.character;
			}
			Draw("TextField", text, position);
			return text;
		}

		public static void SetNextControlName(string controlName) { }

		public static void FocusControl(string controlName) { }
	}

	/// <summary>
	/// An HTTP GET through HttpClient with its default proxy (http_proxy). The host waits for every
	/// request before its next frame.
	/// </summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		internal static readonly List<Task> pending = new List<Task>();
		readonly Task task;
		string body = string.Empty, failure;

		public WWW(string url)
		{
			task = Task.Run(() => {
				try
				{
					HttpResponseMessage r = client.GetAsync(url).GetAwaiter().GetResult();
					string s = r.Content.ReadAsStringAsync().GetAwaiter().GetResult();
					if (r.IsSuccessStatusCode) body = s;
					else failure = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
				catch (Exception e) { failure = e.Message; }
			});
			pending.Add(task);
		}

		public bool isDone { get { return task.IsCompleted; } }

		public string text { get { return isDone ? body : string.Empty; } }

		public string error { get { return isDone ? failure : null; } }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
	}
}
