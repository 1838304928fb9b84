// The host's part, which Unity's scene and player do in the real game: it builds the scene from
// blank placeholders, sets the scripts' fields, starts the scene, runs the frames and carries out
// typed commands.
using System;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Builds the game's scene from placeholder objects, then drives it frame by frame from text
/// commands. The constructor resets Engine, sets the data path and network, runs build and only
/// then calls Engine.Start, so every behaviour build adds gets Awake after global's fields are
/// filled. build makes the live scene objects first, then the prefab templates, which block, bomb
/// and Engine.Prefab take out of the scene. Do captures console output while run carries out one
/// command. Most commands advance frames through Engine.Step or Engine.Run and report the result.
/// </summary>
public class host {
	/// <summary>
	/// The global behaviour on bg; build assigns it and sets its scene and prefab fields before
	/// Engine.Start wakes anything.
	/// </summary>
	public global game;
	/// <summary>
	/// Set only by the quit command; the read loop in program stops once it turns true.
	/// </summary>
	public bool quit;
	/// <summary>
	/// Collider size shared by the buttons: 1 wide in x, 0.2 high and 0.8 deep in z, so a downward
	/// tap ray over them finds a box.
	/// </summary>
	static readonly Vector3 button = new Vector3(1, 0.2f, 0.8f);

	public host(string dataPath, bool localNetwork = false) {
		// Reset comes first, so each new host starts from an empty scene at time 0 with the same
		// random seed and the network set to not reachable.
		Engine.Reset();
		Application.dataPath = dataPath;
		// Without the flag the network stays as Reset left it, not reachable, so the game starts
		// offline.
		if (localNetwork) Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		build();
		Engine.Start();
	}

	// A placeholder: a renderer unless told otherwise, and a collider box where one is given.
	static GameObject make(string name, float x, float y, float z, GameObject parent = null, string tag = null, bool shown = true, Vector3? box = null) {
		GameObject go = new GameObject(name);
		go.transform.position = new Vector3(x, y, z);
		if (parent != null) go.transform.parent = parent.transform;
		if (tag != null) go.tag = tag;
		// Every placeholder gets a Renderer, even a hidden one, and Physics.step sends
		// OnBecameInvisible through any renderer that leaves the camera's view, whether it is
		// enabled or not.
		go.AddComponent<Renderer>().enabled = shown;
		// With no box there is no collider, so tap's raycast and the overlap checks pass through
		// the object.
		if (box.HasValue) go.AddComponent<BoxCollider>().size = box.Value;
		return go;
	}

	/// <summary>
	/// Only the name matters: show prints it as the texture, and the mouse command prints it for
	/// each drawn item.
	/// </summary>
	static Texture2D texture(string name) { return new Texture2D(1, 1) { name = name }; }

	/// <summary>
	/// Each block prefab is a 0.8 cube with a body and a sound, made one unit above the board so
	/// that its box meets the star collectibles' boxes.
	/// </summary>
	static GameObject block(string name, string tag, Transform shards) {
		GameObject go = make(name, 0, 1, 0, null, tag, true, new Vector3(0.8f, 0.8f, 0.8f));
		go.AddComponent<Rigidbody>();
		go.AddComponent<AudioSource>();
		// Only the two tagged kinds get blockCounter, so only bad and good blocks change the win
		// and loss counts when they leave the view; the six Untagged kinds do not.
		if (tag != "Untagged") go.AddComponent<blockCounter>();
		if (name == "Block Stone") {
			stone s = go.AddComponent<stone>();
			s.impact_strength = 1;
			s.collision_strength = 10;
			s.shards = shards;
			for (int i = 1; i <= 3; i++) make("Cracked" + i, 0, 1, 0, go, null, false);
		} else if (name == "Block Glass") {
			glass g = go.AddComponent<glass>();
			g.impact_strength = 3;
			g.collision_strength = 10;
			g.shards = shards;
		} else if (name == "Block Cardboard") {
			go.AddComponent<cardboard>();
			// Flame starts hidden; cardboard.flameOn finds it by this name and enables its
			// renderer.
			make("Flame", 0, 1.5f, 0, go, null, false);
		}
		// Prefab takes the block and all its children out of the scene, so Find and find no longer
		// see them.
		return Engine.Prefab(go);
	}

	/// <summary>
	/// child names the inner object; a null child, as for the basic and molotov bombs, leaves a
	/// bare outer object.
	/// </summary>
	static GameObject bomb(string name, string child) {
		GameObject go = make(name, 0, 1, 0);
		if (child != null) {
			GameObject inner = make(child, 0, 1, 0, go);
			inner.AddComponent<AudioSource>();
			// The DmiteController goes on the inner object, because its explode destroys
			// transform.parent, which is the outer bomb.
			if (child == "BombDmite") inner.AddComponent<DmiteController>();
			if (child == "BombTNT") make("red_glow", 0, 1.2f, 0, inner, null, false).AddComponent<Animation>();
		}
		return Engine.Prefab(go);
	}

	void build() {
		// Its colliders are 15 by 11, centred on the board. The scripts reach global through
		// GameObject.Find("bg"), and mapCreator through GetComponent on the same object, so all
		// three behaviours must stay on this object under this name.
		GameObject bg = make("bg", 4.5f, 0, 4.5f, null, "bg", true, new Vector3(15, 0.1f, 11));
		bg.AddComponent<AudioSource>();
		game = bg.AddComponent<global>();
		bg.AddComponent<mapCreator>();
		bg.AddComponent<tutorialScript>();
		// Camera.main finds the camera by the MainCamera tag, so the tag matters more than the
		// name; shown false only hides its renderer.
		GameObject cam = make("Main Camera", 4.5f, 20, 4.5f, null, "MainCamera", false);
		cam.AddComponent<Camera>();
		cam.AddComponent<Animation>();

		// Title
		foreach (string name in new[] { "containerLeft", "containerRight", "GameTitle", "Instruction Text", "Copyright Text" }) make(name, 4.5f, 3, 7);
		GameObject good = make("BlockGoodTitle", 3, 1, 6, null, null, true, new Vector3(0.8f, 0.8f, 0.8f));
		GameObject bad = make("BlockBadTitle", 6, 1, 6, null, null, true, new Vector3(0.8f, 0.8f, 0.8f));
		foreach (GameObject title in new[] { good, bad }) {
			// Physics.step does not move kinematic bodies, and a trigger collider gets
			// OnTriggerEnter rather than OnCollisionEnter.
			title.AddComponent<Rigidbody>().isKinematic = true;
			title.GetComponent<BoxCollider>().isTrigger = true;
		}
		make("Eyes", 3, 1.5f, 6, good);
		good.AddComponent<trailerBlockGood>();

		// Buttons, where the code puts them
		make("btn_audio", 0.28f, 3, 6.8f, null, "btnAudio", true, button);
		make("btn_back", 2.3f, 3, -1.4f, null, null, true, button);
		make("btn_retry2", 0.28f, 2, 10, null, null, true, button);
		make("btn_menu2", 0.28f, 2, 10, null, null, true, button);
		make("btn_feedback_good", 6.8f, 3, -1.6f, null, null, true, button);
		make("btn_feedback_bad", 7.8f, 3, -1.6f, null, null, true, button);
		// A hidden renderer keeps an enabled collider, so a tap can still land on these editor
		// buttons.
		make("btn_levelEditor", 11.4f, 3, 9.5f, null, null, false, button);
		make("btn_levelEditorPlay", 11.4f, 3, 8.5f, null, null, false, button);
		make("btn_nextLevelPage", 8.6f, 3, 5.7f, null, "nextPageButton", false, button);
		make("btn_previousLevelPage", 0.9f, 3, 5.7f, null, "previousPageButton", false, button);
		make("btn_reset", -2, 3, 7.5f, null, null, true, button);
		GameObject settings = make("DialogSettings", -2, 4, 9);
		settings.AddComponent<Animation>();
		make("btn_settings_close", -2, 4, 9.3f, settings, null, true, button);

		// The win and retry dialog
		GameObject dialog = make("Dialog", -1.5f, 4, 3);
		dialog.AddComponent<Animation>();
		foreach (string name in new[] { "btn_play", "btn_retry", "btn_menu" }) {
			// The nested choice places btn_play at z 4.5, btn_retry at 3 and btn_menu at 1.5.
			make(name, -1.5f, 4, name == "btn_play" ? 4.5f : name == "btn_retry" ? 3 : 1.5f, dialog, null, true, button).AddComponent<Animation>();
		}
		make("dialog_txt_win", -1.5f, 4, 5.5f, dialog, null, false);
		make("dialog_txt_again", -1.5f, 4, 5.5f, dialog, null, false);
		for (int i = 1; i <= 3; i++) {
			// The inner make builds the Star parent first; the On child sits at the star's spot,
			// with x at -2.2, -1.5 and -0.8 for i = 1 to 3.
			GameObject on = make("On", -2.9f + 0.7f * i, 4, 6.3f, make("Star" + i, -2.9f + 0.7f * i, 4, 6.3f, dialog), null, false);
			on.AddComponent<Animation>();
			on.AddComponent<AudioSource>();
		}
		for (int i = 1; i <= 8; i++) {
			// Two hidden lines for each i from 1 to 8: j = 1 at z 9 and j = 2 at z 8.5.
			for (int j = 1; j <= 2; j++) make("LevelInstructions" + i + "-" + j, 4.6f, 3, 9.5f - 0.5f * j, null, null, false).AddComponent<TextMesh>();
		}

		// World select, built where it shows and then moved away
		GameObject worlds = make("worldSelectContainer", 4.43f, 1, 4, null, "worldSelectContainer", false);
		string[] starTags = { "worldOneStars", "worldTwoStars", "worldThreeStars" };
		for (int w = 1; w <= 3; w++) {
			// Three units apart around the centre: x is 1.43, 4.43 and 7.43 for worlds 1 to 3.
			float x = 4.43f + 3 * (w - 2);
			// Only world 1's panel starts with an enabled collider; worlds 2 and 3 can't be tapped
			// and get a _bw overlay instead.
			make("worldSelect" + w, x, 1, 4.5f, worlds, null, true, new Vector3(2.6f, 0.2f, 3)).collider.enabled = w == 1;
			if (w > 1) make("worldSelect" + w + "_bw", x, 1.1f, 4.5f, worlds);
			make(starTags[w - 1], x, 1.2f, 2.5f, worlds, starTags[w - 1], false).AddComponent<TextMesh>();
			// Each world's three stars sit at x - 1, x and x + 1.
			for (int s = 1; s <= 3; s++) make("On", x + s - 2, 1.2f, 6.5f, make("Star" + w + "-" + s, x + s - 2, 1.2f, 6.5f, worlds, null, false), null, false);
		}
		worlds.transform.position = new Vector3(17, 1, 4.7f);
		make("touchCircle", 4.6f, 2.5f, 3, null, null, false).AddComponent<touchCircle>();
		GameObject ad = make("adDialog", 4.6f, 13, 4.5f, null, "adDialog");
		make("btn_ad_close", 7.6f, 13, 6.5f, ad, null, true, button);
		make("btn_ad_buy", 7.6f, 13, 2.5f, ad, null, true, button);
		ad.transform.position = new Vector3(10, 13, 9);

		// The level editor's grids: holders over the board's cells and the bomb queue's slots
		GameObject blockGrid = make("blockHolderGrid", 4.67f, 2, 20.26f, null, null, false);
		for (int i = 0; i < 35; i++) {
			// 35 holders in 7 columns by 5 rows, the shape of Level.map. Column is i % 7 and row
			// is i / 7, and row 0 sits highest in z. For example, i = 0 gives x 1.96, z 4.55, and
			// i = 34 gives x 7.24, z 1.31.
			make("blockHolderSelected", 0, 2.1f, 0, make("blockHolder" + i, 4.6f + (i % 7 - 3) * 0.88f, 2, 0.5f + (5 - i / 7) * 0.81f, blockGrid, null, true, new Vector3(0.8f, 0.2f, 0.8f)), null, false);
		}
		blockGrid.transform.position = new Vector3(4.67f, 2, 33.26f);
		GameObject bombGrid = make("explosionHolderGrid", 3.42f, 2, 1.42f, null, null, false);
		for (int i = 0; i < 7; i++) {
			// Seven slots, one for each entry of Level.bombs, from x 1.8 to 7.92.
			make("blockHolderSelected", 0, 2.1f, 0, make("blockHolder" + i, 1.8f + i * 1.02f, 2, 0.5f, bombGrid, null, true, new Vector3(0.9f, 0.2f, 0.8f)), null, false);
		}
		bombGrid.transform.position = new Vector3(3.42f, 2, -20);

		// Scene objects that global's fields name
		GameObject levelText = make("Level Text", 4.6f, 3, 8, null, null, false);
		levelText.AddComponent<TextMesh>();
		levelText.AddComponent<textScripts>();
		game.text_current_level = levelText.transform;
		game.bombQueue = make("bombQueue", 0, 1, 0, null, null, false).transform;
		game.sndWin = make("sndWin", 0, 0, 0).AddComponent<AudioSource>();
		game.sndLose = make("sndLose", 0, 0, 0).AddComponent<AudioSource>();
		game.sndBomb = make("sndBomb", 0, 0, 0).AddComponent<AudioSource>();
		game.sndMolov = make("sndMolov", 0, 0, 0).AddComponent<AudioSource>();
		game.comic1 = make("comic1", -8, 3, 0.3f).transform;
		game.comic2 = make("comic2", -10, 3, 0.3f).transform;
		game.comic3 = make("comic3", -8, 3, 0.3f).transform;
		game.myCursor = texture("crosshair");
		game.bg1 = texture("bg1");
		game.bg2 = texture("bg2");
		game.bg3 = texture("bg3");
		game.soundOn = texture("soundOn");
		game.soundOff = texture("soundOff");

		// Prefabs
		Transform shards = Engine.Prefab(make("shards", 0, 1, 0)).transform;
		game.explosion = Engine.Prefab(make("explosion", 0, 1, 0)).transform;
		game.starEarnedStars = Engine.Prefab(make("starEarnedStars", 0, 4, 0)).transform;
		game.starEarnedRing = Engine.Prefab(make("starEarnedRing", 0, 4, 0)).transform;
		game.blockBad = block("Block Bad", "BlockBad", shards).transform;
		game.blockGood = block("Block Good", "BlockGood", shards).transform;
		game.blockStone = block("Block Stone", "Untagged", shards).transform;
		game.blockCardboard = block("Block Cardboard", "Untagged", shards).transform;
		game.blockGlass = block("Block Glass", "Untagged", shards).transform;
		game.blockExplosive = block("Block Explosive", "Untagged", shards).transform;
		game.blockMetal = block("Block Metal", "Untagged", shards).transform;
		game.blockCloud = block("Block Cloud", "Untagged", shards).transform;
		game.bombBasic = bomb("BombBasic", null).transform;
		game.bombDmite = bomb("BombDmite", "BombDmite").transform;
		game.bombTNT = bomb("BombTNT", "BombTNT").transform;
		// The tag goes on the outer bomb object, not on its inner BombTNT child.
		game.bombTNT.tag = "bombTNT";
		game.bombMolotov = bomb("BombMolotov", null).transform;
		game.triggerTNT = Engine.Prefab(make("triggerTNT", 0, 2, 0, null, "triggerTNT", true, new Vector3(1, 0.2f, 1))).transform;
		GameObject star = make("starCollectible", 0, 2, 0, null, null, true, new Vector3(0.6f, 2, 0.6f));
		// The box runs from y 1 to 3 and a block's from 0.6 to 1.4, so a block sliding through
		// overlaps it. The trigger then gives OnTriggerEnter, which starCollectible counts.
		star.collider.isTrigger = true;
		star.AddComponent<starCollectible>();
		game.starCollectible = Engine.Prefab(star);
		GameObject levelButton = make("btn_selectLevel", 0, 2, 0, null, null, true, new Vector3(1.2f, 0.2f, 1.2f));
		levelButton.AddComponent<levelSelectButtons>();
		make("btn_selectLevelLocked", 0, 2.1f, 0, levelButton);
		game.btn_selectLevel = Engine.Prefab(levelButton).transform;
		GameObject mini = make("miniStar", 0, 3, 0);
		make("On", 0, 3.1f, 0, mini);
		game.miniStar = Engine.Prefab(mini).transform;
		GameObject number = make("text_levelNumber", 0, 3, 0);
		number.AddComponent<TextMesh>();
		game.text_levelNumber = Engine.Prefab(number).transform;
		// Built without make, so it has neither a renderer nor a collider.
		game.levelSelectorPage = Engine.Prefab(new GameObject("levelSelectPage")).transform;
		string[] blocks = { "Block Bad(Clone)", "Block Good(Clone)", "Block Stone(Clone)", "Block Cardboard(Clone)", "Block Glass(Clone)", "Block Explosive(Clone)", "Block Metal(Clone)", "Block Cloud(Clone)" };
		GameObject blockItems = make("BlockInventory", 6.86f, 3, 4.83f, null, null, false);
		// Item names follow the order of the block fields above, spaced 0.9 apart in z, from 8.03
		// down to 1.73.
		for (int i = 0; i < blocks.Length; i++) make(blocks[i], 10.36f, 3, 8.03f - i * 0.9f, blockItems, null, true, new Vector3(0.8f, 0.2f, 0.8f));
		game.blockInventory = Engine.Prefab(blockItems).transform;
		string[] bombs = { "BombBasic", "BombDmite", "BombTNT", "BombMolotov" };
		GameObject bombItems = make("ExplosionInventory", 6.59f, 3, 3.17f, null, null, false);
		for (int i = 0; i < bombs.Length; i++) make(bombs[i], 11.39f, 3, 2.67f - i * 0.9f, bombItems, null, true, new Vector3(0.8f, 0.2f, 0.8f));
		game.explosiveInventory = Engine.Prefab(bombItems).transform;
	}

	// Carries out one typed command and returns what it did, with all that the game printed.
	public string Do(string line) {
		string[] words = line.Trim().Split(' ');
		StringWriter output = new StringWriter();
		// Output is redirected so that everything the game prints during the command, analytics
		// lines included, lands ahead of the result. finally puts the console back even when run
		// throws.
		TextWriter console = Console.Out;
		Console.SetOut(output);
		try {
			output.WriteLine(run(words, line.Trim()));
		} catch (Exception e) {
			output.WriteLine("error: " + e.Message);
		} finally {
			Console.SetOut(console);
		}
		return output.ToString().TrimEnd();
	}

	/// <summary>
	/// Invariant culture reads "1.5" with a dot whatever the locale; text that isn't a number
	/// throws, and Do reports it.
	/// </summary>
	static float number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }

	string run(string[] words, string line) {
		// Everything after the first word, kept whole: "tap Block Good" gives rest "Block Good".
		string rest = line.Length > words[0].Length ? line.Substring(words[0].Length + 1) : "";
		switch (words[0]) {
			case "tap":
				float x, z;
				// Exactly two words with a number first mean coordinates, as in "tap 3 4".
				// Otherwise rest is taken as a name, so "tap Block Good" looks up "Block Good".
				if (words.Length == 3 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out x)) {
					z = number(words[2]);
				} else {
					GameObject target = GameObject.Find(rest);
					if (target == null) return "no " + rest;
					x = target.transform.position.x;
					z = target.transform.position.z;
				}
				return tap(x, z);
			case "key":
				// An unknown key name or a missing third word throws, and Do reports it. One frame
				// follows so Update sees the change.
				Input.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1]), words[2] == "down");
				Engine.Step();
				return words[1] + " " + words[2];
			case "orient":
				Input.deviceOrientation = (DeviceOrientation)Enum.Parse(typeof(DeviceOrientation), words[1]);
				Engine.Step();
				return "orientation " + Screen.orientation;
			case "mouse":
				Input.mousePosition = new Vector3(number(words[1]), number(words[2]), 0);
				Engine.Step();
				StringBuilder drawn = new StringBuilder();
				// Step clears GUI.drawn before calling OnGUI, so this lists only what the single
				// frame just run drew.
				foreach (var d in GUI.drawn) drawn.AppendFormat(CultureInfo.InvariantCulture, "drew {0} at {1}, {2} size {3} x {4}\n", d.Value != null ? d.Value.name : "nothing", d.Key.x, d.Key.y, d.Key.width, d.Key.height);
				return drawn.ToString().TrimEnd();
			case "net":
				// Any word but "on" turns the network off.
				Application.internetReachability = words[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
				return "network " + Application.internetReachability;
			case "wait":
				// Run rounds seconds over delta, so "wait 1" is 50 frames of 0.02 s, and "wait
				// 0.005" rounds 0.25 down to no frame at all.
				Engine.Run(number(words[1]));
				return "time " + Time.time.ToString("0.##", CultureInfo.InvariantCulture);
			case "show":
				GameObject go = GameObject.Find(rest);
				return go == null ? "no " + rest : show(go);
			case "find":
				StringBuilder found = new StringBuilder();
				// Prefabs are outside the scene and aren't listed; plain "find" with an empty
				// prefix lists every scene object.
				foreach (GameObject o in (GameObject[])UnityEngine.Object.FindSceneObjectsOfType(typeof(GameObject))) {
					if (o.name.StartsWith(rest)) found.AppendLine(o.name + " " + o.transform.position);
				}
				return found.ToString().TrimEnd();
			case "prefs":
				StringBuilder prefs = new StringBuilder();
				foreach (var pair in PlayerPrefs.all()) prefs.AppendLine(pair.Key + " = " + pair.Value);
				return prefs.ToString().TrimEnd();
			case "quit":
				// Behaviours get OnApplicationQuit before the flag ends the read loop.
				Engine.Broadcast("OnApplicationQuit");
				quit = true;
				return "bye";
		}
		// Any other first word, "help" included, lands here.
		return "commands: tap NAME | tap X Z | key LeftControl|LeftShift down|up | orient LandscapeLeft|LandscapeRight | mouse X Y | net on|off | wait SECONDS | show NAME | find PREFIX | prefs | quit";
	}

	// A touch over board point x, z: it begins in one frame and ends in the next, then 0.6 s run.
	string tap(float x, float z) {
		// The board point is taken at y 0 and mapped to the screen. With the camera's left of -3
		// and right of 12, board x 4.5 lands at 7.5 / 15, halfway across Screen.width.
		Vector3 screen = Camera.main.WorldToScreenPoint(new Vector3(x, 0, z));
		RaycastHit hit;
		// Read before the touch, so it names the topmost enabled collider under the point at the
		// moment of the tap, not after the frames run.
		string under = Physics.Raycast(Camera.main.ScreenPointToRay(screen), out hit) ? hit.transform.name : "nothing";
		// Began and Ended go into separate frames, so scripts reading touches in Update see the
		// start and the end one frame apart.
		Input.Touch(screen, TouchPhase.Began);
		Engine.Step();
		Input.Touch(screen, TouchPhase.Ended);
		Engine.Step();
		// 0.6 s at 0.02 s a frame is 30 more frames, time enough for the tap's effects to play
		// out.
		Engine.Run(0.6f);
		return string.Format(CultureInfo.InvariantCulture, "tapped {0:0.##}, {1:0.##} on {2}", x, z, under);
	}

	static string show(GameObject go) {
		StringBuilder s = new StringBuilder(go.name + " at " + go.transform.position);
		if (go.renderer != null) {
			s.Append(go.renderer.enabled ? " shown" : " hidden");
			if (go.renderer.material.mainTexture != null) s.Append(" texture " + go.renderer.material.mainTexture.name);
			// With no colour set, the material gives white, so alpha reads 1.
			s.Append(" alpha " + go.renderer.material.color.a.ToString("0.##", CultureInfo.InvariantCulture));
		}
		if (go.GetComponent<TextMesh>() != null) s.Append(" text \"" + go.GetComponent<TextMesh>().text + "\"");
		// Null until the first Play, which shows as none.
		if (go.animation != null) s.Append(" clip " + (go.animation.played ?? "none"));
		if (go.audio != null) s.Append(" sound played " + go.audio.plays);
		// Matches Physics.Raycast, which skips disabled colliders.
		if (go.collider != null) s.Append(go.collider.enabled ? " tappable" : " untappable");
		s.AppendFormat(CultureInfo.InvariantCulture, " scale {0}", go.transform.localScale);
		return s.ToString();
	}
}
