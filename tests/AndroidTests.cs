/*
 * Xunit tests play the game as an Android player through the Play host, feeding it waits, clicks
 * and touches and checking the text Screen returns. Start makes a game with a Google Play user,
 * unless null is passed, and begins a round after the menu delay. Touch presses the half of the
 * screen for a given move, and Round plays a chosen number of right moves before one wrong one.
 * The facts cover the sign-in buttons, touch input, reported scores and achievements, and when an
 * ad appears.
 */
using System.Collections.Generic;
using System.Linq;
using Profile;
using UnityEngine;
using Xunit;

public class AndroidTests
{
    private static Play Start(string player = "Gus")
    {
        Play play = new Play(RuntimePlatform.Android, googlePlayUser: player);
        play.Do("wait 2.5", "click Button_StartGame");
        return play;
    }

    /// <summary>A touch in the lower part of the screen on the half of the next bin's side (or the other).</summary>
    private static void Touch(Play play, int moveCount, bool right = true)
    {
        // Parsed as (bin is "left") == right: with Positionlist[0] == "left" and right true, left
        // is true and the touch lands at x 100 of the 800-pixel default width; passing false flips
        // it to x 700, the wrong half.
        bool left = play.Game.Positionlist[moveCount] == "left" == right;
        play.Do(left ? "touch 100 100" : "touch 700 100");
    }

    /// <summary>A round of the given score that ends on Fluffy, up to the game-over window.</summary>
    private static void Round(Play play, int score)
    {
        // For score 30, moves 0 to 29 are played right and move 30 wrong.
        for (int move = 0; move < score; move++)
        {
            play.Move(move);
        }
        play.Move(score, false);
        play.Do("wait 3");
    }

    [Fact]
    public void AtStartThePCButtonsHideGooglePlaySignsInAndTheMenuAppearsAfterTheDelay()
    {
        Play play = new Play(RuntimePlatform.Android, googlePlayUser: "Gus");
        string screen = play.Screen();
        Assert.Contains("-GameOver_Leaderboard\nAndroid_Login_Text: Sign Out\n-GameJolt_SignIn\n-Leaderboard", screen);
        Assert.DoesNotContain("Window_SetPlayerName", screen);
        play.Do("wait 1.5");
        Assert.DoesNotContain("Window_MainMenu animates", play.Screen());
        play.Do("wait 1");
        Assert.Contains("Window_MainMenu animates", play.Screen());

        // A second game with no Google Play user offers Sign In, and naming the player directly
        // still stores the name in PlayerPrefs.
        new Play(RuntimePlatform.Android);
        Assert.Equal("Sign In", GameObject.Find("Android_Login_Text").GetComponent<UnityEngine.UI.Text>().text);
        Object.FindObjectOfType<ConfigurePlayerName>().SetPlayerName("Gus");
        Assert.Equal("Gus", PlayerPrefs.GetString("PlayerName"));
    }

    [Fact]
    public void TouchesLowOnTheScreenMoveToTheHalfTouchedAndSkipTheRestOfTheGameOverDelay()
    {
        Play play = Start();
        // These touches high on the screen must not move, since the score is only 1 after the
        // next, lower touch.
        play.Do("touch 100 500", "touch 700 500");
        Touch(play, 0);
        Assert.Equal("1", play.Text("ScreenScore"));
        Touch(play, 1, false);
        // A touch right after the wrong move leaves the game-over delay running; after 0.2 seconds
        // another touch brings the window up at once.
        play.Do("touch 100 100");
        Assert.DoesNotContain("+Window_GameOver", play.Screen());
        play.Do("wait 0.2", "touch 100 100");
        Assert.Contains("+Window_GameOver", play.Screen());
    }

    [Fact]
    public void SignedInARoundReportsItsScoreAchievementsAndRapidInput()
    {
        Play play = Start();
        for (int move = 0; move < 10; move++)
        {
            Touch(play, move);
        }
        Touch(play, 10, false);
        play.Do("wait 3", "click GameOver_GooglePlayLeaderboard", "click Button_Restart", "click Button_Menu", "click GooglePlay_Achievements");
        play.Game.GetComponent<AchievementController>().HandleDejaVuAchievements(10);
        play.Do("click GooglePlay_Achievements");

        string screen = play.Screen();
        Assert.Contains("Text_FinalScore: Gus | 10 !", screen);
        Assert.Contains("Google Play leaderboard YOUR_LEADERBOARD_ID: 10\n", screen);
        string[] achievements = screen.Split('\n').Where(l => l.StartsWith("Google Play achievements")).ToArray();
        // Substring(26) drops the 24-character "Google Play achievements" and the two characters
        // after it, and the entries are compared as a set, so their order does not matter.
        Assert.Superset(new HashSet<string> { "GOOGLE_PLAY_ACHIEVEMENT_ID_BEGINNER_DUMPER unlocked", "GOOGLE_PLAY_ACHIEVEMENT_ID_DUMPING_SUPERVISOR 10 steps",
            "GOOGLE_PLAY_ACHIEVEMENT_ID_JUNIOR_DUMPER 10 steps", "GOOGLE_PLAY_ACHIEVEMENT_ID_NINE_LIVES 1 steps", "GOOGLE_PLAY_ACHIEVEMENT_ID_PART_TIME_DUMPER 10 steps",
            "GOOGLE_PLAY_ACHIEVEMENT_ID_SENIOR_DUMPER 10 steps", "YOUR_ACHIEVEMENT_ID_RAPID_DUMPER unlocked" }, achievements[0].Substring(26).Split(", ").ToHashSet());
        Assert.EndsWith(", GOOGLE_PLAY_ACHIEVEMENT_ID_EXTREME_DUMPSTER_DEJAVU unlocked", achievements[1]);
    }

    [Fact]
    public void TheLoginButtonSignsOutAndInAndSignedOutTheScreensTrySignInAndQuitSignsOut()
    {
        Play play = new Play(RuntimePlatform.Android, googlePlayUser: "Gus");
        play.Do("wait 2.5", "click Android_Login");
        Assert.Contains("Android_Login_Text: Sign In", play.Screen());
        play.Do("click GooglePlay_Leaderboard");
        Assert.Contains("Android_Login_Text: Sign Out", play.Screen());
        play.Do("click Android_Login", "click GooglePlay_Achievements", "click Android_Login");
        // Removing the click sound lines makes the three login texts adjacent: signed out, signed
        // in by the achievements button, then out again.
        Assert.Contains("Android_Login_Text: Sign In\nAndroid_Login_Text: Sign Out\nAndroid_Login_Text: Sign In", play.Screen().Replace("Audio_UIClick: playing\n", ""));
        // Signed in again before quitting, the confirmed quit is expected to leave no display
        // name.
        play.Do("click Android_Login", "click Button_Quit");
        play.Host.Command("click Button_QuitYes");
        Assert.Equal(string.Empty, GooglePlayGames.PlayGamesPlatform.Instance.GetUserDisplayName());
    }

    [Fact]
    public void AfterARoundOfThirtyAnAdShowsOnMostDrawsUnlessDisabledTenTimes()
    {
        // Each seed fixes a first System.Random draw from 0 to 9, either above 2 (an ad) or at
        // most 2 (no ad), so the seven draws 3 to 9 give an ad; the test relies on
        // UnityEngine.Random drawing the same for that seed.
        int adDraw = Enumerable.Range(0, 100).First(seed => new System.Random(seed).Next(0, 10) > 2);
        int noAdDraw = Enumerable.Range(0, 100).First(seed => new System.Random(seed).Next(0, 10) <= 2);
        Play play = Start(null);
        Round(play, 30);
        UnityEngine.Random.seed = noAdDraw;
        play.Do("click Button_Restart");
        Assert.DoesNotContain("Ad YOUR_AD_UNIT_ID", play.Screen());

        Round(play, 30);
        UnityEngine.Random.seed = adDraw;
        play.Do("click Button_Restart");
        string screen = play.Screen();
        Assert.Contains("Ad YOUR_AD_UNIT_ID shown and closed", screen);
        Assert.Contains("-Window_GameOver", screen);
        Assert.Contains("+Button_Menu", screen);
        play.Do("wait 1.2");
        Assert.Equal("Time: 00:24", play.Text("ScreenTime"));

        play.Do("click Button_Menu");
        // Ten clicks on the logo turn ads off, so the same seed that showed an ad before shows
        // none.
        play.Do(Enumerable.Repeat("click Logo", 10).ToArray());
        play.Do("click Resume");
        Round(play, 30);
        UnityEngine.Random.seed = adDraw;
        play.Do("click Button_Restart");
        Assert.DoesNotContain("Ad YOUR_AD_UNIT_ID", play.Screen());
    }
}
