/*
 * Each test starts from a fresh scene through Play's helpers, drives the game with text commands
 * or single frames of 1/60 s, and then checks scene objects, GameController's static values,
 * PlayerPrefs and the console output that Play captures as Printed. Menu wipes every stored
 * preference and sets sound and time scale back to 1 before a run, and each Load starts a new
 * capture, so a test reads only its own output. All tests share the engine's static state and run
 * one at a time, as Play's assembly attribute sets. The last test runs the example program twice
 * as separate processes to check that records reach the disk.
 */
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Play;
using State = GameController.GameState;

// One test a feature of the game, played through the example's scenes and commands.
public class GameplayTests {

	[Fact]
	public void SplashLoadsTheGameAfterThreeSecondsOrOnAMouseRelease() {
		Load(0);
		// The splash must hand over to scene 1 between 2.9 and 3.1 seconds of waiting; the second
		// load checks that a mouse release skips the wait.
		Run("wait 2.9");
		Assert.Equal(0, Engine.loadedLevel);
		Run("wait 0.2");
		Assert.Equal(1, Engine.loadedLevel);
		Load(0);
		Run("press Mouse0");
		Assert.Equal(1, Engine.loadedLevel);
	}

	[Fact]
	public void SystemLanguageIsUsedWhenItHasALanguageFile() {
		// German is expected to fall back to the English label and Finnish to use its own; the
		// short wait after the click lets scene 1 start before its label is read.
		try {
			CultureInfo.CurrentUICulture = new CultureInfo("de-DE");
			Load(0);
			Run("press Mouse0", "wait 0.1");
			Assert.Equal("Play", Text("PlayLabel"));
			CultureInfo.CurrentUICulture = new CultureInfo("fi-FI");
			Load(0);
			Run("press Mouse0", "wait 0.1");
			Assert.Equal("Paina Play", Text("PlayLabel"));
		}
		finally {
			// The language is held by a shared manager, so it is set back to English for later
			// tests even when an assertion fails.
			LanguageManager.Instance.ChangeLanguage(new SmartCultureInfo("en"));
		}
	}

	[Fact]
	public void VersionTextShowsTheCurrentVersion() {
		Menu();
		Assert.Equal("1.1.1", Text("VersionText"));
	}

	[Fact]
	public void MenuButtonsMoveIntoSlotsAndAndroidOnesGo() {
		Menu();
		Assert.Equal("Slot1", Find("RateButton").transform.parent.gameObject.name);
		Assert.Equal("Slot2", Find("CreditsButton").transform.parent.gameObject.name);
		// Find sees only active objects, so Null means the button is hidden or removed; the web
		// platform check stays while the other one goes.
		Assert.Null(Find("RankButton"));
		Assert.Null(Find("AchievementsButton"));
		Assert.Null(Find("PlatformCheck"));
		Assert.NotNull(Find("PlatformCheckWeb"));
	}

	[Fact]
	public void StartingARunResetsCarTrackTimerAndPedal() {
		Menu();
		// Both the Play button and a Jump press must start a run in DriveWait; Menu is called
		// again in between to go back to the menu.
		Run("press PlayButton");
		Assert.Equal(State.DriveWait, Current);
		Menu();
		Run("press Jump");
		Assert.Equal(State.DriveWait, Current);
		Assert.Null(Find("Menu"));
		// Drives with the pedal held until a checkpoint lies more than 3 units ahead, so the
		// restart has a moved car, built track and placed checkpoint to undo.
		Until(() => Find("Checkpoint(Clone)") && Find("Checkpoint(Clone)").transform.position.x > Find("Car").transform.position.x + 3, "Horizontal");
		// Any searches the whole scene, inactive objects included; the background is moved off its
		// place so the restart must be seen to put it back at (0, 2).
		Any("Background").transform.localPosition = new Vector3(5, 5);
		// Opening the pause menu sets the time scale to 0, so the restart must also bring it back
		// to 1.
		Run("press MenuButton", "press RestartButton");
		Assert.Equal(State.DriveWait, Current);
		Assert.Equal(1, Time.timeScale);
		Assert.Equal(new Vector3(0, 0.5f), Find("Car").transform.position);
		Assert.Equal(14, GameController.TimeLeft);
		Assert.Equal(0, Pedal.value);
		// The checkpoint is parked far behind the start rather than left where it was.
		Assert.Equal(-50, Any("Checkpoint(Clone)").transform.position.x);
		Assert.DoesNotContain(Engine.Scene(), g => g.activeInHierarchy && g.GetComponent<Block>());
		Assert.Equal(new Vector3(0, 2), Any("Background").transform.localPosition);
		Assert.NotNull(Find("HelpImage"));
		Assert.NotNull(Find("WarningImage"));
	}

	[Fact]
	public void DrivingBuildsTerrainCountsDownAndFollowsThePedal() {
		Menu();
		Run("press Jump");
		// 300 frames of 1/60 s are 5 seconds with the pedal held.
		Frames(300, "Horizontal");
		Assert.Equal(State.Drive, Current);
		Assert.Contains("AudioSource.Play: Car", Printed);
		Transform car = Find("Car").transform;
		// Terrain runs 7 whole units past the car: with the car at x 12.6 the furthest active
		// block sits at 19.
		Assert.Equal((int)car.position.x + 7, Engine.Scene().Where(g => g.activeInHierarchy && g.GetComponent<Block>()).Max(g => g.transform.position.x));
		// Distance shows 8 per unit of x, cut to a whole number: x 12.6 shows 100.
		Assert.Equal(((int)(car.position.x * 8)).ToString(), Text("Distance"));
		Assert.Equal(((int)GameController.TimeLeft).ToString(), Text("TimeLeft"));
		Assert.Equal(Color.green, Find("TimeLeft").GetComponent<Text>().color);
		Assert.True(GameController.Highspeed >= 200);
		// Flat Out must be printed exactly once in the 5 seconds, not once per frame.
		Assert.Single(Regex.Matches(Printed, "Flat Out"));
		// The camera leads the car by 2 units, checked to 3 decimal places.
		Assert.Equal(car.position.x + 2, Camera.main.transform.position.x, 3);
		WheelJoint2D joint = Find("Car").GetComponent<WheelJoint2D>();
		Assert.True(joint.useMotor);
		Assert.Equal(-4000, joint.motor.motorSpeed);
		Assert.Equal(45, Find("Needle").transform.localRotation.eulerAngles.z, 3);
		// Two frames with nothing held must switch the motor off and drop the needle from 45
		// degrees back to 0.
		Frames(2);
		Assert.False(joint.useMotor);
		Assert.Equal(0, Find("Needle").transform.localRotation.eulerAngles.z);
		// TimeLeft starts at 14, so waiting until it falls under 3.5 must turn the countdown from
		// green to red.
		Until(() => GameController.TimeLeft < 3.5f);
		Assert.Equal(Color.red, Find("TimeLeft").GetComponent<Text>().color);
	}

	[Fact]
	public void HudButtonsHoldThePedalAtZeroWhilePressed() {
		Menu();
		// Holding ResetButton along with the pedal for a second keeps the run in DriveWait; the
		// next second with only the pedal moves it to Drive.
		Run("press Jump", "hold 1 ResetButton Horizontal");
		Assert.Equal(State.DriveWait, Current);
		Run("hold 1 Horizontal");
		Assert.Equal(State.Drive, Current);
	}

	[Fact]
	public void CheckpointAddsTimeAndBringsPreTimeOutBackToDrive() {
		Menu();
		Run("press Jump");
		float before = 0;
		Until(() => {
			bool touched = Printed.Contains("CheckpointSound");
			// TimeLeft is copied each frame until the touch is printed, so after the loop it holds
			// the value from the frame before the touch.
			before = touched ? before : GameController.TimeLeft;
			return touched;
		}, "Horizontal");
		// The touching frame still counts down 1/60 s before the 10 are added: 5.0 before gives
		// 14.983.
		Assert.Equal(before - 1f / 60 + 10, GameController.TimeLeft, 3);
		Assert.Equal("+10", Text("PointsText"));
		Transform car = Find("Car").transform;
		// Stops under 4 units short of the next checkpoint, then TimeLeft is set almost to 0
		// through reflection so PreTimeOut starts close to it.
		Until(() => Find("Checkpoint(Clone)") && Find("Checkpoint(Clone)").transform.position.x - car.position.x < 4, "Horizontal");
		Frames(2);
		Set("TimeLeft", 0.01f);
		Until(() => Current == State.PreTimeOut);
		// Nothing is held from here; the checkpoint is expected to be reached during PreTimeOut
		// and to put the run back in Drive with more than 9 seconds.
		Until(() => Current != State.PreTimeOut);
		Assert.Equal(State.Drive, Current);
		Assert.True(GameController.TimeLeft > 9);
	}

	[Fact]
	public void FlippedCarIsResetAndTheWarningShowsWhileSlow() {
		Menu();
		Run("press Jump", "hold 2 Horizontal");
		Transform car = Find("Car").transform;
		// The car is tipped to 120 degrees by hand after two seconds of driving.
		car.rotation = Quaternion.Euler(new Vector3(0, 0, 120));
		// The reset must come between 1.6 and 1.8 seconds upside down, with the warning already up
		// at 1.6.
		Run("wait 1.6");
		Assert.NotNull(Find("WarningImage"));
		Assert.Equal(0, GameController.ResetCount);
		Run("wait 0.2");
		Assert.Equal(1, GameController.ResetCount);
		Assert.Contains("AudioSource.Play: ResetSound", Printed);
		Assert.Equal(0, car.rotation.eulerAngles.z);
		// The HUD reset button counts as a reset too.
		Run("press ResetButton");
		Assert.Equal(2, GameController.ResetCount);
	}

	[Fact]
	public void TimeOutStopsTheCarStoresRecordsAndShowsTheScore() {
		Menu();
		Run("press Jump", "hold 2 Horizontal");
		// With no pedal held the 14-second clock runs out; PreTimeOut already shows the message
		// and zeroes the motor and the pedal.
		Until(() => Current == State.PreTimeOut);
		Assert.Equal("Out of Time", Text("TimeLeft"));
		Assert.Equal(0, Find("Car").GetComponent<WheelJoint2D>().motor.motorSpeed);
		Assert.Equal(0, Pedal.value);
		Until(() => Current == State.TimeOut);
		// Menu wiped PlayerPrefs, so this first run's distance, cut to an int, must be stored as
		// the record and sent as a Kongregate stat through the page.
		int distance = (int)GameController.DistanceTraveled;
		Assert.True(GameController.AvgSpeed > 0);
		Assert.Equal(distance, PlayerPrefs.GetInt("Record Distance"));
		Assert.Contains("Application.ExternalCall: kongregate.stats.submit(High Score, " + distance + ")", Printed);
		Assert.Null(Find("MenuButton"));
		Assert.Null(Find("Needle"));
		// The score screen must follow the time out between 1.9 and 2.1 seconds later.
		Run("wait 1.9");
		Assert.Equal(State.TimeOut, Current);
		Run("wait 0.2");
		Assert.Equal(State.Score, Current);
	}

	[Fact]
	public void ScoreScreenShowsTheRunMedalsAndTheNewRecord() {
		Menu();
		// Twenty seconds of pedal is expected to land between 1000 and 2000, the bronze band, with
		// silver next at 2000.
		Run("press Jump", "hold 20 Horizontal");
		Until(() => Current == State.Score);
		string distance = ((int)GameController.DistanceTraveled).ToString();
		Assert.True(GameController.DistanceTraveled >= 1000 && GameController.DistanceTraveled < 2000);
		Assert.Equal(distance, Text("ScoreDistance"));
		Assert.Equal(distance, Text("BestDistance2"));
		Assert.Equal(GameController.Highspeed.ToString(), Text("ScoreHighSpeed"));
		Assert.Equal("0", Text("ScoreResets"));
		Assert.Equal("bronze", Sprite("ScoreMedalImage"));
		Assert.Equal("bronze", Sprite("BestMedalImage"));
		Assert.Equal("silver", Sprite("NextMedalImage"));
		Assert.Equal("2000", Text("PointBText"));
		Assert.Equal(1, PlayerPrefs.GetInt("Got Bronze"));
		Assert.Contains("AudioSource.Play: RecordSound", Printed);
		Assert.NotNull(Find("RecordPanel"));
		// The distance colour is sampled now and 0.5 s later, the later sample replacing the white
		// placeholder; one sample must be yellow and the other white, so it blinks.
		Color[] blink = { Find("ScoreDistance").GetComponent<Text>().color, Color.white };
		Run("wait 0.5");
		blink[1] = Find("ScoreDistance").GetComponent<Text>().color;
		Assert.Contains(Color.yellow, blink);
		Assert.Contains(Color.white, blink);
		// The record panel must be gone 4.1 seconds after the score screen showed.
		Run("wait 3.6");
		Assert.Null(Find("RecordPanel"));
	}

	[Fact]
	public void JumpTwiceOnTheScoreScreenRetries() {
		// A 1500 run over no stored record, ended by Score's forced TimeOut.
		Score(1500, 0);
		// The first Jump only marks the retry button, by drawing its normal colour as the pressed
		// one; the second Jump starts the run.
		Run("press Jump");
		Assert.Equal(State.Score, Current);
		ColorBlock colors = Find("ScorePlayButton").GetComponent<Button>().colors;
		Assert.Equal(colors.pressedColor, colors.normalColor);
		Run("press Jump");
		Assert.Equal(State.DriveWait, Current);
	}

	[Fact]
	public void PauseStopsTimeAndEveryWayBackResumes() {
		Menu();
		// Pausing from the menu is expected to do nothing: the time scale stays at 1.
		Game.PauseGame(true);
		Assert.Equal(1, Time.timeScale);
		Run("press Jump", "hold 2 Horizontal", "press MenuButton");
		Assert.Equal(0, Time.timeScale);
		Assert.Contains("AudioSource.Stop: Car", Printed);
		Assert.NotNull(Find("ContentPause"));
		float timeLeft = GameController.TimeLeft;
		// With the time scale at 0, a second of frames must leave the clock unchanged.
		Run("wait 1");
		Assert.Equal(timeLeft, GameController.TimeLeft);
		// Each way back is checked in turn: Escape; Escape then CloseButton; losing focus pauses
		// and two Curtain presses resume; the pause command pauses again.
		Run("press Escape");
		Assert.Equal(1, Time.timeScale);
		Assert.Null(Find("OptionsMenu"));
		Run("press Escape", "press CloseButton");
		Assert.Equal(1, Time.timeScale);
		Run("focus false");
		Assert.Equal(0, Time.timeScale);
		Run("press Curtain", "press Curtain");
		Assert.Equal(1, Time.timeScale);
		Run("pause true");
		Assert.Equal(0, Time.timeScale);
	}

	[Fact]
	public void AudioSwitchMutesAndIsAppliedAtTheNextStart() {
		Menu();
		// Muting sets the listener volume to 0 and swaps the sprite; the button sound is still
		// logged as played.
		Run("press AudioButton");
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("off", Sprite("AudioButton"));
		Assert.Contains("AudioSource.Play: ButtonSound", Printed);
		// Volume is forced back to 1 so that only the reloaded scene can mute it again.
		AudioListener.volume = 1;
		Load(1);
		Run("wait 0.1");
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("off", Sprite("AudioButton"));
		Run("press AudioButton");
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal("on", Sprite("AudioButton"));
		// Reloaded in the same run, the scene starts muted and still turns the sound back on.
		Run("press AudioButton");
		Load(1);
		Run("wait 0.1", "press AudioButton");
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void LinksOpenThroughThePageAndAreLogged() {
		Menu();
		// An Audio key is stored first so that DeletePrefsButton can be seen to remove it.
		PlayerPrefs.SetInt("Audio", 1);
		Run("press RateButton", "press CreditsButton", "press Jump", "press MenuButton");
		Run("press FeedbackButton", "press EmailButton", "press TwitterButton", "press GooglePlayButton", "press QuitButton", "press DeletePrefsButton", "press Escape");
		Assert.Contains("Application.ExternalEval: window.open('https://play.google.com/store/apps/details?id=com.synelio.ookkorally','_top')", Printed);
		// Each button must log one analytics event: category Button, its action, an empty third
		// field and 0.
		foreach(string action in new[] { "Rate", "Credits", "Feedback Form", "Email", "Twitter", "Google Play", "Escape Pressed" }) {
			Assert.Contains("GoogleAnalyticsV3.LogEvent: Button, " + action + ", , 0", Printed);
		}
		// Exactly six page scripts run for all the buttons pressed.
		Assert.Equal(6, Regex.Matches(Printed, "ExternalEval").Count);
		Assert.Contains("Application.Quit", Printed);
		Assert.False(PlayerPrefs.HasKey("Audio"));
	}

	[Fact]
	public void LoadingIndicatorHidesAfterTenSeconds() {
		Menu();
		// OnLoading is broadcast from the canvas's UI controller to start the indicator.
		Find("Canvas").GetComponent<UIcontroller>().BroadcastMessage("OnLoading");
		Run("wait 9.9");
		// At 9.9 seconds the indicator must still be turned away from 0; by 10.1 it is hidden.
		Assert.NotEqual(0, Find("LoadingIndicator").transform.localRotation.eulerAngles.z);
		Run("wait 0.2");
		Assert.Null(Find("LoadingIndicator"));
	}

	[Fact]
	public void RecordsLastBetweenRunsOfTheProgram() {
		// A folder of its own per test process, so both example runs share one store and no other
		// test's.
		string prefs = Path.Combine(Path.GetTempPath(), "game-tests-runs-" + System.Environment.ProcessId);
		// The first run holds the pedal 3 seconds and the second only 1, so the second is expected
		// to fall short and show the first run's distance as its best.
		string first = Example(prefs, "press Mouse0\npress Jump\nhold 3 Horizontal\nwait 20\n");
		string record = Regex.Match(first, "ScoreDistance: (\\d+)").Groups[1].Value;
		string second = Example(prefs, "press Mouse0\npress Jump\nhold 1 Horizontal\nwait 20\n");
		// The trailing newline keeps a longer number that merely starts with the record from
		// matching.
		Assert.Contains("BestDistance2: " + record + "\n", second);
		Directory.Delete(prefs, true);
	}

	static string Example(string prefs, string input) {
		// Runs the built example assembly under dotnet as a separate process, with engine state of
		// its own.
		ProcessStartInfo start = new ProcessStartInfo("dotnet", typeof(Commands).Assembly.Location) {
			RedirectStandardInput = true, RedirectStandardOutput = true
		};
		// On Unix .NET takes the application-data folder from XDG_CONFIG_HOME, so the child's
		// PlayerPrefs file lands under prefs.
		start.Environment["XDG_CONFIG_HOME"] = prefs;
		using Process example = Process.Start(start);
		example.StandardInput.Write(input);
		// Closing the input tells the program its commands have ended.
		example.StandardInput.Close();
		// Output is read to the end before waiting, so a full output pipe cannot leave the child
		// blocked while the parent waits.
		string output = example.StandardOutput.ReadToEnd();
		example.WaitForExit();
		return output;
	}
}
