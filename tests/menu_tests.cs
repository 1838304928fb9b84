// The title, world select, level select and the buttons around them, through global and the host's scene.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test passes play.start a prefs text of key=value lines and checks what the menus build from
/// it.
/// </summary>
public class menu_tests {
	[Fact]
	public void start_builds_the_maps_restores_the_settings_and_rains_blocks() {
		// Audio Status=Off pauses the audio and currentWorld=2 picks background bg2; mapsCount
		// entries 1 to 3 hold 24 levels while entries 0 and 4 hold none.
		host h = play.start(null, "Audio Status=Off\ncurrentWorld=2");
		Assert.Equal(10, h.game.worlds.Count);
		Assert.Equal(new[] { 0, 24, 24, 24, 0 }, h.game.mapsCount.Take(5));
		Assert.True(AudioListener.pause);
		Assert.Equal("bg2", GameObject.Find("bg").renderer.material.mainTexture.name);
		// Ten blocks have fallen by 4.9 seconds, and a hundred more fall in the next minute.
		h.Do("wait 4.9");
		Assert.Equal(10, h.game.blocksRained);
		h.Do("wait 60");
		Assert.Equal(110, h.game.blocksRained);
	}

	[Fact]
	public void the_first_tap_blows_the_title_away_and_shows_world_select() {
		host h = play.start(null, "LevelUnlocked 1-2=1\n1 Stars=30\nLevelUnlocked 2-1=1\ncurrentWorld=1");
		h.Do("wait 1");
		// The prefs open level 1-2 and world 2 and give world 1 thirty stars; the tap clears the
		// title, its left container and the falling blocks.
		h.Do("tap 5 5");
		Assert.Null(GameObject.Find("GameTitle"));
		Assert.Null(GameObject.Find("containerLeft"));
		Assert.Empty(play.all("Block"));
		Assert.Equal("(4.43, 1, 4)", play.at("worldSelectContainer"));
		// The 72 is 24 levels times three stars each.
		Assert.Equal("30/72", GameObject.FindGameObjectWithTag("worldOneStars").GetComponent<TextMesh>().text);
		Assert.True(GameObject.Find("Star1-1").transform.Find("On").renderer.enabled);
		Assert.False(GameObject.Find("Star1-2").transform.Find("On").renderer.enabled);
		Assert.True(GameObject.Find("worldSelect2").collider.enabled);
		Assert.False(play.shown("worldSelect2_bw"));
		Assert.False(GameObject.Find("worldSelect3").collider.enabled);
		h.Do("wait 1");
		Assert.Equal("(-2.3, 3, 0.3)", play.at("comic1"));
	}

	[Fact]
	public void choosing_a_world_keeps_it_and_opens_its_level_select() {
		host h = play.worldSelect(play.start(null, "LevelUnlocked 2-1=1"));
		// Tapping the locked world 3 changes nothing; world 2 becomes current, is saved, and
		// brings its background and 24 level buttons.
		h.Do("tap worldSelect3");
		Assert.Equal(0, h.game.curWorld);
		h.Do("tap worldSelect2");
		Assert.Equal(2, h.game.curWorld);
		Assert.Equal(2, PlayerPrefs.GetInt("currentWorld"));
		Assert.Equal("bg2", GameObject.Find("bg").renderer.material.mainTexture.name);
		Assert.Equal(24, play.all("btn_selectLevel(Clone)").Length);
	}

	[Fact]
	public void level_select_shows_pages_locks_and_mini_stars() {
		host h = play.worldSelect(play.start(null, "LevelUnlocked 1-2=1\nLevel 1-1=2\nLevel 1-3=3"));
		h.Do("tap worldSelect1");
		GameObject[] buttons = play.all("btn_selectLevel(Clone)");
		// A page holds twelve buttons below x 11; level 1 and the unlocked 1-2 take taps while 1-3
		// shows its lock, and the mini stars show two of three for 1-1 and none for 1-2.
		Assert.Equal(12, buttons.Count(b => b.transform.position.x < 11));
		Assert.Equal(new[] { true, true, false }, buttons.Take(3).Select(b => b.collider.enabled));
		Assert.Equal(new[] { false, false, true }, buttons.Take(3).Select(b => b.transform.Find("btn_selectLevelLocked").renderer.enabled));
		Assert.Equal(new[] { true, true, false, false, false, false }, play.all("miniStar(Clone)").Take(6).Select(s => s.transform.Find("On").renderer.enabled));
		// Level 1-3 was seeded with 3 stars yet reads 0 once the page is built.
		Assert.Equal(0, PlayerPrefs.GetInt("Level 1-3"));
		// Next puts the second of three pages at x 0 and the other two at 11; previous returns
		// page 1 to the origin.
		h.Do("tap btn_nextLevelPage");
		Assert.Equal(new[] { 11f, 0f, 11f }, play.all("levelSelectPage").Select(p => p.transform.position.x));
		h.Do("tap btn_previousLevelPage");
		Assert.Equal("(0, 0, 0)", play.at("levelSelectPage1"));
		h.Do("tap btn_back");
		Assert.Equal("(4.43, 1, 4)", play.at("worldSelectContainer"));
	}

	[Fact]
	public void control_clears_a_levels_stars_and_shift_deletes_it() {
		host h = play.worldSelect(play.start(play.maps(), "LevelUnlocked 1-2=1\nLevel 1-2=3"));
		h.Do("tap worldSelect1");
		// Control with a tap on level 2 clears its stars without opening it; Shift with the same
		// tap deletes the level, leaving maps1.txt equal to play.maps(2) and 23 levels and
		// buttons.
		h.Do("key LeftControl down");
		h.Do(play.tapLevel(2));
		Assert.Equal(0, PlayerPrefs.GetInt("Level 1-2"));
		Assert.Equal(0, h.game.curLevel);
		h.Do("key LeftControl up");
		h.Do("key LeftShift down");
		h.Do(play.tapLevel(2));
		Assert.Equal(play.maps(2), File.ReadAllText(Application.dataPath + "/maps1.txt"));
		Assert.Equal(23, h.game.mapsCount[1]);
		Assert.Equal(23, play.all("btn_selectLevel(Clone)").Length);
	}

	[Fact]
	public void the_sound_setting_is_kept_across_a_restart() {
		host h = play.worldSelect(play.start());
		h.Do("tap btn_audio");
		Assert.True(AudioListener.pause);
		// A second host over the same data folder reads the prefs file the first one wrote, so the
		// pause and the soundOff icon return.
		new host(Application.dataPath);
		Assert.True(AudioListener.pause);
		Assert.Equal("soundOff", GameObject.Find("btn_audio").renderer.material.mainTexture.name);
	}

	[Fact]
	public void settings_feedback_buy_graphic_and_reset_buttons() {
		host h = play.worldSelect(play.start(null, "LevelUnlocked 1-5=1\n1 Stars=5"));
		h.Do("tap btn_settings_close");
		Assert.Equal("dialog_out", play.clip("DialogSettings"));
		Assert.Contains("open mailto:%20?subject=", h.Do("tap btn_feedback_good"));
		Assert.Contains("open mailto:feedback@studio.example?subject=", h.Do("tap btn_feedback_bad"));
		// Closing the buy graphic, shown here straight through the game object, moves the ad
		// dialog to (10, 13, 9).
		h.game.toggleBuyGameGraphic("show");
		h.Do("tap btn_ad_close");
		Assert.Equal("(10, 13, 9)", play.at("adDialog"));
		h.Do("tap btn_reset");
		Assert.Empty(PlayerPrefs.all());
	}

	[Fact]
	public void analytics_events_go_out_only_on_a_local_network() {
		StringWriter printed = new StringWriter();
		TextWriter console = Console.Out;
		// The start-up events are printed while play.start runs, so the console is captured around
		// that call only.
		Console.SetOut(printed);
		host h = play.start(null, "", true);
		Console.SetOut(console);
		Assert.Contains("game start 0", printed.ToString());
		Assert.Contains("device stand-in device 0", printed.ToString());
		Assert.Contains("game exit", h.Do("quit"));
		Assert.DoesNotContain("analytics", play.start().Do("quit"));
	}

	[Fact]
	public void orientation_cursor_and_the_title_block_eyes() {
		host h = play.start();
		Assert.Equal("orientation LandscapeLeft", h.Do("orient LandscapeLeft"));
		Assert.Equal("orientation LandscapeRight", h.Do("orient LandscapeRight"));
		Assert.False(Screen.showCursor);
		// The crosshair is centred on the mouse with y flipped, with Screen.height at 1100 and a
		// 32 pixel image: x is 100 - 16 = 84 and y is 1100 - 200 - 16 = 884.
		Assert.Equal("drew crosshair at 84, 884 size 32 x 32", h.Do("mouse 100 200"));
		h.Do("wait 2");
		Assert.Equal("eye_blink", GameObject.Find("Eyes").renderer.material.mainTexture.name);
		Assert.DoesNotContain("error", h.Do("wait 10"));
		Assert.Equal("eye_normal", GameObject.Find("Eyes").renderer.material.mainTexture.name);
	}
}
