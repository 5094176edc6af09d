/*
 * Checks directly the rules that the played jobs rest on: the puzzle parser, GameSession's stats
 * bookkeeping and its first-uncompleted search, and end-of-level cases played through the scene.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Play {

	/// <summary>
	/// Builds one puzzle element with the given moves and first two rows; Range(3, 7) adds rows 3
	/// to 9, each as '0'.
	/// </summary>
	static string Puzzle(string moves, string row1, string row2) {
		return "<puzzle moves='" + moves + "' row1='" + row1 + "' row2='" + row2 + "'" + string.Concat(Enumerable.Range(3, 7).Select(i => " row" + i + "='0'")) + "/>";
	}

	[Fact]
	public void LayoutParserMapsDigitsAndSkipsWhatFailsToParse() {
		Launch();
		// The middle puzzle's moves "x" fail to parse, so that puzzle is skipped with one logged
		// error, which is cleared so Dispose passes. Digits 1 to 6 map to Red, Blue, Purple,
		// Green, Yellow and None, and the short row "12" fills the last two columns.
		var levels = LayoutParser.ParsePuzzleLevels("<puzzles>" + Puzzle("4", "123456", "12") + Puzzle("x", "1", "1") + Puzzle("7", "1", "1") + "</puzzles>");
		Assert.Equal(new[] { 4, 7 }, levels.Select(p => p.TargetMoves));
		BlockType[,] grid = levels[0].Grid;
		Assert.Equal(new[] { BlockType.Red, BlockType.Blue, BlockType.Purple, BlockType.Green, BlockType.Yellow, BlockType.None }, Enumerable.Range(0, 6).Select(c => grid[c, 0]));
		Assert.Equal(new[] { BlockType.None, BlockType.None, BlockType.None, BlockType.None, BlockType.Red, BlockType.Blue }, Enumerable.Range(0, 6).Select(c => grid[c, 1]));
		Assert.Single(Host.errors);
		Host.errors.Clear();
		Assert.Null(LayoutParser.ParseAllPuzzles("Data/missing"));
		Assert.Equal(16, LayoutParser.ParseAllPuzzles("Data/easypuzzles").Puzzles.Count);
	}

	[Fact]
	public void UpdateLevelKeepsTheBestFirstTimeResultUntilComplete() {
		OnLevel(1);
		GameSession s = GameSession.Instance;
		int[] Stats() { return new[] { s.GetMovesUsed(), s.GetBlocksRemaining(), s.GetFirstAttempts(), (int)s.GetFirstTime(), s.GetAttempts(), (int)s.GetTime() }; }
		// UpdateLevel takes moves, blocks left and time. The best result keeps fewer blocks first,
		// then fewer moves, so (3, 30) leaves 5, 20 while (4, 20) replaces it; each call adds one
		// to both attempt counts and both times.
		s.UpdateLevel(5, 20, 1);
		Assert.Equal(new[] { 5, 20, 1, 1, 1, 1 }, Stats());
		s.UpdateLevel(3, 30, 1);
		Assert.Equal(new[] { 5, 20, 2, 2, 2, 2 }, Stats());
		s.UpdateLevel(4, 20, 1);
		Assert.Equal(new[] { 4, 20, 3, 3, 3, 3 }, Stats());
		s.UpdateLevel(9, 20, 1);
		Assert.Equal(new[] { 4, 20, 4, 4, 4, 4 }, Stats());
		// Level 1 allows 10 moves: clearing it in 11 does not complete it, and clearing it in 10
		// does.
		s.UpdateLevel(11, 0, 1);
		Assert.False(s.GetCompleted());
		s.UpdateLevel(10, 0, 1);
		Assert.True(s.GetCompleted());
		// After completion only the totals grow, giving 7 attempts against 6 first-time ones;
		// FixResumeStats then takes back one attempt and its second.
		s.UpdateLevel(2, 0, 1);
		Assert.Equal(new[] { 10, 0, 6, 6, 7, 7 }, Stats());
		s.FixResumeStats(2, 0, 1);
		Assert.Equal(new[] { 10, 0, 6, 6, 6, 6 }, Stats());
		// On level 2, an update followed by the same fix leaves both counts at 0, and with levels
		// 0 and 1 complete the first uncompleted level is 2.
		s.SetLevel(2, false);
		s.UpdateLevel(1, 30, 5);
		s.FixResumeStats(1, 30, 5);
		Assert.Equal(new[] { 0, 0 }, new[] { s.GetFirstAttempts(), s.GetAttempts() });
		Assert.Equal(2, s.GetFirstUncompleted());
	}

	[Fact]
	public void LevelZeroAlsoCompletesTheStandardPacksLevelZero() {
		Launch(("RunCount", 4));
		GameSession s = GameSession.Instance;
		// Completing level 0 in its 2 moves also saves the standard pack's level 0; once every
		// standard level is marked, the search returns levelCount.
		s.UpdateLevel(2, 0, 1);
		Saved("blevel0complete", 1);
		PlayerPrefs.SetInt("StandardLevels", 1);
		Assert.Equal(1, s.GetFirstUncompleted());
		for (int i = 1; i <= s.levelCount; i++) PlayerPrefs.SetInt("blevel" + i + "complete", 1);
		Assert.Equal(s.levelCount, s.GetFirstUncompleted());
	}

	[Fact]
	public void OneOrTwoBlocksLeftResetTheLevel() {
		OnLevel(1);
		// Nine taps leave one move, yet the single block left still brings the reset.
		Taps("0,2 0,0 1,2 2,3 3,3 3,2 1,0 4,0 5,0");
		Assert.Equal("1", scene.movesText.text);
		scene.Wait(5);
		Assert.Equal("reset.", Feedback());
		Saved("level1blocks", 1);
	}

	[Fact]
	public void LevelZeroRestartsAtOnceWithoutTheResetScreen() {
		OnLevel(0);
		// The first tap clears the bottom reds and the second clears the blues that fell into
		// their place, spending both moves with 18 blocks left; the level refills at once with no
		// feedback.
		Taps("0,0 0,0");
		Assert.Equal(Level0, Board());
		Assert.Equal("2", scene.movesText.text);
		Assert.Null(Feedback());
	}

	[Fact]
	public void SettingsSwitchedBackBeforeLeavingChangeNothing() {
		OnLevel(1);
		scene.Tap("menu");
		scene.Tap("settings");
		// Colour-blind takes effect as soon as it is clicked and leaves nothing pending, and
		// motion clicked twice is back where it was, so ChangesMade stays 0.
		scene.Click("blind");
		scene.Click("motion");
		scene.Click("motion");
		scene.Click("back");
		Saved("ChangesMade", 0);
		Assert.Equal("Continue", scene.pause.text_Continue.text);
	}
}
