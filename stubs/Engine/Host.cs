// The engine stand-in's host surface: the start and the tests register scene builders, load a
// scene, feed input and step frames here. A frame runs as the engine runs one: Start, mouse
// messages, Update, coroutines, OnGUI per input event and once to repaint, then destroys and
// scene loads at its end.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> scene = new List<GameObject>();
		internal static readonly List<Object> destroyQueue = new List<Object>();
		internal static readonly List<KeyValuePair<MonoBehaviour, IEnumerator>> coroutines = new List<KeyValuePair<MonoBehaviour, IEnumerator>>();
		internal static int pendingLevel = -1;
		static readonly Dictionary<int, Action> builders = new Dictionary<int, Action>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static Vector3 pointer, pointerDelta;
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static readonly List<Touch> touches = new List<Touch>();
		static readonly List<Event> keys = new List<Event>();
		static Vector3 lastPointer;
		static bool held, wasHeld;
		static GameObject hover, pressed;

		/// <summary>The loaded scene's number.</summary>
		public static int Scene = -1;
		public static int Frame;
		/// <summary>Set by Application.Quit: the run ends.</summary>
		public static bool Quit;
		public static string DataPath = AppContext.BaseDirectory.TrimEnd('/');
		/// <summary>Exceptions thrown by scripts; the frame goes on, as in the engine.</summary>
		public static readonly List<string> Errors = new List<string>();
		/// <summary>What the last repaint drew: kind, text and rect.</summary>
		public static readonly List<(string kind, string text, Rect rect)> Gui = new List<(string, string, Rect)>();

		/// <summary>The objects of the loaded scene, active or not, in the order they were made.</summary>
		public static IReadOnlyList<GameObject> Objects { get { return scene; } }

		public static Vector3 Pointer { get { return pointer; } }

		public static void Register(int n, Action build) { builders[n] = build; }

		public static void Seed(int seed) { Random.rng = new System.Random(seed); }

		/// <summary>A template object: in no scene, gets no messages, kept across scene loads.</summary>
		public static GameObject Prefab(string name) { return new GameObject(name, true); }

		/// <summary>Clears the scene, the input and the frame count, for a fresh run in this process.</summary>
		public static void Reset()
		{
			foreach (GameObject go in scene.ToArray()) Kill(go);
			destroyQueue.Clear(); coroutines.Clear(); axes.Clear(); touches.Clear(); keys.Clear(); Errors.Clear(); Gui.Clear();
			pointer = lastPointer = pointerDelta = new Vector3(Screen.width / 2f, Screen.height / 2f);
			held = wasHeld = Quit = false;
			hover = pressed = null;
			Frame = 0; Scene = -1; pendingLevel = -1;
		}

		public static void Load(int n) { pendingLevel = n; EndFrame(); }

		public static void MovePointer(float x, float y) { pointer = new Vector3(x, y, 0); }

		public static void Button(bool down) { held = down; }

		public static void Key(KeyCode key, char character)
		{
			keys.Add(new Event { type = EventType.KeyDown, keyCode = key, character = character });
		}

		public static void Axis(string name, float value) { axes[name] = value; }

		public static void AddTouch(TouchPhase phase, float x, float y, int finger)
		{
			touches.Add(new Touch { phase = phase, position = new Vector2(x, y), fingerId = finger });
		}

		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 60); i > 0 && !Quit; i--) Step();
		}

		public static void Step()
		{
			Task.WaitAll(WWW.pending.ToArray());
			WWW.pending.Clear();
			pointerDelta = pointer - lastPointer;
			GameObject[] now = scene.ToArray();
			foreach (GameObject go in now)
				foreach (Component c in go.components.ToArray())
					if (Live(go) && c is MonoBehaviour m && !m.started)
					{
						m.started = true;
						Send(m, "Start");
					}
			Mouse();
			foreach (GameObject go in now)
				foreach (Component c in go.components.ToArray())
					if (Live(go) && c is MonoBehaviour m && m.started) Send(m, "Update");
			foreach (var co in coroutines.ToArray())
				if (co.Key.destroyed || !Guard(co.Key, "coroutine", co.Value.MoveNext)) coroutines.Remove(co);
			Vector2 gp = new Vector2(pointer.x, Screen.height - pointer.y);
			List<Event> events = new List<Event>();
			if (held != wasHeld) events.Add(new Event { type = held ? EventType.MouseDown : EventType.MouseUp });
			events.AddRange(keys);
			events.Add(new Event { type = EventType.Repaint });
			Gui.Clear();
			foreach (Event e in events)
			{
				e.mousePosition = gp;
				Event.current = e;
				foreach (GameObject go in scene.ToArray()) SendAll(go, "OnGUI");
			}
			EndFrame();
			keys.Clear(); touches.Clear();
			wasHeld = held; lastPointer = pointer;
			Frame++;
		}

		/// <summary>Enter, over and exit go to the nearest object whose BoxCollider holds the pointer.</summary>
		static void Mouse()
		{
			Ray ray = Camera.main.ScreenPointToRay(pointer);
			GameObject over = null;
			foreach (GameObject go in scene)
			{
				BoxCollider bc = go.GetComponent<BoxCollider>();
				if (Live(go) && bc != null && bc.Raycast(ray, out RaycastHit hit, 1000) && (over == null || go.transform.position.z < over.transform.position.z))
					over = go;
			}
			if (over != hover)
			{
				if (hover) SendAll(hover, "OnMouseExit");
				if (over) SendAll(over, "OnMouseEnter");
				hover = over;
			}
			if (hover) SendAll(hover, "OnMouseOver");
			if (held && !wasHeld && hover)
			{
				pressed = hover;
				SendAll(pressed, "OnMouseDown");
			}
			if (held && pressed) SendAll(pressed, "OnMouseDrag");
			if (!held && wasHeld && pressed)
			{
				SendAll(pressed, "OnMouseUp");
				pressed = null;
			}
		}

		static void EndFrame()
		{
			foreach (Object o in destroyQueue.ToArray()) Kill(o);
			destroyQueue.Clear();
			if (pendingLevel < 0) return;
			int n = pendingLevel;
			pendingLevel = -1;
			foreach (GameObject go in scene.ToArray()) Kill(go);
			coroutines.Clear();
			hover = pressed = null;
			Scene = n;
			builders[n]();
		}

		static void Kill(Object o)
		{
			o.destroyed = true;
			if (o is GameObject go)
			{
				foreach (Component c in go.components) c.destroyed = true;
				scene.Remove(go);
			}
			else if (o is Component c)
				c.gameObject.components.Remove(c);
		}

		static bool Live(GameObject go) { return go.activeSelf && !go.destroyed; }

		static void SendAll(GameObject go, string method)
		{
			if (Live(go))
				foreach (Component c in go.components.ToArray())
					if (c is MonoBehaviour m && m.started) Send(m, method);
		}

		/// <summary>Calls the message if the class or a base class declares it, public or not.</summary>
		internal static void Send(Component c, string method)
		{
			if (!methods.TryGetValue((c.GetType(), method), out MethodInfo mi))
			{
				for (Type t = c.GetType(); t != null && mi == null && t != typeof(MonoBehaviour); t = t.BaseType)
					mi = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				methods[(c.GetType(), method)] = mi;
			}
			if (mi != null) Guard(c, method, () => { mi.Invoke(c, null); return true; });
		}

		internal static bool Guard(Object owner, string what, Func<bool> f)
		{
			try { return f(); }
			catch (Exception e)
			{
				if (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				string msg = owner.GetType().Name + "." + what + ": " + e;
				Errors.Add(msg);
				Console.WriteLine("Exception in " + msg);
				return false;
			}
		}
	}
}
