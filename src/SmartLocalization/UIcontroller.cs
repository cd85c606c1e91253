/*
 * Runs the game's HUD, menu and score screen by reacting to GameController state. OnStateChange
 * switches panels whenever the state changes, while Update refreshes the timer and distance every
 * frame in Drive and PreTimeOut. On entering Score, ScoreInit fills in the result labels and
 * broadcasts medal messages to child Medal components, using the record values stored in
 * PlayerPrefs. Record and speed blinking, the loading indicator, the flip warning and the record
 * panel run on Invoke timers. Init, which DriveWaitInit calls, restores the colors captured in
 * Start, so Start must run before the first round begins.
 */
using UnityEngine;

using UnityEngine.UI;

namespace SmartLocalization
{
	public class UIcontroller: MonoBehaviour {

		/// <summary>
		/// Seconds between blink toggles; a full on and off cycle takes twice this.
		/// </summary>
		const float blinkRate = 0.5f;
		/// <summary>
		/// Seconds before the loading indicator hides itself, whether or not loading has finished.
		/// </summary>
		const float loadingIndicatorTimeout = 10f;
		/// <summary>
		/// Seconds the new-record panel stays visible on the score screen.
		/// </summary>
		const float recordPanelVisibilityPeriod = 4f;
		const int rateLimit = 1500;

		public Text distance;
		public Text timeLeftText;

		public Text scoreDistance;
		public Text scoreDistance2;
		public Text scoreDistance3;
		public Text scoreHighSpeed;
		public Text scoreAvgSpeed;
		public Text scoreResets;

		public Text bestDistance;
		public Text bestDistance2;
		public Text bestHighSpeed;

		public Text pointAtext;
		public Text pointBtext;

		public GameObject menuPlayButton;
		public GameObject menuRankButton;
		public GameObject menuAchButton;

		public GameObject scoreRateButton;
		public GameObject scoreRankButton;
		public GameObject scorePlayButton;
		public GameObject scoreAchButton;
		public GameObject hudMenuButton;
		public GameObject shareButton;

		public Sprite bronze;
		public Sprite silver;
		public Sprite gold;
		public Sprite diamond;

		/// <summary>
		/// Original colors of the play button, restored by Init after a Jump press on the score
		/// screen overwrites its normal color.
		/// </summary>
		UnityEngine.UI.ColorBlock scorePlayButtonColors;

		/// <summary>
		/// Label color taken from scoreDistance in Start, which BlinkRecords and Init use to undo
		/// blinkColor.
		/// </summary>
		Color scoreFontColor;
		public Color blinkColor;
		public Color pointsPlusColor;
		public Color pointsMinusColor;

		public Canvas mainCanvas;
		public Transform hud;
		public Transform menu;

		/// <summary>
		/// Blink phase: when true, the next BlinkRecords applies blinkColor. Init resets it so each
		/// round's blinking starts in the highlighted phase.
		/// </summary>
		bool recordSwitch;

		public GameObject pointsPrefab;
		public GameObject shareButtonIcon;
		public GameObject quitDialog;
		public GameObject scorePanel;
		public GameObject title;
		public GameObject copyright;
		public GameObject medal;
		public GameObject meterPointer;
		public GameObject optionsMenu;
		public GameObject loadingIndicator;
		public GameObject contentStart;
		public GameObject contentPause;
		public GameObject contentScore;
		public GameObject helpImage;
		public GameObject warningImage;
		public GameObject warningText;
		/// <summary>
		/// Set once the warning objects are destroyed, so later state changes skip SetActive calls
		/// on them.
		/// </summary>
		bool warningDestroyed;

		public GameObject pointA;
		public GameObject pointB;
		public GameObject line;

		public GameObject scoreInfo;

		public GameObject recordPanel;

		LanguageManager thisLanguageManager;

		void Awake() {
			// Cached for the localized Out of Time text shown in PreTimeOut.
			thisLanguageManager =  LanguageManager.Instance;
		}

		void Start() {
			// Both captures happen before any blinking or button recoloring, so later code can
			// restore the original look.
			scoreFontColor = scoreDistance.color;
			scorePlayButtonColors = scorePlayButton.GetComponent<UnityEngine.UI.Button>().colors;
		}

		void Update () {

			switch(GameController.CurrentGameState) {
			case GameController.GameState.Menu:
				break;
			case GameController.GameState.DriveWait:
				break;
			case GameController.GameState.Drive:
				DoUI();
				break;
			case GameController.GameState.PreTimeOut:
				DoUI();
				break;
			case GameController.GameState.TimeOut:
				break;
			case GameController.GameState.Score:
				// On the score screen, a Jump press gives the play button its pressed color as its
				// normal color, and it keeps that look until Init restores it. Both branches set
				// the same color.
				if(Input.GetButtonDown("Jump")) {
					UnityEngine.UI.ColorBlock c = scorePlayButton.GetComponent<UnityEngine.UI.Button>().colors;
					if(!GameController.RetryConfirm) {
						c.normalColor = c.pressedColor;
					}
					else {
						c.normalColor = c.pressedColor;
					}
					scorePlayButton.GetComponent<UnityEngine.UI.Button>().colors = c;
				}
				break;
			default:
				Synelio.LogWarning("Incorrect game state");
				break;
			}
		}

		/// <summary>
		/// Writes whole-number HUD values. The timer text is written only in Drive, so the Out of
		/// Time text set on entering PreTimeOut stays in place while distance and color keep
		/// updating.
		/// </summary>
		void DoUI() {
			if(GameController.CurrentGameState == GameController.GameState.Drive) {
				// The int cast truncates, so 3.7 seconds shows as 3.
				timeLeftText.text = ((int) GameController.TimeLeft).ToString();

			}
			distance.text = ((int) GameController.DistanceTraveled).ToString();

			// The timer turns the minus color at 3.9 seconds or less, so 4.2 shows 4 in the plus
			// color, while 3.85 shows 3 in the minus color.
			if(GameController.TimeLeft <= 3.9f) {
				timeLeftText.color = pointsMinusColor;
			}
			else {
				timeLeftText.color = pointsPlusColor;
			}
		}



		/// <summary>
		/// Clears the HUD text and undoes last round's blink colors, play button recoloring and
		/// record panel before a new drive. recordSwitch is reset so that blinking starts on
		/// blinkColor.
		/// </summary>
		void Init() {
			distance.text = string.Empty;
			timeLeftText.text = string.Empty;
			scoreDistance.color = scoreFontColor;
			scoreDistance2.color = scoreFontColor;
			scoreDistance3.color = scoreFontColor;
			bestDistance.color = scoreFontColor;
			bestDistance2.color = scoreFontColor;
			scoreHighSpeed.color = scoreFontColor;
			bestHighSpeed.color = scoreFontColor;
			scorePlayButton.GetComponent<UnityEngine.UI.Button>().colors = scorePlayButtonColors;
			line.SetActive(true);
			scoreInfo.SetActive(false);
			recordPanel.SetActive(false);
			recordSwitch = true;
		}

		/// <summary>
		/// Switches UI panels for the newly entered state; unknown states only log a warning.
		/// </summary>
		void OnStateChange(GameController.GameState newState) {
			switch(newState) {
			case GameController.GameState.Menu:
				hud.gameObject.SetActive(false);
				menu.gameObject.SetActive(true);
				break;
			case GameController.GameState.DriveWait:
				DriveWaitInit();
				break;
			case GameController.GameState.Drive:
				// The warning objects may already be destroyed, so they are hidden only while they
				// still exist.
				if(!warningDestroyed) {
					warningText.SetActive(false);
					warningImage.SetActive(false);
				}
				helpImage.SetActive(false);
				break;
			case GameController.GameState.PreTimeOut:
				timeLeftText.text = thisLanguageManager.GetTextValue("Out of Time");
				break;
			case GameController.GameState.TimeOut:
				hudMenuButton.SetActive(false);
				meterPointer.SetActive(false);
				break;
			case GameController.GameState.Score:
				ScoreInit();
				break;
			default:
				Synelio.LogWarning("Incorrect game state");
				break;
			}
		}

		/// <summary>
		/// Prepares the HUD for a new round: shows the hint and warning, hides the menu and score
		/// views, then resets labels through Init.
		/// </summary>
		void DriveWaitInit() {
			hudMenuButton.SetActive(true);
			if(!warningDestroyed) {
				warningText.SetActive(true);
				warningImage.SetActive(true);
			}
			helpImage.SetActive(true);
			contentStart.SetActive(false);
			contentScore.SetActive(false);

			hud.gameObject.SetActive(true);
			menu.gameObject.SetActive(false);
			scorePanel.SetActive(false);
			meterPointer.SetActive(true);

			Init();
		}

		/// <summary>
		/// Fills the score screen in a fixed order: this run's medal, then the best medal, then the
		/// progress line, which also sets the next medal.
		/// </summary>
		void ScoreInit() {
			if(GameController.RecordDistance) {
				recordPanel.SetActive(true);
				// The panel hides itself after recordPanelVisibilityPeriod seconds.
				Invoke("DisableRecordPanel", recordPanelVisibilityPeriod);
			}
			contentStart.SetActive(false);
			contentPause.SetActive(false);
			contentScore.SetActive(true);

			hud.gameObject.SetActive(false);
			scorePanel.SetActive(true);
			// The score labels copy the last text DoUI wrote, so they show the same truncated
			// whole number as the HUD.
			scoreDistance.text = distance.text;
			scoreDistance2.text = distance.text;
			scoreDistance3.text = distance.text;
			scoreHighSpeed.text = GameController.Highspeed + string.Empty;
			scoreAvgSpeed.text = GameController.AvgSpeed + string.Empty;
			scoreResets.text = GameController.ResetCount + string.Empty;

			UpdateMedals("scoreMedal", (int)GameController.DistanceTraveled);

			// A missing record key reads as 0, which leaves the best medal hidden unless
			// bronzeLimit is 0 or less.
			int recDistance = PlayerPrefs.GetInt("Record Distance");
			bestDistance.text = recDistance + string.Empty;
			bestDistance2.text = recDistance + string.Empty;
			bestHighSpeed.text = PlayerPrefs.GetInt("Record Speed") + string.Empty;
			UpdateMedals("bestMedal", recDistance);

			UpdateLineSegment(recDistance);
		}

		/// <summary>
		/// Picks the highest tier whose GameController limit medalValue reaches and sends the
		/// result to the Medal role named by destination. Only the three known names are handled;
		/// any other string sends nothing and only logs a warning.
		/// </summary>
		void UpdateMedals(string destination, int medalValue){
			string medalText = string.Empty;
			bool activate = true;

			Sprite medalSprite = null;
			if(medalValue >= GameController.diamondLimit) {
				medalSprite = diamond;
				// Whole thousands past the diamond limit, offset by diamondLimitAddition. For
				// example, a value 2500 above the limit with an addition of 1000 gives 3500 /
				// 1000, truncated to 3, and the label shows x3. A multiplier of 1 or less shows no
				// label.
				int multiplierValue = (int) ((medalValue - GameController.diamondLimit + GameController.diamondLimitAddition) / 1000);
				if(multiplierValue > 1) {
					medalText = "x" + multiplierValue;
				}
			}
			else if(medalValue >= GameController.goldLimit) {
				medalSprite = gold;
			}
			else if(medalValue >= GameController.silverLimit) {
				medalSprite = silver;
			}
			else if(medalValue >= GameController.bronzeLimit) {
				medalSprite = bronze;
			}
			else {
				// Below bronze, the medal is hidden, no sprite is sent and the empty text still
				// clears any old multiplier.
				activate = false;
			}

			if(destination.Equals("scoreMedal")) {
				BroadcastMessage("SetScoreMedalActive", activate);
				// The sprite is sent only when a tier matched, so a hidden medal keeps its
				// previous sprite.
				if(medalSprite) BroadcastMessage("SetScoreMedalSprite", medalSprite);
				BroadcastMessage("SetScoreMedalText", medalText );
			}
			else if(destination.Equals("bestMedal")) {
				BroadcastMessage("SetBestMedalActive", activate);
				if(medalSprite) BroadcastMessage("SetBestMedalSprite", medalSprite);
				BroadcastMessage("SetBestMedalText", medalText );
			}
			else if(destination.Equals("nextMedal")) {
				BroadcastMessage("SetNextMedalActive", activate);
				if(medalSprite) BroadcastMessage("SetNextMedalSprite", medalSprite);
				BroadcastMessage("SetNextMedalText", medalText );
			}
			else {
				Synelio.LogWarning("GameController: Unknown destination");
			}
		}

		/// <summary>
		/// Lays out a 0 to B progress line, where B is the next thousand above the record, and
		/// places markers for this run and the best run along it. For a record of 3450, 3450 / 1000
		/// is 3 in integer division, so B is 4000; a record of exactly 3000 also gives 4000.
		/// </summary>
		void UpdateLineSegment(int recordDistanceInt) {
			float pointAvalue = 0;
			float pointBvalue = Mathf.FloorToInt(recordDistanceInt / 1000) * 1000 + 1000;

			// The next medal shows the tier that B itself would earn.
			UpdateMedals("nextMedal", (int) pointBvalue);

			//set score distance 2
			Vector3 newPos = scoreDistance2.transform.parent.position;
			// The marker sits at the fraction distance / B along the line, so 2000 of 4000 lands
			// halfway between pointA and pointB. Lerp clamps, so a run past B stays at pointB.
			float lerpValue = (GameController.DistanceTraveled - pointAvalue) / (pointBvalue - pointAvalue);
			newPos.x = Mathf.Lerp(pointA.transform.position.x, pointB.transform.position.x, lerpValue);
			scoreDistance2.transform.parent.position = newPos;

			// When this run set the record, the separate best marker is hidden.
			if(GameController.RecordDistance) {
				bestDistance.transform.parent.gameObject.SetActive(false);
			}
			else {
				bestDistance.transform.parent.gameObject.SetActive(true);
				//set best distance
				newPos = bestDistance.transform.parent.position;
				lerpValue = (recordDistanceInt - pointAvalue) / (pointBvalue - pointAvalue);
				newPos.x = Mathf.Lerp(pointA.transform.position.x, pointB.transform.position.x, lerpValue);
				bestDistance.transform.parent.position = newPos;
			}

			pointAtext.text = ((int)pointAvalue).ToString();
			pointBtext.text = ((int)pointBvalue).ToString();
		}

		void OnNewRecord(int recDistance) {
			// The IsInvoking guard keeps a second record event from stacking another repeating
			// blink, which would flip recordSwitch twice per period.
			if(!IsInvoking("BlinkRecords")) {
				InvokeRepeating("BlinkRecords", blinkRate, blinkRate);
			}
		}

		void OnPauseGame(bool startPause) {
			if(startPause) {
				contentPause.SetActive(true);
			}
			else {
				contentPause.SetActive(false);
			}
		}

		/// <summary>
		/// Clicks the tagged open button while the options menu is showing and the tagged closed
		/// button otherwise. FindWithTag finds only active objects, so the tagged button must be
		/// active.
		/// </summary>
		void OnEscPressed() {
			GameObject closeButton = GameObject.FindWithTag("MenuButtonClosed");

			if(optionsMenu.activeSelf) {
				GameObject openButton = GameObject.FindWithTag("MenuButtonOpen");
				openButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			}
			else {
				closeButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
			}
		}

		void OnNewSpeedRecord() {
			if(!IsInvoking("BlinkRecords")) {
				InvokeRepeating("BlinkRecords", blinkRate, blinkRate);
			}
		}

		void OnLoading() {
			// Starts the hide timer only when the indicator is hidden, so repeated calls don't
			// queue extra hides.
			if(!loadingIndicator.activeSelf) {
				loadingIndicator.SetActive(true);
				Invoke("DisableLoadingIndicator", loadingIndicatorTimeout);
			}
		}

		void OnCheckpoint(Vector3 pos) {
			CreatePoints(pos, true);
		}

		void OnFlipWarning() {
			warningImage.SetActive(true);
			// Cancelling first means repeated warnings keep the image shown until 0.3 seconds
			// after the last one.
			CancelInvoke("DisableFlipWarning");
			Invoke("DisableFlipWarning", 0.3f);
		}

		void DisableFlipWarning() {
			warningImage.SetActive(false);
		}

		void DestroyWarning() {
			// The flag is set before the objects are destroyed, so the state handlers stop
			// touching them.
			warningDestroyed = true;
			Destroy(warningImage);
			Destroy(warningText);
		}

		/// <summary>
		/// Both pausing and losing focus go through InvokeDriveMenuButton, which acts only during
		/// Drive and only when the options menu is closed.
		/// </summary>
		void OnApplicationPause(bool pauseStatus) {
			Synelio.Log("OnApplicationPause: " + pauseStatus);
			if(pauseStatus) {
				InvokeDriveMenuButton();
			}
		}

		void OnApplicationFocus(bool focusStatus) {
			Synelio.Log("OnApplicationFocus: " + focusStatus);
			if(!focusStatus) {
				InvokeDriveMenuButton();
			}
		}

		void InvokeDriveMenuButton() {
			if(GameController.CurrentGameState == GameController.GameState.Drive) {
				GameObject closeButton = GameObject.FindWithTag("MenuButtonClosed");
				if(closeButton && !optionsMenu.activeSelf) {
					closeButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
				}
			}
		}

		/// <summary>
		/// Handler for CurtainDoubleClick's message; it expects an active object tagged
		/// MenuButtonOpen.
		/// </summary>
		void InvokeOpenMenuButton() {
			GameObject openButton = GameObject.FindWithTag("MenuButtonOpen");
			openButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
		}

		/// <summary>
		/// Spawns a floating label under the HUD at a world position. Only positive labels get text
		/// and color; a negative call just creates the bare prefab.
		/// </summary>
		void CreatePoints(Vector3 pos, bool positive) {

			UnityEngine.UI.CanvasScaler canvasScaler = mainCanvas.GetComponent<UnityEngine.UI.CanvasScaler>();

			//show points
			GameObject point = Instantiate(pointsPrefab) as GameObject;
			// SetParent keeps the world transform here, so localScale is reset to one afterwards
			// to undo any scaling from the canvas.
			point.transform.SetParent(hud);
			Vector3 screenPosition = Camera.main.WorldToScreenPoint(pos);

			// Converts screen pixels to canvas units using the reference width: with a reference
			// width of 800 on a 1600-pixel screen, (1000, 500) becomes (500, 250). Assigning the
			// result to anchoredPosition discards z.
			screenPosition *= canvasScaler.referenceResolution.x / Screen.width;

			point.GetComponent<RectTransform>().anchoredPosition = screenPosition;
			point.GetComponent<RectTransform>().sizeDelta = Vector2.zero;
			point.GetComponent<RectTransform>().localScale = Vector2.one;
			if(positive) {
				// The label shows the time a checkpoint adds.
				point.GetComponentInChildren<Text>().text = "+" + GameController.cpTimeAddition;
				point.GetComponentInChildren<Text>().color = pointsPlusColor;
			}
		}

		

		void DisableRecordPanel() {
			recordPanel.SetActive(false);
		}

		void DisableLoadingIndicator() {
			loadingIndicator.SetActive(false);
		}

		/// <summary>
		/// Each call flips recordSwitch, so the distance and speed labels alternate colors every
		/// blinkRate seconds. Only the groups whose record flag is set change color.
		/// </summary>
		void BlinkRecords() {
			if(GameController.RecordDistance) {
				if(recordSwitch) {
					scoreDistance.color = blinkColor;
					scoreDistance2.color = blinkColor;
					scoreDistance3.color = blinkColor;
					bestDistance.color = blinkColor;
					bestDistance2.color = blinkColor;
				}
				else {
					scoreDistance.color = scoreFontColor;
					scoreDistance2.color = scoreFontColor;
					scoreDistance3.color = scoreFontColor;
					bestDistance.color = scoreFontColor;
					bestDistance2.color = scoreFontColor;
				}
			}
			if(GameController.RecordSpeed) {
				if(recordSwitch) {
					scoreHighSpeed.color = blinkColor;
					bestHighSpeed.color = blinkColor;
				}
				else {
					scoreHighSpeed.color = scoreFontColor;
					bestHighSpeed.color = scoreFontColor;
				}
			}
			recordSwitch = !recordSwitch;
		}
	}
}
