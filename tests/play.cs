// Helpers for the tests: a fresh data folder with the maps, the host's scene on it, and the taps
// that a player makes to reach a level.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class play {
	// Levels as "rows|bombs|stars": five rows of seven block types, the bomb types, three x,z.
	public const string stars = "2.84,1.31 3.72,1.31 4.6,1.31";
	public static readonly string[] levels = {
		"0000000 0000000 0001000 0000000 0000000|1|5.48,2.93 6.36,2.93 1.96,1.31",
		"1000000 0000000 0000000 0000000 0000001|2|" + stars,
		"1000001 0000000 0000000 0000000 0000000|33|" + stars,
		"0000001 0000000 0004000 0000000 0000000|41|" + stars,
		"0001000 0000000 0000030 0000000 5000000|1444411|" + stars,
		"1000000 0000000 0002000 0000000 0000000|11|" + stars,
		"1000000 0000000 0000000 0000000 0000000|21|" + stars,
	};

	// Seven test levels, then copies of the first up to 24; without level "skip", renumbered.
	public static string maps(int skip = 0) {
		string text = "";
		for (int n = 1, number = 1; n <= 24; n++) {
			if (n == skip) continue;
			string[] parts = levels[n <= levels.Length ? n - 1 : 0].Split('|');
			text += "-Level " + number++ + "-\n";
			foreach (string row in parts[0].Split(' ')) text += string.Join(",", row.ToCharArray()) + "\n";
			text += "-Bombs-\n" + string.Join(",", parts[1].PadRight(7, '0').ToCharArray()) + (parts[1].Length == 7 ? ",\n" : "\n") + "-Score-\n200,100\n-Collectibles-\n" + parts[2].Replace(' ', '\n') + "\n";
		}
		return text;
	}

	public static host start(string maps1 = null, string prefs = "", bool net = false) {
		string dir = Directory.CreateTempSubdirectory("blocks").FullName;
		foreach (string file in Directory.GetFiles(AppContext.BaseDirectory, "maps*.txt")) File.Copy(file, Path.Combine(dir, Path.GetFileName(file)));
		if (maps1 != null) File.WriteAllText(dir + "/maps1.txt", maps1);
		File.WriteAllText(dir + "/prefs.txt", prefs.Replace('=', '\t'));
		return new host(dir, net);
	}

	public static host worldSelect(host h) {
		h.Do("wait 1");
		h.Do("tap 5 5");
		h.Do("wait 0.5");
		return h;
	}

	// Levels 1 to n unlocked; the tutorial, if any, is waited out.
	public static host level(int n, string prefs = "", bool sound = true) {
		for (int i = 2; i <= n; i++) prefs += "\nLevelUnlocked 1-" + i + "=1";
		host h = worldSelect(start(maps(), prefs.Trim() + (sound ? "" : "\nAudio Status=Off")));
		h.Do("tap worldSelect1");
		if (n > 12) h.Do("tap btn_nextLevelPage");
		h.Do(tapLevel(n));
		h.Do("wait 3");
		return h;
	}

	public static string tapLevel(int n) {
		int i = (n - 1) % 12;
		return FormattableString.Invariant($"tap {2.28f + 1.5f * (i % 4)} {5.7f - 2 * (i / 4)}");
	}

	public static GameObject[] all(string prefix) {
		return ((GameObject[])UnityEngine.Object.FindSceneObjectsOfType(typeof(GameObject))).Where(o => o.name.StartsWith(prefix)).ToArray();
	}

	public static bool shown(string name) { return GameObject.Find(name).renderer.enabled; }
	public static string clip(string name) { return GameObject.Find(name).animation.played; }
	public static string at(string name) { return GameObject.Find(name).transform.position.ToString(); }
}
