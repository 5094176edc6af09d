using UnityEngine;

/// <summary>
/// Persistent singleton that keeps per-level stats in PlayerPrefs, under keys built from the active
/// pack and the level number.
/// </summary>
public class GameSession : MonoBehaviour {

	/// <summary>
	/// GetFirstUncompleted scans levels 0 through levelCount inclusive, so with 15 it can return up
	/// to 15.
	/// </summary>
	public int levelCount = 15; //The number of levels in the Standard Pack.

	private GameObject gObj_Board;
	private Board script_Board;

	private static GameSession mInstance; //Singleton Instance Placeholder.

	//Properties
	public int currentSelectedLevel = -1; //Index of the currently selected level. -1 indicates nothing is selected.
	public int previousSelectedLevel = -1; //Index of the previously selected level.

	//PlayerPrefs Save Strings
	private string movesString;
	private string timeString;
	private string attemptsString;
	private string firstTimeString;
	private string firstAttemptsString;
	private string completeString;
	private string blocksString;

	/// <summary>
	/// Singleton Instance Property.
	/// Checks to see if there is an instance of the class already, if not,
	/// then a new one is created and set to not destroy during scene changes.
	/// </summary>
	/// <value>The game session.</value>
	public static GameSession Instance
	{
		get
		{
			
			if(mInstance == null)
			{
				// Unlike GameDirector this needs no prefab; the component is built in code.
				GameObject mInstanceObj = new GameObject("GameSession");
				mInstanceObj.AddComponent<GameSession>();
				mInstance = mInstanceObj.GetComponent<GameSession>();
				DontDestroyOnLoad(mInstanceObj); //Set the object to not be destroyed on scene change
			}
			
			return mInstance;
		}
	}

	/// <summary>
	/// Initialization.
	/// </summary>
	public void Init()
	{
		// Needs an object tagged "board" in the scene, because SetLevel and RestartLevel use the
		// Board it holds.
		gObj_Board = GameObject.FindGameObjectWithTag("board"); //Finds the board in the scene
		script_Board = gObj_Board.GetComponent<Board>();
		gObj_Board.SetActive (false); //Deactivates the board until the game is ready
		PuzzleCache.Init (); //Loads levels from resource xml

		if (PlayerPrefs.GetInt ("ColourBlind") > 0) {
			colourBlind = true;
		}
	}

	/// <summary>
	/// Updates the selected level.
	/// </summary>
	/// <param name="level">Level.</param>
	public void SetSelectedLevel(int level)
	{
		previousSelectedLevel = currentSelectedLevel;
		currentSelectedLevel = level;
	}

	public bool colourBlind = false; //Colourblind Enabled Flag

	public int sessionMoves; //Total moves used during the current session
	public int currentLevel; //The currently loaded level index
	public int targetMoves; //Moves required to solve the current level
	public int blocksLeft; //The number of blocks left on the board for the current level
	/// <summary>
	/// Pause sets this before sending ChangeLevel to the board.
	/// </summary>
	public int replayLevel = -1; //The level to load on unpause (-1 indictates no level to load, indicating first time pause or no change)
	public bool isPaused = false; //Paused Flag

	/// <summary>
	/// Sets the current level.
	/// </summary>
	/// <param name="level">Level.</param>
	/// <param name="startGame">If set to <c>true</c> starts the game (reduces arguments required in a lot of situations).</param>
	public void SetLevel(int level, bool startGame)
	{
		currentLevel = level;

		//Set the PlayerPref Level Save Strings
		if (PlayerPrefs.GetInt ("StandardLevels") > 0) {
			firstTimeString = "blevel" + level + "ftime";
			movesString = "blevel" + level + "moves";
			completeString = "blevel" + level + "complete";
			blocksString = "blevel" + level + "blocks";
			firstAttemptsString = "blevel" + level + "fattempts";

			timeString = "blevel" + level + "time";
			attemptsString= "blevel" + level + "attempts";
		} else {
			firstTimeString = "level" + level + "ftime";
			movesString = "level" + level + "moves";
			completeString = "level" + level + "complete";
			blocksString = "level" + level + "blocks";
			firstAttemptsString = "level" + level + "fattempts";
			
			timeString = "level" + level + "time";
			attemptsString= "level" + level + "attempts";		
		}
		
		// Needs PuzzleCache.Init to have run already; the index must exist in the active pack.
		targetMoves = PuzzleCache.GetPuzzleLevelTarget(currentLevel); //Set Target moves for the current level

		if (startGame) {

			//Starts the game on the current level
			if(!gObj_Board.activeInHierarchy)
			{
				gObj_Board.SetActive(true);
			}
			
			// Placed after the activation so the board is live before it is filled.
			script_Board.FillBoardSequentiallyOnStart(currentLevel, targetMoves, true);
		}


	}

	/// <summary>
	/// Restarts the level.
	/// </summary>
	/// <param name="withAnim">If set to <c>true</c> with animation.</param>
	public void RestartLevel(bool withAnim)
	{
		//Calls the fill board sequentially command in the Board script on the main board object
		script_Board.FillBoardSequentiallyOnStart (currentLevel, targetMoves, withAnim);
	}

	/// <summary>
	/// Updates the level.
	/// </summary>
	/// <param name="movesUsed">Moves used.</param>
	/// <param name="blocksRemaining">Blocks remaining.</param>
	/// <param name="sessionTime">Time spent this session which should be appended to the time for the level.</param>
	public void UpdateLevel(int movesUsed, int blocksRemaining, float sessionTime)
	{
		// Stats are kept on two tracks: time and attempts always add up, while the first-time
		// values stop changing once the level is complete.
		sessionMoves = movesUsed;
		blocksLeft = blocksRemaining;
	
		//Update any relevant stats
		UpdateTime (sessionTime);
		UpdateAttempts ();

		// The completed check comes first, so the attempt that solves the level is still added to
		// the first-time totals.
		if (!GetCompleted ()) { //If not completed yet

			//Update session and first time data
			UpdateFirstTime (sessionTime);
			UpdateFirstAttempts ();

			int existingBlocksRemaining = GetBlocksRemaining(); //Grab existing blocks remaining data
			int existingMoves = GetMovesUsed(); //Grab existing move data

			// Stored values read 0 when missing, so the first attempt has to be taken as is;
			// otherwise no result could beat 0 blocks left.
			if (GetFirstAttempts () == 1) {//First Time Play
				//Always accept the first attempt
				SetMovesUsed(movesUsed);
				SetBlocksRemaining(blocksRemaining);
			} else if (blocksRemaining < existingBlocksRemaining) { //Not first time and blocks_remaining is better than old blocks_remaining
				SetBlocksRemaining(blocksRemaining); //Set the blocks
				SetMovesUsed(movesUsed); //set the moves
			} else if (blocksRemaining == existingBlocksRemaining) { //If blocks are equal
				if (movesUsed < existingMoves) { //If the new moves used were lower than the old moves used
					SetBlocksRemaining(blocksRemaining); //Set the blocks
					SetMovesUsed(movesUsed); //set the moves
				}
				//Else maintain the current levels first time data
			}

			// Solving means clearing every block within the target, e.g. target 5 and 5 moves used
			// counts, but 6 does not.
			if (movesUsed <= targetMoves && blocksRemaining == 0)
			{
				SetCompleted(); //Count this as the first time solve and session completed data.
			}

		}

		// One save at the end writes every change made above.
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Fixs the resume stats, retracts time added for session
	/// </summary>
	/// <param name="movesUsed">Moves used.</param>
	/// <param name="blocksRemaining">Blocks remaining.</param>
	/// <param name="sessionTime">Session time.</param>
	public void FixResumeStats(int movesUsed, int blocksRemaining, float sessionTime)
	{
		sessionMoves = movesUsed;
		blocksLeft = blocksRemaining;

		RetractTime (sessionTime);
		RetractAttempt ();

		// Goes by the completed state as it stands now, so it can differ from the branch
		// UpdateLevel took for the same session.
		if (!GetCompleted ()) { //If not completed yet
			RetractFirstTime(sessionTime);
			RetractFirstAttempt();
		}

		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Sets the moves used.
	/// </summary>
	/// <param name="moves">Moves.</param>
	private void SetMovesUsed(int moves)
	{
		PlayerPrefs.SetInt (movesString, moves);
	}

	/// <summary>
	/// Gets the moves used.
	/// </summary>
	/// <returns>The moves used.</returns>
	public int GetMovesUsed()
	{
		return PlayerPrefs.GetInt (movesString);
	}

	/// <summary>
	/// Sets the blocks remaining.
	/// </summary>
	/// <param name="blocks">Blocks.</param>
	private void SetBlocksRemaining(int blocks)
	{
		PlayerPrefs.SetInt (blocksString, blocks);
	}

	/// <summary>
	/// Gets the blocks remaining.
	/// </summary>
	/// <returns>The blocks remaining.</returns>
	public int GetBlocksRemaining()
	{
		return PlayerPrefs.GetInt (blocksString);
	}

	/// <summary>
	/// Updates the first attempts play count.
	/// </summary>
	public void UpdateFirstAttempts()
	{
		int att = PlayerPrefs.GetInt (firstAttemptsString);
		att++;
		PlayerPrefs.SetInt (firstAttemptsString, att);
	}

	/// <summary>
	/// Retracts the first attempt play count.
	/// </summary>
	public void RetractFirstAttempt()
	{
		int att = PlayerPrefs.GetInt (firstAttemptsString);
		// Nothing stops this going below zero if it is called without a matching update.
		att--;
		PlayerPrefs.SetInt (firstAttemptsString, att);
	}

	/// <summary>
	/// Gets the first attempts play count.
	/// </summary>
	/// <returns>The first attempts.</returns>
	public int GetFirstAttempts()
	{
		return PlayerPrefs.GetInt (firstAttemptsString);
	}

	/// <summary>
	/// Gets the first attempts play count for a level
	/// </summary>
	/// <returns>The first attempts.</returns>
	/// <param name="levelNum">Level number.</param>
	public int GetFirstAttempts(int levelNum)
	{
		string playerPrefString;
		if(PlayerPrefs.GetInt ("StandardLevels")>0)
		{
			playerPrefString = "blevel" + levelNum + "fattempts";
		}
		else
		{
			playerPrefString = "level" + levelNum + "fattempts";
		}

		return PlayerPrefs.GetInt (playerPrefString);
	}

	/// <summary>
	/// Updates the play count of the current level.
	/// </summary>
	public void UpdateAttempts()
	{
		int att = PlayerPrefs.GetInt (attemptsString);
		att++;
		PlayerPrefs.SetInt (attemptsString, att);
	}

	/// <summary>
	/// Retracts an attempt from the current level play count.
	/// </summary>
	public void RetractAttempt()
	{
		int att = PlayerPrefs.GetInt (attemptsString);
		att--;
		PlayerPrefs.SetInt (attemptsString, att);
	}

	/// <summary>
	/// Gets the attempts for the current level.
	/// </summary>
	/// <returns>The attempts.</returns>
	public int GetAttempts()
	{
		return PlayerPrefs.GetInt (attemptsString);
	}

	/// <summary>
	/// Gets the attempts for a given level number.
	/// </summary>
	/// <returns>The attempts.</returns>
	/// <param name="levelNum">Level number.</param>
	public int GetAttempts(int levelNum)
	{
		string playerPrefString;
		if(PlayerPrefs.GetInt ("StandardLevels")>0)
		{
			playerPrefString = "blevel" + levelNum + "attempts";
		}
		else
		{
			playerPrefString = "level" + levelNum + "attempts";
		}

		return PlayerPrefs.GetInt (playerPrefString);
	}

	/// <summary>
	/// Updates the first time play time of the current level.
	/// </summary>
	/// <param name="time">Time.</param>
	private void UpdateFirstTime(float time)
	{
		float oldTime = PlayerPrefs.GetFloat (firstTimeString);
		float newTime = oldTime + time;
		PlayerPrefs.SetFloat (firstTimeString, newTime);
	}

	/// <summary>
	/// Retracts the first time play tiem of the current level.
	/// </summary>
	/// <param name="time">Time.</param>
	private void RetractFirstTime(float time)
	{
		float oldTime = PlayerPrefs.GetFloat (firstTimeString);
		float newTime = oldTime - time;
		PlayerPrefs.SetFloat (firstTimeString, newTime);
	}

	/// <summary>
	/// Gets the first time play for the current level.
	/// </summary>
	/// <returns>The first time.</returns>
	public float GetFirstTime()
	{
		return PlayerPrefs.GetFloat (firstTimeString);
	}

	/// <summary>
	/// Gets the first play tiem for a given level number.
	/// </summary>
	/// <returns>The first time.</returns>
	/// <param name="levelNum">Level number.</param>
	public float GetFirstTime(int levelNum)
	{
		string playerPrefString;
		if(PlayerPrefs.GetInt ("StandardLevels")>0)
		{
			playerPrefString = "blevel" + levelNum + "ftime";
		}
		else
		{
			playerPrefString = "level" + levelNum + "ftime";
		}

		return PlayerPrefs.GetFloat (playerPrefString);
	}

	/// <summary>
	/// Updates the time played on the current level.
	/// </summary>
	/// <param name="time">Time.</param>
	private void UpdateTime(float time)
	{
		float playedTime = PlayerPrefs.GetFloat (timeString);
		float newTime = time + playedTime;
		PlayerPrefs.SetFloat (timeString, newTime);
	}

	/// <summary>
	/// Retracts the time played for the current level.
	/// </summary>
	/// <param name="time">Time.</param>
	private void RetractTime(float time)
	{
		float playedTime = PlayerPrefs.GetFloat (timeString);
		float newTime = playedTime - time;
		PlayerPrefs.SetFloat (timeString, newTime);
	}

	/// <summary>
	/// Gets the total time played on the current level.
	/// </summary>
	/// <returns>The time.</returns>
	public float GetTime()
	{
		return PlayerPrefs.GetFloat (timeString);
	}

	/// <summary>
	/// Gets the total time played on a given level number.
	/// </summary>
	/// <returns>The time.</returns>
	/// <param name="levelNum">Level number.</param>
	public float GetTime(int levelNum)
	{
		string playerPrefString;
		if(PlayerPrefs.GetInt ("StandardLevels")>0)
		{
			playerPrefString = "blevel" + levelNum + "time";
		}
		else
		{
			playerPrefString = "level" + levelNum + "time";
		}

		return PlayerPrefs.GetFloat (playerPrefString);
	}

	/// <summary>
	/// Sets the level as completed.
	/// </summary>
	private void SetCompleted()
	{
		// Level 0 is also marked complete under the standard-pack key, whichever pack is active.
		if (currentLevel == 0) {
			PlayerPrefs.SetInt ("blevel0complete", 1);
		}
		PlayerPrefs.SetInt (completeString, 1); //Saves the data to the player prefs
	}

	/// <summary>
	/// Gets the current level completed state.
	/// </summary>
	/// <returns><c>true</c>, if completed, <c>false</c> otherwise.</returns>
	public bool GetCompleted()
	{
		return (PlayerPrefs.GetInt (completeString) > 0);
	}

	/// <summary>
	/// Gets the first uncompleted level.
	/// </summary>
	/// <returns>The first uncompleted level.</returns>
	public int GetFirstUncompleted()
	{
		//Returns the level number of the first uncompleted level of the active pack
		//If all levels have been completed, the max level number is returned
		bool standard = false;
		if (PlayerPrefs.GetInt ("StandardLevels") > 0) {
			standard = true;
		}
		// The bound is inclusive, so level levelCount is checked as well.
		for (int i=0; i<=levelCount; i++) {
			string completedString;
			if(standard)
			{
				completedString = "blevel"+i+"complete";
			}
			else
			{
				completedString = "level"+i+"complete";
			}
			if(PlayerPrefs.GetInt(completedString) == 0)
			{
				return i;
			}
		}
		// Reached only when levels 0 to levelCount are all complete.
		return levelCount;
	}

	/// <summary>
	/// Gets the level completed state for a given level number.
	/// </summary>
	/// <returns><c>true</c>, if completed was gotten, <c>false</c> otherwise.</returns>
	/// <param name="levelNum">Level number.</param>
	public bool GetCompleted(int levelNum)
	{
		string playerPrefString;
		if(PlayerPrefs.GetInt ("StandardLevels")>0)
		{
			playerPrefString = "blevel" + levelNum + "complete";
		}
		else
		{
			playerPrefString = "level" + levelNum + "complete";
		}

		return (PlayerPrefs.GetInt (playerPrefString) > 0);
	}

	/// <summary>
	/// Gets the level completed state for a given level number.
	/// Inconsistent with other get and set functions due to legacy code support.
	/// </summary>
	/// <returns><c>true</c>, if level completed, <c>false</c> otherwise.</returns>
	/// <param name="level">Level Number.</param>
	public bool GetLevelCompleted(int level)
	{
		string playerPrefString;
		if(PlayerPrefs.GetInt ("StandardLevels")>0)
		{
			playerPrefString = "blevel" + level + "complete";
		}
		else
		{
			playerPrefString = "level" + level + "complete";
		}

		return (PlayerPrefs.GetInt (playerPrefString) > 0); 
	}
}
