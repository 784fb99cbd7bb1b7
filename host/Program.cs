// The start: does Unity's part (see README): runs the engine's frame loop on the commands read from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
	static readonly Dictionary<string, Action<string, TextWriter>> commands = new Dictionary<string, Action<string, TextWriter>>
	{
		{ "wait", (arg, output) => EngineLoop.Run(float.Parse(arg, CultureInfo.InvariantCulture)) },
	};

	public static int Main(string[] args)
	{
		return Run(Console.In, Console.Out);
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
}
