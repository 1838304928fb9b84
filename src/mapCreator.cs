using UnityEngine;
using System.Globalization;
using System.IO;

public class mapCreator : MonoBehaviour {
	
	/// <summary>
	/// Reads maps1.txt onwards into global's worlds; a missing file gives an empty world, so that
	/// worlds[w - 1] is always world w.
	/// </summary>
	public void buildMaps () {
		global game = GetComponent<global>();
		game.worlds.Clear();
		for (int w = 1; w < game.mapsCount.Length; w++) {
			World world = new World();
			string path = Application.dataPath + "/maps" + w + ".txt";
			if (File.Exists(path)) {
				readLevels(File.ReadAllLines(path), world);
			}
			game.worlds.Add(world);
			game.mapsCount[w] = world.levels.Count;
		}
	}
	
	// "-Level N-", five rows of seven block types, "-Bombs-", "-Score-" and, if present,
	// "-Collectibles-" with three "x,z" lines.
	void readLevels (string[] lines, World world) {
		Level level = null;
		for (int i = 0; i < lines.Length; i++) {
			string line = lines[i].Trim();
			if (line.StartsWith("-Level")) {
				level = new Level();
				world.levels.Add(level);
				for (int row = 0; row < 5; row++) {
					int[] types = numbers(lines[++i]);
					for (int col = 0; col < 7; col++) level.map[row, col] = types[col];
				}
			} else if (line == "-Bombs-") {
				level.bombs = numbers(lines[++i]);
			} else if (line == "-Score-") {
				level.stars = numbers(lines[++i]);
			} else if (line == "-Collectibles-") {
				for (int star = 0; star < 3; star++) {
					string[] xz = lines[++i].Split(',');
					level.collectibles[star, 0] = float.Parse(xz[0], CultureInfo.InvariantCulture);
					level.collectibles[star, 1] = float.Parse(xz[1], CultureInfo.InvariantCulture);
				}
			}
		}
	}
	
	int[] numbers (string line) {
		// A full bomb queue is written with a comma after its last bomb.
		string[] parts = line.Split(new char[] {','}, System.StringSplitOptions.RemoveEmptyEntries);
		int[] values = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++) values[i] = int.Parse(parts[i].Trim());
		return values;
	}
}
