// Levels: loading, the tutorial, each kind of bomb, the blocks' reactions, win, lose, the dialog
// and the editor, through global and the host's scene.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test gets its host from play.level, play.start or play.worldSelect, drives it through Do
/// with commands such as tap, wait and key, and reads the scene back by name and position; a reply
/// without the word error counts as a command that went through.
/// </summary>
public class level_tests {
	/// <summary>
	/// Joins each matching object's name and position, e.g. "Block Bad(Clone) (4.6, 1, 4.55)", so
	/// the set, order and placement of blocks fit one assertion; positions print with at most two
	/// decimals.
	/// </summary>
	static string[] names(string prefix) { return play.all(prefix).Select(o => o.name + " " + o.transform.position).ToArray(); }

	[Fact]
	public void a_level_is_built_from_its_maps_file() {
		host h = play.level(5);
		// Level 5 yields three blocks in this scene order at height 1, and three stars in one row
		// at height 2.
		Assert.Equal(new[] { "Block Bad(Clone) (4.6, 1, 4.55)", "Block Stone(Clone) (6.36, 1, 2.93)", "Block Glass(Clone) (1.96, 1, 1.31)" }, names("Block"));
		Assert.Equal(new[] { "(2.84, 2, 1.31)", "(3.72, 2, 1.31)", "(4.6, 2, 1.31)" }, play.all("starCollectible").Select(s => s.transform.position.ToString()));
		Assert.Equal("BombBasic BombMolotov BombMolotov BombMolotov BombMolotov BombBasic BombBasic", string.Join(" ", play.all("Bomb").Select(b => b.name.Replace("(Clone)", ""))));
		Assert.Equal(7, h.game.currentLevelTotalBombs);
		// Won with the stone, and its cracked children, still on the board.
		h.Do("tap 4.6 3.74");
		Assert.DoesNotContain("error", h.Do("tap btn_menu"));
		// The level is opened again from level select and won again with the same tap after three
		// seconds; play must then load level 6.
		h.Do(play.tapLevel(5));
		h.Do("wait 3");
		h.Do("tap 4.6 3.74");
		Assert.DoesNotContain("error", h.Do("tap btn_play"));
		Assert.Equal(6, h.game.curLevel);
	}

	[Fact]
	public void the_tutorial_shows_where_to_tap_and_holds_play_for_a_while() {
		host h = play.worldSelect(play.start());
		h.Do("tap worldSelect1");
		h.Do(play.tapLevel(1));
		Assert.True(play.shown("LevelInstructions1-1") && play.shown("LevelInstructions1-2"));
		Assert.True(play.shown("touchCircle"));
		Assert.Equal("(4.6, 2.5, 2.93)", play.at("touchCircle"));
		// A tap one second in drops nothing, while the same tap two seconds in raises bombCount to
		// 1, so taps are held back for between one and two seconds.
		h.Do("wait 1");
		h.Do("tap 3.72 2.93");
		Assert.Equal(0, h.game.bombCount);
		h.Do("wait 1");
		h.Do("tap 3.72 2.93");
		Assert.Equal(1, h.game.bombCount);
	}

	[Fact]
	public void a_basic_bomb_blows_a_bad_block_off_and_the_queue_slides_on() {
		host h = play.level(6);
		h.Do("tap 1.96 3.74");
		Assert.Equal(0, h.game.blockBadCount);
		Assert.Single(play.all("Block"));
		Assert.InRange(h.game.bombQueue.position.x, -1.02f, -0.9f);
	}

	[Fact]
	public void dynamite_explodes_after_its_countdown_and_the_level_can_then_be_lost() {
		host h = play.level(2);
		h.Do("tap 1.96 3.74");
		Assert.True(h.game.existsDynamite);
		// At 1.5 seconds both bad blocks still stand and the dialog is out; by 3 seconds the
		// dynamite is gone, one bad block is left and the try-again dialog is in, so the countdown
		// ends between those times.
		h.Do("wait 1.5");
		Assert.Equal(2, play.all("Block Bad").Length);
		Assert.Equal("dialog_out", play.clip("Dialog"));
		h.Do("wait 1.5");
		Assert.False(h.game.existsDynamite);
		Assert.Empty(play.all("BombDmite"));
		Assert.Equal(new[] { "Block Bad(Clone) (7.24, 1, 1.31)" }, names("Block"));
		Assert.Equal("dialog_in", play.clip("Dialog"));
		Assert.True(play.shown("dialog_txt_again"));
		// A retry while dynamite counts down leaves none pending.
		h = play.level(7);
		h.Do("tap 5 5");
		h.Do("wait 1.5");
		// Retry comes 1.5 seconds into the countdown, and two more seconds, past where it would
		// have ended, still find no dynamite.
		h.Do("tap btn_retry2");
		h.Do("wait 2");
		Assert.False(h.game.existsDynamite);
	}

	[Fact]
	public void tnt_waits_for_the_trigger_and_blows_all_together() {
		host h = play.level(3);
		h.Do("tap 1.96 3.74");
		h.Do("tap 7.24 3.74");
		// Two taps give two TNT bombs tagged bombTNT and light the red glow; tapping the first
		// spot again must not raise an error.
		Assert.Equal(2, play.all("BombTNT(Clone)").Count(b => b.tag == "bombTNT"));
		Assert.True(GameObject.Find("red_glow").renderer.enabled);
		Assert.DoesNotContain("error", h.Do("tap 1.96 3.74"));
		// A second later nothing has gone off; only the trigger sets them off, clearing every
		// block and the trigger itself and winning the level.
		h.Do("wait 1");
		Assert.Equal(2, play.all("Block Bad").Length);
		Assert.Equal("dialog_out", play.clip("Dialog"));
		h.Do("tap triggerTNT(Clone)");
		Assert.Empty(play.all("Block"));
		Assert.Empty(play.all("triggerTNT"));
		Assert.True(play.shown("dialog_txt_win"));
	}

	[Fact]
	public void a_molotov_gently_pushes_cardboard_and_sets_it_alight_with_the_sound_off() {
		host h = play.level(4, "", false);
		h.Do("tap 3.72 2.93");
		GameObject box = GameObject.Find("Block Cardboard(Clone)");
		// The molotov moves the cardboard only to x between 4.6 and 5.0 and lights its Flame
		// child; 1.5 seconds later the box is gone.
		Assert.InRange(box.transform.position.x, 4.6f, 5.0f);
		Assert.True(box.transform.Find("Flame").renderer.enabled);
		h.Do("wait 1.5");
		Assert.Null(GameObject.Find("Block Cardboard(Clone)"));
	}

	[Fact]
	public void glass_breaks_and_stone_cracks_then_goes_on_the_fourth_hit() {
		host h = play.level(5);
		h.Do("tap 1.96 2.12");
		Assert.False(GameObject.Find("Block Glass(Clone)").renderer.enabled);
		// Stone hides its own renderer and shows child Cracked1 on the first hit, Cracked3 on the
		// third, and is removed on the fourth.
		h.Do("tap 5.48 2.93");
		GameObject stone = GameObject.Find("Block Stone(Clone)");
		Assert.False(stone.renderer.enabled);
		Assert.True(stone.transform.Find("Cracked1").renderer.enabled);
		h.Do("tap 5.48 2.93");
		h.Do("tap 5.48 2.93");
		Assert.True(stone.transform.Find("Cracked3").renderer.enabled);
		h.Do("tap 5.48 2.93");
		Assert.Null(GameObject.Find("Block Stone(Clone)"));
	}

	[Fact]
	public void a_win_stores_the_best_stars_unlocks_the_next_level_and_shows_them() {
		// Prefs start with a best of 1 star for 1-1 and a world total of 1; collecting 2 raises
		// both stored values to 2 and unlocks 1-2.
		host h = play.level(1, "Level 1-1=1\n1 Stars=1");
		h.Do("tap 3.72 2.93");
		Assert.Equal(2, h.game.currentLevelStarsCollected);
		Assert.Equal(new[] { "(1.96, 2, 1.31)" }, play.all("starCollectible").Select(s => s.transform.position.ToString()));
		Assert.True(play.shown("dialog_txt_win"));
		Assert.Equal("dialog_in", play.clip("Dialog"));
		Assert.Equal(2, PlayerPrefs.GetInt("Level 1-1"));
		Assert.Equal(2, PlayerPrefs.GetInt("1 Stars"));
		Assert.Equal(1, PlayerPrefs.GetInt("LevelUnlocked 1-2"));
		h.Do("wait 1.5");
		// The dialog's first two stars are lit and the third is not, matching the two collected.
		Assert.Equal(new[] { true, true, false }, new[] { "Star1", "Star2", "Star3" }.Select(s => GameObject.Find(s).transform.Find("On").renderer.enabled));
	}

	[Fact]
	public void the_last_level_unlocks_the_next_world_and_play_offers_the_game() {
		host h = play.level(24);
		// Winning level 24 unlocks 2-1; play goes back to world select with world 2 enabled and
		// the ad dialog at (4.6, 13, 4.5), and the buy button opens a link and moves the dialog to
		// (10, 13, 9).
		h.Do("tap 3.72 2.93");
		Assert.Equal(1, PlayerPrefs.GetInt("LevelUnlocked 2-1"));
		h.Do("tap btn_play");
		Assert.Equal("(4.43, 1, 4)", play.at("worldSelectContainer"));
		Assert.True(GameObject.Find("worldSelect2").collider.enabled);
		Assert.Equal("(4.6, 13, 4.5)", play.at("adDialog"));
		Assert.Contains("open http://itunes.com/apps/extreme-road-trip-2", h.Do("tap btn_ad_buy"));
		Assert.Equal("(10, 13, 9)", play.at("adDialog"));
	}

	[Fact]
	public void losing_a_good_block_loses_and_play_shows_only_when_the_next_level_is_open() {
		host h = play.level(6);
		// The first loss offers no play button while 1-7 is locked; with that pref set, the
		// retried level, both blocks back after a second, loses again and now offers play.
		h.Do("tap 3.72 2.93");
		Assert.True(play.shown("dialog_txt_again"));
		Assert.False(play.shown("btn_play"));
		PlayerPrefs.SetInt("LevelUnlocked 1-7", 1);
		h.Do("tap btn_retry");
		h.Do("wait 1");
		Assert.Equal(2, play.all("Block").Length);
		h.Do("tap 3.72 2.93");
		Assert.True(play.shown("btn_play"));
		h.Do("tap btn_menu");
		Assert.Equal(24, play.all("btn_selectLevel(Clone)").Length);
	}

	[Fact]
	public void retry_replays_without_lowering_the_stars_and_play_loads_the_next_level() {
		host h = play.level(1, "Level 1-1=3\n1 Stars=3");
		// Winning again after retry leaves both stored values at 3, so the replay lowers neither
		// the best nor the world total.
		h.Do("tap 3.72 2.93");
		h.Do("tap btn_retry");
		h.Do("wait 1");
		Assert.Single(play.all("Block Bad"));
		h.Do("tap 3.72 2.93");
		Assert.Equal(3, PlayerPrefs.GetInt("Level 1-1"));
		Assert.Equal(3, PlayerPrefs.GetInt("1 Stars"));
		// Play loads level 2 with two bad blocks, and two seconds later its btn_retry2 answers
		// without error.
		h.Do("tap btn_play");
		Assert.Equal(2, h.game.curLevel);
		Assert.Equal(2, play.all("Block Bad").Length);
		h.Do("wait 2");
		Assert.DoesNotContain("error", h.Do("tap btn_retry2"));
	}

	[Fact]
	public void the_editor_saves_each_design_to_world_10_and_plays_it() {
		host h = play.worldSelect(play.start());
		h.Do("tap btn_levelEditor");
		foreach (string tap in new[] { "3.72 2.93", "10.36 8.03", "1.96 4.55", "10.36 8.03", "7.24 1.31", "10.36 7.13", "1.8 0.5", "11.39 2.67" }) h.Do("tap " + tap);
		h.Do("tap btn_levelEditorPlay");
		h.Do("wait 1");
		// The saved text holds -Level n-, five rows of seven cells, -Bombs- with seven slots and
		// -Score-; its two cells of 1 and one of 2 match the two bad blocks and the good one
		// loaded below.
		Assert.Equal("-Level 1-\n1,0,0,0,0,0,0\n0,0,0,0,0,0,0\n0,0,1,0,0,0,0\n0,0,0,0,0,0,0\n0,0,0,0,0,0,2\n-Bombs-\n1,0,0,0,0,0,0\n-Score-\n200,100\n", File.ReadAllText(Application.dataPath + "/maps10.txt"));
		Assert.Equal(new[] { "Block Bad(Clone) (1.96, 1, 4.55)", "Block Bad(Clone) (3.72, 1, 2.93)", "Block Good(Clone) (7.24, 1, 1.31)" }, names("Block"));
		Assert.Single(play.all("BombBasic"));
		Assert.Equal("(0, 2, 0)", play.at("starCollectible(Clone)"));
		h.Do("tap 1.96 3.74");
		h.Do("tap btn_menu");
		h.Do("tap btn_levelEditor");
		// A second design, with one cell in the middle row and all seven bomb slots filled, is
		// saved as level 2 and played.
		h.Do("tap 4.6 2.93");
		h.Do("tap 10.36 8.03");
		for (int i = 0; i < 7; i++) {
			// Invariant formatting keeps a dot as the decimal mark in any culture; the loop walks
			// right from "tap 1.8 0.5" in steps of 1.02.
			h.Do(System.FormattableString.Invariant($"tap {1.8f + i * 1.02f} 0.5"));
			h.Do("tap 11.39 2.67");
		}
		h.Do("tap btn_levelEditorPlay");
		Assert.Contains("-Level 2-\n0,0,0,0,0,0,0\n0,0,0,0,0,0,0\n0,0,0,1,0,0,0\n", File.ReadAllText(Application.dataPath + "/maps10.txt"));
		Assert.Contains("-Bombs-\n1,1,1,1,1,1,1,\n-Score-", File.ReadAllText(Application.dataPath + "/maps10.txt"));
		Assert.Equal(new[] { 10, 2 }, new[] { h.game.curWorld, h.game.curLevel });
	}

	[Fact]
	public void the_level_number_shows_then_fades_and_hides() {
		host h = play.worldSelect(play.start(null, "Level 1-1=1"));
		h.Do("tap worldSelect1");
		h.Do(play.tapLevel(1));
		// With 1-1 already played, the level number text starts fully opaque reading "Level 1", is
		// partly faded at 0.86 seconds and hidden by 1.56.
		Assert.Contains("shown alpha 1 text \"Level 1\"", h.Do("show Level Text"));
		h.Do("wait 0.86");
		Assert.InRange(GameObject.Find("Level Text").renderer.material.color.a, 0.3f, 0.7f);
		h.Do("wait 0.7");
		Assert.False(play.shown("Level Text"));
	}

	[Fact]
	public void the_touch_circle_keeps_growing_and_shrinking() {
		host h = play.worldSelect(play.start());
		h.Do("tap worldSelect1");
		h.Do(play.tapLevel(1));
		float[] sizes = new float[3];
		for (int i = 0; i < 3; i++) {
			// Readings at 0.4, 1.4 and 2.4 seconds land near 1.2, 1.0 and 1.2 again, so the
			// circle's scale keeps swinging instead of settling.
			h.Do(i == 0 ? "wait 0.4" : "wait 1");
			sizes[i] = GameObject.Find("touchCircle").transform.localScale.x;
		}
		Assert.InRange(sizes[0], 1.17f, 1.2f);
		Assert.InRange(sizes[1], 1.0f, 1.03f);
		Assert.InRange(sizes[2], 1.17f, 1.21f);
	}
}
