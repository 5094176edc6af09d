/*
 * Drives a settings panel opened from the pause menu: on enable it pauses the session, reads the
 * stored colour, level, gyro and colour-blind choices from PlayerPrefs and mirrors them onto
 * toggles and On/Off labels. Each toggle callback writes its choice back to PlayerPrefs and swaps
 * the labels, but only once enabling has finished. BackToPauseMenu compares the chosen colour and
 * level modes with those read at enable time, records the result in ChangesMade, saves, and hands
 * control back to the pause menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour {

    public GameObject text_MotionOff;
    public GameObject text_MotionOn;
    public GameObject text_ColourOff;
    public GameObject text_ColourOn;
    public GameObject text_GyroOff;
    public GameObject text_GyroOn;
    public GameObject gObj_GyroRoot;
    public GameObject gObj_PauseMenu;

    public Toggle toggle_Colour;
    public Toggle toggle_Motion;
    public Toggle toggle_Gyro;
    public Toggle toggle_Blind;

    /// <summary>
    /// Read from Input.gyro.enabled on each enable; when false, the gyro options stay hidden even
    /// if motion levels are turned on.
    /// </summary>
    private bool isGyroAvailable;

    //Levels
    private bool MotionLevels;
    private bool ColourLevels;
    private bool NewMotionLevels;
    private bool NewColourLevels;
    /// <summary>
    /// Modes in use when the panel opened, from CurrentColourMode and CurrentLevelMode; compared
    /// with the new modes on exit.
    /// </summary>
    private int originalColourMode;
    private int originalLevelMode;
    /// <summary>
    /// Modes picked in this panel, from ColourMode and StandardLevels; the toggle callbacks set
    /// them to 0 or 1.
    /// </summary>
    private int newColourMode;
    private int newLevelMode;
    private int gyroEnabled;
    /// <summary>
    /// False while OnEnable sets the toggles; Unity raises a toggle's value-changed event when isOn
    /// is set from code, so without this guard the callbacks would rewrite PlayerPrefs during
    /// setup.
    /// </summary>
    private bool finishedEnabling;

    private void OnEnable()
    {
        finishedEnabling = false;
        GameSession.Instance.isPaused = true;
        isGyroAvailable = Input.gyro.enabled;
        if (!isGyroAvailable)
        {
            gObj_GyroRoot.SetActive(false);
        }
        // Get current levels
        originalColourMode = PlayerPrefs.GetInt("CurrentColourMode");
        originalLevelMode = PlayerPrefs.GetInt("CurrentLevelMode");
        // Get new selection
        newColourMode = PlayerPrefs.GetInt("ColourMode");
        newLevelMode = PlayerPrefs.GetInt("StandardLevels");        
        gyroEnabled = PlayerPrefs.GetInt("MotionControls");

        // Set toggle and text appearance properties
        if (newColourMode > 0)
        {
            toggle_Colour.isOn = true;
            text_ColourOff.SetActive(false);
            text_ColourOn.SetActive(true);
            ColourLevels = true;
            NewColourLevels = true;
        }
        else
        {
            toggle_Colour.isOn = false;
            text_ColourOff.SetActive(true);
            text_ColourOn.SetActive(false);
            ColourLevels = false;
            NewColourLevels = false;
        }
        // The motion toggle is inverted against StandardLevels: a value above 0 turns the motion
        // toggle off and hides the gyro options, while 0 turns it on.
        if (newLevelMode > 0)
        {
            toggle_Motion.isOn = false;
            text_MotionOff.SetActive(false);
            text_MotionOn.SetActive(true);
            gObj_GyroRoot.SetActive(false);
            NewMotionLevels = false;
            MotionLevels = false;
        }
        else {
            toggle_Motion.isOn = true;
            text_MotionOff.SetActive(true);
            text_MotionOn.SetActive(false);
            NewMotionLevels = true;
            MotionLevels = true;
        }
        if (gyroEnabled > 0)
        {
            toggle_Gyro.isOn = true;
            text_GyroOn.SetActive(true);
            text_GyroOff.SetActive(false);
                
        }
        else {
            toggle_Gyro.isOn = false;
            text_GyroOn.SetActive(false);
            text_GyroOff.SetActive(true);
        }

        if (PlayerPrefs.GetInt("ColourBlind") > 0)
        {
            toggle_Blind.isOn = true;
        }
        else {
            toggle_Blind.isOn = false;
        }
        // From here on, toggle changes come from the player and are handled by the callbacks.
        finishedEnabling = true;
    }
	
    public void ToggleColourMode()
    {
        if (!finishedEnabling) return;

        if (!toggle_Colour.isOn)
        {
            // ColourMode is saved at once here, unlike the level and gyro settings, which wait for
            // BackToPauseMenu.
            PlayerPrefs.SetInt("ColourMode", 0);
            PlayerPrefs.Save();
            newColourMode = 0;
            text_ColourOff.SetActive(true);
            text_ColourOn.SetActive(false);
            NewColourLevels = false;
        }
        else {
            PlayerPrefs.SetInt("ColourMode", 1);
            PlayerPrefs.Save();
            newColourMode = 1;
            text_ColourOff.SetActive(false);
            text_ColourOn.SetActive(true);
            NewColourLevels = true;
        }
    }

    public void ToggleMotionLevels()
    {
        if (!finishedEnabling) return;

        // Turning motion on stores StandardLevels 0 and resets MotionControls to 0; the gyro
        // toggle is then shown switched off, and only when the gyro is available.
        if (toggle_Motion.isOn)
        {
            PlayerPrefs.SetInt("StandardLevels", 0);
            PlayerPrefs.SetInt("MotionControls", 0);
            if (isGyroAvailable)
            {
                gObj_GyroRoot.SetActive(true);
                toggle_Gyro.isOn = false;
                text_GyroOn.SetActive(false);
                text_GyroOff.SetActive(true);
            }
            newLevelMode = 0;
            text_MotionOff.SetActive(true);
            text_MotionOn.SetActive(false);
            NewMotionLevels = true;
        }
        else {
            // Turning motion off hides the gyro options and also clears MotionControls, so gyro
            // control cannot stay on with standard levels.
            gObj_GyroRoot.SetActive(false);
            newLevelMode = 1;
            PlayerPrefs.SetInt("StandardLevels", 1);
            PlayerPrefs.SetInt("MotionControls", 0);
            text_MotionOff.SetActive(false);
            text_MotionOn.SetActive(true);
            NewMotionLevels = false;
        }
    }

    public void ToggleGyroMode()
    {
        if (!finishedEnabling) return;

        // MotionControls holds 1 for gyro on and 0 for off; it is written to disk when the panel
        // is left.
        if (!toggle_Gyro.isOn)
        {
            PlayerPrefs.SetInt("MotionControls", 0);
            text_GyroOff.SetActive(true);
            text_GyroOn.SetActive(false);
        }
        else {
            PlayerPrefs.SetInt("MotionControls", 1);
            text_GyroOff.SetActive(false);
            text_GyroOn.SetActive(true);
        }
    }

    public void ToggleColourBlind()
    {
        if (!finishedEnabling) return;

        if (toggle_Blind.isOn)
        {
            // Colour-blind mode takes effect at once through GameSession and flags ChangesMade in
            // both branches.
            PlayerPrefs.SetInt("ColourBlind", 1);
            PlayerPrefs.SetInt("ChangesMade", 1);
            GameSession.Instance.colourBlind = true;
        }
        else {
            PlayerPrefs.SetInt("ColourBlind", 0);
            PlayerPrefs.SetInt("ChangesMade", 1);
            GameSession.Instance.colourBlind = false;
        }
    }

    public void BackToPauseMenu()
    {
        // The two checks are complementary, so exactly one runs. Example: CurrentColourMode is 0
        // and the player turns colour on, so newColourMode is 1 and ChangesMade becomes 1; turning
        // it back off before leaving makes both modes match again and stores 0.
        if (originalColourMode != newColourMode || originalLevelMode != newLevelMode)
        {
            PlayerPrefs.SetInt("ChangesMade", 1);
        }
        if (originalColourMode == newColourMode && originalLevelMode == newLevelMode)
        {
            PlayerPrefs.SetInt("ChangesMade", 0);
        }
        PlayerPrefs.Save();
        gObj_PauseMenu.SetActive(true);
        gameObject.SetActive(false);
    }
}
