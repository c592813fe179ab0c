// The start: loads scene 0 with the chosen platform and seed, then reads standard input a line at
// a time and turns each line into input and frames (see the README for the commands).
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		int seed = 0;
		// The seed is the argument that follows "--seed", so "--seed 7" seeds Random with 7;
		// without the flag it stays 0.
		int at = Array.IndexOf(args, "--seed");
		if (at >= 0) seed = int.Parse(args[at + 1]);
		// The platform is the first argument that spells a Main.Platform member name, for example
		// "Web"; a bare seed number never matches because Enum.IsDefined on a string compares
		// names only.
		string platform = args.FirstOrDefault(a => Enum.IsDefined(typeof(global::Main.Platform), a)) ?? "Web";
		Boot(platform, seed);
		string line;
		// The loop ends at the end of input, at a line reading "quit", or once Host.Quit has been
		// set during a frame.
		while (!Host.Quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
		{
			// A missing argument, an unparsable number or an unknown KeyCode or TouchPhase name
			// prints "cannot read" and reading goes on; other exception types are not caught here.
			try { Console.Write(Do(line)); }
			catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
			{
				Console.WriteLine("cannot read: " + line);
			}
		}
		return 0;
	}

	/// <summary>The build setting Main.m_Platform, a seeded Random, then scene 0.</summary>
	public static void Boot(string platform, int seed)
	{
		global::Main.m_Platform = (global::Main.Platform)Enum.Parse(typeof(global::Main.Platform), platform);
		Host.Reset();
		Host.Seed(seed);
		Scenes.Register();
		Host.Load(0);
	}

	static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static void Frame() { Host.Step(); }

	/// <summary>Carries out one typed line; returns what it prints.</summary>
	public static string Do(string line)
	{
		// The line splits into at most two parts, so "type" and "click" receive their whole text
		// with its spaces, for example "click Jester text".
		string[] w = line.Trim().Split(' ', 2);
		string[] a = w.Length > 1 ? w[1].Split(' ', StringSplitOptions.RemoveEmptyEntries) : new string[0];
		switch (w[0])
		{
			// An empty line or a lone "#" does nothing; longer "#..." words are passed over at the
			// default case.
			case "": case "#": break;
			// Host.Run steps round(seconds x 60) frames, so "wait 0.5" runs 30 frames.
			case "wait": Host.Run(F(a[0])); break;
			case "mouse": case "move": Host.MovePointer(F(a[0]), F(a[1])); Frame(); break;
			case "press":
				// The argument is first tried as a name; only when no object or GUI button has
				// that name is it read as x and y.
				if (!PointAt(w[1])) Host.MovePointer(F(a[0]), F(a[1]));
				// The first frame lets the moved pointer settle as the hover target, and the
				// second turns the held button into OnMouseDown and a GUI MouseDown.
				Frame(); Host.Button(true); Frame();
				break;
			case "release": Host.Button(false); Frame(); break;
			case "click":
				// Unlike press, click takes only a name, never coordinates.
				if (!PointAt(w[1])) return "nothing named " + w[1] + "\n";
				// The three frames give the hover, the press and the release; GUI.Button reports
				// true only on the release frame.
				Frame(); Host.Button(true); Frame(); Host.Button(false); Frame();
				break;
			case "key":
				KeyCode k = (KeyCode)Enum.Parse(typeof(KeyCode), a[0]);
				// Letters map to lower case, for example KeyCode.C gives 'a' + 2 = 'c';
				// GUI.TextField appends only characters from ' ' up, so Return's '\n' and the '\0'
				// of other keys add nothing.
				Host.Key(k, k >= KeyCode.A && k <= KeyCode.Z ? (char)('a' + (k - KeyCode.A)) : k == KeyCode.Space ? ' ' : k == KeyCode.Return ? '\n' : '\0');
				Frame();
				break;
			case "type":
				foreach (char c in w[1])
				{
					// Each character becomes one key event and one frame: 'q' gives KeyCode.Q, '3'
					// gives Alpha3, and punctuation gives KeyCode.None while keeping its
					// character, so text fields still receive it.
					Host.Key(char.IsLetter(c) ? KeyCode.A + (char.ToUpper(c) - 'A') : char.IsDigit(c) ? KeyCode.Alpha0 + (c - '0') : c == ' ' ? KeyCode.Space : KeyCode.None, c);
					Frame();
				}
				break;
			// An axis value stays set until it is changed, and no frame runs here.
			case "axis": Host.Axis(a[0], F(a[1])); break;
			case "touch":
				TouchPhase phase = (TouchPhase)Enum.Parse(typeof(TouchPhase), a[0], true);
				// The phase name is matched ignoring case, the finger defaults to 0, and Host
				// drops touches after each frame, so a touch lasts one frame.
				Host.AddTouch(phase, F(a[1]), F(a[2]), a.Length > 3 ? int.Parse(a[3]) : 0);
				Frame();
				break;
			case "show": return Show();
			default:
				if (!w[0].StartsWith("#")) return "unknown command: " + w[0] + "\n";
				break;
		}
		return string.Empty;
	}

	/// <summary>Puts the pointer on the active object, or the last repaint's GUI button, with that name.</summary>
	static bool PointAt(string name)
	{
		GameObject go = GameObject.Find(name);
		if (go != null)
		{
			// Positions are taken as offsets from the screen centre, so an object at (0, 100) puts
			// the pointer at (width/2, height/2 + 100).
			Host.MovePointer(go.transform.position.x + Screen.width / 2f, go.transform.position.y + Screen.height / 2f);
			return true;
		}
		// Host.Gui holds what the last repaint drew, so a button appears here only after a frame
		// has drawn it.
		foreach (var c in Host.Gui)
			if (c.kind == "Button" && c.text == name)
			{
				// GUI rects count y from the top, so the centre is flipped into the pointer's y-up
				// pixels; Host.Step flips it back for the GUI events.
				Host.MovePointer(c.rect.x + c.rect.width / 2, Screen.height - (c.rect.y + c.rect.height / 2));
				return true;
			}
		return false;
	}

	/// <summary>The screen, top to bottom and left to right: each active object and what shows of it.</summary>
	public static string Show()
	{
		StringBuilder sb = new StringBuilder("scene " + Host.Scene + "\n");
		// Rows run from top to bottom by y rounded to a whole number, so objects less than half a
		// unit apart share a row and are ordered by x.
		foreach (GameObject go in Host.Objects.Where(o => o.active).OrderBy(o => -Math.Round(o.transform.position.y)).ThenBy(o => o.transform.position.x))
		{
			sb.AppendFormat(CultureInfo.InvariantCulture, "{0} {1:0} {2:0}", go.name, go.transform.position.x, go.transform.position.y);
			SpriteBase s = go.GetComponent<SpriteBase>();
			if (s != null)
			{
				SpriteAnim cur = s.GetCurAnim();
				// "static" means the sprite has no current animation, and "held" means it has one
				// that is not playing.
				sb.Append(cur == null ? " static" : " anim " + cur.name + " frame " + cur.GetCurPosition() + (s.IsAnimating() ? "" : " held"));
				sb.AppendFormat(CultureInfo.InvariantCulture, " alpha {0:0.##} facing {1}", s.color.a, s.facing);
			}
			TextMesh tm = go.GetComponent<TextMesh>();
			if (tm != null)
			{
				Color c = go.renderer.material.color;
				sb.AppendFormat(CultureInfo.InvariantCulture, " text \"{0}\" color {1:0.##},{2:0.##},{3:0.##},{4:0.##}", tm.text, c.r, c.g, c.b, c.a);
			}
			AudioSource au = go.GetComponent<AudioSource>();
			if (au != null && au.isPlaying) sb.Append(" playing");
			sb.Append('\n');
		}
		// GUI lines come after the objects and come from the last repaint.
		foreach (var c in Host.Gui)
			sb.Append("GUI " + c.kind + " \"" + c.text + "\"\n");
		return sb.ToString();
	}
}
