// The start: does Unity's part (see README): starts the stand-ins, loads the start scene, runs the frame loop and
// delivers the player's clicks and typing from the commands read from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using EldaTix;
using ExitGames.Client.Photon;
using PhpServer;
using UnityEngine;

public static class Program
{
	public static readonly Dictionary<string, Action<string, TextWriter>> commands = new Dictionary<string, Action<string, TextWriter>>
	{
		{ "wait", (arg, output) => Wait(float.Parse(arg, CultureInfo.InvariantCulture)) },
		{ "click", (arg, output) => Click(arg, output) },
		{ "type", (arg, output) => Type(arg, output) },
		{ "hold", (arg, output) => Hold(arg, output) },
		{ "show", (arg, output) => Show(arg, output) },
		{ "key", (arg, output) => Key(arg, output) },
		{ "drag", (arg, output) => Drag(arg, output) },
		{ "server", (arg, output) => Server(arg, output) },
	};

	//the PHP stand-in's answers (a path from the repository's root, as the replies file's)
	public const string PhpReplies = "stubs/PhpServer/replies.json";

	public static int Main(string[] args)
	{
		foreach (string replies in args) GameServerStandIn.LoadReplies(replies);
		PhpServerStandIn.Start();
		if (File.Exists(PhpReplies)) PhpServerStandIn.LoadReplies(PhpReplies);
		EngineLoop.BasePath = Path.Combine(AppContext.BaseDirectory, "PlayerData");
		StartScene();
		return Run(Console.In, Console.Out);
	}

	//the start scene: the director, the scene manager with the start scene and the city, as the scene file holds them
	public static void StartScene()
	{
		GameObject scene = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Scene/Main", typeof(GameObject)));
		scene.name = "Main";
	}

	public static int Run(TextReader input, TextWriter output)
	{
		string line;
		while (!EngineLoop.QuitRequested && (line = input.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0) continue;
			int space = line.IndexOf(' ');
			string name = space < 0 ? line : line.Substring(0, space), arg = space < 0 ? "" : line.Substring(space + 1).Trim();
			if (name == "quit") break;
			if (commands.TryGetValue(name, out var command)) command(arg, output);
			else output.WriteLine("unknown command: " + name);
		}
		return 0;
	}

	//frames for seconds of game time; a frame starts when the worker threads of the frames before have finished
	public static void Wait(float seconds)
	{
		for (float t = 0; t < seconds - 1e-4f; t += EngineLoop.FrameTime)
		{
			while (Loom.Running > 0) Thread.Sleep(1);
			EngineLoop.Step(EngineLoop.FrameTime);
		}
	}

	//the object at path: in the open windows (the last opened first, the window's name may lead the path), then in the scene
	public static GameObject Find(string path)
	{
		foreach (TEWindow win in TEWindowManager.getQueneWindowList().AsEnumerable().Reverse())
		{
			if (!win.gameObject.activeInHierarchy) continue;
			Transform t = path.StartsWith(win.name + "/") ? win.transform.Find(path.Substring(win.name.Length + 1)) : win.transform.Find(path);
			if (path == win.name) t = win.transform;
			if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
		}
		TESceneManager manager = TESceneMagBase.GetManager();
		if (manager == null) return null;
		Transform found = manager.transform.Find(path) ?? manager.GetScene()?.Find(path);
		return found != null ? found.gameObject : null;
	}

	static void Click(string path, TextWriter output)
	{
		GameObject go = Find(path);
		if (go == null) output.WriteLine("not found: " + path);
		else if (go.GetComponentInParent<TEWindow>() == null) EasyTouch.Tap(go);
		else if (!UICamera.Click(go)) output.WriteLine("not clickable: " + path);
	}

	//a long press on the object at path for seconds of game time: a window's node gets NGUI's press, a scene object EasyTouch's
	static void Hold(string arg, TextWriter output)
	{
		string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		GameObject go = parts.Length == 2 ? Find(parts[0]) : null;
		if (go == null)
		{
			output.WriteLine("not found: " + arg);
			return;
		}
		float seconds = float.Parse(parts[1], CultureInfo.InvariantCulture), held = 0;
		if (go.GetComponentInParent<TEWindow>() != null)
		{
			if (!UICamera.Hold(go, () => Wait(seconds))) output.WriteLine("not clickable: " + parts[0]);
			return;
		}
		for (EasyTouch.LongTap(go, 0, false); held < seconds - 1e-4f; EasyTouch.LongTap(go, held, false))
		{
			Wait(EngineLoop.FrameTime);
			held += EngineLoop.FrameTime;
		}
		EasyTouch.LongTap(go, held, true);
	}

	//a one-finger drag on the object at path by dx, dy screen pixels: a window's node gets UICamera.Drag, a scene object
	//EasyTouch's, a frame after each step
	static void Drag(string arg, TextWriter output)
	{
		string[] parts = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		GameObject go = parts.Length == 3 ? Find(parts[0]) : null;
		Vector2 delta = go != null ? new Vector2(float.Parse(parts[1], CultureInfo.InvariantCulture), float.Parse(parts[2], CultureInfo.InvariantCulture)) : default;
		if (go == null) output.WriteLine("not found: " + arg);
		else if (go.GetComponentInParent<TEWindow>() == null) EasyTouch.Drag(go, delta, () => Wait(EngineLoop.FrameTime));
		else if (!UICamera.Drag(go, delta)) output.WriteLine("not draggable: " + arg);
	}

	static void Type(string arg, TextWriter output)
	{
		int space = arg.IndexOf(' ');
		string path = space < 0 ? arg : arg.Substring(0, space);
		GameObject go = Find(path);
		UIInput input = go != null ? go.GetComponent<UIInput>() : null;
		if (input == null) output.WriteLine("no input at: " + path);
		else input.value = space < 0 ? "" : arg.Substring(space + 1);
	}

	//a key (KeyCode name) pressed and released during one frame
	static void Key(string name, TextWriter output)
	{
		KeyCode key;
		if (!Enum.TryParse(name, out key))
		{
			output.WriteLine("unknown key: " + name);
			return;
		}
		EngineLoop.KeysUp.Add(key);
		Wait(EngineLoop.FrameTime);
	}

	//the game server's stand-in taken down (the connection dropped, connects fail) or up again
	static void Server(string arg, TextWriter output)
	{
		if (arg != "down" && arg != "up")
		{
			output.WriteLine("server down|up, not: " + arg);
			return;
		}
		GameServerStandIn.Reachable = arg == "up";
		if (arg == "down") GameServerStandIn.Drop();
	}

	static void Show(string path, TextWriter output)
	{
		if (path.Length > 0)
		{
			GameObject go = Find(path);
			if (go == null) output.WriteLine("not found: " + path);
			else Print(go.transform, 0, output);
			return;
		}
		foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null && t.name != "[DOTween]"))
		{
			Print(root, 0, output);
		}
	}

	static void Print(Transform t, int depth, TextWriter output)
	{
		if (!t.gameObject.activeInHierarchy) return;
		UILabel label = t.GetComponent<UILabel>();
		output.WriteLine(new string(' ', depth * 2) + t.name + (label != null ? ": " + label.text.Replace("\n", "\\n") : ""));
		foreach (Transform child in t)
		{
			Print(child, depth + 1, output);
		}
	}

	//the text of the label at path (null when there is none)
	public static string Label(string path)
	{
		GameObject go = Find(path);
		UILabel label = go != null ? go.GetComponent<UILabel>() : null;
		return label != null ? label.text : null;
	}
}
