using UnityEngine;

public class Menu : MonoBehaviour {
	
	[Header ("Tutorial Objects")]
	public GameObject gObj_Tutorial;
	[Header ("InGame Objects")]
	public GameObject gObj_Board;
	public GameObject gObj_HUD;
	[Header ("Dialog Objects")]
	public GameObject gObj_RatingDialog;

	/// <summary>
	/// Done in Awake so both singletons exist, and the board is found, before any Start runs.
	/// </summary>
	void Awake()
	{
		GameDirector.Instance.Init ();
		GameSession.Instance.Init ();
	}

	// Use this for initialization
	void Start () {
		int runCount = PlayerPrefs.GetInt ("RunCount");
		if (runCount > 0) { //Not first run, update the count and set the game
			// Once at 3 the count stays there, so the rating dialog below comes back on every
			// later launch.
			if (runCount < 3) { //Run Count stops at 3 for rating purposes
				runCount++;
				PlayerPrefs.SetInt ("RunCount", runCount);
				PlayerPrefs.Save ();
			}
			GameSession.Instance.SetLevel (GameSession.Instance.GetFirstUncompleted(), true);
		} else { //First Run, disable board and start tutorial
			gObj_Board.SetActive (false);
			gObj_HUD.SetActive (false);
			// The first run turns motion off for the tutorial.
			PlayerPrefs.SetInt ("DisableMotion", 1);

			PlayerPrefs.SetInt ("RunCount", 1); //Updates the Run Count
			PlayerPrefs.Save ();

			gObj_Tutorial.SetActive (true);
		}

		// Checked after the update, so the dialog first shows on the launch that takes the count
		// from 2 to 3.
		if (runCount == 3) {
			gObj_RatingDialog.SetActive (true); //Show the Rating Message
		}
	}

	/// <summary>
	/// Loads the default standard level.
	/// </summary>
	public void TutorialComplete()
	{
		GameSession.Instance.SetLevel (0, true);
		gObj_Tutorial.SetActive (false);
		gObj_HUD.SetActive (true);
	}
}
