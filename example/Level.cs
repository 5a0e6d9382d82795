// The example host's level: the scene and prefabs the scripts look up, with every public field set and the buttons wired, as Unity's level file would.
using System;
using System.Collections.Generic;
using Profile;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Level
{
    /// <summary>Set when the quit dialogue's quit button has been pressed.</summary>
    public static bool QuitRequested;

    public static void Build()
    {
        // Build also runs when a new Host is made, so the flag is cleared rather than left over
        // from a previous quit.
        QuitRequested = false;

        // Prefabs
        GameObject garbage = Prefab("Garbage");
        garbage.AddComponent<GarbageController>();
        // Three pieces sit at x = -1, 0 and 1 (i - 1), and each has its own Rigidbody and
        // GarbageController.
        for (int i = 0; i < 3; i++)
        {
            GameObject piece = Make("GarbagePiece_" + i, garbage.transform, i - 1, 0, 0);
            piece.AddComponent<Rigidbody>();
            piece.AddComponent<GarbageController>();
        }

        GameObject bin = Prefab("GarbageBin");
        // Each copied bin brings this reference to the garbage prefab. Its "Garbage" animation,
        // kinematic Rigidbody, collider and Arrow child (1.5 above) come along too.
        bin.AddComponent<GarbageBinController>().Garbage = garbage;
        Animation lift = bin.AddComponent<Animation>();
        lift.clip = "Garbage";
        bin.AddComponent<Rigidbody>().isKinematic = true;
        bin.AddComponent<Collider>();
        Make("Arrow", bin.transform, 0, 1.5f, 0);

        GameObject slice = Prefab("WorldSlice");
        // The tag is set on the prefab, so every copy that WorldSliceController's prefab makes
        // carries it.
        slice.tag = "WorldSlice";
        WorldSliceController sliceController = slice.AddComponent<WorldSliceController>();
        sliceController.GarbageBin = bin;
        // Fluffy starts 15 up, the same height that SpawnGarbageBin gives bins. That method then
        // moves Fluffy to the side opposite the bin.
        sliceController.Fluffy = Make("Fluffy", slice.transform, 0, 15, 0);
        sliceController.Fluffy.AddComponent<Animation>().clip = "Heaven";

        GameObject scoreRow = Prefab("ScoreRow");
        Label("Name", scoreRow.transform, "");
        Label("Score", scoreRow.transform, "");

        GameObject achievementEnabled = Prefab("AchievementEnabled");
        GameObject information = Make("Information", achievementEnabled.transform);
        Label("Name", information.transform, "");
        Label("Description", information.transform, "");
        // The copy is made after the Information labels exist, so AchievementDisabled gets
        // Information, Name and Description as well. The Image and Text added next belong to the
        // copy only.
        GameObject achievementDisabled = UnityEngine.Object.Instantiate(achievementEnabled);
        Engine.Prefab(achievementDisabled).name = "AchievementDisabled";
        Label("Text", Make("Image", achievementDisabled.transform).transform, "");

        GameObject debugText = Prefab("DebugText");
        debugText.AddComponent<Text>();

        // The world
        GameObject mainCamera = Make("Main Camera", null, 0, 20, -20);
        GameManager gameManager = mainCamera.AddComponent<GameManager>();
        AchievementController achievementController = mainCamera.AddComponent<AchievementController>();
        Make("EventSystem", null).AddComponent<EventSystem>();
        GameJoltController gameJolt = Make("GameJolt", null).AddComponent<GameJoltController>();

        GameObject truck = Make("GarbageTruck", null, 0, 15, 0);
        // In the nested Make calls the innermost runs first. TruckBody is built at (0, 15, 0)
        // under the truck, then TruckArms at (0, 16, 0) under TruckBody with its "Arms" clip.
        truck.AddComponent<Collider>().radius = 1;
        Make("TruckArms", Make("TruckBody", truck.transform, 0, 15, 0).transform, 0, 16, 0).AddComponent<Animation>().clip = "Arms";
        // The two dump directions are assigned to no field here.
        Make("DumpDirection_Left", null, -8, 15, -3);
        Make("DumpDirection_Right", null, 8, 15, -3);

        // The pedestrian's walk runs from z = 4 to z = -4. The end point and ReverseRotation_End
        // are both turned 180 degrees about y, while the start point and ReverseRotation_Start
        // keep no rotation.
        PeopleController pedestrian = Make("Pedestrian", null, -6, 14.5f, 4).AddComponent<PeopleController>();
        pedestrian.WalkPositions = new[] { Make("WalkPosition_Start", null, -6, 14.5f, 4), Make("WalkPosition_End", null, -6, 14.5f, -4) };
        pedestrian.WalkPositions[1].transform.rotation = Quaternion.Euler(0, 180, 0);
        pedestrian.ReverseRotationStart = Make("ReverseRotation_Start", null);
        pedestrian.ReverseRotationEnd = Make("ReverseRotation_End", null);
        pedestrian.ReverseRotationEnd.transform.rotation = Quaternion.Euler(0, 180, 0);

        // The screen
        GameObject canvas = Make("Canvas", null);
        ConfigurePlayerName configurePlayerName = canvas.AddComponent<ConfigurePlayerName>();
        GameObject pause = Make("Window_Pause", canvas.transform);

        // The in-game score window and the timer bar start hidden. The pause window starts shown.
        GameObject inGameScore = Make("Window_InGameScore", canvas.transform, active: false);
        GameObject timerBar = Make("TimerBar", canvas.transform, active: false);
        timerBar.AddComponent<Image>();
        timerBar.AddComponent<RectTransform>().sizeDelta = new Vector2(800, 50);

        GameObject leaderboard = Make("Window_Leaderboard", canvas.transform, active: false);
        leaderboard.AddComponent<Animation>();
        // The order of this array gives the first, second and third places.
        gameJolt.LeaderboardText = new[] { Label("Leaderboard_First", leaderboard.transform, ""), Label("Leaderboard_Second", leaderboard.transform, ""), Label("Leaderboard_Third", leaderboard.transform, "") };
        gameJolt.ScoreList = Make("ScoreList", leaderboard.transform);
        // The close button passes the same window as the open buttons, so ToggleLeaderboard gets
        // one object from every caller.
        Button("Button_CloseLeaderboard", leaderboard.transform, () => gameJolt.ToggleLeaderboard(leaderboard));

        GameObject gameOver = Make("Window_GameOver", canvas.transform);
        gameOver.AddComponent<Animation>();
        Button("Button_Restart", gameOver.transform, () => gameManager.HandleGameRestart_Click(true));
        // The Game Jolt and Google Play leaderboard buttons both exist and differ only in their
        // PCButton and AndroidButton tags.
        Button("GameOver_Leaderboard", gameOver.transform, () => gameJolt.ToggleLeaderboard(leaderboard)).tag = "PCButton";
        Button("GameOver_GooglePlayLeaderboard", gameOver.transform, gameManager.ShowLeaderboard).tag = "AndroidButton";

        GameObject sound = Make("Window_Sound", canvas.transform);
        sound.AddComponent<Animator>();
        Button("Button_Settings", sound.transform, gameManager.ToggleSettingsMenu);

        GameObject mainMenu = Make("Window_MainMenu", canvas.transform);
        mainMenu.AddComponent<Animation>();
        GameObject start = Make("Start", mainMenu.transform);
        Button("Button_StartGame", start.transform, () => gameManager.StartGame(mainMenu));
        // Resume calls the same HandleMenu as Button_Menu and starts hidden.
        GameObject resume = Button("Resume", mainMenu.transform, gameManager.HandleMenu);
        resume.SetActive(false);

        GameObject nameWindow = Make("Window_SetPlayerName", mainMenu.transform, active: false);
        nameWindow.AddComponent<Animation>();
        GameObject buttons = Make("Buttons", nameWindow.transform);
        // The field sits at Buttons/NamePanel/Name/InputField. Host's "type InputField ..." finds
        // it by that last name alone.
        InputField nameField = Make("InputField", Make("Name", Make("NamePanel", buttons.transform).transform).transform).AddComponent<InputField>();
        nameField.onValueChanged = () => configurePlayerName.DisplayConfirmation(nameField);
        // Button_Confirmation holds the button's game object, so its Button component is fetched
        // on the next line to disable it.
        configurePlayerName.Button_Confirmation = Button("Button_Confirm", buttons.transform, () => configurePlayerName.ConfirmPlayerName_Click(nameField));
        configurePlayerName.Button_Confirmation.GetComponent<Button>().interactable = false;

        GameObject achievementsWindow = Make("Window_Achievements", canvas.transform, active: false);
        achievementsWindow.AddComponent<Animation>();
        // The achievements window has its own AchievementController, separate from the camera's.
        // Only this one is wired to the GameJolt_Achievements button.
        AchievementController achievementsWindowController = achievementsWindow.AddComponent<AchievementController>();
        gameJolt.AchievementList = Make("AchievementList", achievementsWindow.transform);
        // Closing hides the window directly, with no script involved.
        Button("Button_CloseAchievements", achievementsWindow.transform, () => achievementsWindow.SetActive(false));

        GameObject androidLogin = Button("Android_Login", mainMenu.transform, gameManager.ToggleGooglePlaySignin);
        androidLogin.tag = "AndroidButton";
        Label("Android_Login_Text", androidLogin.transform, "Sign In");
        // Ten entries, mixing windows and groups (the name window and Start) with buttons.
        // Sign-out and achievements start hidden, and the rest are tagged for PC or Android.
        gameManager.MainMenuButtons = new List<GameObject>
        {
            nameWindow, start, resume, androidLogin,
            Button("GameJolt_SignIn", mainMenu.transform, gameJolt.SignIn, "PCButton"),
            Button("GameJolt_SignOut", mainMenu.transform, gameJolt.SignOut, "PCButton", false),
            Button("GameJolt_Achievements", mainMenu.transform, achievementsWindowController.ShowAllAchievements_Click, "PCButton", false),
            Button("Leaderboard", mainMenu.transform, () => gameJolt.ToggleLeaderboard(leaderboard), "PCButton"),
            Button("GooglePlay_Leaderboard", mainMenu.transform, gameManager.ShowLeaderboard, "AndroidButton"),
            Button("GooglePlay_Achievements", mainMenu.transform, gameManager.ShowAchievements, "AndroidButton"),
        };
        Button("Button_MoreGames", mainMenu.transform, gameManager.ToggleMoreGames);
        Button("Button_Quit", mainMenu.transform, () => gameManager.ToggleQuitDialogue(true));
        Button("Logo", mainMenu.transform, gameManager.IncrementAdDisable);

        GameObject quitDialogue = Make("Window_Quit", canvas.transform, active: false);
        quitDialogue.AddComponent<Animation>();
        // QuitGame runs first. If it throws, Host logs the exception and QuitRequested stays
        // false, so the program goes on.
        Button("Button_QuitYes", quitDialogue.transform, () => { gameManager.QuitGame(); QuitRequested = true; });
        Button("Button_QuitNo", quitDialogue.transform, () => gameManager.ToggleQuitDialogue(false));

        Make("TutorialCompleteWindow", canvas.transform).AddComponent<Animator>();
        gameJolt.AchievementNotification = Make("AchievementNotification", canvas.transform);
        gameJolt.AchievementNotification.AddComponent<Animator>();
        Label("AchievementNotification_Text", gameJolt.AchievementNotification.transform, "");
        Label("DebugMessage", canvas.transform, "");

        // GameManager's fields
        gameManager.ScreenScore = Label("ScreenScore", inGameScore.transform, "0").gameObject;
        gameManager.ScreenTime = Label("ScreenTime", inGameScore.transform, "").gameObject;
        gameManager.WorldSlice = slice;
        gameManager.GarbageTruck = truck;
        // The pickup points sit at x = -2 and 2, height 15, matching the local x that
        // WorldSliceController gives a bin on the left or right.
        gameManager.PickupPositionLeft = Make("PickupPosition_Left", null, -2, 15, 0);
        gameManager.PickupPositionRight = Make("PickupPosition_Right", null, 2, 15, 0);
        gameManager.TimerBar = timerBar;
        // The null tag becomes "Untagged" through Button's ??, and the menu button starts hidden.
        gameManager.ButtonMenu = Button("Button_Menu", canvas.transform, gameManager.HandleMenu, null, false);
        gameManager.ButtonAudio_Music = Button("Button_Music", sound.transform, gameManager.ToggleSound_Music);
        gameManager.ButtonAudio_General = Button("Button_Sound", sound.transform, gameManager.ToggleSound_General);
        gameManager.WindowInGameScore = inGameScore;
        gameManager.WindowPause = pause;
        gameManager.WindowQuitDialogue = quitDialogue;
        gameManager.WindowGameOverDialogue = gameOver;
        gameManager.WindowMainMenu = mainMenu;
        gameManager.TextFinalScore = Label("Text_FinalScore", gameOver.transform, "").gameObject;
        // Starts empty. WorldSliceController adds one side per bin it spawns.
        gameManager.Positionlist = new List<string>();
        gameManager.WorldSlicelist = new List<GameObject>();
        gameManager.Audio_Music = Make("Audio_Music", mainCamera.transform).AddComponent<AudioSource>();
        gameManager.Audio_Good = Make("Audio_Good", mainCamera.transform).AddComponent<AudioSource>();
        gameManager.Audio_Bad = Make("Audio_Bad", mainCamera.transform).AddComponent<AudioSource>();
        gameManager.Audio_UIClick = Make("Audio_UIClick", mainCamera.transform).AddComponent<AudioSource>();
        gameManager.DebugTextPrefab = debugText;

        gameJolt.ScorePrefab = scoreRow;
        gameJolt.AchievementEnabledPrefab = achievementEnabled;
        gameJolt.AchievementDisabledPrefab = achievementDisabled;
    }

    /// <summary>
    /// The parent is set before the position, and the active state last. A null parent makes a root
    /// object.
    /// </summary>
    private static GameObject Make(string name, Transform parent, float x = 0, float y = 0, float z = 0, bool active = true)
    {
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent);
        made.transform.position = new Vector3(x, y, z);
        made.SetActive(active);
        return made;
    }

    private static GameObject Prefab(string name)
    {
        return Engine.Prefab(new GameObject(name));
    }

    private static Text Label(string name, Transform parent, string text)
    {
        // The component is added before the text is set. A label made with "" is then not printed
        // on first sight by Host's Report.
        Text label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    private static GameObject Button(string name, Transform parent, Action onClick, string tag = "Untagged", bool active = true)
    {
        GameObject made = Make(name, parent, active: active);
        // Passing null gives "Untagged", the same as leaving the tag out.
        made.tag = tag ?? "Untagged";
        made.AddComponent<Image>();
        // The Image lets Host report sprite changes. onClick is the Action that Host's click
        // command invokes.
        made.AddComponent<Button>().onClick = onClick;
        return made;
    }
}
