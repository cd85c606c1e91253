/*
 * Runs one timed driving run as a state machine: Update and FixedUpdate switch on
 * CurrentGameState, and StateChange broadcasts each new state and runs its init method before
 * storing it. Entering DriveWait resets the car, block pools and counters through Init. In Drive,
 * TimeLeft counts down while GenerateBlock places pooled track blocks ahead of the car and
 * CheckCheckPoint places the one checkpoint that adds time. When time runs out, car physics keeps
 * running in PreTimeOut until CarStopped moves to TimeOut, which stores records and after two
 * seconds shows Score, where pressing Jump twice starts again.
 */
using UnityEngine;


public class GameController : MonoBehaviour
{

	/// <summary>
	/// Menu is the zero value, so CurrentGameState starts there before any StateChange runs.
	/// </summary>
	public enum GameState
	{
		Menu,
		DriveWait,
		Drive,
		PreTimeOut,
		TimeOut,
		Score
	}

	//	Block generation
	const float			carSizeCompensation = 8.0f;					// in feet
	/// <summary>
	/// Pool size for each block kind, and the offset NoEntryZoneUpdate uses to place the zone
	/// behind the track.
	/// </summary>
	const int			maxBlocks = 11;								// on screen
	/// <summary>
	/// GenerateBlock keeps adding blocks until the newest one is this many world units ahead of the
	/// car's truncated x.
	/// </summary>
	const int			viewDistance = 7;
	// Block references:
	private Vector3 initPlayerPos;
	/// <summary>
	/// Each block kind has maxBlocks instances, built once in Start and reused round-robin through
	/// its index; the public prefabs below are compared by reference to pick the pool.
	/// </summary>
	private GameObject[] 	block0s;
	private int		 		block0Index;
	private GameObject[] 	block225s;
	private int		 		block225Index;
	private GameObject[] 	blockPits;
	private int		 		blockPitIndex;
	private GameObject[] 	blockDowns;
	private int		 		blockDownIndex;
	private GameObject[] 	blockDirts;
	private int		 		blockDirtIndex;
	public GameObject		block0;
	public GameObject		block225;
	public GameObject		blockPit;
	public GameObject		blockDown;
	public GameObject		dirtPrefab;
	/// <summary>
	/// World x of the newest block, one unit per block; Init sets 6, so the first block lands at x
	/// = 7.
	/// </summary>
	private int				lastBlockPosition;
	private float			lastPosY;
	/// <summary>
	/// Set after a down or up slope piece; they shift the next block's height and keep a checkpoint
	/// from being raised.
	/// </summary>
	private bool			halfUp;
	private bool			halfDown;

	//	Checkpoint
	public const float		cpTimeAddition = 10.0f;						// seconds
	const float				checkpointIntervalIncrease = 0.4f;
	/// <summary>
	/// Each placed block adds its kind's handicap to checkpointTimer, so with only forward blocks
	/// the first checkpoint comes after 27 / 0.9 = 30 blocks.
	/// </summary>
	const float				downHandicap = 0.5f;
	const float				upHandicap = 1.65f;
	const float				forwardHandicap = 0.9f;
	public GameObject		checkpointPrefab;
	private GameObject		checkpoint;
	private float			checkpointInterval;
	private float			checkpointTimer;
	/// <summary>
	/// Not reset in Init, so the flat-out stat is sent at most once while the game runs.
	/// </summary>
	private bool			flatoutGiven = false;
	public AudioSource		audioCheckpoint;
	public AudioSource		audioReset;
	public AudioSource		audioEngine;
	public AudioSource		audioRecord;

	//	Scores
	public int				debugCountUp;
	public int				debugCountForward;
	public int				debugCountDown;
	
	public float			startTime;
	/// <summary>
	/// Zero means the first Drive fixed step must still record a speed baseline.
	/// </summary>
	public float			highspeedCheckTime;
	
	public float			currentSpeed;
	private float			previousCarPosX;

	// Score brackets
	public const float		diamondLimit	= 4000f;
	/// <summary>
	/// Shifts the diamond multiplier so that just reaching diamondLimit gives 1.
	/// </summary>
	public const float		diamondLimitAddition = 1000f;
	public const float		goldLimit 		= 3000f;
	public const float		silverLimit 	= 2000f;
	public const float		bronzeLimit 	= 1000f;
	/// <summary>
	/// Compared with the per-step speed worked out in FixedUpdate, not with AvgSpeed.
	/// </summary>
	private const float		flatoutLimit 	= 200f;
	private const int		shareTriggerDistance = 1000;
	
	/// <summary>
	/// Readable by any script and written only here; most are cleared in Init on each restart.
	/// </summary>
	public static GameState CurrentGameState { get; private set; }
	public static float TimeLeft { get; private set; }
	public static bool RetryConfirm { get; private set; }
	public static bool RecordDistance { get; private set; }
	public static bool RecordSpeed { get; private set; }
	public static   int ResetCount { get; private set; }
	public static float DistanceTraveled { get; private set; }
	public static   int Highspeed { get; private set; }
	public static   int AvgSpeed { get; private set; }

	public GoogleAnalyticsV3		googleAnalytics;
	public GameObject 		noEntryZone;
	public GameObject		playerCar;
	private Car				playerCarComponent;


	// IntroScreen initialization
	private void Init()
	{ 
		// Runs from DriveWaitInit on every start and puts the car back at the pose saved in Start.
		playerCar.transform.position = initPlayerPos;
		playerCar.transform.rotation = Quaternion.identity;
		
		// Reset velocity of all related
		Rigidbody2D[] objects =	playerCar.gameObject.GetComponentsInChildren<Rigidbody2D>();
		foreach(Rigidbody2D rigi in objects)
		{
			rigi.velocity = Vector3.zero;
			rigi.angularVelocity = 0;
		}
	playerCar.GetComponent<Car>().GameOver();

		// With indices at 0, lastBlockPosition at 6 and every pooled block hidden, GenerateBlock
		// rebuilds the track from scratch.
		block0Index = 0;
		block225Index = 0;
		blockDirtIndex = 0;
		blockDownIndex = 0;
		blockPitIndex = 0;
		lastBlockPosition = 6;
		lastPosY = 0;
		// Starting seconds; each checkpoint adds cpTimeAddition.
		TimeLeft = 14f;

		halfUp = false;
		halfDown = false;
		
		for (int i = 0; i < maxBlocks; i++)
		{
			block0s[i].gameObject.SetActive(false);
			block225s[i].gameObject.SetActive(false);
			blockPits[i].gameObject.SetActive(false);
			blockDowns[i].gameObject.SetActive(false);
			blockDirts[i].gameObject.SetActive(false);
		}
			
		checkpointInterval = 27;
		checkpointTimer = 0;
		RetryConfirm = false;
		BroadcastMessage("InitCheckpoint", SendMessageOptions.DontRequireReceiver);
		
		debugCountUp = 0;
		debugCountForward = 0;
		debugCountDown = 0;
		ResetCount = 0;
		DistanceTraveled = 0;
		// DriveWait compares against this, so driving can begin only 0.5 s after the reset.
		startTime = Time.timeSinceLevelLoad;
		Highspeed = 0;
		highspeedCheckTime = 0;
		RecordDistance = false;
		RecordSpeed = false;

		Pedal.value = 0.0f;
		Pedal.referenceCounter = 0;
		
		// Drops a ShowScore still pending from TimeOutInit, so a restart within those two seconds
		// doesn't jump to Score.
		CancelInvoke ();
		BroadcastMessage ("ResetParallax");
		// Parks the zone away from the track until GenerateBlock places it again.
		noEntryZone.transform.position = new Vector3(-50.0f, -50.0f);
	}

	
	// GameController init (called once)
	private void Start ()
	{
		playerCarComponent = playerCar.GetComponent<Car>();
		// Init returns the car to this pose on every restart.
		initPlayerPos = playerCar.transform.position;
		
		// Checkpoint must be initialized later
		checkpoint = GameObject.Instantiate(checkpointPrefab, new Vector3(-50f, 0f,0f), Quaternion.identity) as GameObject;
		checkpoint.transform.parent = gameObject.transform;

		// Create blocks
		block0s = new GameObject[maxBlocks];
		block225s = new GameObject[maxBlocks];
		blockPits = new GameObject[maxBlocks];
		blockDowns = new GameObject[maxBlocks];
		blockDirts = new GameObject[maxBlocks];

		// All pooled blocks are created hidden here; later GenerateBlock only moves and shows
		// them.
		for (int i = 0; i < maxBlocks; i++)
		{
			block0s[i] = GameObject.Instantiate(block0, Vector3.zero, Quaternion.identity) as GameObject;
			block0s[i].gameObject.SetActive(false);
			block225s[i] = GameObject.Instantiate(block225, Vector3.zero, Quaternion.identity) as GameObject;
			block225s[i].gameObject.SetActive(false);
			blockPits[i] = GameObject.Instantiate(blockPit, Vector3.zero, Quaternion.identity) as GameObject;
			blockPits[i].gameObject.SetActive(false);
			blockDowns[i] = GameObject.Instantiate(blockDown, Vector3.zero, Quaternion.identity) as GameObject;
			blockDowns[i].gameObject.SetActive(false);
			blockDirts[i] = GameObject.Instantiate(dirtPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			blockDirts[i].gameObject.SetActive(false);
		}

		// Divides the size by two thirds and scales it by height over width; for example, a size
		// of 4 gives 6, and a 1920 by 1080 screen gives 6 × 0.5625 = 3.375.
		float orthographicSize = Camera.main.orthographicSize / 0.6666667f;
		Camera.main.orthographicSize = orthographicSize * (Camera.main.GetScreenHeight() / Camera.main.GetScreenWidth());
	}


	// Godlike game state magic
	private void StateChange(GameState newState)
	{ 	
		Synelio.Log("StateChange to: " + newState);
		// The broadcast and the init method run before CurrentGameState is set, so receivers still
		// read the old state.
		BroadcastMessage("OnStateChange", newState);
		switch (newState) {
		case GameState.Menu:
			break;
		case GameState.DriveWait:
			DriveWaitInit();
			break;
		case GameState.Drive:
			DriveInit();
			break;
		case GameState.PreTimeOut:
			playerCar.GetComponent<Car>().PreTimeOut();
			break;
		case GameState.TimeOut:
			TimeOutInit();
			break;
		case GameState.Score:
			ScoreInit();
			break;
		default:
			Synelio.LogWarning("Incorrect game state");
			break;
		}
		CurrentGameState = newState;
	}

	
	// Particular gamestate initialization functions
	private void DriveWaitInit()
	{ 
		// ScoreInit turns following off; it is switched back on here before the reset.
		Camera.main.GetComponent<CameraFollow>().enabled = true;
		
		Init ();
	}
	
	
	private void DriveInit()
	{	
		// Run time for AvgSpeed is counted from the first Drive frame, not from the reset.
		startTime = Time.time;
		audioEngine.Play();
	}


	private void TimeOutInit()
	{ 	
		// Invoke uses scaled time, so a zero timeScale would hold the score screen back.
		Invoke ("ShowScore", 2);

		// For example, 3000 feet in 60 s gives mins = 1 and AvgSpeed = 3000 × 1 × 60 / 1000 = 180.
		float mins = 60/(Time.time - startTime);
		AvgSpeed = (int)((((DistanceTraveled)*mins*60))/1000);

		// Must run before ScoreInit, which reads RecordDistance to play the record sound.
		UpdateRecords ();

		playerCar.GetComponent<Car>().GameOver();
		audioEngine.Stop();
	}

		
	private void ScoreInit()
	{
		if (RecordDistance)
		{
			audioRecord.Play();
		}

		// A fixed camera pose for the score screen; following is disabled so the camera stays
		// there.
		Camera.main.transform.position = new Vector3(2.277309f, -2.5436f, Camera.main.transform.position.z);
		Camera.main.GetComponent<CameraFollow>().enabled = false;
		
		// 	Achievements
		if (DistanceTraveled >= diamondLimit)
		{
			// Example: 6500 feet gives multip 3, 4500 gives 1, as the score screen shows.
			int multip = (int)((DistanceTraveled - diamondLimit + diamondLimitAddition) / 1000);
			// Each diamond multiplier has its own key; GetInt gives 0 for a missing key, so the
			// first reach of each is stored.
			if (PlayerPrefs.GetInt("Got Diamond" + multip) != 1)
			{
				PlayerPrefs.SetInt("Got Diamond" + multip, 1);
			}
			Application.ExternalCall("kongregate.stats.submit", "Diamond", 1);
		}
		else if (DistanceTraveled >= goldLimit)
		{
			if (PlayerPrefs.GetInt("Got Gold") != 1)
			{
				PlayerPrefs.SetInt("Got Gold", 1);
			}
			Application.ExternalCall("kongregate.stats.submit", "Gold Medal", 1);
		}
		else if (DistanceTraveled >= silverLimit)
		{
			if (PlayerPrefs.GetInt("Got Silver") != 1)
			{
				PlayerPrefs.SetInt("Got Silver", 1);
			}
			Application.ExternalCall("kongregate.stats.submit", "Silver Medal", 1);
		}
		else if (DistanceTraveled >= bronzeLimit)
		{
			if (PlayerPrefs.GetInt("Got Bronze") != 1)
			{
				PlayerPrefs.SetInt("Got Bronze", 1);
			}
			Application.ExternalCall("kongregate.stats.submit", "Bronze Medal", 1);
		}
	}
	
	
	// Play, Score logic
	private void Update()
	{
		
		if(Input.GetKeyUp (KeyCode.Escape)){
			BroadcastMessage("OnEscPressed");
			AnalyticsButtonClicked("Escape Pressed");
		}

		switch (CurrentGameState) 
		{			
		case GameState.Menu:
			if (Input.GetButtonDown("Jump"))
			{
				StartGame();	
			}
			break;
			
		case GameState.DriveWait:
			
			// Velocity is zeroed every frame, so the car holds its place until driving starts.
			playerCar.rigidbody2D.velocity = Vector3.zero;
			// All four must hold: not paused, a horizontal key held, pedal pressed, and more than
			// 0.5 s since Init.
			if (Time.timeScale != 0 && Input.GetButton("Horizontal") && Pedal.value > 0 && Time.timeSinceLevelLoad - startTime > 0.5f)	// Start the Drive State
			{
				StateChange(GameState.Drive);
			}
			break;
			
		case GameState.Drive:
			
			TimeLeft -= Time.deltaTime;						// Update here, native time scale anyway
			// At zero time the car isn't stopped at once; PreTimeOut lets it roll while the track
			// keeps extending.
			if (TimeLeft <= 0)
			{
				StateChange(GameState.PreTimeOut);
			}
			else
			{
				// Blocks are placed before CheckCheckPoint, so a due checkpoint uses the newest
				// block's position.
				GenerateBlock();
				playerCarComponent.PlayerUpdate();
				
				CheckCheckPoint();
				
				Vector3 carPos = playerCar.transform.position;
				// For example, x = 125 reads as 1000 feet.
				DistanceTraveled = (carPos.x * carSizeCompensation);
			}
			break;
					
		case GameState.PreTimeOut:
			
			GenerateBlock();
			CheckCheckPoint();
			
			DistanceTraveled = (playerCar.transform.position.x * carSizeCompensation);		
			break;
			
		case GameState.TimeOut:
			
			// Blocks are still generated in TimeOut, as the car may still be moving.
			GenerateBlock();
			break;
			
		case GameState.Score:

			playerCar.rigidbody2D.velocity = Vector3.zero;		// TimeScale not 0

			// The first press only arms RetryConfirm; the second one restarts.
			if (Input.GetButtonDown ("Jump")) 
			{
				if (!RetryConfirm)
				{
					RetryConfirm = true;
				}
				else
				{
					StartGame();
				}
			}			
			break;
			
		default:
			Synelio.LogWarning("Incorrect game state");
			break;
		}
	}
	
	
	private void FixedUpdate()
	{
		switch (CurrentGameState) 
		{			
		case GameState.Menu:
			break;
			
		case GameState.DriveWait:
			break;
						
		case GameState.Drive:
		{
			playerCarComponent.PlayerFixedUpdate();
			
			// The first step takes a baseline only, so the speed isn't measured from a stale
			// position.
			if (highspeedCheckTime == 0)
			{
				highspeedCheckTime = Time.time;
				previousCarPosX = (playerCar.transform.position.x * carSizeCompensation);
			}
			else
			{
				// For example, a fixed step of 0.02 s with 1 foot moved gives mins = 3000 and
				// speed = 1 × 3000 × 60 / 1000 = 180.
				float mins = 60/Time.deltaTime;
				float feetMoved = (playerCar.transform.position.x * carSizeCompensation) - previousCarPosX;
				previousCarPosX = (playerCar.transform.position.x * carSizeCompensation);
			
				float speed = feetMoved*mins*60;
				speed /= 1000;
			
				// Rolling backwards counts as 0, not as a negative speed.
				speed = Mathf.Max(0, speed);
				if (speed > Highspeed)
				{
					Highspeed = (int)speed;
				}
				if(!flatoutGiven && speed >= flatoutLimit){
					flatoutGiven = true;
					Application.ExternalCall("kongregate.stats.submit", "Flat Out", 1);
				}
			}
			break;
		}
				
		case GameState.PreTimeOut:
			// The baseline follows the car here, so going back to Drive after a checkpoint
			// measures only one step.
			previousCarPosX = (playerCar.transform.position.x * carSizeCompensation);
			playerCarComponent.PlayerFixedUpdate();
			break;
			
		case GameState.TimeOut:
			break;
			
		case GameState.Score:
			break;
			
		default:
			Synelio.LogWarning("Incorrect game state");
			break;
		}	
	}
	
	
	private void UpdateRecords()
	{
		// Scoreboard:
		Application.ExternalCall("kongregate.stats.submit", "High Score", (int)DistanceTraveled);

		// 	Update highscore
		string recordString = "Record Distance";
		// GetInt gives 0 for a missing key, so any positive first distance becomes the record.
		if (PlayerPrefs.GetInt(recordString) < (int)DistanceTraveled)
		{
			// Receivers get the new distance before it is stored.
			BroadcastMessage("OnNewRecord", (int)DistanceTraveled);
			PlayerPrefs.SetInt(recordString, (int)DistanceTraveled);
			RecordDistance = true;
		}
		
		// Update speed top record
		recordString = "Record Speed";
		if (PlayerPrefs.GetInt(recordString) < Highspeed)
		{
			BroadcastMessage("OnNewSpeedRecord");
			PlayerPrefs.SetInt(recordString, Highspeed);
			RecordSpeed = true;
		}
	}


	public void AnalyticsButtonClicked(string actionName) {
		googleAnalytics.LogEvent("Button", actionName, string.Empty, 0);
	}


	public void RestartGame()
	{	Camera.main.GetComponent<CameraFollow>().StartPosition();
		// Pausing sets timeScale to 0, so it is restored before restarting.
		Time.timeScale = 1;
		audioEngine.Stop();
		StartGame();
	}
   
	public void StartGame()      
    {
        // Every start, including a retry from Score, goes through DriveWait and so through Init.
        StateChange(GameState.DriveWait); 
	}
	
	void ShowScore()
	{ 
		// Called by name through Invoke from TimeOutInit.
		StateChange(GameState.Score);
	}

	public void QuitGame()
	{ Application.Quit();
	}
	
	public void RateGame()
	{
		// Opens a page in the hosting browser window through ExternalEval, then logs the button to
		// analytics.
		Application.ExternalEval("window.open('https://play.google.com/store/apps/details?id=" + TrackedBundleVersion.bundleIdentifier + "','_top')");
		AnalyticsButtonClicked("Rate");
	}

	public void OpenGooglePlay()
	{
		Application.ExternalEval("window.open('https://play.google.com/store/apps/details?id=" + TrackedBundleVersion.bundleIdentifier + "','_top')");
		AnalyticsButtonClicked("Google Play");
	}

	public void EmailSynelio()
	{
		Application.ExternalEval("window.open('mailto:feedback@studio.example?subject=2D Rally Feedback&body=Hey, fix this please: ','_top')");
		AnalyticsButtonClicked("Email");
	}

	public void FeedbackForm()
	{
		Application.ExternalEval("window.open('https://forms.example/feedback/viewform?usp=send_form','_top')");
		AnalyticsButtonClicked("Feedback Form");
	}

	public void TwitterSynelio()
	{
		Application.ExternalEval("window.open('http://www.twitter.com/ExampleStudio','_top')");
		AnalyticsButtonClicked("Twitter");
	}

	public void Credits()
	{
		Application.ExternalEval("window.open('http://credits.example/host/credits','_top')");
		AnalyticsButtonClicked("Credits");
	}
	
	
	// Logic for generating blocks
	private void NoEntryZoneUpdate()
	{
		// The zone's x trails the newest block by maxBlocks − 1, e.g. newest at 20 puts it at 10,
		// and its y follows the car.
		Vector3 newPosition = new Vector3 (lastBlockPosition - maxBlocks + 1, playerCar.transform.position.y, 0);
		noEntryZone.transform.position = newPosition;
	}
	
	
	private void CheckCheckPoint()
	{
		// checkpointTimer grows only as blocks are placed, so checkpoints are spaced by track, not
		// by time.
		if (checkpointTimer >= checkpointInterval)
		{
			checkpointTimer = 0;
			float calcCheckpointY = lastPosY;
			if (halfUp || halfDown)
			{
				// Keep same height
			}
			else
			{
				// Raised 0.65 above the block only on flat ground; on a half slope it keeps the
				// block height.
				calcCheckpointY += 0.65f;
			}
			checkpoint.SetActive (true);
			// There is only one checkpoint object, so placing it again moves a checkpoint not yet
			// reached.
			checkpoint.transform.position = new Vector3(lastBlockPosition, calcCheckpointY, 0);
			// The gap grows each time: 27, then 27.4, then 27.8.
			checkpointInterval += checkpointIntervalIncrease;
		}
	}
	
	private void GenerateBlock()
	{
		int carPosition = 0;
		float blockY = lastPosY;

		// Without a car, carPosition stays 0 and no block is placed.
		if (playerCar) {
			carPosition = (int)playerCar.transform.position.x + viewDistance;
		}

		GameObject selectedBlock = block0;

		// At most one block per call; a car that jumps ahead gets blocks over later frames.
		if (lastBlockPosition < carPosition)
		{
			lastBlockPosition++;
			
			// 1/2 up height
			int genType = Random.Range(0,3);
			
			// Random.Range with ints excludes 3, so 0 is down, 2 is up and 1 is forward.
			if (genType == 0)		// down
			{
				debugCountDown++;
				if (halfDown)
				{
					blockY -= 0.5f;
				}
				else if (!halfUp)
				{
					// From flat ground a down piece sits 0.5 higher; a forward block after it
					// drops 1, ending 0.5 below where it began.
					blockY += 0.5f;
				}
				halfDown = true;
				halfUp = false;
				selectedBlock = blockDown;
				checkpointTimer += downHandicap;
			}
			else if (genType == 2)	// up
			{
				debugCountUp++;
				if (halfUp)
				{
					blockY += 0.5f;
				}
				else if (!halfDown)
				{
					// From flat ground an up piece sits 1 higher, a second up adds 0.5, and a
					// forward block after them drops 0.5.
					blockY += 1f;
				}
				halfUp = true;
				halfDown = false;
				selectedBlock = block225;
				checkpointTimer += upHandicap;
			}
			else // forward 1
			{	
				debugCountForward++;
				
				// set height for forwards
				if (halfUp)
				{
					blockY -= 0.5f;
					halfUp = false;
				}
				if (halfDown)
				{
					blockY -= 1f;
					halfDown = false;
				}
				
				// Half of the forward blocks are pits.
				if (Random.Range(0,2) == 0)
				{
					selectedBlock = blockPit;
				}
				checkpointTimer += forwardHandicap;
			}
			
			lastPosY = blockY;

			GameObject createdBlock = null;
			
			// Each kind's index wraps from 10 back to 0, so a block is reused only after 11 more
			// of its kind.
			if(selectedBlock == block0) {
				createdBlock = block0s[block0Index];
				if (block0Index + 1 == maxBlocks)
				{
					block0Index = 0;
				}
				else
				{
					block0Index ++;
				}
			}
			else if(selectedBlock == block225) {
				createdBlock = block225s[block225Index];
				if (block225Index + 1 == maxBlocks)
				{
					block225Index = 0;
				}
				else
				{
					block225Index ++;
				}
			}
			else if(selectedBlock == blockPit) {
				createdBlock = blockPits[blockPitIndex];
				if (blockPitIndex + 1 == maxBlocks)
				{
					blockPitIndex = 0;
				}
				else
				{
					blockPitIndex ++;
				}
			}
			else if(selectedBlock == blockDown) {
				createdBlock = blockDowns[blockDownIndex];
				if (blockDownIndex + 1 == maxBlocks)
				{
					blockDownIndex = 0;
				}
				else
				{
					blockDownIndex ++;
				}
			}
			
			createdBlock.gameObject.SetActive(true);
			createdBlock.transform.position = new Vector3(lastBlockPosition, blockY, 0);
			
			// One dirt piece per block, so dirt objects are reused exactly every 11 blocks.
			GameObject newDirt = blockDirts[blockDirtIndex];			
			newDirt.gameObject.SetActive(true);
			newDirt.transform.position = new Vector3(lastBlockPosition, blockY - 0.5f, 0);
			// Parented so the dirt stays with its block.
			newDirt.transform.parent = createdBlock.transform;
			
			
			if (blockDirtIndex + 1 == maxBlocks)
			{
				blockDirtIndex = 0;
			}
			else
			{
				blockDirtIndex ++;
			}
			
		}
		
		NoEntryZoneUpdate();
		
	}
	
	
	private void Checkpoint(Vector3 pos)
	{
		// Ignored outside Drive and PreTimeOut, so a checkpoint reached after time-out adds
		// nothing.
		if (CurrentGameState == GameState.Drive || CurrentGameState == GameState.PreTimeOut)
		{
			if (CurrentGameState == GameState.PreTimeOut)
			{
				// Set directly, so no OnStateChange broadcast or init method runs on this return
				// to Drive.
				CurrentGameState = GameState.Drive;	
			}
			
			// Adds cpTimeAddition seconds.
			TimeLeft += cpTimeAddition;

			audioCheckpoint.Play();
			checkpoint.SetActive (false);
			BroadcastMessage("OnCheckpoint", pos);
		}
	}
	
	public void ResetCar()
	{
		// Resets are only broadcast while driving.
		if (CurrentGameState == GameState.Drive)
		{
			BroadcastMessage("CarReset");
		}
	}
	
	private void CarStopped()
	{
		StateChange(GameState.TimeOut);
	}

	private void PlayerReseted()
	{
		// Counts resets for the current run; Init clears it.
		ResetCount++;
		audioReset.Play();
	}
	
	private void EnableFlipWarning()
	{
		BroadcastMessage("OnFlipWarning");
	}
	
	private void DestroyFlipWarning()
	{
		BroadcastMessage("DestroyWarning");
	}

	private void OnApplicationQuit()
	{
		// Writes PlayerPrefs to storage before the app exits.
		PlayerPrefs.Save();
		Synelio.Log("App quit");
	}

	public void PauseGame(bool startPause)
	{ 
		// Pausing works only in DriveWait and Drive; calls in other states do nothing.
		if (CurrentGameState != GameState.Drive && CurrentGameState != GameState.DriveWait)
		{
			return;
		}

		Synelio.Log("Pause game: " + startPause);
		BroadcastMessage ("OnPauseGame", startPause);
		
		if (startPause)
		{
			Time.timeScale = 0;
			audioEngine.Stop();
		}
		else
		{
			Time.timeScale = 1;
			if (CurrentGameState == GameState.Drive)
			{
				// The engine is heard only in Drive, so unpausing in DriveWait keeps it silent.
				audioEngine.Play ();
			}
		}
	}

	/// <summary>
	/// Clears all stored records and medal flags.
	/// </summary>
	public void DeletePlayerPrefs()
	{ PlayerPrefs.DeleteAll();
	}

	public void SignoutPlay()
	{
	}
}
