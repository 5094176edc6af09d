/*
 * Drives the game scene the way a player would, through Scene's taps on named colliders and board
 * cells, swipes, clicks, tilts, shakes and timed waits, then checks the board, HUD, pause screen,
 * sounds and preferences file. Each test starts with Launch or OnLevel, which load the scene on a
 * preferences file kept for that test, so a second launch in the same test sees what the first one
 * saved. Board strings list rows top first, with one letter for each block and a dot for each
 * empty cell. Saved reads the file itself, so it passes only for values the game has already
 * written out.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>One test a job, played through the example's scene as a player would.</summary>
public class JobTests : Play {
	/// <summary>
	/// Level1 after the move made in ClearingAGroupDropsTheBlocksAboveIt; comparing the two row by
	/// row shows which cells emptied and which blocks fell into their place.
	/// </summary>
	const string AfterFirstMove = "YR..BP/BP.YBP/BP.PBP/BP.PBP/BP.PBY/BP.PYY/BPRYBY/YRRRBY/YRRYBY";
	/// <summary>
	/// Level1 after tapping cell 2,3 and then the up button: the gaps in column 2 sit in its bottom
	/// rows, so the blocks left there have moved to the top edge.
	/// </summary>
	const string GravityDown = "YRRYBP/BPRPBP/BPRPBP/BP.PBP/BP.PBY/BP.YYY/BP.RBY/YR.YBY/YR..BY";
	/// <summary>
	/// Colours of the picker's continue button, compared as Color.ToString() text, for the playable
	/// level, a locked level, a completed level and a pending settings change.
	/// </summary>
	const string Current = "#FFA500A0", Locked = "#FF0000A0", Completed = "#80DB80A0", Changed = "#38C0EDA0";

	string Button() { return scene.picker.button_Continue.image.color.ToString(); }

	// Attempts, play time, completion attempts and completion time, as the pause screen shows them.
	string[] Stats() { return new[] { scene.pause.text_LevelAttempts, scene.pause.text_LevelPlayTime, scene.pause.text_CompleteAttempts, scene.pause.text_CompletePlayTime }.Select(t => t.text).ToArray(); }

	[Fact]
	public void FirstLaunchShowsTheTutorial() {
		Launch();
		Assert.True(scene.tutorial.activeSelf);
		Assert.False(scene.board.gameObject.activeSelf);
		Assert.False(scene.hud.activeSelf);
		Saved("RunCount", 1);
		Saved("DisableMotion", 1);
	}

	[Fact]
	public void TutorialDoneFillsLevelZeroRowByRow() {
		Launch();
		((Button)scene.controls["done"]).onClick.Invoke();
		scene.Wait(0.3f);
		Assert.Equal("....../....../....../....../....../....../....../RRRRRR/RRRRRR", Board());
		scene.Settle();
		Assert.Equal(Level0, Board());
		Assert.True(scene.hud.activeSelf);
		Assert.False(scene.tutorial.activeSelf);
		Assert.Equal("2", scene.movesText.text);
		Assert.False(Shown(scene.colliders["menu"]));
	}

	[Fact]
	public void LaterLaunchesCountRunsAndAskForARatingAtThree() {
		// With level 0 marked complete, the launch opens on level 1. Each launch adds one to
		// RunCount up to 3, and the rating prompt shows from the launch that reaches 3 onward,
		// including a later launch that leaves the count at 3.
		Launch(("RunCount", 1), ("level0complete", 1));
		Saved("RunCount", 2);
		Assert.False(Shown(scene.rating));
		Assert.Equal(Level1, Board());
		Launch();
		Saved("RunCount", 3);
		Assert.True(Shown(scene.rating));
		Launch();
		Saved("RunCount", 3);
		Assert.True(Shown(scene.rating));
	}

	/// <summary>
	/// Each row gives the button tapped, whether the build flag is set, the RunCount then saved,
	/// and whether a store link opens; Host.urls is compared whole, so a store choice must open
	/// exactly one link and the others none.
	/// </summary>
	[Theory]
	[InlineData("rate", false, 4, true)]
	[InlineData("rate", true, 4, true)]
	[InlineData("later", false, 1, false)]
	[InlineData("never", false, 4, false)]
	public void RatingDialogChoices(string choice, bool amazon, int runCount, bool opensStore) {
		// RunCount 2 becomes 3 at this launch, which shows the prompt, as the previous test found.
		Launch(("RunCount", 2), ("level0complete", 1));
		// The flag is set after launch but before the tap, and the expected link depends on it, so
		// it is read when the choice is tapped.
		GameDirector.Instance.amazonBuild = amazon;
		scene.Tap(choice);
		Saved("RunCount", runCount);
		Assert.False(Shown(scene.rating));
		GameDirector d = GameDirector.Instance;
		Assert.Equal(opensStore ? new[] { amazon ? d.MarketURL_Amazon : d.marketURL_Android } : new string[0], Host.urls);
	}

	[Fact]
	public void ClearingAGroupDropsTheBlocksAboveIt() {
		OnLevel(1);
		// Taps on cells 0,0 and 0,8 leave Level1 as it was.
		Taps("0,0 0,8");
		Assert.Equal(Level1, Board());
		// The second tap comes while blocks from the first are still falling; the board still ends
		// as AfterFirstMove with 9 of 10 moves left, so that tap had no effect.
		scene.Tap(Scene.Cell(2, 3), settle: false);
		scene.Tap(Scene.Cell(0, 2));
		Assert.Equal(AfterFirstMove, Board());
		// Cell 2,8 is empty in AfterFirstMove, and tapping it changes neither the board nor the
		// move count.
		Taps("2,8");
		Assert.Equal(AfterFirstMove, Board());
		Assert.Equal("9", scene.movesText.text);
		Assert.Equal(68, scene.movesBar.transform.localScale.x);
		Assert.Equal("pop", Host.sounds.Last());
	}

	[Fact]
	public void GravityButtonsTurnGravityOnTheMotionPackOnly() {
		OnLevel(1);
		Taps("2,3");
		// Sounds are cleared so that only the two gravity sounds are compared, one for each
		// button.
		Host.sounds.Clear();
		scene.Tap("up");
		Assert.Equal(GravityDown, Board());
		Assert.Equal("up", scene.Lit());
		scene.Tap("left");
		Assert.Equal("YRRYBP/BPRPBP/BPRPBP/BPPBP./BPPBY./BPYYY./BPRBY./YRYBY./YRBY..", Board());
		Assert.Equal("left", scene.Lit());
		Assert.Equal(new[] { "gravity one", "gravity two" }, Host.sounds);

		// Launch reuses the same preferences file, so the saved progress stays. StandardLevels 1
		// switches to the standard pack, where the up button moves nothing, lights nothing and
		// plays no sound.
		Launch(("StandardLevels", 1));
		Taps("2,2");
		string board = Board();
		Host.sounds.Clear();
		scene.Tap("up");
		Assert.Equal(board, Board());
		Assert.Equal("none", scene.Lit());
		Assert.Empty(Host.sounds);
	}

	[Fact]
	public void TiltTurnsGravityOnceMotionControlsAreOn() {
		OnLevel(1);
		Taps("2,3");
		// With motion controls off, tilting upside down leaves the lit side at down.
		scene.Tilt(DeviceOrientation.PortraitUpsideDown);
		Assert.Equal("down", scene.Lit());
		// The device goes back to portrait first, so the tilt after the settings round trip is a
		// change of orientation again.
		scene.Tilt(DeviceOrientation.Portrait);
		scene.Tap("menu");
		scene.Tap("settings");
		scene.Click("gyro");
		scene.Click("back");
		scene.Click("continue");
		// With the gyro toggle on, the upside-down tilt gives the same board and lit side as the
		// up button did.
		scene.Tilt(DeviceOrientation.PortraitUpsideDown);
		Assert.Equal(GravityDown, Board());
		Assert.Equal("up", scene.Lit());
		// While tilt steers gravity, the left button no longer changes the lit side.
		scene.Tap("left");
		Assert.Equal("up", scene.Lit());
	}

	[Fact]
	public void ShakeRestartsTheLevelAfterAMove() {
		OnLevel(1);
		// A shake before any move saves no attempt; GetInt reads 0 for a key that was never
		// written.
		scene.Shake();
		Assert.Equal(0, PlayerPrefs.GetInt("level1attempts"));
		Taps("2,3");
		// After a move, a shake refills Level1 with its 10 moves and counts one attempt.
		scene.Shake();
		Assert.Equal(Level1, Board());
		Assert.Equal("10", scene.movesText.text);
		Saved("level1attempts", 1);
	}

	[Fact]
	public void ClearingEveryBlockCompletesTheLevel() {
		OnLevel(0);
		// Level 0 has red bands in rows 0-2 and 6-8 and a blue band in rows 3-5. Tapping 0,3
		// clears the blue, the top reds fall onto the bottom reds, and tapping 0,0 clears all 36
		// with the second move.
		Taps("0,3 0,0");
		scene.Wait(1);
		Assert.Equal("1", Feedback());
		// Keys are "level0" plus each suffix; the two play times are saved as floats.
		foreach (var (key, value) in new[] { ("complete", 1), ("attempts", 1), ("fattempts", 1), ("moves", 2), ("blocks", 0) }) Saved("level0" + key, value);
		Assert.True(PlayerPrefs.GetFloat("level0time") > 0);
		Assert.True(PlayerPrefs.GetFloat("level0ftime") > 0);
		scene.Wait(7);
		Assert.Equal(1, GameSession.Instance.currentLevel);
		Assert.Equal(Level1, Board());
	}

	[Fact]
	public void RunningOutOfMovesResetsTheLevel() {
		OnLevel(1);
		// Ten taps spend all ten moves; five seconds later the reset feedback shows and the 5
		// blocks left are saved.
		Taps("0,2 0,0 1,0 1,0 2,0 3,2 3,0 4,0 4,0 4,0");
		scene.Wait(5);
		Assert.Equal("reset.", Feedback());
		Saved("level1attempts", 1);
		Saved("level1blocks", 5);
		scene.Wait(6);
		Assert.Equal(Level1, Board());
		Assert.Equal("10", scene.movesText.text);
	}

	[Fact]
	public void ClearingTheLastLevelOpensThePauseScreen() {
		OnLevel(15);
		// Clearing level 15 shows the finish feedback and saves its completion; four seconds later
		// the pause screen opens with the board moved aside to x 20 and level 15 selected.
		Taps("2,0 3,0 0,0 5,0 0,0 3,0 4,2 2,1 0,0 1,3 1,0 5,0 4,0");
		scene.Wait(1);
		Assert.Equal("fin.", Feedback());
		Saved("level15complete", 1);
		scene.Wait(4);
		Assert.True(Shown(scene.pause));
		Assert.Equal(20, scene.board.transform.position.x);
		Assert.Equal(15, scene.pause.selectedLevel);
	}

	[Fact]
	public void PauseShowsTheLevelsStatsAndContinueComesBack() {
		// Three attempts and 125 seconds are saved, shown as 02:05 (2 x 60 + 5); the completion
		// stats read NA because level 2 is not complete.
		OnLevel(2, ("level2attempts", 3), ("level2time", 125f));
		Taps("2,4");
		string board = Board();
		scene.Tap("menu");
		Assert.True(Shown(scene.pause));
		Assert.Equal(20, scene.board.transform.position.x);
		Assert.Equal("Continue", scene.pause.text_Continue.text);
		Assert.Equal(new[] { "3", "02:05", "NA", "NA" }, Stats());
		// The restart button is at full opacity while no settings change is pending; compare the
		// 0.5 in RestartRefillsTheLevelUnlessChangesArePending.
		Assert.Equal(1, scene.pause.sr_Restart.color.a);
		Assert.False(Shown(scene.movesText));
		scene.Click("continue");
		Assert.False(Shown(scene.pause));
		Assert.True(Shown(scene.movesText));
		Assert.Equal(0.01f, scene.board.transform.position.x);
		Assert.Equal(board, Board());
	}

	[Fact]
	public void PickerSelectsLevelsAndContinueLoadsOnlyUnlockedOnes() {
		// Level 1 is completed with its own stats, so level 2 is the current level.
		OnLevel(2, ("level1attempts", 4), ("level1time", 100f), ("level1fattempts", 2), ("level1ftime", 65f));
		scene.Tap("menu");
		Assert.Equal(Current, Button());
		// A swipe at height 2 leaves the selection on level 2.
		scene.Swipe(1.2f, -1.2f, 2f);
		Assert.Equal(2, scene.pause.selectedLevel);
		// A swipe running from top to bottom posts one share and leaves the pane at x -2.4.
		scene.Swipe(2.6f, 2f, 5.5f, -4f);
		Assert.Single(AndroidSocialGate.shares);
		Assert.Equal(-2.4f, scene.picker.swipePane.position.x, 3);
		// A leftward swipe at height 5.5 selects the next level and plays the swipe-up sound;
		// level 3 is locked, so continue keeps the pause screen up.
		scene.Swipe(1.2f, -1.2f, 5.5f);
		Assert.Equal(3, scene.pause.selectedLevel);
		Assert.Equal("Level 3 Locked", scene.pause.text_Continue.text);
		Assert.Equal(Locked, Button());
		Assert.Equal("swipe up", Host.sounds.Last());
		scene.Click("continue");
		Assert.True(Shown(scene.pause));
		// Two rightward swipes step back to level 1 with the swipe-down sound: 100 seconds shows
		// as 01:40 and 65 as 01:05.
		scene.Swipe(-1.2f, 1.2f, 5.5f);
		scene.Swipe(-1.2f, 1.2f, 5.5f);
		Assert.Equal("Replay Level 1", scene.pause.text_Continue.text);
		Assert.Equal(new[] { "4", "01:40", "2", "01:05" }, Stats());
		Assert.Equal(Completed, Button());
		Assert.Equal("swipe down", Host.sounds.Last());
		scene.Click("continue");
		scene.Wait(10);
		Assert.Equal(1, GameSession.Instance.currentLevel);
		Assert.Equal(Level1, Board());
		scene.Tap("menu");
		scene.Swipe(1.2f, -1.2f, 5.5f);
		Assert.Equal("Play Level 2", scene.pause.text_Continue.text);
		Assert.Equal(Current, Button());
		// A fresh launch on level 4; after one second in the pause screen, a rightward swipe
		// selects level 3.
		OnLevel(4);
		scene.Tap("menu");
		scene.Wait(1);
		scene.Swipe(-1.2f, 1.2f, 5.5f);
		Assert.Equal(3, scene.pause.selectedLevel);
	}

	[Fact]
	public void RestartRefillsTheLevelUnlessChangesArePending() {
		OnLevel(1);
		Taps("2,3");
		// The private start texture is read by reflection before the restart. The assertion after
		// the restart uses the engine object's bool conversion, which is false for a destroyed
		// object.
		object startTexture = typeof(Board).GetField("tex_StartLevel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(scene.board);
		scene.Tap("menu");
		scene.Tap("restart");
		Assert.False((Texture2D)startTexture);
		Assert.False(Shown(scene.pause));
		Assert.Equal(Level1, Board());
		Assert.Equal("10", scene.movesText.text);
		Saved("level1attempts", 1);
		scene.Tap("menu");
		scene.Tap("settings");
		// With a colour change pending, the restart button drops to half opacity and tapping it
		// leaves the pause screen shown.
		scene.Click("colour");
		scene.Click("back");
		Assert.Equal(0.5f, scene.pause.sr_Restart.color.a);
		scene.Tap("restart");
		Assert.True(Shown(scene.pause));
		// After a level is loaded through the picker with a change pending, the pause screen
		// offers Continue again.
		OnLevel(2);
		scene.Tap("menu");
		scene.Tap("settings");
		scene.Click("colour");
		scene.Click("back");
		scene.Swipe(-1.2f, 1.2f, 5.5f);
		scene.Click("continue");
		scene.Wait(10);
		scene.Tap("menu");
		Assert.Equal("Continue", scene.pause.text_Continue.text);
	}

	[Fact]
	public void SettingsChangePackColoursAndSymbols() {
		OnLevel(1);
		scene.Tap("menu");
		scene.Tap("settings");
		// Defaults: motion on, the other toggles off, and the gyro row shown while motion is on.
		Assert.Equal(new[] { false, true, false, false }, new[] { "colour", "motion", "gyro", "blind" }.Select(n => ((Toggle)scene.controls[n]).isOn));
		Assert.True(Shown(scene.controls["gyro"]));
		scene.Click("colour");
		// The colour mode is saved as soon as it is clicked, and the colour-blind flag is set on
		// the session before back is pressed.
		Saved("ColourMode", 1);
		scene.Click("motion");
		Assert.False(Shown(scene.controls["gyro"]));
		scene.Click("blind");
		Assert.True(GameSession.Instance.colourBlind);
		scene.Click("back");
		// Back writes the remaining settings and ChangesMade; the button then reads Play Level in
		// the Changed colour.
		foreach (var (key, value) in new[] { ("StandardLevels", 1), ("MotionControls", 0), ("ColourBlind", 1), ("ChangesMade", 1) }) Saved(key, value);
		Assert.Equal("Play Level", scene.pause.text_Continue.text);
		Assert.Equal(Changed, Button());
		scene.Click("continue");
		scene.Wait(10);
		// With MotionControls 0 and StandardLevels 1, the loaded board is the standard pack's
		// level 1 and no gravity side is lit.
		Assert.Equal("RRYRYR/RRYPYR/RRYPYR/YYYRRP/RYGRPP/RYGRRR/RYGPYR/RRYPYR/RRPPYR", Board());
		Assert.Equal("none", scene.Lit());
		Block red = scene.board.GetComponentsInChildren<Block>().First(b => b.Type == BlockType.Red);
		Assert.Equal("#00BCD5FF", red.GetComponent<SpriteRenderer>().material.color.ToString());
		Assert.True(red.gObj_b.activeSelf);
		Saved("level1attempts", 1);
	}

	[Fact]
	public void ShareSharesTheStoreLink() {
		OnLevel(1);
		scene.Tap("menu");
		scene.Tap("share");
		// Exactly one share is posted, and its message ends with a space and the Android store
		// link.
		var share = Assert.Single(AndroidSocialGate.shares);
		Assert.Equal("Challenge", share.title);
		Assert.EndsWith(" " + GameDirector.Instance.marketURL_Android, share.message);
	}

	[Fact]
	public void BackgroundSavesTheStatsAndForegroundTakesThemBack() {
		OnLevel(1);
		Taps("2,3");
		scene.Wait(1);
		// Going to the background after a move and one second saves one attempt and more than one
		// second of play.
		Host.ApplicationPause(true);
		Saved("level1attempts", 1);
		Assert.True(PlayerPrefs.GetFloat("level1time") > 1);
		// Coming back writes both values back to zero, taking back what the background saved.
		Host.ApplicationPause(false);
		Saved("level1attempts", 0);
		Assert.Equal(0, PlayerPrefs.GetFloat("level1time"), 3);
	}

	[Fact]
	public void ToastHidesTwoSecondsAfterTheLatestMessage() {
		OnLevel(1);
		// The second message arrives 1.5 seconds after the first. The toast is still up 1.9
		// seconds after it and gone, with its text emptied, at 2.1, so the two-second timer
		// restarts with each message.
		Toast.Instance.SetText("one");
		scene.Wait(1.5f);
		Toast.Instance.SetText("two");
		scene.Wait(1.9f);
		Assert.True(Toast.Instance.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal("two", Toast.Instance.text_Toast.text);
		scene.Wait(0.2f);
		Assert.False(Toast.Instance.GetComponent<SpriteRenderer>().enabled);
		Assert.Equal("", Toast.Instance.text_Toast.text);
	}

	[Fact]
	public void YesNoDialogReportsTheButtonReleasedOver() {
		OnLevel(1);
		scene.dialog.gameObject.SetActive(true);
		// The point (2.5, -5.8) lies right of both buttons, whose colliders span x -1.8 to -0.2
		// and 0.2 to 1.8, so the dialog stays open.
		scene.Tap(new Vector2(2.5f, -5.8f));
		Assert.True(Shown(scene.dialog));
		// Releasing over yes or no sets that flag on the director and hides the dialog.
		scene.Tap("yes");
		Assert.True(GameDirector.Instance.yesPressed);
		Assert.False(Shown(scene.dialog));
		scene.dialog.gameObject.SetActive(true);
		scene.Tap("no");
		Assert.True(GameDirector.Instance.noPressed);
		Assert.False(Shown(scene.dialog));
	}

	[Fact]
	public void LaunchKeepsTheScreenAwakeAndClearsChangesMade() {
		// The timeout is set to 0 first, so the assertion shows the launch itself set NeverSleep;
		// the same launch writes ChangesMade back to 0.
		Screen.sleepTimeout = 0;
		Launch(("ChangesMade", 1));
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Saved("ChangesMade", 0);
	}
}
