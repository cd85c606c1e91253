/*
 * Builds both of the game's scenes in code and registers each builder with the engine by index. A
 * builder only creates objects and wires components and fields. The engine skips waking while
 * building and wakes the active roots afterwards, so the order of creation inside a builder
 * triggers no Awake. The game scene keeps templates under an inactive holder, the car under the
 * game controller, the camera as its own root, and the UI under a canvas. Canvas buttons play a
 * shared click sound and then call GameController methods.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using SmartLocalization;

/// <summary>
/// The host's part: builds the game's two scenes in code, as the engine would load them from its
/// scene files. Art is blank placeholder sprites; prefabs sit under an inactive holder.
/// </summary>
public static class Scenes {

	/// <summary>
	/// Index 0 is the splash scene, which the host loads first; index 1 is the game scene.
	/// </summary>
	public static void Register() {
		Engine.RegisterScene(0, BuildSplash);
		Engine.RegisterScene(1, BuildGame);
	}

	static void BuildSplash() {
		New("SplashScreen", null).AddComponent<SplashScreen>();
		New("LanguageManagerSetup", null).AddComponent<LanguageManagerSetup>();
	}

	/// <summary>
	/// The parent is set before the position, so x and y end up as offsets from the parent, because
	/// a world position is the parent's plus the local one.
	/// </summary>
	static GameObject New(string name, Transform parent, float x = 0, float y = 0, bool active = true) {
		GameObject g = new GameObject(name);
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y);
		g.SetActive(active);
		return g;
	}

	static Text Label(string name, Transform parent, string text = "") {
		Text label = New(name, parent).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static Image Picture(string name, Transform parent, Sprite sprite = null) {
		Image image = New(name, parent).AddComponent<Image>();
		image.sprite = sprite;
		return image;
	}

	/// <summary>
	/// A sprite that has only a name, so Show prints it as [name].
	/// </summary>
	static Sprite Blank(string name) {
		return new Sprite { name = name };
	}

	static AudioSource Sound(string name, Transform parent) {
		return New(name, parent).AddComponent<AudioSource>();
	}

	static void BuildGame() {
		// Templates hang under an inactive holder, so none of them wake or update. An instantiated
		// copy has no parent and keeps the template's own active flag, so Checkpoint(Clone) comes
		// out active.
		GameObject prefabs = New("Prefabs", null, active: false);
		GameObject checkpoint = New("Checkpoint", prefabs.transform);
		checkpoint.AddComponent<Checkpoint>();
		// A trigger 1 wide and 100 tall: the physics step sends OnTriggerEnter2D once each time a
		// body's position comes within 0.5 in x and 50 in y of it.
		BoxCollider2D trigger = checkpoint.AddComponent<BoxCollider2D>();
		trigger.isTrigger = true;
		trigger.size = new Vector2(1, 100);
		// Unlike New, this is made with a RectTransform, and it is handed to the UI as the points
		// template.
		GameObject points = new GameObject("Points", typeof(RectTransform));
		points.transform.parent = prefabs.transform;
		Label("PointsText", points.transform);

		GameObject controller = New("GameController", null);
		GameController game = controller.AddComponent<GameController>();
		game.googleAnalytics = controller.AddComponent<GoogleAnalyticsV3>();
		GameObject[] blocks = new GameObject[5];
		// The order of these names matches the five assignments below.
		string[] blockNames = { "Block0", "Block225", "BlockPit", "BlockDown", "Dirt" };
		for(int i = 0; i < blocks.Length; i++) {
			blocks[i] = New(blockNames[i], prefabs.transform);
			blocks[i].AddComponent<Block>();
		}
		game.block0 = blocks[0];
		game.block225 = blocks[1];
		game.blockPit = blocks[2];
		game.blockDown = blocks[3];
		game.dirtPrefab = blocks[4];
		game.checkpointPrefab = checkpoint;
		game.audioCheckpoint = Sound("CheckpointSound", controller.transform);
		game.audioReset = Sound("ResetSound", controller.transform);
		game.audioRecord = Sound("RecordSound", controller.transform);
		game.noEntryZone = New("NoEntryZone", controller.transform);

		GameObject car = New("Car", controller.transform, 0, 0.5f);
		// Drag 1 scales the velocity by 1 minus the step on each fixed step, which is 0.98 for a
		// 0.02 s step.
		car.AddComponent<Rigidbody2D>().drag = 1;
		game.audioEngine = car.AddComponent<AudioSource>();
		// The joint sits on the car itself, and the engine's motor step sets the car body's x
		// velocity from motorSpeed and this 0.1 radius.
		WheelJoint2D joint = car.AddComponent<WheelJoint2D>();
		joint.wheelRadius = 0.1f;
		Car carScript = car.AddComponent<Car>();
		carScript.motorJoint = joint;
		carScript.angVeloCurve = new AnimationCurve(new Keyframe(0, 0.9f), new Keyframe(1, 1));
		car.AddComponent<Tire>().wheelJoint = joint;
		// The wheels sit at x -0.3 and 0.3, 0.2 below the car, so they are at world y 0.3 while
		// the car is at 0.5. They follow the car because a child's position is its parent's plus
		// its local one.
		foreach(float x in new[] { -0.3f, 0.3f }) {
			GameObject wheel = New(x < 0 ? "RearWheel" : "FrontWheel", car.transform, x, -0.2f);
			wheel.AddComponent<Rigidbody2D>();
			wheel.AddComponent<VelocityReset>();
		}
		New("MassCenter", car.transform, 0.05f, -0.15f).AddComponent<MassCenter>();
		game.playerCar = car;
		New("Background", controller.transform, 0, 2).AddComponent<ParallaxBG>();

		// The camera is at (2, 1, -10) and the car at (0, 0.5, 0), so CameraFollow keeps an offset
		// of (2, 0.5, -10).
		GameObject cameraObject = New("Main Camera", null);
		cameraObject.transform.position = new Vector3(2, 1, -10);
		// The tag lets Camera.main find this object.
		cameraObject.tag = "MainCamera";
		// Half the view's height is 4 world units.
		cameraObject.AddComponent<Camera>().orthographicSize = 4;
		cameraObject.AddComponent<CameraFollow>().target = car.transform;

		BuildCanvas(controller.transform, game, points);
	}

	static void BuildCanvas(Transform parent, GameController game, GameObject points) {
		GameObject canvas = New("Canvas", parent);
		canvas.AddComponent<Canvas>();
		canvas.AddComponent<CanvasScaler>();
		UIcontroller ui = canvas.AddComponent<UIcontroller>();
		canvas.AddComponent<Pedal>();
		AudioSwitcher audioSwitcher = canvas.AddComponent<AudioSwitcher>();
		AudioPlayer audioPlayer = canvas.AddComponent<AudioPlayer>();
		audioPlayer.buttonAudioSource = Sound("ButtonSound", canvas.transform);
		ui.mainCanvas = canvas.GetComponent<Canvas>();
		ui.bronze = Blank("bronze");
		ui.silver = Blank("silver");
		ui.gold = Blank("gold");
		ui.diamond = Blank("diamond");
		ui.blinkColor = Color.yellow;
		ui.pointsPlusColor = Color.green;
		ui.pointsMinusColor = Color.red;
		ui.pointsPrefab = points;
		// Declared before the button locals so the menu button's handler can capture it. It is
		// assigned further down and read only when the button is clicked.
		GameObject options = null;

		// Each click plays the button sound, then calls its handlers.
		GameObject Button(string name, Transform under, params UnityAction[] handlers) {
			Button button = New(name, under).AddComponent<Button>();
			button.onClick.AddListener(audioPlayer.PlayButtonAudio);
			foreach(UnityAction handler in handlers) {
				button.onClick.AddListener(handler);
			}
			return button.gameObject;
		}
		// An audio toggle: the switch handler, an AudioButton script with on and off sprites, and
		// an Image without a sprite.
		GameObject AudioButton(string name, Transform under) {
			GameObject button = Button(name, under, audioSwitcher.SwitchAudio);
			AudioButton icon = button.AddComponent<AudioButton>();
			icon.onSprite = Blank("on");
			icon.offSprite = Blank("off");
			button.AddComponent<Image>();
			return button;
		}

		// The HUD starts hidden, so the menu is the visible screen when the scene loads.
		GameObject hud = New("Hud", canvas.transform, active: false);
		ui.hud = hud.transform;
		ui.distance = Label("Distance", hud.transform);
		ui.timeLeftText = Label("TimeLeft", hud.transform);
		// Shows the options menu, then pauses the game.
		ui.hudMenuButton = Button("MenuButton", hud.transform, () => options.SetActive(true), () => game.PauseGame(true));
		ui.hudMenuButton.tag = "MenuButtonClosed";
		ui.hudMenuButton.AddComponent<HudButton>();
		Button("ResetButton", hud.transform, game.ResetCar).AddComponent<HudButton>();
		ui.meterPointer = Picture("Needle", New("Meter", hud.transform).transform, Blank("needle")).gameObject;
		ui.meterPointer.AddComponent<Pointer>();
		ui.helpImage = Picture("HelpImage", hud.transform, Blank("help")).gameObject;
		ui.warningImage = Picture("WarningImage", hud.transform, Blank("warning")).gameObject;
		ui.warningText = Label("WarningText", hud.transform, "Flipped? Press reset").gameObject;

		GameObject menu = New("Menu", canvas.transform);
		ui.menu = menu.transform;
		MenuContent content = New("MenuContent", menu.transform).AddComponent<MenuContent>();
		content.slots = new[] { New("Slot1", content.transform).transform, New("Slot2", content.transform).transform };
		// Rank and achievements get only the click sound and the Android tag.
		GameObject rank = Button("RankButton", content.transform);
		GameObject achievements = Button("AchievementsButton", content.transform);
		rank.tag = "Android";
		achievements.tag = "Android";
		// The order is rank, rate, achievements, credits.
		content.buttons = new[] { rank.transform, Button("RateButton", content.transform, game.RateGame).transform,
			achievements.transform, Button("CreditsButton", content.transform, game.Credits).transform };
		Button("PlayButton", menu.transform, game.StartGame);
		AudioButton("AudioButton", menu.transform);
		Label("VersionText", menu.transform).gameObject.AddComponent<VersionText>();
		// The text starts as the key Menu.Play, next to a Localization script.
		Label("PlayLabel", menu.transform, "Menu.Play").gameObject.AddComponent<Localization>();
		New("PlatformCheck", menu.transform).AddComponent<PlatformCheck>();
		New("PlatformCheckWeb", menu.transform).AddComponent<PlatformCheckWeb>();

		options = New("OptionsMenu", canvas.transform, active: false);
		ui.optionsMenu = options;
		// Hides the options menu, then unpauses.
		Button("CloseButton", options.transform, () => options.SetActive(false), () => game.PauseGame(false)).tag = "MenuButtonOpen";
		GameObject curtain = Button("Curtain", options.transform);
		CurtainDoubleClick doubleClick = curtain.AddComponent<CurtainDoubleClick>();
		// The curtain's click runs the sound, then the double-click script's handler.
		curtain.GetComponent<Button>().onClick.AddListener(doubleClick.OnCurtainClick);
		ui.contentStart = New("ContentStart", options.transform);
		// Only the start content shows at first; the pause and score content start hidden.
		ui.contentPause = New("ContentPause", options.transform, active: false);
		Button("RestartButton", ui.contentPause.transform, game.RestartGame);
		ui.contentScore = New("ContentScore", options.transform, active: false);
		Button("QuitButton", options.transform, game.QuitGame);
		Button("OptionsCreditsButton", options.transform, game.Credits);
		Button("FeedbackButton", options.transform, game.FeedbackForm);
		Button("EmailButton", options.transform, game.EmailSynelio);
		Button("TwitterButton", options.transform, game.TwitterSynelio);
		Button("GooglePlayButton", options.transform, game.OpenGooglePlay);
		Button("DeletePrefsButton", options.transform, game.DeletePlayerPrefs);
		AudioButton("OptionsAudioButton", options.transform);

		GameObject score = New("ScorePanel", canvas.transform, active: false);
		ui.scorePanel = score;
		ui.scoreDistance = Label("ScoreDistance", score.transform);
		ui.scoreHighSpeed = Label("ScoreHighSpeed", score.transform);
		ui.scoreAvgSpeed = Label("ScoreAvgSpeed", score.transform);
		ui.scoreResets = Label("ScoreResets", score.transform);
		ui.bestDistance2 = Label("BestDistance2", score.transform);
		ui.bestHighSpeed = Label("BestHighSpeed", score.transform);
		ui.line = New("Line", score.transform);
		// The ends of the score line sit at local x -200 and 200. The run and best markers sit
		// under the same line.
		ui.pointA = New("PointA", ui.line.transform, -200);
		ui.pointAtext = Label("PointAText", ui.pointA.transform);
		ui.pointB = New("PointB", ui.line.transform, 200);
		ui.pointBtext = Label("PointBText", ui.pointB.transform);
		ui.scoreDistance2 = Label("ScoreDistance2", New("RunMarker", ui.line.transform).transform);
		ui.bestDistance = Label("BestDistance", New("BestMarker", ui.line.transform).transform);
		ui.scoreInfo = New("ScoreInfo", score.transform);
		ui.recordPanel = New("RecordPanel", score.transform, active: false);
		ui.scoreDistance3 = Label("ScoreDistance3", ui.recordPanel.transform);
		// There is one medal per role, and exactly one of the three flags is true for each.
		foreach(string role in new[] { "Score", "Best", "Next" }) {
			Medal medal = New(role + "Medal", score.transform).AddComponent<Medal>();
			medal.isScoreMedal = role == "Score";
			medal.isBestMedal = role == "Best";
			medal.isNextMedal = role == "Next";
			// The image has no sprite, so Show prints it as [].
			medal.medalImage = Picture(role + "MedalImage", medal.transform);
			medal.goToSetActive = medal.medalImage.gameObject;
			medal.medalMultiplierText = Label(role + "MedalText", medal.medalImage.transform);
		}
		Button("ScoreRateButton", score.transform, game.RateGame);
		ui.scorePlayButton = Button("ScorePlayButton", score.transform, game.StartGame);

		// Made active and then hidden, so the loading indicator stays asleep when the scene is
		// woken.
		ui.loadingIndicator = Picture("LoadingIndicator", canvas.transform, Blank("loading")).gameObject;
		ui.loadingIndicator.AddComponent<RotateImageObject>();
		ui.loadingIndicator.SetActive(false);
	}
}
