// The host's part of the player: loads a scene (or a layout file), runs frames and reads
// commands from standard input: click, send, wait, show, prefs, quit.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

static class Program
{
	static int Main(string[] args)
	{
		// Any argument that isn't an option names the scene, or a layout file's path, and a later
		// one replaces an earlier; with none, the scene "Load" loads.
		string scene = "Load", prefs = null;
		int width = 640, height = 1136;
		for (int i = 0; i < args.Length; i++)
		{
			// The size is given as WIDTHxHEIGHT: "750x1334" splits at the x into 750 and 1334.
			if (args[i] == "--screen") { string[] wh = args[++i].Split('x'); width = int.Parse(wh[0]); height = int.Parse(wh[1]); }
			else if (args[i] == "--prefs") prefs = args[++i];
			else scene = args[i];
		}
		// Seeding with Environment.TickCount makes each run draw different random numbers.
		Host.Reset(prefs, width, height, Environment.TickCount);
		Host.LoadScene(scene);
		// One frame runs before any input is read, so the scene's behaviours have had Start and a
		// first Update before the first command.
		Host.Frame();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			// Only the first space splits: "click UI Root/Button" gives the command "click" and
			// the rest "UI Root/Button". An empty line falls to the empty case and does nothing.
			string[] p = line.Trim().Split(new[] { ' ' }, 2);
			string rest = p.Length > 1 ? p[1].Trim() : "";
			switch (p[0])
			{
			case "": break;
			case "click":
				if (!Host.Click(rest)) Console.WriteLine("no clickable " + rest);
				// A frame follows even when nothing was clicked, so whatever OnClick set going
				// shows before the next command, such as new behaviours started or objects
				// destroyed and a scene loaded at the end of the frame.
				Host.Frame();
				break;
			case "send":
				Send(rest);
				Host.Frame();
				break;
			case "wait": Host.Wait(float.Parse(rest, CultureInfo.InvariantCulture)); break;
			case "show": Show(rest); break;
			case "prefs": foreach (string l in PlayerPrefs.Lines()) Console.WriteLine(l); break;
			case "quit": Host.Quit(); return 0;
			default: Console.WriteLine("commands: click PATH, send PATH METHOD [ARG], wait SECONDS, show [PATH], prefs, quit"); break;
			}
		}
		Host.Quit();
		return 0;
	}

	// "send PATH METHOD [ARG]": the path may hold spaces, so the method is the first word after it
	// that the object answers to.
	static void Send(string rest)
	{
		string[] w = rest.Split(' ');
		// The longest run of leading words that names an object is tried first. For "send UI
		// Root/Panel Show 3", w is UI, Root/Panel, Show, 3: i = 3 finds no object "UI Root/Panel
		// Show", and i = 2 finds "UI Root/Panel", so the method is "Show" with the int 3. The loop
		// stops at i = 1, so the path keeps at least one word.
		for (int i = w.Length - 1; i >= 1; i--)
		{
			GameObject go = Host.FindPath(string.Join(" ", w.Take(i)));
			if (go == null) continue;
			// Every word after the method joins into one argument, so text may hold spaces; it is
			// sent as an int when it parses as one, else as a string.
			string arg = i + 1 < w.Length ? string.Join(" ", w.Skip(i + 1)) : null;
			int n;
			if (arg == null) go.SendMessage(w[i]);
			else if (int.TryParse(arg, out n)) go.SendMessage(w[i], n);
			else go.SendMessage(w[i], arg);
			return;
		}
		Console.WriteLine("no object in: " + rest);
	}

	static void Show(string path)
	{
		if (path.Length > 0)
		{
			GameObject go = Host.FindPath(path);
			if (go == null) Console.WriteLine("no object " + path);
			else Show(go, 0);
			return;
		}
		foreach (GameObject root in Host.Roots()) Show(root, 0);
	}

	static void Show(GameObject go, int depth)
	{
		// An inactive object is left out together with all its children.
		if (!go.activeSelf) return;
		Console.WriteLine(new string(' ', depth * 2) + go.name + Describe(go));
		for (int i = 0; i < go.transform.childCount; i++) Show(go.transform.GetChild(i).gameObject, depth + 1);
	}

	// What a screen would show of the object.
	static string Describe(GameObject go)
	{
		StringBuilder sb = new StringBuilder();
		Vector3 v = go.transform.localPosition;
		// Rounding comes first, so an offset such as 0.4,0.3 prints no pos at all.
		int x = (int)Math.Round(v.x), y = (int)Math.Round(v.y);
		if (x != 0 || y != 0) sb.AppendFormat(CultureInfo.InvariantCulture, " pos={0},{1}", x, y);
		UISprite s = go.GetComponent<UISprite>();
		// A fill prints only when it is under 1, with at most two decimals: 0.5 gives fill=0.5.
		if (s != null && s.enabled) sb.Append(" sprite=" + s.spriteName + (s.fillAmount < 1f ? string.Format(CultureInfo.InvariantCulture, " fill={0:0.##}", s.fillAmount) : ""));
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null && w.alpha < 1f) sb.AppendFormat(CultureInfo.InvariantCulture, " alpha={0:0.##}", w.alpha);
		if (w != null && (w.color.r < 1f || w.color.g < 1f || w.color.b < 1f)) sb.AppendFormat(CultureInfo.InvariantCulture, " color={0:0.00},{1:0.00},{2:0.00}", w.color.r, w.color.g, w.color.b);
		UILabel l = go.GetComponent<UILabel>();
		if (l != null) sb.Append(" text=\"" + l.text.Replace("\n", "\\n") + "\"");
		AudioSource a = go.GetComponent<AudioSource>();
		if (a != null && a.isPlaying) sb.Append(" playing" + (a.loop ? " loop" : ""));
		Animation an = go.GetComponent<Animation>();
		if (an != null) foreach (string c in an.clips) if (an.IsPlaying(c)) sb.Append(" anim=" + c);
		BoxCollider bc = go.GetComponent<BoxCollider>();
		if (bc != null && !bc.enabled) sb.Append(" collider off");
		Camera cam = go.GetComponent<Camera>();
		string rect = cam == null ? "" : string.Format(CultureInfo.InvariantCulture, " rect={0:0.##},{1:0.##},{2:0.##},{3:0.##}", cam.rect.x, cam.rect.y, cam.rect.width, cam.rect.height);
		// As it rounds: 640x1136's bars against 9:16 (under a pixel a side) are left out.
		if (rect != " rect=0,0,1,1") sb.Append(rect);
		// A material's queue is 2000 (Geometry) until set.
		Renderer r = go.GetComponent<Renderer>();
		if (r != null && r.material.renderQueue != 2000) sb.AppendFormat(CultureInfo.InvariantCulture, " queue={0}", r.material.renderQueue);
		return sb.ToString();
	}
}
