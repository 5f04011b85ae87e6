// Stand-in for the Unity player (the host): loads a scene, runs the engine's frame loop at about 60 frames a second
// and executes input commands, one a line, read from stdin (type, click, drag, key, wait, until, screen, world, quit), see README.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

static class Program
{
	const double FrameSeconds = 1.0 / 60;
	const int DragFrames = 5;

	// Lines from stdin; null marks its end.
	static readonly ConcurrentQueue<string> input = new ConcurrentQueue<string>();
	static readonly Stopwatch clock = Stopwatch.StartNew();
	static double nextFrame;

	static int Main(string[] args)
	{
		Console.OutputEncoding = new UTF8Encoding(false);
		Console.InputEncoding = new UTF8Encoding(false);
		if (args.Length != 1)
		{
			Console.Error.WriteLine("usage: UnityPlayer SCENE   (SCENE: Hop, HexTest, PhotonTest)");
			return 2;
		}
		EngineHost.LoadPlayerPrefs(Environment.GetEnvironmentVariable("HOP_PLAYERPREFS") ?? "playerprefs.txt");
		switch (args[0])
		{
			case "Hop":
				new GameObject("HopApplicationLauncher").AddComponent<App.HopApplicationLauncher>();
				break;
			case "HexTest":
			{
				new GameObject("Main Camera").AddComponent<Camera>();
				new GameObject("Canvas").AddComponent<Canvas>();
				var map = new GameObject("HexMap");
				map.SetActive(false);
				var hexMap = map.AddComponent<HexTest.HexMap>();
				hexMap.cellPrefab = Resources.Load<GameObject>("Heroes/Cell");
				hexMap.cellUIPrefab = Resources.Load<GameObject>("Tests/HexTest/CellUI");
				map.SetActive(true);
				break;
			}
			case "PhotonTest":
				new GameObject("PhotonTestLauncher").AddComponent<Tests.PhotonTest.PhotonTestLauncher>();
				break;
			default:
				Console.Error.WriteLine("unknown scene: " + args[0] + "   (SCENE: Hop, HexTest, PhotonTest)");
				return 2;
		}

		var reader = new Thread(() =>
		{
			string line;
			while ((line = Console.In.ReadLine()) != null)
			{
				input.Enqueue(line);
			}
			input.Enqueue(null);
		});
		reader.IsBackground = true;
		reader.Start();

		while (true)
		{
			string line;
			// Unlike the Unity player, whose frames never wait on input, frames here run only
			// while no input line is waiting. A command such as type or screen runs between two
			// frames, and several queued lines run with no frame between them.
			if (!input.TryDequeue(out line))
			{
				Frame();
				continue;
			}
			if (line == null || !Execute(line.Trim()))
			{
				break;
			}
			Console.Out.Flush();
		}
		EngineHost.Quit();
		Console.Out.Flush();
		Environment.Exit(0);
		return 0;
	}

	// One frame, about 1/60 s after the previous one.
	static void Frame()
	{
		double wait = nextFrame - clock.Elapsed.TotalSeconds;
		if (wait > 0)
		{
			Thread.Sleep(TimeSpan.FromSeconds(wait));
		}
		// Unity's player paces frames by vsync or Application.targetFrameRate. Here a late frame
		// is not followed by catch-up frames: a frame planned for 1.000 s that starts at 1.050 s
		// sets the next one for about 1.067 s.
		nextFrame = Math.Max(nextFrame, clock.Elapsed.TotalSeconds) + FrameSeconds;
		EngineHost.RunFrame();
	}

	static void RunFor(double seconds)
	{
		double end = clock.Elapsed.TotalSeconds + seconds;
		do
		{
			Frame();
		}
		while (clock.Elapsed.TotalSeconds < end);
	}

	// False on quit.
	static bool Execute(string line)
	{
		if (line.Length == 0 || line.StartsWith("#"))
		{
			return true;
		}
		string rest = line;
		string command = NextToken(ref rest);
		switch (command)
		{
			case "type":
			{
				string path = NextToken(ref rest);
				var go = Find(path);
				if (go == null)
				{
					break;
				}
				var field = go.GetComponent<InputField>();
				if (field == null)
				{
					Console.WriteLine("no input field: " + path);
					break;
				}
				field.text = Unquote(rest);
				break;
			}
			case "click":
			{
				var go = Find(Unquote(rest));
				if (go == null)
				{
					break;
				}
				// A click is one frame with the button pressed and one with it released, the
				// pointer set on the object, in place of device input as in Unity's player.
				EngineHost.SetPointer(go);
				EngineHost.PressMouse();
				Frame();
				EngineHost.ReleaseMouse();
				Frame();
				break;
			}
			case "drag":
			{
				var from = Find(NextToken(ref rest));
				var to = Find(NextToken(ref rest));
				if (from == null || to == null)
				{
					break;
				}
				EngineHost.SetPointer(from);
				EngineHost.PressMouse();
				for (int i = 0; i < DragFrames; i++)
				{
					Frame();
				}
				EngineHost.SetPointer(to);
				for (int i = 0; i < DragFrames; i++)
				{
					Frame();
				}
				EngineHost.ReleaseMouse();
				Frame();
				break;
			}
			case "key":
			{
				KeyCode key;
				if (!Enum.TryParse(rest, true, out key) || !Enum.IsDefined(typeof(KeyCode), key))
				{
					Console.WriteLine("no key: " + rest);
					break;
				}
				EngineHost.PressKey(key);
				Frame();
				break;
			}
			case "wait":
			{
				double seconds;
				if (!double.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
				{
					Console.WriteLine("bad seconds: " + rest);
					break;
				}
				RunFor(seconds);
				break;
			}
			case "until":
			{
				string text;
				double timeout;
				ParseUntil(rest, out text, out timeout);
				double end = clock.Elapsed.TotalSeconds + timeout;
				while (!ScreenText().Contains(text))
				{
					if (clock.Elapsed.TotalSeconds >= end)
					{
						Console.WriteLine("until: timeout: " + text);
						break;
					}
					Frame();
				}
				break;
			}
			case "screen":
				Console.Write(ScreenText());
				Console.WriteLine("--");
				break;
			case "world":
				Console.Write(WorldText());
				Console.WriteLine("--");
				break;
			case "quit":
				return false;
			default:
				Console.WriteLine("unknown command: " + line);
				break;
		}
		return true;
	}

	// "until TEXT [SECONDS]": TEXT may be quoted; unquoted, a last word that is a number is the timeout.
	static void ParseUntil(string rest, out string text, out double timeout)
	{
		timeout = 10;
		string tail = rest;
		if (rest.StartsWith("\""))
		{
			text = NextToken(ref tail);
		}
		else
		{
			int space = rest.LastIndexOf(' ');
			double seconds;
			if (space > 0 && double.TryParse(rest.Substring(space + 1), NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
			{
				text = rest.Substring(0, space).TrimEnd();
				timeout = seconds;
				return;
			}
			text = rest;
			tail = "";
		}
		if (tail.Length > 0)
		{
			double.TryParse(tail, NumberStyles.Float, CultureInfo.InvariantCulture, out timeout);
		}
	}

	// The next word, or a "quoted string"; rest keeps what follows.
	static string NextToken(ref string rest)
	{
		rest = rest.TrimStart();
		string token;
		if (rest.StartsWith("\""))
		{
			int end = rest.IndexOf('"', 1);
			if (end < 0)
			{
				end = rest.Length;
			}
			token = rest.Substring(1, end - 1);
			rest = end + 1 < rest.Length ? rest.Substring(end + 1) : "";
		}
		else
		{
			int end = rest.IndexOf(' ');
			token = end < 0 ? rest : rest.Substring(0, end);
			rest = end < 0 ? "" : rest.Substring(end + 1);
		}
		rest = rest.TrimStart();
		return token;
	}

	static string Unquote(string s)
	{
		s = s.Trim();
		return s.Length >= 2 && s.StartsWith("\"") && s.EndsWith("\"") ? s.Substring(1, s.Length - 2) : s;
	}

	static string PathOf(GameObject go)
	{
		var t = go.transform;
		string path = t.name;
		for (t = t.parent; t != null; t = t.parent)
		{
			path = t.name + "/" + path;
		}
		return path;
	}

	// The newest active object whose path ends with PATH (on "/" boundaries).
	static GameObject Find(string path)
	{
		path = path.Trim('/');
		var objects = EngineHost.objects;
		for (int i = objects.Count - 1; i >= 0; i--)
		{
			var go = objects[i];
			if (!go.activeInHierarchy)
			{
				continue;
			}
			string full = PathOf(go);
			if (full == path || full.EndsWith("/" + path))
			{
				return go;
			}
		}
		Console.WriteLine("no object: " + path);
		return null;
	}

	// Active objects in hierarchy order: roots in creation order, then their children.
	static List<GameObject> ActiveObjects()
	{
		var list = new List<GameObject>();
		foreach (var go in EngineHost.objects)
		{
			if (go.transform.parent == null)
			{
				AddActive(go.transform, list);
			}
		}
		return list;
	}

	static void AddActive(Transform t, List<GameObject> list)
	{
		if (!t.gameObject.activeInHierarchy)
		{
			return;
		}
		list.Add(t.gameObject);
		for (int i = 0; i < t.childCount; i++)
		{
			AddActive(t.GetChild(i), list);
		}
	}

	// Each active UI object with a Text, InputField or Button: PATH "text" [button].
	static string ScreenText()
	{
		var result = new StringBuilder();
		foreach (var go in ActiveObjects())
		{
			if (!(go.transform is RectTransform))
			{
				continue;
			}
			var label = go.GetComponent<Text>();
			var field = go.GetComponent<InputField>();
			var button = go.GetComponent<Button>();
			bool hasLabel = label != null && label.enabled;
			bool hasField = field != null && field.enabled;
			bool hasButton = button != null && button.enabled;
			if (!hasLabel && !hasField && !hasButton)
			{
				continue;
			}
			string text = hasLabel ? label.text : hasField ? field.text : "";
			result.Append(PathOf(go)).Append(" \"").Append(Escape(text)).Append('"');
			if (hasButton)
			{
				result.Append(" [button]");
			}
			result.Append('\n');
		}
		return result.ToString();
	}

	// Each active non-UI object: PATH (x, y, z) and its MeshRenderer's colour when it has one.
	static string WorldText()
	{
		var result = new StringBuilder();
		foreach (var go in ActiveObjects())
		{
			if (go.transform is RectTransform)
			{
				continue;
			}
			result.Append(PathOf(go)).Append(' ').Append(go.transform.position);
			var renderer = go.GetComponent<MeshRenderer>();
			if (renderer != null)
			{
				result.Append(' ').Append(renderer.material.color);
			}
			result.Append('\n');
		}
		return result.ToString();
	}

	static string Escape(string s)
	{
		return s.Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n").Replace("\r", "\\r");
	}
}
