using UnityEngine;

/// <summary>
/// Holds both parsed packs; every lookup goes to whichever pack "StandardLevels" selects.
/// </summary>
public static class PuzzleCache
{

    /// <summary>
    /// The first-created packs are replaced in Init, and are null after it if a parse failed.
    /// </summary>
    private static PuzzlePack mPuzzlePacks = new PuzzlePack(); //Contains the BLOX Master levels
	private static PuzzlePack mEasyPuzzlePacks = new PuzzlePack(); //Contains the BLOX Standard Levels

	private static bool motionLevels = true; //Flag to determine if the next level should have motion

    public static void Init()
    {
		//Initialize both available puzzle packs
		mEasyPuzzlePacks = LayoutParser.ParseAllPuzzles ("Data/easypuzzles");
		mPuzzlePacks = LayoutParser.ParseAllPuzzles("Data/puzzles");
		
	}

	/// <summary>
	/// Gets the puzzle level target moves for a given level number.
	/// </summary>
	/// <returns>The puzzle level target.</returns>
	/// <param name="levelNum">Level number.</param>
	public static int GetPuzzleLevelTarget(int levelNum)
	{
		// No bounds check; an index past the pack's size throws.
		if (PlayerPrefs.GetInt ("StandardLevels") > 0) {
			return mEasyPuzzlePacks.Puzzles [levelNum].TargetMoves;
		} else {
			return mPuzzlePacks.Puzzles [levelNum].TargetMoves;
		}
	}

	/// <summary>
	/// Gets the grid for a given level.
	/// </summary>
	/// <returns>The grid for level.</returns>
	/// <param name="levelNum">Level number.</param>
	public static BlockType[,] GetGridForLevel(int levelNum)
	{
		if (PlayerPrefs.GetInt ("StandardLevels") > 0) {
			return mEasyPuzzlePacks.Puzzles [levelNum].Grid;
		} else {
			return mPuzzlePacks.Puzzles [levelNum].Grid;
		}
	}
}
