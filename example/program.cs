// Starts the game on the engine stand-in: the data folder (the maps and the stored prefs) is the
// first argument, else the build output's copy of the maps; "net" as an argument starts it on a
// local network. Then one command a line from standard input.
using System;
using System.IO;
using UnityEngine;

public static class program {
	public static void Main(string[] args) {
		string data = args.Length > 0 && args[0] != "net" ? Path.GetFullPath(args[0]) : AppContext.BaseDirectory.TrimEnd('/');
		host game = new host(data, Array.IndexOf(args, "net") >= 0);
		Console.WriteLine("started, data in " + data + "; type help for the commands");
		string line;
		while (!game.quit && (line = Console.ReadLine()) != null) {
			if (line.Trim().Length > 0) Console.WriteLine(game.Do(line));
		}
	}
}
