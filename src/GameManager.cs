/*
 * Runs a single-screen reaction game in Unity. Each left or right input rotates a ring of twelve
 * world slices and must match the next entry of Positionlist; a match scores and adds time, and a
 * miss or an empty 25-second countdown ends the round. Awake and Start hide the other platform's
 * buttons, restore sound settings from PlayerPrefs and build a round through ResetGame, then leave
 * it paused behind the menu; on Android they also sign in to Google Play Games and load an
 * interstitial ad. Each frame Update advances the countdown while unpaused, polls input, eases the
 * truck toward the chosen side and counts down to the game-over dialog. Buttons call the public
 * Handle and Toggle methods, which pause and resume through TogglePause.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;
using UnityEngine.EventSystems;
using GooglePlayGames;

public class GameManager : MonoBehaviour
{
    // UI SET VARIABLES //////////////////////////////////////////////////////////////////////////

    //Game Objects
    public GameObject ScreenScore, ScreenTime, WorldSlice, GarbageTruck, PickupPositionRight, PickupPositionLeft;
    /// <summary>
    /// TimerBar is resized and recoloured every unpaused frame by UpdateGameTimer; ButtonMenu,
    /// TimerBar and WindowInGameScore are hidden together by EndGame and shown together again by
    /// every restart path.
    /// </summary>
    public GameObject TimerBar, ButtonMenu, ButtonAudio_Music, ButtonAudio_General, WindowInGameScore, WindowPause, WindowQuitDialogue, WindowGameOverDialogue;
    public GameObject WindowMainMenu;
    /// <summary>
    /// Scene buttons looked up by name ("Start", "Resume", "Android_Login", "GameJolt_SignIn" and
    /// others) through List.Find; a missing name makes Find return null and the following call
    /// throws.
    /// </summary>
    public List<GameObject> MainMenuButtons;
    public GameObject TextFinalScore;

    /// <summary>
    /// Expected side ("left" or "right") for each move, indexed by _moveCount; ResetGame replaces
    /// it with an empty list, so entries must be added before the first move is judged.
    /// </summary>
    public List<string> Positionlist;
    /// <summary>
    /// The twelve live slice objects; RotateWorldSlice indexes 0 to 11 directly, so the list must
    /// hold at least twelve entries, which ResetGame guarantees.
    /// </summary>
    public List<GameObject> WorldSlicelist;

    //AudioSource
    public AudioSource Audio_Music, Audio_Good, Audio_Bad, Audio_UIClick;

    //Int
    private int _sliceCount, _moveCount, _score, _adDisableCount;

    //Float
    private float _timebonus, _restSeconds, _startTime, _gameOverDelay;

    //Rounded Int
    private int _roundedRestSeconds, _displaySeconds, _displayMinutes, _countDownSeconds, _dejaVuCounter;

    //Bools
    public bool GameRunning;
    /// <summary>
    /// _startanim makes the start-up menu step in FixedUpdate run once; _gamePaused stops the
    /// countdown and blocks move input.
    /// </summary>
    private bool _gamePaused, _gameOver, _soundEnabled_Music, _soundEnabled_General, _startanim;

    private bool _isGoogleTV;

    private bool _cancelPushed;

    private bool _settingsPanelVisible;

    // ARRAYS INIT ///////////////////////////////////////////////////////////////////////////////

    private Color[] _timerBarColor;
    private Color gtvHighlight = new Color(.176f, .176f, 1.0f, 1.0f);
    private Color normalHighlight = new Color(1.0f, 1.0f, .839f, 1.0f);

    //<End> ARRAYS INIT

    //STRING INIT ////////////////////////////////////////////////////////////////////////////////

    private string _lastMove = string.Empty;
    /// <summary>
    /// "left", "right" or null; null after ResetGame keeps MoveTruck from moving the truck until
    /// the first move.
    /// </summary>
    private string _truckposition;

    //<End> STRING INIT

    //GAME INIT /////////////////////////////////////////////////////////////////////////////////

    [SerializeField]private float _gameStartDelay = 5f;

    //DEBUG VARIABLES ///////////////////////////////////////////////////////////////////////////

    //Float
    private float _averageInputTime;
    /// <summary>
    /// Serialized so it can be watched in the Inspector; it accumulates in FixedUpdate and is
    /// zeroed after every move by HandleInputTime.
    /// </summary>
    [SerializeField]private float _currentInputTime;

    //ADS VARIABLES /////////////////////////////////////////////////////////////////////////

    private InterstitialAd _interstitial;
    /// <summary>
    /// Ad unit identifier passed to each InterstitialAd that CreateNewAd builds.
    /// </summary>
    private const string GpAdUnitID = "YOUR_AD_UNIT_ID";

    // GP Services VARIABLES /////////////////////////////////////////////////////////////////////////

    private const string GpLeaderboard = "YOUR_LEADERBOARD_ID";
    private const string GpachievementPartTimeDumper = "YOUR_ACHIEVEMENT_ID_PART_TIME_DUMPER";
    private const string GpachievementJuniorDumper = "YOUR_ACHIEVEMENT_ID_JUNIOR_DUMPER";
    private const string GpachievementSeniorDumper = "YOUR_ACHIEVEMENT_ID_SENIOR_DUMPER";
    private const string GpachievementDumpingSupervisor = "YOUR_ACHIEVEMENT_ID_DUMPING_SUPERVISOR";
    private const string GpachievementDumpsterDejaVu = "YOUR_ACHIEVEMENT_ID_DUMPSTER_DJVU";
    private const string GpachievementExtremeDumpsterDejaVu = "YOUR_ACHIEVEMENT_ID_EXTREME_DUMPSTER_DJVU";
    private const string GpachievementBeginnerDumper = "YOUR_ACHIEVEMENT_ID_BEGINNER_DUMPER";
    private const string GpachievementNoviceDumper = "YOUR_ACHIEVEMENT_ID_NOVICE_DUMPER";
    private const string GpachievementAdvancedDumper = "YOUR_ACHIEVEMENT_ID_ADVANCED_DUMPER";
    private const string GpachievementExpertDumper = "YOUR_ACHIEVEMENT_ID_EXPERT_DUMPER";
    private const string GpachievementMasterDumper = "YOUR_ACHIEVEMENT_ID_MASTER_DUMPER";
    private const string GpachievementTakerOfSouls = "YOUR_ACHIEVEMENT_ID_TAKER_OF_SOULS";
    private const string GpachievementRapidDumper = "YOUR_ACHIEVEMENT_ID_RAPID_DUMPER";

    //PUBLIC BOOLS ////////////////////////////////////////////////////////////////////////////

    public bool SignedIn_GP;

    /// <summary>
    /// Set only on Android in Start; checked before _interstitial is touched in HandleGameRestart,
    /// so the null interstitial on other platforms is never dereferenced there.
    /// </summary>
    private bool _adsEnabled;

    /// <summary>
    /// Edge latch for axis input: one press of Horizontal or Submit triggers one action, and the
    /// latch clears only when both axes read zero again.
    /// </summary>
    private bool _gamepadInput;

    //Debug bool
    private bool _debugMode;

    //Tutorial bools
    public bool TutorialMode;
    /// <summary>
    /// Set by any left or right move; UpdateTutorialStats needs both before it ends the tutorial.
    /// </summary>
    public bool TutorialRightComplete, TutorialLeftComplete;
    public int TutorialCount;

    //Prefabs
    public GameObject DebugTextPrefab;

    void Awake()
    {
        //Set FPS to 60
        Application.targetFrameRate = 60;
        // Tag of the buttons to hide: Android builds hide PC buttons, every other platform hides
        // Android buttons.
        string buttontag = "AndroidButton";

        if (Application.platform == RuntimePlatform.Android)
        {
            //Platform is Android and thus hides the PC buttons
            buttontag = "PCButton";
        }

		// FindGameObjectsWithTag returns only active objects, so the loop over MainMenuButtons
		// below also catches inactive menu buttons carrying the tag.
		GameObject[] gos = GameObject.FindGameObjectsWithTag( buttontag );
        foreach (GameObject go in gos)
		{
	        go.SetActive(false);
        }

        foreach (GameObject menubut in MainMenuButtons)
        {
            if (menubut.tag == buttontag)
            {
                menubut.SetActive( false );
            }
        }
        // GameObject.Find sees only active objects, so both windows must be active in the scene at
        // Awake or Find returns null and SetActive throws.
        GameObject.Find("Window_Pause").SetActive(false);
        GameObject.Find("Window_GameOver").SetActive(false);

        // The key is written by UpdateTutorialStats, so the tutorial runs until it has been
        // completed once.
        if(!PlayerPrefs.HasKey("TutorialPerformed"))
        {
            TutorialMode = true;
        }
    }


    // Use this for initialization
    void Start()
    {
        TutorialCount = 0;
        // The long tick count is cast to int, which in C#'s default unchecked context keeps only
        // its low 32 bits; that is enough to vary the seed between launches.
        UnityEngine.Random.seed = (int)DateTime.Now.Ticks;

        // Four bar colours, chosen by UpdateGameTimer from the bar width: index 0 for the fullest
        // third and index 3 for the lowest third.
        _timerBarColor = new Color[4];
        _timerBarColor[0] = Color.green;
        _timerBarColor[1] = Color.yellow;
        _timerBarColor[2] = new Color(1.0f, 0.397f, 0f, 1.0f);
        _timerBarColor[3] = Color.red;

        if (PlayerPrefs.HasKey("SoundEnabled"))
        {
        	// Only 0 and 1 are handled; any other stored value leaves music stopped and
        	// _soundEnabled_Music at its default false.
        	switch( PlayerPrefs.GetInt("SoundEnabled") )
        	{
        		case 0:
       				_soundEnabled_Music = false;
        			ButtonAudio_Music.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Sprites/Settings_Music_Disabled");
         			break;

         		case 1:
           			_soundEnabled_Music = true;
           			Audio_Music.Play();
           			break;
            }
        }
        else
        {
        	// First launch: record music as on and start it.
        	PlayerPrefs.SetInt("SoundEnabled", 1);
        	Audio_Music.Play();
        	_soundEnabled_Music = true;
        }

        if (PlayerPrefs.HasKey("GeneralSoundEnabled"))
        {
        	// Only a stored 0 mutes the effect sources; ToggleSound_General later reads the stored
        	// value rather than _soundEnabled_General.
        	if( PlayerPrefs.GetInt("GeneralSoundEnabled") == 0)
        	{

        		_soundEnabled_General = false;
        		ButtonAudio_General.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Sprites/Settings_General_Disabled");
            	Audio_Bad.mute = true;
            	Audio_Good.mute = true;
            	Audio_UIClick.mute = true;

            }
        }
        else
        {
            PlayerPrefs.SetInt("GeneralSoundEnabled", 1);
            _soundEnabled_General = true;
        }

        // Prefs are saved explicitly only on the Windows player; elsewhere Unity's automatic save
        // on quit writes them.
        if( Application.platform == RuntimePlatform.WindowsPlayer )
        {
            PlayerPrefs.Save();
        }

        // Builds the first round, and the pause below keeps its countdown from running until
        // StartGame or HandleMenu resumes.
        ResetGame();

        TogglePause( true );

        // Play Games must be activated as Social.Active before Dologin authenticates through
        // Social.localUser.
        if(Application.platform == RuntimePlatform.Android)
        {
            PlayGamesPlatform.Activate();
            Dologin();

            _adsEnabled = true; 
            CreateNewAd();
        }
    }

    void Update()
    {
        // While paused the countdown is frozen; TogglePause(false) restarts it from the remaining
        // whole seconds.
        if( !_gamePaused )
        {
            UpdateGameTimer();
        }

        HandleInput();
        MoveTruck();

        if(_gameOver)
        {
            //Countdown to Game Over Dialog
            _gameOverDelay = Mathf.Clamp(_gameOverDelay - 0.03f, 0.0f, 5.0f);

            // The activeSelf check makes the dialog open, animate and take focus only once per
            // game over.
            if( _gameOverDelay == 0 && !WindowGameOverDialogue.activeSelf)
            {
                //Display Game Over Dialog
                WindowGameOverDialogue.SetActive(true);
                WindowGameOverDialogue.GetComponent<Animation>().Play();
                EventSystem.current.SetSelectedGameObject(
                    GameObject.Find("Canvas").transform.FindChild("Window_GameOver").Find("Button_Restart").gameObject);
            }

        }
    }

    void FixedUpdate()
    {
        // Inside FixedUpdate Time.deltaTime returns the fixed step, so this counts seconds since
        // the last move in fixed steps.
        _currentInputTime += Time.deltaTime;

        // _gameStartDelay drops 0.05 per fixed step, so its default 5 lasts 100 fixed steps (2 s
        // at Unity's default 0.02 s step) before this runs once.
        if(_gameStartDelay == 0.0f && !_startanim)
        {
            if(Application.platform == RuntimePlatform.Android)
            {
                ToggleMainMenu(true);
            }
            _startanim = true;

            // A controller-driven device needs a selected button for Submit to act on; touch
            // devices clear the selection.
            if(_isGoogleTV)
            {
                EventSystem.current.SetSelectedGameObject( GameObject.Find("Button_StartGame") );
                
            }
            else
            {
                EventSystem.current.SetSelectedGameObject( null );
            }
        }
        else
        {
           _gameStartDelay = Mathf.Clamp(_gameStartDelay - 0.05f, 0.0f, 5f);
        }
    }

    private void CreateNewAd()
    {
        // Each ad is single use, so HandleAdClosed destroys it and calls this again for the next
        // one.
        _interstitial = new InterstitialAd( GpAdUnitID );
        AdRequest request = new AdRequest.Builder().Build();
        _interstitial.LoadAd(request);
        // The handler is attached to the new instance each time, so each instance carries exactly
        // one subscription.
        _interstitial.AdClosed += HandleAdClosed;
    }

    /// <summary>
    /// Does the restart that HandleGameRestart deferred when it showed the ad: resets the round,
    /// unpauses through HandleMenuClosedAd and shows the HUD.
    /// </summary>
    public void HandleAdClosed(System.Object sender, EventArgs args)
    {
        WriteDebug("Entered Handle Ad Closed");

        ResetGame();
        HandleMenuClosedAd();
        TimerBar.SetActive(true);
        ButtonMenu.SetActive(true);
        WindowInGameScore.SetActive(true);

        // The closed ad is released before the replacement is requested.
        _interstitial.Destroy();
        GC.Collect();
        CreateNewAd();

        WriteDebug("Leaving Handle Ad Closed");
    }

    private void ShowAd()
    {
        _interstitial.Show();
    }

    private void Dologin()
    {
        // The callback only updates SignedIn_GP and the sign-in button label; Authenticate is
        // asynchronous, so the flag stays stale until it runs.
        Social.localUser.Authenticate( (bool success) => 
            {
                if (success)
                {
                    SignedIn_GP = true;

                    MainMenuButtons.Find(x => x.name == "Android_Login").GetComponentInChildren<Text>().text = "Sign Out";
                }
                else
                {
                    SignedIn_GP = false;

                    MainMenuButtons.Find(x => x.name == "Android_Login").GetComponentInChildren<Text>().text = "Sign In";
                }
            }); 
    }

    /// <summary>
    /// When not signed in, the press starts a login attempt instead, and the board must be opened
    /// with a second press after success.
    /// </summary>
    public void ShowLeaderboard()
    {
        if (SignedIn_GP)
        {
            ((PlayGamesPlatform)Social.Active).ShowLeaderboardUI(GpLeaderboard);
        }
        else
        {
            Dologin();
        }        
    }

    public void ShowAchievements()
    {
        if (SignedIn_GP)
        {
            ((PlayGamesPlatform)Social.Active).ShowAchievementsUI();
        }
        else
        {
            Dologin();
        }
    }



/////////////////////////////////////////////////////////////////////////////////
//BUTTON HANDLING
/////////////////////////////////////////////////////////////////////////////////
    public void StartGame( GameObject sender )
    {

        // A null sender lets code start a game without touching menu buttons; a button sender
        // hides itself and swaps "Start" for "Resume".
        if (sender != null)
        {
            Audio_UIClick.Play();
            sender.SetActive(false);

            foreach(GameObject go in MainMenuButtons)
            {
                if(go.name == "Start")
                {
                    go.SetActive(false);
                }
                else if(go.name == "Resume")
                {
                    go.SetActive(true);
                }
            }
        }

        // GameRunning must be true before play, because UpdateGameScore and EndGame do nothing
        // without it.
        GameRunning = true;
        ResetGame();
        TimerBar.SetActive(true);
        ButtonAudio_Music.SetActive(true);
        ButtonMenu.SetActive(true);
        WindowInGameScore.SetActive(true);

        TogglePause( false );
    } 

    /// <summary>
    /// Same pause toggle as HandleMenu without the click sound, used after an ad closes; the game
    /// is paused from EndGame at that point, so this takes the else branch and resumes play.
    /// </summary>
    public void HandleMenuClosedAd()
    {
        if ( !_gamePaused )
        {
            WriteDebug("Game not Paused");

            TogglePause( true );
            ToggleMainMenu( true );

            ButtonMenu.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Sprites/button_Play");
        }
        else
        {
            WriteDebug("Game Paused");

            TogglePause( false );
            ToggleMainMenu( false );

            ButtonMenu.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Sprites/button_Menu");


        }
    }
 
    /// <summary>
    /// Pausing shows the menu and swaps the button to the play sprite; resuming hides the menu and
    /// restores the menu sprite.
    /// </summary>
    public void HandleMenu()
    {
        WriteDebug("Entered Handle Menu");
        Audio_UIClick.Play();
        WriteDebug("Audio Played");
        if ( !_gamePaused )
        {
            WriteDebug("Game not Paused");

            TogglePause( true );
            ToggleMainMenu( true );

            ButtonMenu.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Sprites/button_Play");
        }
        else
        {
            WriteDebug("Game Paused");

            TogglePause( false );
            ToggleMainMenu( false );

            ButtonMenu.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Sprites/button_Menu");
            
            
        }

        WriteDebug("Leaving Handle Menu");
    }

    public void HandleGameRestart( bool isEndGameRestart, bool fromLeaderboard )
    {

        // Range with integer bounds excludes the upper bound, giving 0 to 9, so r > 2 holds for 7
        // of 10 values: a 70 % chance of an ad.
        int r = UnityEngine.Random.Range(0, 10);

        // An ad needs all of these: an end-of-round restart, ads enabled, a loaded ad, fewer than
        // 10 IncrementAdDisable calls and a score of at least 30; e.g. a score of 29 always
        // restarts directly.
        if( isEndGameRestart && _adsEnabled && _interstitial.IsLoaded() && r > 2 && _adDisableCount < 10 && _score > 29 )
        {
            ShowAd();
        }
        else
        {
            ResetGame();
            TimerBar.SetActive(true);
            ButtonMenu.SetActive(true);
            WindowInGameScore.SetActive(true);
            // After EndGame the game is paused, so HandleMenu resumes it and hides the menu; from
            // the leaderboard the reset round stays paused.
            if( !fromLeaderboard )
            {
                HandleMenu();
            }
        }
    }

    public void HandleGameRestart_Click( bool isEndGameRestart )
    {
        HandleGameRestart(isEndGameRestart, false);
    
    }

    public void IncrementAdDisable()
    {
        // Once this reaches 10, HandleGameRestart never shows another ad in this session.
        _adDisableCount++;
    } 

    public void ToggleSound_Music()
    {
        Audio_UIClick.Play();
        if ( !_soundEnabled_Music )
        {
            _soundEnabled_Music = true;
            PlayerPrefs.SetInt("SoundEnabled", 1);
            ButtonAudio_Music.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Sprites/Settings_Music");

            Audio_Music.Play();
        }
        else
        {
            _soundEnabled_Music = false;
            PlayerPrefs.SetInt("SoundEnabled", 0);
            ButtonAudio_Music.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Sprites/Settings_Music_Disabled");

            Audio_Music.Stop();
        }

        if( Application.platform == RuntimePlatform.WindowsPlayer )
        {
            PlayerPrefs.Save();
        }
    }

    public void ToggleSound_General()
    {
        Audio_UIClick.Play();
        // Switches on the stored pref, not on _soundEnabled_General; a value other than 0 or 1
        // changes nothing but still saves on Windows.
        int state = PlayerPrefs.GetInt("GeneralSoundEnabled");

        switch (state)
        {
            case 1:
                _soundEnabled_General = false;
                PlayerPrefs.SetInt("GeneralSoundEnabled", 0);
                ButtonAudio_General.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Sprites/Settings_General_Disabled");

                Audio_Bad.mute = true;
                Audio_Good.mute = true;
                Audio_UIClick.mute = true;
                break;

            case 0:
                _soundEnabled_General = true;
                PlayerPrefs.SetInt("GeneralSoundEnabled", 1);
                ButtonAudio_General.GetComponent<Button>().image.sprite = Resources.Load<Sprite>("Sprites/Settings_General");

                Audio_Bad.mute = false;
                Audio_Good.mute = false;
                Audio_UIClick.mute = false;
                break;
        }

        if( Application.platform == RuntimePlatform.WindowsPlayer )
        {
            PlayerPrefs.Save();
        }
    }

    public void ToggleQuitDialogue( bool setactive )
    {
        if( setactive )
        {
            WindowQuitDialogue.SetActive(true);
            WindowQuitDialogue.GetComponent<Animation>().Play();
            // During a game the menu button is hidden while the quit dialog is open, so the two
            // can't be used together.
            if(GameRunning)
            {
                ButtonMenu.SetActive(false);
            }
        }
        else
        {
            WindowQuitDialogue.SetActive(false);
            if(GameRunning)
            {
                ButtonMenu.SetActive(true);
            }
        }
    }

    public void QuitGame()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            // Only Play Games sign-out happens here, and only on Android.
            PlayGamesPlatform.Instance.SignOut();
        }
    }
/////////////////////////////////////////////////////////////////////////////////
//END BUTTON HANDLING
/////////////////////////////////////////////////////////////////////////////////
    private void UpdateGameTimer()
    {
        // Example: _countDownSeconds 25 and 3.2 s elapsed leave 21.8, rounded up to 22 and shown
        // as "00:22".
        float t = Time.time - _startTime;
        // Each scored move adds _timebonus to _startTime, so the remaining time can rise above the
        // starting 25.
        _restSeconds = (_countDownSeconds) - t;
        _roundedRestSeconds = Mathf.CeilToInt( _restSeconds );
        _displaySeconds = _roundedRestSeconds % 60;
        _displayMinutes = _roundedRestSeconds / 60;

        string displayTime = string.Format("{0:00}:{1:00}", _displayMinutes, _displaySeconds);
        ScreenTime.GetComponent<Text>().text = "Time: " + displayTime;

        // The int is divided by a float, so 22 left gives 800 × 22 / 25 = 704 px; anything above
        // 25 s clamps to the full 800.
        TimerBar.GetComponent<RectTransform>().sizeDelta = new Vector2( Mathf.Clamp( 800.0f * (_roundedRestSeconds / 25f), 0.0f, 800.0f), 50);

        // Update pitch of Music to make things more interesting
        Audio_Music.pitch = 1.0f + ( Mathf.Abs( _roundedRestSeconds - 25.0f) / 100.0f );

        float w = Mathf.Round( TimerBar.GetComponent<RectTransform>().rect.width );
        // The thresholds sit at two thirds, half and one third of the 800 px bar; 704 px stays
        // green.
        if(w > 533)
        {
            UpdateTimerBarColor( _timerBarColor[0] );
        }
        else if(w > 400)
        {
            UpdateTimerBarColor( _timerBarColor[1] );
        }
        else if(w > 267)
        {
            UpdateTimerBarColor( _timerBarColor[2] );
        }
        else
        {
            UpdateTimerBarColor( _timerBarColor[3] );
        }

        // CeilToInt gives 0 only once the real remaining time is in (-1, 0], so the round ends as
        // the display shows "00:00".
        if( _roundedRestSeconds == 0 )
        {
            EndGame( false );
        }
    }

    private void TogglePause( bool pausegame )
    {
        WriteDebug("Entered Toggle Pause");

        if( pausegame )
        {
            _gamePaused = true;
            
        }
        else
        {
            // Resuming starts a new timing base at the remaining whole seconds, so paused time
            // isn't counted; e.g. 21.3 s left resumes as 22.
            _startTime = Time.time;
            _countDownSeconds = _roundedRestSeconds;
            _gamePaused = false;
        }

        WriteDebug("Exit Toggle Pause");
    }

    private void UpdateTimerBarColor( Color col )
    {
        // Skips the assignment when the colour is unchanged, since this runs every unpaused frame.
        if( this.TimerBar.GetComponent<Image>().color != col )
        {            
            TimerBar.GetComponent<Image>().color = col;
        }
    }

    private void MoveTruck()
    {
        if(_truckposition != null)
        {    
            if ( _truckposition == "left" )
            {
                if(GarbageTruck.transform.position != PickupPositionLeft.transform.position)
                {
                    // A Lerp factor of deltaTime × 10 covers about a sixth of the remaining
                    // distance per frame at 60 fps, easing in; Vector3 != compares approximately,
                    // so the moves stop once close enough.
                    GarbageTruck.transform.position = Vector3.Lerp( GarbageTruck.transform.position, PickupPositionLeft.transform.position, Time.deltaTime * 10 );
                }
            }
            else if ( _truckposition == "right")
            {
                if(GarbageTruck.transform.position != PickupPositionRight.transform.position)
                {
                    GarbageTruck.transform.position = Vector3.Lerp( GarbageTruck.transform.position, PickupPositionRight.transform.position, Time.deltaTime * 10 );
                }
            }
        }
    }

    /// <summary>
    /// Rotates the slices before judging the move, so a failing move also advances the ring; any
    /// string other than "left" or "right" only rotates.
    /// </summary>
    public void HandleMove( string pos )
    {
        RotateWorldSlice();

        switch( pos )
        {
            case "right":
            {
                _truckposition = "right";

                // Positionlist must have an entry at _moveCount, otherwise the indexer throws
                // ArgumentOutOfRangeException.
                if(Positionlist[_moveCount] == "right")
                {
                    // _dejaVuCounter counts correct moves in a row on the same side: right, right,
                    // right gives 3, and a following correct left resets it to 1.
                    if ( _lastMove == "right" )
                    {
                        _dejaVuCounter++;
                    }
                    else
                    {
                        _dejaVuCounter = 1;
                    }

                    _lastMove = "right";
                     
                     UpdateGameScore();
                }
                else 
                { 	
					// A wrong side ends the round with the Fluffy path of EndGame.
					EndGame( true );
				}
                    
            }
            break;

            case "left":
            {
                _truckposition = "left";
                   
                if(Positionlist[_moveCount] == "left")
                {
                    if ( _lastMove == "left" )
                    {
                        _dejaVuCounter++;
                    }
                    else
                    {
                        _dejaVuCounter = 1;
                    }
                    
                    _lastMove = "left";

                    UpdateGameScore();
                }
                else 
                { 
					EndGame( true ); 
				}
            }
            break;
        }
    }

    private void HandleInput()
    {
        // Cancel only sets the latch; it is cleared in the same frame when Horizontal and Submit
        // both read zero.
        if( Input.GetAxis("Cancel") > 0 && !_gamepadInput )
        {
            _gamepadInput = true;
        }

        if(Input.GetAxis("Horizontal") < 0 && !_gamepadInput )
        {
            _gamepadInput = true;
            // The latch is taken even while paused, so a held direction does nothing after
            // resuming until released.
            if (!_gamePaused)
            {
                HandleMove("left");
                TutorialLeftComplete = true;
                HandleInputTime();
            }
        }

        if(Input.GetAxis("Horizontal") > 0 && !_gamepadInput )
        {
            _gamepadInput = true;
            if (!_gamePaused)
            {
                HandleMove("right");
                TutorialRightComplete = true;
                HandleInputTime();
            }
        }

        if(Input.GetAxis("Submit") > 0 && !_gamepadInput)
        {
            _gamepadInput = true;
            if ( EventSystem.current.currentSelectedGameObject != null)
            {
                PointerEventData p = new PointerEventData(EventSystem.current);
                // Sends a pointer-enter event to the selected object, not a click.
                ExecuteEvents.Execute(EventSystem.current.currentSelectedGameObject, p, ExecuteEvents.pointerEnterHandler); 
            }
        }

        if(Input.GetAxis("Horizontal") == 0 && Input.GetAxis("Submit") == 0)
        {
            _gamepadInput = false;
            
        }

        if(Input.touchCount > 0)
        {
            if( Input.touches[0].phase == TouchPhase.Began )
            {
                // Unity touch coordinates start at the bottom, so only the lower 70 % of the
                // screen takes moves; the top area is left for HUD buttons.
                if( (Input.touches[0].position.y) < Screen.height * 0.7f )
                {
                    // Screen.width / 2 is integer division (1081 gives 540); a touch exactly on
                    // that x is neither left nor right.
                    if ( Input.touches[0].position.x < Screen.width / 2 && !_gamePaused)
                    {
                        HandleMove("left");
                        TutorialLeftComplete = true;
                        HandleInputTime();
                    }
                    else if ( Input.touches[0].position.x > Screen.width / 2 && !_gamePaused)
                    {
                        HandleMove("right");
                        TutorialRightComplete = true;
                        HandleInputTime();
                    }

                    // After about 9 frames of the game-over countdown (5 minus 0.25), a touch
                    // skips the rest of the wait.
                    if( _gameOver && _gameOverDelay < 4.75f)
                    {
                        _gameOverDelay = 0.0f;
                    }
                }
            }
        }

    }

    private void HandleInputTime()
    {
        // Zero marks the first move after ResetGame, which starts the average from that one
        // interval.
        if ( _averageInputTime == 0.0f)
        {
            _averageInputTime = _currentInputTime;
        }
        else
        {
            // Each new interval carries half the weight: average 0.3 and interval 0.1 give 0.2, so
            // a few fast moves quickly lower it.
            _averageInputTime = (_currentInputTime + _averageInputTime) / 2.0f;
        }

        _currentInputTime = 0.0f;

        // A signed-in player averaging at most 0.185 s between moves unlocks the speed
        // achievement; it is reported again on every such move.
        if( _averageInputTime <= 0.185f && SignedIn_GP == true)
        {
            HandleSpeedAchievement();
        }
    }

    private void UpdateGameScore()
    {
        // Advances the Positionlist index on every correct move, even when GameRunning is false
        // and nothing is scored.
        _moveCount++;

        if(GameRunning == true)
        {
            _score++;
            _startTime += _timebonus;
            // The bonus shrinks by 0.003 per point, from 0.4 to a floor of 0.2 after about 67
            // points; the value added above is the one from before this step.
            _timebonus = Mathf.Clamp(_timebonus - 0.003f,0.2f,0.4f);
            ScreenScore.GetComponent<Text>().text = _score.ToString();

            Audio_Good.Play();
            GetComponent<Profile.AchievementController>().HandleSingleGameAchievements(_score);
            GetComponent<Profile.AchievementController>().HandleDejaVuAchievements(_dejaVuCounter);
        }
    }

    private void EndGame( bool fluffykilled )
    {

        // Undoes the tempo change from UpdateGameTimer, so menu music plays at normal pitch.
        Audio_Music.pitch = 1;

        // Without a running game nothing is recorded, shown or paused.
        if(GameRunning)
        {
            GetComponent<Profile.AchievementController>().IncreaseLifetimeAchievement(_score);

            if(fluffykilled)
            {
                GetComponent<Profile.AchievementController>().HandleFluffyAchievement();
            }

            // Score goes to the Play Games leaderboard when signed in, to GameJoltController on
            // non-Android platforms, and nowhere on Android when signed out.
            if (SignedIn_GP)
            {
                TextFinalScore.GetComponent<Text>().text = PlayGamesPlatform.Instance.GetUserDisplayName() + "\n" + _score + " !";
                Social.ReportScore(_score, GpLeaderboard, (bool success) =>
                    {
                        // Nothing to do here
                    });
            }
            else if( Application.platform != RuntimePlatform.Android )
            {
                GameJoltController gameJoltCon = FindObjectOfType<GameJoltController>();
                gameJoltCon.SubmitScore( _score );

                TextFinalScore.GetComponent<Text>().text = "Your Score was \n" + _score + " !";
            }
            else
            {
                TextFinalScore.GetComponent<Text>().text = "Your Score was \n" + _score + " !";
            }

            // Pausing stops UpdateGameTimer and blocks move input until a restart resumes play.
            TogglePause( true );
            TimerBar.SetActive(false);
            ButtonMenu.SetActive(false);
            WindowInGameScore.SetActive(false);

            if( fluffykilled == true )
            {
                // Only the slice currently at RotPosition 0 gets the message.
                GameObject[] w = GameObject.FindGameObjectsWithTag("WorldSlice");
                foreach ( GameObject ws in w )
                {
                    if(ws.GetComponent<WorldSliceController>().RotPosition == 0 )
                    {
                        ws.SendMessage( "SendFluffytoHeaven", 0 );
                    }
                }
                Audio_Bad.Play();
            }
            else
            {
                // A timeout skips the countdown so the dialog opens on the next Update; after a
                // Fluffy loss the 5 set by ResetGame stays, leaving time for the animation.
                _gameOverDelay = 0;
            }

            _gameOver = true;
        }
    }



    private void HandleSpeedAchievement()
    {
        Social.ReportProgress(GpachievementRapidDumper, 100.0f, (bool success) =>
        {
            // Nothing to do here
        });
    }

    /// <summary>
    /// Puts every round value back to its start state and rebuilds the slices; callers show the HUD
    /// and handle the pause themselves.
    /// </summary>
    private void ResetGame()
    {
        WriteDebug("Entered Restart Game");

        TutorialCount = 0;
        _truckposition = null;
        // The truck is placed at a fixed start point and stays there until a move sets
        // _truckposition.
        GarbageTruck.transform.position = new Vector3(0.0f, 15.0f, 0.0f);
        _moveCount = 0;
        _score = 0;
        _timebonus= 0.4f;
        _sliceCount = 0;
        _startTime = Time.time;
        _countDownSeconds = 25;
        _roundedRestSeconds = 25;
        _gameOver = false;
        _gameOverDelay = 5f;
        _dejaVuCounter = 0;
        _lastMove = string.Empty;
        _currentInputTime = 0.0f;
        _averageInputTime = 0.0f;

        ScreenScore.GetComponent<Text>().text = _score.ToString();
        
        // The bar starts green to match the full 25 s.
        TimerBar.GetComponent<Image>().color = _timerBarColor[0];
        Positionlist = new List<string>();
        WindowGameOverDialogue.SetActive(false);

        foreach( GameObject go in WorldSlicelist )
        {
            // Destroy takes effect at the end of the frame, so the old slices still exist while
            // the new ones are spawned below.
            Destroy( go );
        }
        GC.Collect();

        WorldSlicelist = new List<GameObject>();
        // _sliceCount was zeroed above, so the twelve new slices get RotPosition 0 to 11.
        for(int i = 0; i < 12; ++i )
        {
            SpawnWorldSlice();
        }

        WriteDebug("Leaving Restart Game");
    }

    /// <summary>
    /// Instantiates one slice at the origin, gives it the next ring position and a matching name,
    /// and adds it to WorldSlicelist.
    /// </summary>
    private void SpawnWorldSlice()
    {
        GameObject slice = Instantiate( WorldSlice, Vector3.zero, Quaternion.identity ) as GameObject;
        slice.GetComponent<WorldSliceController>().RotPosition = _sliceCount;
        slice.name = "WorldSlice_" + _sliceCount;
        WorldSlicelist.Add( slice );

        _sliceCount ++;
    }

    /// <summary>
    /// Each move shifts every slice down one ring position, wrapping 0 to 11: a slice at 5 moves to
    /// 4, one at 0 to 11, and each is flagged to spawn trash and clear its scene.
    /// </summary>
    private void RotateWorldSlice()
    {
        UpdateTutorialStats();
        for(int i = 0; i < 12; ++i)
        {
            if(WorldSlicelist[i].GetComponent<WorldSliceController>().RotPosition == 0)
            {
                WorldSlicelist[i].GetComponent<WorldSliceController>().RotPosition = 11;
            }
            else
            {
                WorldSlicelist[i].GetComponent<WorldSliceController>().RotPosition --;
            }

            WorldSlicelist[i].GetComponent<WorldSliceController>().SpawnTrash = true;
            WorldSlicelist[i].GetComponent<WorldSliceController>().ClearScene = true;
        }
    }

    /*****************GameJolt FUNCTIONS*****************/

    public void ToggleGameJoltButtons( bool signedIn )
    {        
        // On Android (Google Play Services), sign in is used instead of Game Jolt
        if ( Application.platform != RuntimePlatform.Android )
        {
            // Signed in shows sign-out and achievements and hides sign-in; signed out does the
            // reverse.
            if(signedIn ) 
            {
                MainMenuButtons.Find ( x => x.name == "GameJolt_SignIn" ).SetActive( false );
                MainMenuButtons.Find ( x => x.name == "GameJolt_SignOut" ).SetActive( true );
                MainMenuButtons.Find ( x => x.name == "GameJolt_Achievements" ).SetActive( true );
            }
            else
            {
                MainMenuButtons.Find ( x => x.name == "GameJolt_SignIn" ).SetActive( true );
                MainMenuButtons.Find ( x => x.name == "GameJolt_SignOut" ).SetActive( false );
                MainMenuButtons.Find ( x => x.name == "GameJolt_Achievements" ).SetActive( false );
            }
        }
    }
    /*****************END GameJolt FUNCTIONS*****************/
    /*****************UI FUNCTIONS*****************/
 
    public void ToggleMainMenu( bool show )
    {
        WriteDebug("Entered Toggle Main Menu");
        if ( !show )
        {
            WindowMainMenu.SetActive( false );
        }
        else
        {
            WindowMainMenu.SetActive( true );
            WindowMainMenu.GetComponent<Animation>().Play();
        }
        WriteDebug("Exit Toggle Main Menu");
    }

    public void ToggleSettingsMenu()
    {
        Audio_UIClick.Play();
        if ( _settingsPanelVisible )
        {
            // The Animator's "ShowSettings" bool drives the panel; _settingsPanelVisible starts
            // false, so the first press opens it.
            GameObject.Find ( "Window_Sound" ).GetComponent<Animator>().SetBool( "ShowSettings", false );
        }
        else
        {
            GameObject.Find ( "Window_Sound" ).GetComponent<Animator>().SetBool( "ShowSettings", true );
        }

        _settingsPanelVisible = !_settingsPanelVisible;
    }
    /*****************END UI FUNCTIONS*****************/

    /*********************PLATFORM TOGGLES************************/
    public void TogglePCAchievementButton( bool visible )
    {
            //PC has an Achievement Button
            MainMenuButtons.Find ( x => x.name == "GameJolt_Achievements" ).SetActive( visible );

    }

    public void ToggleGooglePlaySignin()
    {
        // One button serves both ways: it signs in when signed out and signs out and relabels the
        // button when signed in.
        if( SignedIn_GP == false )
        {
            Dologin();
        }
        else
        {
            SignedIn_GP = false;
            PlayGamesPlatform.Instance.SignOut();
            MainMenuButtons.Find ( x => x.name == "Android_Login" ).GetComponentInChildren<Text>().text = "Sign In";
        }

    }

    public void ToggleMoreGames()
    {
        // Opens a store page on Android and a web games page on other platforms.
        if(Application.platform == RuntimePlatform.Android)
        {
            //Android
            Application.OpenURL("http://store.example/apps/developer?id=Sample+Studio");
        }
        else 
        {
            Application.OpenURL("http://games.example/profile/sample-studio/games");
        }
    }
    /*********************END PLATFORM TOGGLES************************/
    /*********************TUTORIAL************************/
    private void UpdateTutorialStats()
    {
        // Counts slice rotations, which happen on every move; ResetGame and Start set it back to
        // 0.
        TutorialCount++;
        // The tutorial ends on the fifth or a later move once both sides have been used, and it
        // ends only once because TutorialMode is cleared.
        if(TutorialCount > 4 && TutorialLeftComplete && TutorialRightComplete && TutorialMode)
        {
            GameObject.Find("TutorialCompleteWindow").GetComponent<Animator>().SetTrigger("DisplayText");
            TutorialMode = false;
            // Saving at once keeps the tutorial from showing again on the next launch.
            PlayerPrefs.SetString("TutorialPerformed", "true");
            PlayerPrefs.Save();
        }
    }
    /*********************END TUTORIAL*********************/

    /*********************DEBUG FUNCTIONS************************/

    public void WriteDebug( string message )
    {
        // Appends to the "DebugMessage" text only in debug mode; otherwise calls cost nothing
        // beyond the check.
        if(_debugMode)
        {
            Text t = GameObject.Find( "DebugMessage" ).GetComponent<Text>();
            t.text = t.text + "\n" + message;
        }
    }

    /*********************END DEBUG FUNCTIONS*********************/
}
