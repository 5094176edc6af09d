/*
 * Runs the pause panel. While it is enabled, the board is parked at x = 20. The selected level is
 * compared with the current level and the first uncompleted level to set the continue text and
 * decide whether Restart is allowed. Stats for the selected level are read from GameSession.
 * ContinueAction and a tap released on Restart either reload the chosen level or resume the
 * current one, moving the board back and clearing isPaused. Settings and Share are handled from
 * taps in Update.
 */
using UnityEngine;

using UnityEngine.UI;
using System;

public class Pause : MonoBehaviour {

    /// <summary>
    /// Level the panel points at. OnEnable sets it equal to currentLevel, and nothing else in this
    /// class changes it afterwards.
    /// </summary>
    [HideInInspector]
    public int selectedLevel;
    /// <summary>
    /// Level that Continue resumes: the session's current level, or the first uncompleted level
    /// when the ChangesMade pref is set.
    /// </summary>
    [HideInInspector]
    public int currentLevel;
    /// <summary>
    /// Level whose stats Update last requested; it is compared with selectedLevel every frame.
    /// </summary>
    [HideInInspector]
    public int currentStats;

	/// <summary>
	/// Highest level that can be played from the panel; any higher selected level counts as locked.
	/// </summary>
	private int firstUncompleted;
	/// <summary>
	/// Guard for SetStats. It is reset to -1 on enable so the stats always refresh, even for the
	/// level shown last time.
	/// </summary>
	private int currentStatsShown;

	[Header ("Referenced Objects")]
	public GameObject gObj_LevelSwipe;
	public GameObject gObj_TheBoard;
	public GameObject gObj_TextMoves;
	public GameObject gObj_SettingsMenu;
	public SpriteRenderer sr_Restart;
	
	[Header ("Referenced Colliders")]
	public BoxCollider2D col_Restart;
	public BoxCollider2D col_Settings;
	public BoxCollider2D col_Share;

	[Header ("Referenced Text")]
	public Text text_LevelAttempts;
	public Text text_LevelPlayTime;
	public Text text_CompleteAttempts;
	public Text text_CompletePlayTime;
	public Text text_Continue;
	
	private Vector2 restartButtonScaleNormal;
	private Vector2 restartButtonScalePressed;
	private Vector2 shareButtonNormal;
	
	private bool currentLevelCompleted;
	private bool changesMade;
	private bool canRestart;
	
	void Awake()
	{
		restartButtonScaleNormal = col_Restart.gameObject.transform.localScale;
		// The pressed scale shrinks x by only 0.0003 but y by 0.3, so a normal scale of (1, 1)
		// becomes (0.9997, 0.7).
		restartButtonScalePressed = new Vector2(restartButtonScaleNormal.x - 0.0003f, restartButtonScaleNormal.y - 0.3f);
        shareButtonNormal = col_Share.gameObject.transform.localScale;
	}

	void OnEnable()
	{
		// Parks the board at x = 20, keeping the panel's own y, for as long as the panel is open.
		if (gObj_TheBoard.transform.position.x != 20) {
			gObj_TheBoard.transform.position = new Vector2 (20, this.gameObject.transform.position.y);
		}

		firstUncompleted = GameSession.Instance.GetFirstUncompleted (); //Looks for the first uncompleted level
        gObj_TextMoves.SetActive(false);
        gObj_LevelSwipe.SetActive(true);
		currentStatsShown = -1;

        currentLevel = GameSession.Instance.currentLevel;
		// When ChangesMade is set, the panel targets the first uncompleted level instead of the
		// session's current one; GameDirector.Start resets this pref to 0.
		if (PlayerPrefs.GetInt ("ChangesMade") > 0) {
			changesMade = true;
			currentLevel = firstUncompleted;
		} else {
			changesMade = false;
		}
        selectedLevel = currentLevel;
		// Always fills the stat texts, because currentStatsShown was just reset to -1.
		SetStats (currentLevel);
        
    }

    /// <summary>
    /// A different selected level is loaded only when it is not above firstUncompleted; otherwise
    /// nothing happens and the panel stays open. The same level with changes made is reloaded. Any
    /// other case just resumes play.
    /// </summary>
    public void ContinueAction()
    {
        if (selectedLevel != currentLevel)
        {
            if (selectedLevel <= firstUncompleted)
            {
                this.gameObject.SetActive(false);
                // replayLevel must be set before ChangeLevel is sent, so the new level is already
                // stored on the session.
                GameSession.Instance.replayLevel = selectedLevel;
                
                gObj_TextMoves.SetActive(true);
                gObj_TheBoard.transform.position = new Vector2(0.01f, gObj_TheBoard.transform.position.y);
                // DontRequireReceiver means no error is raised if the board lacks a handler for
                // the message.
                gObj_TheBoard.SendMessage("PauseMotionCheck", SendMessageOptions.DontRequireReceiver);

                //Loads the current selected Level
                gObj_TheBoard.SendMessage("ChangeLevel", SendMessageOptions.DontRequireReceiver);
                // Clearing ChangesMade stops the next pause from redirecting to the first
                // uncompleted level.
                PlayerPrefs.SetInt ("ChangesMade", 0);
                PlayerPrefs.Save ();
                GameSession.Instance.isPaused = false;
            }
        }
        else if (changesMade)
        {
			this.gameObject.SetActive(false);
			GameSession.Instance.replayLevel = selectedLevel;

            gObj_TextMoves.SetActive(true);
            gObj_TheBoard.transform.position = new Vector2(0.01f, gObj_TheBoard.transform.position.y);
            gObj_TheBoard.SendMessage("PauseMotionCheck", SendMessageOptions.DontRequireReceiver);

			//Loads the current selected Level
			gObj_TheBoard.SendMessage("ChangeLevel", SendMessageOptions.DontRequireReceiver);
			PlayerPrefs.SetInt ("ChangesMade", 0);
			PlayerPrefs.Save ();
			GameSession.Instance.isPaused = false;
        }
        else
        {
            //Play the current level.
            gObj_TheBoard.SendMessage("PauseMotionCheck", SendMessageOptions.DontRequireReceiver);
            gObj_TheBoard.transform.position = new Vector2(0.01f, gObj_TheBoard.transform.position.y);
            gObj_TextMoves.SetActive(true);
            // Disabling the panel stops its Update and runs OnDisable, which hides the level swipe
            // object.
            this.gameObject.SetActive(false);
            GameSession.Instance.isPaused = false;
        }
    }

    /// <summary>
    /// Zero or negative counts and times show NA. The completion stats stay NA until the level is
    /// completed, and currentLevelCompleted records that state.
    /// </summary>
    void SetStats(int levelNum)
    {
		//Updates the Stats shown on the info window

		if (currentStatsShown == levelNum) {
			return; //We are already showing the stats for this level, return.
		}
		currentStatsShown = levelNum;

		//Retrieve Session Data
        int levelAttempts = GameSession.Instance.GetAttempts(levelNum);
		float levelTime = GameSession.Instance.GetTime (levelNum);

		//Retrieve First Time Data
        int firstTimeAttempts = GameSession.Instance.GetFirstAttempts(levelNum);
		float firstTimeTime = GameSession.Instance.GetFirstTime (levelNum);

		//Update Session Data
		if (levelAttempts > 0) {
			text_LevelAttempts.text = levelAttempts.ToString();
		} else {
			text_LevelAttempts.text = "NA";
		}

		if (levelTime > 0) {
			// For example, 75 seconds is shown as 01:15.
			text_LevelPlayTime.text = _GetReadableTimeStringsForSeconds (levelTime);
		} else {
			text_LevelPlayTime.text = "NA";
		}

		if (GameSession.Instance.GetCompleted (levelNum)) {

            //First time Still in Development, number's are different than session data.
            if (firstTimeAttempts > 0)
            {
                text_CompleteAttempts.text = firstTimeAttempts.ToString();
            }
            else
            {
                text_CompleteAttempts.text = "NA";
            }

            if (firstTimeTime > 0)
            {
                text_CompletePlayTime.text = _GetReadableTimeStringsForSeconds(firstTimeTime);
            }
            else
            {
                text_CompletePlayTime.text = "NA";
            }

			currentLevelCompleted = true;

		} else {
            text_CompletePlayTime.text = "NA";
            text_CompleteAttempts.text = "NA";
            currentLevelCompleted = false;
		}

    }

	// Update is called once per frame
	void Update () {

		//Catch 'far left' issue :/
		if (gObj_TheBoard.transform.position.x != 20) {
			// This is repeated every frame so the board stays parked even if something moves it
			// while the panel is open.
			gObj_TheBoard.transform.position = new Vector2 (20, this.gameObject.transform.position.y);
		}

		//Button Text / Status Updates
		//Lock Restart on changes made.
		//Lock Restart on level not first uncompleted level, even if played before.
		//Lock Restart on level locked.
		if(selectedLevel != currentLevel)
		{
			// With firstUncompleted = 4, selecting 6 shows "Level 6 Locked", 2 shows "Replay Level
			// 2" and 4 shows "Play Level 4". Restart is dimmed to half alpha and disabled in all
			// three cases.
			if (selectedLevel > firstUncompleted) { //Locked Level
				text_Continue.text = "Level " + selectedLevel + " Locked";
				sr_Restart.color = new Color (1, 1, 1, 0.5f);

				canRestart = false;

			} else if (selectedLevel < firstUncompleted) { //Level already completed and can be replayed
				text_Continue.text = "Replay Level " + selectedLevel;
				sr_Restart.color = new Color (1, 1, 1, 0.5f);

				canRestart = false;
			} else { //The chosen level is the first uncompleted level
				text_Continue.text = "Play Level " + selectedLevel;
				sr_Restart.color = new Color (1, 1, 1, 0.5f);

				canRestart = false;
			}
		}
		else if(changesMade)
		{
			text_Continue.text = "Play Level";
			sr_Restart.color = new Color (1, 1, 1, 0.5f);

			canRestart = false;
		}
		else
		{
			// Restart is enabled only here, where the current level is selected and no changes
			// were made.
			text_Continue.text = "Continue";
			sr_Restart.color = new Color (1, 1, 1, 1f);

			canRestart = true;
		}

		// Stats are refreshed only when the selection changes, and SetStats skips a level that is
		// already shown.
		if (currentStats != selectedLevel) {
			SetStats(selectedLevel);
			currentStats = selectedLevel;
		}

		// A press only shrinks the button under it; the actions run on release.
		if(Input.GetMouseButtonDown(0))
		{
			Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);
			
			if(hit)
			{
				if(hit.collider == col_Restart && canRestart)
				{
					//Shrink the button to show it was pressed
					col_Restart.gameObject.transform.localScale = restartButtonScalePressed;
				}
				else if(hit.collider == col_Settings)
				{
					//Shrink the button to show it was pressed
					col_Settings.gameObject.transform.localScale = restartButtonScalePressed;
				}
                else if (hit.collider == col_Share)
                {
					//Shrink the button to show it was pressed
                    col_Share.gameObject.transform.localScale = restartButtonScalePressed;
                }
			}
		}
		
		if(Input.GetMouseButtonUp(0))
		{
			Vector2 touchPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			RaycastHit2D hit = Physics2D.Raycast(touchPos, Vector2.zero);

			//Shrink the restart button back to normal scale.
			col_Restart.gameObject.transform.localScale = restartButtonScaleNormal;
			// Settings is restored to the restart button's normal scale, so the two buttons are
			// assumed to share one scale; Share keeps its own.
			col_Settings.gameObject.transform.localScale = restartButtonScaleNormal;
            col_Share.gameObject.transform.localScale = shareButtonNormal;
            
			// All three buttons are restored before this hit test, so a press dragged off a button
			// still springs back.
			if(hit)
			{
				if(hit.collider == col_Restart && canRestart)
				{
					if(changesMade)
					{
                        //Close the popup
						this.gameObject.SetActive(false);
						GameSession.Instance.replayLevel = selectedLevel;

						gObj_TextMoves.SetActive(true);
						gObj_TheBoard.transform.position = new Vector2(0.01f, gObj_TheBoard.transform.position.y);
						gObj_TheBoard.SendMessage("PauseMotionCheck", SendMessageOptions.DontRequireReceiver);

						//Loads the current selected Level
						gObj_TheBoard.SendMessage("ChangeLevel", SendMessageOptions.DontRequireReceiver);
						PlayerPrefs.SetInt ("ChangesMade", 0);
						PlayerPrefs.Save ();
					}
					else
					{
                        //Close the screen
						this.gameObject.SetActive (false);

						//Restart the current level.
						gObj_TheBoard.transform.position = new Vector2(-0.01f, 1.15f);
						gObj_TheBoard.SendMessage("PauseMotionCheck", SendMessageOptions.DontRequireReceiver);
						// The board is placed at the fixed point (-0.01, 1.15) before restarting.
						// replayLevel and ChangesMade are not touched because the level stays the
						// same.
						gObj_TheBoard.SendMessage("RestartLevel", SendMessageOptions.DontRequireReceiver);
					}
					// Either restart path unpauses the session.
					GameSession.Instance.isPaused = false;
				}
				else if(hit.collider == col_Settings)
				{
                    //Close the popup
                    this.gameObject.SetActive(false);

					//Open the settings panel
					gObj_SettingsMenu.SetActive(true);
				}
				else if(hit.collider == col_Share)
				{
					// Amazon is checked before Samsung, and Google Play is the fallback. The text
					// goes through the Android share intent and the panel stays open.
					if(GameDirector.Instance.amazonBuild)
					{	
						GameDirector.Instance.Native_ShareText("Challenge", "Can you beat my Score on Blox? " + GameDirector.Instance.MarketURL_Amazon);
					}
					else if(GameDirector.Instance.samsungBuild)
					{
						GameDirector.Instance.Native_ShareText("Challenge", "Can you beat my Score on Blox? " + GameDirector.Instance.MarketURL_Samsung);
					}
					else
					{
						GameDirector.Instance.Native_ShareText("Challenge", "Can you beat my Score on Blox? " + GameDirector.Instance.marketURL_Android);
					}
				}
			}
		}
	}

	void OnDisable()
	{
		// Unity's == treats a destroyed object as null, which avoids touching a torn-down
		// reference during shutdown.
		if (gObj_LevelSwipe != null) {
			gObj_LevelSwipe.SetActive(false);
		}
	}

    /// <summary>
    /// Returns a string in 00:00 or 00:00:00 format of the given time in seconds.
    /// </summary>
    private string _GetReadableTimeStringsForSeconds(float seconds)
    {
		// Under an hour the format is mm:ss; otherwise hours come from TotalHours, so 3725 seconds
		// is shown as 01:02:05 and 25 hours is shown as 25 rather than 1.
		TimeSpan t = TimeSpan.FromSeconds(seconds);
		if (t.TotalHours < 1) {
			return string.Format ("{0:00}:{1:00}", t.Minutes, t.Seconds);
		} else {
			return string.Format ("{0:00}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds);
		}
    }
}
