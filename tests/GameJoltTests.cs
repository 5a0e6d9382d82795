/*
 * Xunit tests sign in to GameJolt through the Play host and check the buttons, the stored
 * counters, the leaderboard and the trophies. TopScores and Stored query the GameJolt API with a
 * callback that fills a local, then run a zero-length wait before returning it, which the tests
 * count on for the callback to have run. Several tests store counters with DataStore.Set, then
 * sign out and in again so the game reads them back.
 */
using System.Linq;
using GameJolt.API;
using GameJolt.API.Objects;
using Profile;
using UnityEngine;
using Xunit;

public class GameJoltTests
{
    private static Score[] TopScores(Play play)
    {
        Score[] scores = null;
        Scores.Get(s => scores = s, 0, 15, false);
        play.Do("wait 0");
        return scores;
    }

    private static string Stored(Play play, string key)
    {
        string value = null;
        DataStore.Get(key, false, v => value = v);
        play.Do("wait 0");
        return value;
    }

    [Fact]
    public void SigningInSwapsTheButtonsNamesThePlayerAndReadsBackTheCounters()
    {
        Play play = new Play(gameJoltUser: "Ann");
        play.Do("click GameJolt_SignIn", "wait 0.1");
        Assert.Contains("-Window_SetPlayerName\n-GameJolt_SignIn\n+GameJolt_SignOut\n+GameJolt_Achievements", play.Screen());
        Assert.Equal("Ann", PlayerPrefs.GetString("PlayerName"));
        Assert.Equal("0", Stored(play, "_nineLives"));

        DataStore.Set("_lifeTimeDumpsters", "7", false, null);
        // Signing out and in again is what makes the game read the stored 7 back into its
        // counters.
        play.Do("click GameJolt_SignOut", "click GameJolt_SignIn", "wait 0.1");
        Assert.Contains("+GameJolt_SignIn\n-GameJolt_SignOut\n-GameJolt_Achievements\n-GameJolt_SignIn", play.Screen());
        Assert.Equal(7, play.Game.GetComponent<AchievementController>().GameJoltAchievements["_lifeTimeDumpsters"]);

        play = new Play();
        play.Do("click GameJolt_SignIn", "wait 0.1");
        // Without a GameJolt user the click gives no GameJolt_SignIn line and SignedIn stays
        // false; setting it true by hand shows that SignOut clears it.
        Assert.DoesNotContain("GameJolt_SignIn", play.Screen());
        GameJoltController gameJolt = Object.FindObjectOfType<GameJoltController>();
        Assert.False(gameJolt.SignedIn);
        gameJolt.SignedIn = true;
        gameJolt.SignOut();
        Assert.False(gameJolt.SignedIn);
    }

    [Fact]
    public void TheLeaderboardShowsTheBestScoresWithThePlayersOwnInRed()
    {
        Play play = new Play(gameJoltUser: "Ann");
        play.Do("click GameJolt_SignIn", "click Button_StartGame");
        play.Move(0);
        play.Move(1);
        // Two right moves and a wrong one end a round of 2 while Ann is signed in.
        play.Move(2, false);
        play.Do("wait 3");
        // With these added, the board should open with Bob's 9, show the second row in red and the
        // third in the other shade, and leave only Cid's row for the ScoreList below the first
        // three.
        Scores.Add(9, "9", "Bob", 0, "", null);
        Scores.Add(1, "1", "Cid", 0, "", null);
        Scores.Add(2, "2", "Ann", 0, "", null);
        play.Screen();

        play.Do("click GameOver_Leaderboard", "wait 0.1");
        Assert.Contains("-Window_GameOver", play.Screen());
        Assert.Equal("0", play.Text("ScreenScore"));
        Assert.Equal("Bob \n 9", play.Text("Leaderboard_First"));
        Assert.Equal(new Color(0.89f, 0.26f, 0.21f, 1f), GameObject.Find("Leaderboard_Second").GetComponent<UnityEngine.UI.Text>().color);
        Assert.Equal(new Color(0.44f, 0.4f, 0.32f, 1f), GameObject.Find("Leaderboard_Third").GetComponent<UnityEngine.UI.Text>().color);
        Transform scoreList = GameObject.Find("ScoreList").transform;
        Assert.Equal(new[] { "Cid" }, scoreList.Cast<Transform>().Select(row => row.Find("Name").GetComponent<UnityEngine.UI.Text>().text));

        play.Do("click Button_CloseLeaderboard");
        Assert.Contains("-Window_Leaderboard\n+Window_MainMenu", play.Screen());
        Assert.Empty(scoreList.Cast<Transform>());
    }

    [Fact]
    public void ARoundsScoreGoesUnderThePlayerNameAsAGuestAndUnderTheAccountSignedIn()
    {
        Play play = new Play(gameJoltUser: "Zed");
        play.Do("type InputField Ann", "click Button_Confirm", "click Button_StartGame");
        play.Move(0);
        play.Move(1, false);
        play.Do("wait 3", "click Button_Restart", "click Button_Menu", "click GameJolt_SignIn", "click Resume");
        play.Move(0);
        play.Move(1);
        play.Move(2, false);

        // The round of 1 was played as a guest under the typed name Ann, with user ID 0; the round
        // of 2 after signing in counts under the account Zed.
        Assert.Equal(new[] { "Zed 2", "Ann 1 guest" }, TopScores(play).Select(s => s.PlayerName + " " + s.Value + (s.UserID == 0 ? " guest" : "")));
    }

    [Fact]
    public void TheAchievementsWindowListsUnlockedTrophiesFirstAndNumbersTheLockedOnes()
    {
        Play play = new Play(gameJoltUser: "Ann");
        play.Do("click GameJolt_SignIn", "wait 0.1");
        // Unlocked through the API before the window opens, so the list shows them ahead of the
        // locked trophies.
        Trophies.Unlock(37250, null);
        Trophies.Unlock(37248, null);
        play.Do("click GameJolt_Achievements", "wait 0.1");

        Transform[] rows = GameObject.Find("AchievementList").transform.Cast<Transform>().ToArray();
        Assert.Equal(new[] { "Dumpster DejaVu", "Beginner Dumper", "Part Time Dumper", "Junior Dumper" }, rows.Take(4).Select(r => r.Find("Information/Name").GetComponent<UnityEngine.UI.Text>().text));
        // An unlocked row carries no number, while the locked rows from the third on are numbered
        // 1, 2, 3 in order.
        Assert.Null(rows[1].Find("Image/Text"));
        Assert.Equal(new[] { "1", "2", "3" }, rows.Skip(2).Take(3).Select(r => r.Find("Image/Text").GetComponent<UnityEngine.UI.Text>().text));
    }

    [Fact]
    public void ARoundAddsToTheCountersAndUnlocksTheTrophyItReaches()
    {
        Play play = new Play(gameJoltUser: "Ann");
        play.Do("click GameJolt_SignIn", "wait 0.1");
        DataStore.Set("_lifeTimeDumpsters", "499", false, null);
        DataStore.Set("_nineLives", "49", false, null);
        // The round of 1 adds one to each counter: 499 becomes 500, unlocking Part Time Dumper,
        // and 49 becomes 50, unlocking Nine Lives.
        play.Do("click GameJolt_SignOut", "click GameJolt_SignIn", "wait 0.1", "click Button_StartGame");
        play.Move(0);
        play.Move(1, false);
        play.Do("wait 0.1");

        string screen = play.Screen();
        Assert.Contains("AchievementNotification_Text: Part Time Dumper Achievement Unlocked!\nAchievementNotification: ShowAchievement", screen);
        Assert.Contains("Nine Lives Achievement Unlocked!", screen);
        Assert.Equal("500", Stored(play, "_lifeTimeDumpsters"));
        Assert.Equal("50", Stored(play, "_nineLives"));
    }

    [Fact]
    public void TrophyRulesUnlockEachTotalCrossedExactScoresUnlessHigherAndStreaksOnce()
    {
        Play play = new Play(gameJoltUser: "Ann");
        play.Do("click GameJolt_SignIn", "wait 0.1");
        AchievementController achievements = play.Game.GetComponent<AchievementController>();
        // Starting the total at 995 before the lifetime call of 1100 ends with both Junior Dumper
        // and Senior Dumper unlocked, though only Senior Dumper is among the notifications.
        achievements.GameJoltAchievements["_lifeTimeDumpsters"] = 995;
        achievements.IncreaseLifetimeAchievement(1100);
        achievements.HandleSingleGameAchievements(11);
        achievements.HandleDejaVuAchievements(5);
        play.Do("wait 0.1");
        // This second DejaVu call of 5 must not unlock again, as DejaVu appears only once among
        // the notifications.
        achievements.HandleDejaVuAchievements(5);
        achievements.HandleSingleGameAchievements(100);
        play.Do("wait 0.1");
        achievements.HandleSingleGameAchievements(50);
        play.Do("wait 0.1");

        string[] shown = play.Screen().Split('\n').Where(l => l.EndsWith("Unlocked!")).ToArray();
        // Each notification line is "AchievementNotification_Text: " (30 characters), the title,
        // then " Achievement Unlocked!" (22), so Substring(30, Length - 52) keeps just the title.
        Assert.Equal(new[] { "Senior Dumper", "Dumpster DejaVu", "Advanced Dumper" }, shown.Select(l => l.Substring(30, l.Length - 52)));
        Trophy[] trophies = null;
        Trophies.Get(t => trophies = t);
        play.Do("wait 0");
        Assert.Equal(new[] { "Junior Dumper", "Senior Dumper", "Dumpster DejaVu", "Advanced Dumper" }, trophies.Where(t => t.Unlocked).Select(t => t.Title));
    }
}
