// The engine's part of the game, on the engine stand-in: builds the objects and prefabs that the
// scripts expect (as the game's scene would hold them; the art is blank placeholders), feeds them
// input frame by frame, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class Scene {
	public Menu menu;
	public Board board;
	public Pause pause;
	public SwipeManager picker;
	public Settings settings;
	public RatingDialog rating;
	public Dialog dialog;
	public GameObject hud, tutorial, movesBar;
	public Text movesText, feedback;
	public readonly Dictionary<string, BoxCollider2D> colliders = new Dictionary<string, BoxCollider2D>();
	public readonly Dictionary<string, Behaviour> controls = new Dictionary<string, Behaviour>();
	readonly Dictionary<string, GameObject> panels = new Dictionary<string, GameObject>();
	readonly Dictionary<string, GameObject> labels = new Dictionary<string, GameObject>();
	int urlsShown, sharesShown, soundsShown, errorsShown;

	/// <summary>Loads the saved preferences and the scene, then runs its first frames.</summary>
	public static Scene Load(string prefsFile) {
		Host.Reset();
		PlayerPrefs.Load(prefsFile);
		SystemInfo.supportsGyroscope = true;
		var scene = new Scene();
		Host.LoadScene(scene.Build);
		scene.Settle();
		return scene;
	}

	static GameObject Make(string name, GameObject parent, float x, float y) {
		var g = new GameObject(name);
		g.transform.position = new Vector3(x, y, 0);
		if (parent != null) g.transform.parent = parent.transform;
		return g;
	}

	static SpriteRenderer Art(GameObject g, float width, float height) {
		var sr = g.AddComponent<SpriteRenderer>();
		sr.sprite = new Sprite(g.name, width, height);
		return sr;
	}

	BoxCollider2D Hit(string name, GameObject parent, float x, float y, float width, float height) {
		GameObject g = Make(name, parent, x, y);
		Art(g, width, height);
		var col = g.AddComponent<BoxCollider2D>();
		col.size = new Vector2(width, height);
		return colliders[name] = col;
	}

	Text Label(string name, GameObject parent, string text = "") {
		Text t = Make(name, parent, 0, 0).AddComponent<Text>();
		t.text = text;
		return t;
	}

	GameObject Panel(string name, bool active) {
		GameObject g = Make(name, null, 0, 1.15f);
		g.SetActive(active);
		return panels[name] = g;
	}

	Button ClickButton(string name, GameObject parent, UnityAction onClick) {
		GameObject g = Make(name, parent, 0, 0);
		var button = g.AddComponent<Button>();
		button.image = g.AddComponent<Image>();
		button.onClick.AddListener(onClick);
		controls[name] = button;
		return button;
	}

	Toggle Switch(string name, GameObject parent, UnityAction onChange) {
		var toggle = Make(name, parent, 0, 0).AddComponent<Toggle>();
		toggle.onValueChanged.AddListener(on => onChange());
		controls[name] = toggle;
		return toggle;
	}

	GameObject Caption(string name, GameObject parent) {
		return labels[name] = Label(name, parent, name).gameObject;
	}

	void Build() {
		// A phone screen of 720x1280 pixels under an orthographic camera: 7.2 x 12.8 world units.
		GameObject cam = Make("Main Camera", null, 0, 0);
		cam.transform.position = new Vector3(0, 0, -10);
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>().orthographicSize = 6.4f;

		// Prefabs.
		GameObject director = Make("GameDirector", null, 0, 0);
		director.AddComponent<GameDirector>();
		Host.Prefab(director, "GameDirector");

		GameObject toastBar = Make("ToastBar", null, 0, 0);
		Art(toastBar, 7, 0.8f);
		toastBar.AddComponent<Toast>().text_Toast = Label("ToastText", toastBar);
		Host.Prefab(toastBar, "ToastBar");

		GameObject blockPrefab = Make("Block", null, 0, 0);
		Block block = blockPrefab.AddComponent<Block>();
		Art(blockPrefab, 1, 1);
		block.sprite_Normal = new Sprite("block", 1, 1);
		block.sprite_Falling = new Sprite("block falling", 1, 1);
		GameObject Symbol(string name) {
			GameObject g = Make(name, blockPrefab, 0, 0);
			Art(g, 1, 1);
			g.SetActive(false);
			return g;
		}
		block.gObj_b = Symbol("b");
		block.gObj_l = Symbol("l");
		block.gObj_o = Symbol("o");
		block.gObj_x = Symbol("x");
		Host.Prefab(blockPrefab);

		GameObject imagePrefab = Make("LevelImage", null, 0, 0);
		Art(imagePrefab, 2, 2);
		imagePrefab.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
		Host.Prefab(imagePrefab);

		// The scene: the menu starts the game.
		menu = Make("Menu", null, 0, 0).AddComponent<Menu>();
		GameObject boardObject = Make("Board", null, 0, 1.15f);
		boardObject.tag = "board";
		panels["menu"] = menu.gameObject;
		panels["board"] = boardObject;
		hud = Panel("hud", true);
		tutorial = Panel("tutorial", false);
		GameObject pauseObject = Panel("pause", false);
		GameObject pickerObject = Panel("picker", false);
		GameObject settingsObject = Panel("settings", false);
		GameObject ratingObject = Panel("rating", false);
		GameObject dialogObject = Panel("dialog", false);

		// The board: one world unit a cell, the gravity buttons on its four sides.
		var theBoard = Art(boardObject, 6, 9);
		boardObject.AddComponent<AudioSource>();
		board = boardObject.AddComponent<Board>();
		board.sprite_TheBoard = theBoard;
		board.blockPrefab = blockPrefab.transform;
		board.col_Up = Hit("up", boardObject, 0, 6, 6, 0.6f);
		board.col_Down = Hit("down", boardObject, 0, -3.7f, 6, 0.6f);
		board.col_Left = Hit("left", boardObject, -3.3f, 1.15f, 0.5f, 9);
		board.col_Right = Hit("right", boardObject, 3.3f, 1.15f, 0.5f, 9);
		board.col_MenuButton = Hit("menu", boardObject, -2.5f, -5, 1.2f, 0.8f);
		board.audio_BlockPop = new AudioClip("pop");
		board.audio_GravityOne = new AudioClip("gravity one");
		board.audio_GravityTwo = new AudioClip("gravity two");
		board.dialog_Rating = ratingObject;
		board.gObj_PauseMenu = pauseObject;
		board.gObj_Tutorial = tutorial;

		// The HUD: moves left, the moves bar, and the level's feedback text.
		movesText = Label("moves", hud);
		movesBar = Make("movesBar", hud, -3, -4.4f);
		Art(movesBar, 0.01f, 1);
		movesBar.transform.localScale = new Vector3(0, 0.1f, 1);
		feedback = Label("feedback", hud);
		feedback.gameObject.SetActive(false);
		board.text_MovesUsed = movesText;
		board.gObj_MovesBar = movesBar;
		board.text_LevelFeedback = feedback;

		menu.gObj_Board = boardObject;
		menu.gObj_HUD = hud;
		menu.gObj_Tutorial = tutorial;
		menu.gObj_RatingDialog = ratingObject;
		ClickButton("done", tutorial, menu.TutorialComplete);

		// The pause screen: level stats, continue, restart, settings and share.
		pause = pauseObject.AddComponent<Pause>();
		pause.gObj_LevelSwipe = pickerObject;
		pause.gObj_TheBoard = boardObject;
		pause.gObj_TextMoves = movesText.gameObject;
		pause.gObj_SettingsMenu = settingsObject;
		pause.col_Restart = Hit("restart", pauseObject, -2, -4, 1.2f, 1.2f);
		pause.sr_Restart = pause.col_Restart.GetComponent<SpriteRenderer>();
		pause.col_Settings = Hit("settings", pauseObject, 0, -4, 1.2f, 1.2f);
		pause.col_Share = Hit("share", pauseObject, 2, -4, 1.2f, 1.2f);
		pause.text_LevelAttempts = Label("attempts", pauseObject);
		pause.text_LevelPlayTime = Label("time", pauseObject);
		pause.text_CompleteAttempts = Label("completion attempts", pauseObject);
		pause.text_CompletePlayTime = Label("completion time", pauseObject);
		Button continueButton = ClickButton("continue", pauseObject, pause.ContinueAction);
		pause.text_Continue = Label("continue label", continueButton.gameObject);

		// The level picker: one image a level, 1 to 15, on a pane that swipes sideways.
		picker = pickerObject.AddComponent<SwipeManager>();
		pickerObject.AddComponent<AudioSource>();
		picker.script_Pause = pause;
		picker.swipePane = Make("pane", pickerObject, 0, 0).transform;
		picker.sourcePrefab = imagePrefab.transform;
		picker.sprites_SwipeImages = Enumerable.Range(1, 15).Select(n => new Sprite("Level " + n, 2, 2)).ToArray();
		picker.gObj_swipePosTop = Make("swipeTop", pickerObject, 0, 7);
		picker.gObj_swipePosBottom = Make("swipeBottom", pickerObject, 0, 4);
		picker.button_Continue = continueButton;
		picker.audio_SwipeUp = new AudioClip("swipe up");
		picker.audio_SwipeDown = new AudioClip("swipe down");

		// Settings: the four toggles, the labels beside them, and back.
		settings = settingsObject.AddComponent<Settings>();
		settings.gObj_PauseMenu = pauseObject;
		settings.toggle_Colour = Switch("colour", settingsObject, settings.ToggleColourMode);
		settings.toggle_Motion = Switch("motion", settingsObject, settings.ToggleMotionLevels);
		settings.toggle_Blind = Switch("blind", settingsObject, settings.ToggleColourBlind);
		settings.gObj_GyroRoot = Make("tilt row", settingsObject, 0, 0);
		settings.toggle_Gyro = Switch("gyro", settings.gObj_GyroRoot, settings.ToggleGyroMode);
		settings.text_ColourOff = Caption("ColourOff", settingsObject);
		settings.text_ColourOn = Caption("ColourOn", settingsObject);
		settings.text_MotionOff = Caption("MotionOff", settingsObject);
		settings.text_MotionOn = Caption("MotionOn", settingsObject);
		settings.text_GyroOff = Caption("GyroOff", settings.gObj_GyroRoot);
		settings.text_GyroOn = Caption("GyroOn", settings.gObj_GyroRoot);
		ClickButton("back", settingsObject, settings.BackToPauseMenu);

		// The rating prompt, and the yes/no dialog that only a caller shows.
		rating = ratingObject.AddComponent<RatingDialog>();
		rating.gObj_Dialog = ratingObject;
		rating.col_Rate = Hit("rate", ratingObject, 0, 2, 3, 1);
		rating.col_Later = Hit("later", ratingObject, 0, 0.5f, 3, 1);
		rating.col_Never = Hit("never", ratingObject, 0, -1, 3, 1);
		dialog = dialogObject.AddComponent<Dialog>();
		dialog.gObj_Dialog = dialogObject;
		dialog.col_Yes = Hit("yes", dialogObject, -1, -5.8f, 1.6f, 0.6f);
		dialog.col_No = Hit("no", dialogObject, 1, -5.8f, 1.6f, 0.6f);
	}

	// Input, one frame at a time.

	void Frame(Vector2 world, TouchPhase phase) {
		Input.mousePosition = Camera.main.WorldToScreenPoint(world);
		Input.mouseDown = phase == TouchPhase.Began;
		Input.mouseUp = phase == TouchPhase.Ended;
		Input.touches = new[] { new Touch { phase = phase, position = Input.mousePosition } };
		Host.Step();
		Input.mouseDown = Input.mouseUp = false;
		Input.touches = new Touch[0];
	}

	/// <summary>Runs frames until no coroutine is left (blocks settled, boards filled), ten seconds at most.</summary>
	public void Settle() {
		int frames = 0;
		do Host.Step(); while (Host.Routines > 0 && ++frames < 600);
	}

	public void Wait(float seconds) {
		for (int i = 0; i < Math.Round(seconds / Host.deltaTime); i++) Host.Step();
	}

	/// <summary>A finger down for one frame and up the next, at a point in world units.</summary>
	public void Tap(Vector2 world, bool settle = true) {
		Frame(world, TouchPhase.Began);
		Frame(world, TouchPhase.Ended);
		if (settle) Settle();
	}

	public void Tap(string name) { Tap(Find(colliders, name).transform.position); }

	/// <summary>The centre of the cell in column c (0 left) and row r (0 bottom).</summary>
	public static Vector2 Cell(int c, int r) { return new Vector2(c - 2.5f, r - 2.85f); }

	/// <summary>A touch that begins at x1, moves to x2 (and y2, if given) in ten frames and ends there; then the pane snaps.</summary>
	public void Swipe(float x1, float x2, float y, float? y2 = null) {
		float y2Value = y2 ?? y;
		Frame(new Vector2(x1, y), TouchPhase.Began);
		for (int i = 1; i <= 10; i++) Frame(new Vector2(x1 + (x2 - x1) * i / 10, y + (y2Value - y) * i / 10), TouchPhase.Moved);
		Frame(new Vector2(x2, y2Value), TouchPhase.Ended);
		Wait(1);
	}

	/// <summary>A click on a shown UI button or toggle.</summary>
	public void Click(string name) {
		Behaviour control = Find(controls, name);
		if (!control.gameObject.activeInHierarchy) throw new ArgumentException(name + " is not shown");
		if (control is Toggle toggle) toggle.isOn = !toggle.isOn;
		else ((Button)control).onClick.Invoke();
		Settle();
	}

	public void Tilt(DeviceOrientation orientation) {
		Input.deviceOrientation = orientation;
		Settle();
	}

	/// <summary>One frame's jolt sideways, well past the shake threshold.</summary>
	public void Shake() {
		Input.acceleration = new Vector3(3, -1, 0);
		Host.Step();
		Input.acceleration = new Vector3(0, -1, 0);
		Settle();
	}

	static T Find<T>(Dictionary<string, T> named, string name) {
		if (!named.TryGetValue(name, out T found)) throw new ArgumentException("no " + name + "; known: " + string.Join(" ", named.Keys));
		return found;
	}

	// What the screen shows.

	/// <summary>Each block type's letter, by its number: . for None.</summary>
	const string Letters = ".RBGYP";

	/// <summary>The board's block letters, top row first: R B G Y P, and . for an empty cell.</summary>
	public string[] Rows() {
		var cells = new char[6, 9];
		foreach (Block b in board.GetComponentsInChildren<Block>()) cells[(int)b.boardLocation.x, (int)b.boardLocation.y] = Letters[(int)b.Type];
		return Enumerable.Range(0, 9).Reverse().Select(r => string.Join(" ", Enumerable.Range(0, 6).Select(c => cells[c, r] == 0 ? '.' : cells[c, r]))).ToArray();
	}

	/// <summary>Each letter on the board, R B G Y P, with its first block's colour and the colour-blind symbol it shows.</summary>
	public string Colours() {
		Block[] blocks = board.GetComponentsInChildren<Block>();
		var entries = new List<string>();
		for (int t = 1; t <= 5; t++) {
			Block b = blocks.FirstOrDefault(x => (int)x.Type == t);
			if (b == null) continue;
			GameObject symbol = new[] { b.gObj_b, b.gObj_l, b.gObj_o, b.gObj_x }.FirstOrDefault(g => g.activeInHierarchy);
			entries.Add(Letters[t] + " " + b.GetComponent<SpriteRenderer>().material.color + (symbol != null ? " " + symbol.name : ""));
		}
		return "colours: " + string.Join(", ", entries);
	}

	public string Lit() {
		string[] sides = { "up", "down", "left", "right" };
		return sides.FirstOrDefault(s => colliders[s].GetComponent<SpriteRenderer>().material.color.a == 1) ?? "none";
	}

	bool Shown(string name) { return panels[name].activeInHierarchy; }

	public string Screen() {
		var s = new StringBuilder();
		s.AppendLine("panels: " + string.Join(" ", panels.Keys.Where(Shown)));
		if (Shown("board")) {
			s.AppendLine("level " + GameSession.Instance.currentLevel + (board.transform.position.x > 10 ? " (board aside)" : ""));
			foreach (string row in Rows()) s.AppendLine("  " + row);
			s.AppendLine(Colours());
			s.AppendLine("moves " + (movesText.gameObject.activeInHierarchy ? movesText.text : "hidden") + ", bar " + movesBar.transform.localScale.x + ", lit " + Lit());
		}
		if (feedback.gameObject.activeInHierarchy && feedback.color.a > 0) s.AppendLine("feedback: " + feedback.text);
		if (Shown("pause"))
			s.AppendLine("pause: " + pause.text_Continue.text + " | attempts " + pause.text_LevelAttempts.text + ", time " + pause.text_LevelPlayTime.text
				+ " | completion attempts " + pause.text_CompleteAttempts.text + ", time " + pause.text_CompletePlayTime.text
				+ " | selected " + pause.selectedLevel + ", button " + picker.button_Continue.image.color);
		if (Shown("settings"))
			s.AppendLine("settings: " + string.Join(", ", new[] { "colour", "motion", "gyro", "blind" }.Where(n => controls[n].gameObject.activeInHierarchy).Select(n => n + (((Toggle)controls[n]).isOn ? " on" : " off")))
				+ " | labels " + string.Join(" ", labels.Where(l => l.Value.activeInHierarchy).Select(l => l.Key)));
		if (Toast.Instance.toastVisible) s.AppendLine("toast: " + Toast.Instance.text_Toast.text);
		foreach (string url in Host.urls.Skip(urlsShown)) s.AppendLine("opened: " + url);
		foreach (var share in AndroidSocialGate.shares.Skip(sharesShown)) s.AppendLine("shared: " + share.title + " | " + share.message);
		foreach (string sound in Host.sounds.Skip(soundsShown)) s.AppendLine("sound: " + sound);
		foreach (string error in Host.errors.Skip(errorsShown)) s.AppendLine("error: " + error);
		urlsShown = Host.urls.Count;
		sharesShown = AndroidSocialGate.shares.Count;
		soundsShown = Host.sounds.Count;
		errorsShown = Host.errors.Count;
		return s.ToString();
	}
}
