using UnityEngine;

/// <summary>
/// Persistent singleton that holds the store links, the build flags and the rating dialog answers.
/// </summary>
public class GameDirector : MonoBehaviour {

	//Singleton Instance
	private static GameDirector mInstance; //Singleton Instance Placeholder.
	public bool yesPressed; // Rating - Yes Pressed
	public bool noPressed; // Rating - No Pressed
	private bool okpressed;

	public bool amazonBuild;
	public bool samsungBuild;
	public string MarketURL_Samsung = "samsungapps://ProductDetail/com.example.blox"; //Samsung App Store URL
	public string MarketURL_Amazon = "http://www.amazon.com/gp/mas/dl/android?p=com.example.blox"; //Amazon App Store URL
	public string marketURL_Android = "http://play.google.com/store/apps/details?id=com.example.blox"; //Google Play App Store URL.
	public string MarketURL_iOS = "https://itunes.apple.com/gb/app/blox./idYOUR_APP_ID?ls=1&mt=8"; //iOS App Store URL
	public string MarketURL_WP8 = "http://www.windowsphone.com/s?appid=YOUR_APP_ID";	// WindowsPhone8 Store URL

	//Properties

	/// <summary>
	/// Singleton Instance Property.
	/// Checks to see if there is an instance of the class already, if not,
	/// then a new one is created and set to not destroy during scene changes.
	/// </summary>
	/// <value>The instance of the Game Director.</value>
	public static GameDirector Instance
	{
		get
		{
			
			if(mInstance == null)
			{
				// Needs a prefab called "GameDirector" under Resources; if it is missing, the cast
				// or GetComponent leaves no usable instance.
				GameObject mInstanceObj = (GameObject)Instantiate(Resources.Load("GameDirector"),Vector3.zero, Quaternion.identity);
				mInstance = mInstanceObj.GetComponent<GameDirector>();
				// Keeps it alive across scene loads, so the null check runs only on first access.
				DontDestroyOnLoad(mInstanceObj); //Set the object to not be destroyed on scene change	
			}
			
			return mInstance;
		}
	}

	// Use this for initialization
	void Start () {
		Screen.sleepTimeout = SleepTimeout.NeverSleep; //Disables auto-sleeping due to no touches in a while.
		// Clears the pending-change flag on each start, so the pause screen never carries an
		// earlier run's flag over.
		PlayerPrefs.SetInt("ChangesMade", 0);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Initialization.
	/// </summary>
	public void Init()
	{
	}

	/// <summary>
	/// Opens the Native Android Share Window.
	/// </summary>
	/// <param name="title">Title to display in the share window.</param>
	/// <param name="message">The body of the share text.</param>
	public void Native_ShareText(string title, string message){
		AndroidSocialGate.StartShareIntent(title,message,string.Empty);
	}

	void OnDestroy()
	{
	}
}
