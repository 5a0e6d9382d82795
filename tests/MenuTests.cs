/*
 * Xunit tests drive the menus through the Play host and check the player name window, pausing and
 * restarting, the quit, settings and more-games buttons, the sound switches and the tutorial.
 * Tests that need PlayerPrefs to outlast a game give each Play the same temporary prefs file and
 * call Engine.Quit before starting the next game, whose state is then checked.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
    [Fact]
    public void ThePlayerNameIsConfirmedOnlyWhenTypedAndIsShownAtTheNextStart()
    {
        string prefs = Path.GetTempFileName();
        Play play = new Play(prefsFile: prefs);
        Assert.Contains("+Window_SetPlayerName", play.Screen());

        play.Do("click Button_Confirm", "type InputField Ann", "type InputField ", "click Button_Confirm");
        // Splitting on the message gives one more piece than there are matches, so 3 pieces mean
        // both confirms were refused: the empty one before typing and the one after clearing the
        // field.
        Assert.Equal(2, play.Screen().Split("Button_Confirm is not interactable").Length - 1);
        Assert.False(PlayerPrefs.HasKey("PlayerName"));

        play.Do("type InputField Ann", "click Button_Confirm", "quit");
        Assert.Contains("-Window_SetPlayerName", play.Screen());
        Assert.Equal("Ann", Object.FindObjectOfType<ConfigurePlayerName>().GetPlayerName());
        Engine.Quit();

        Play next = new Play(prefsFile: prefs);
        Assert.Equal("Ann", GameObject.Find("InputField").GetComponent<InputField>().text);
    }

    [Fact]
    public void TheMenuButtonPausesAndResumesAndRestartBeginsAFreshRound()
    {
        Play play = new Play();
        // Three seconds paused leave the clock where 2.2 seconds of play left it, and 1.2 seconds
        // after resuming take it one shown second lower.
        play.Do("click Button_StartGame", "wait 2.2", "click Button_Menu", "wait 3");
        Assert.Equal("Time: 00:23", play.Text("ScreenTime"));
        Assert.Contains("+Window_MainMenu\nButton_Menu sprite: button_Play", play.Screen());

        play.Do("click Resume", "wait 1.2");
        Assert.Equal("Time: 00:22", play.Text("ScreenTime"));
        Assert.Contains("Button_Menu sprite: button_Menu", play.Screen());

        play.Move(0);
        play.Move(1, false);
        // A second of play after the restart shows 00:24 and a score of 0, so the clock and the
        // score start over.
        play.Do("wait 3", "click Button_Restart", "wait 1");
        Assert.Contains("-Window_GameOver", play.Screen());
        Assert.Equal("0", play.Text("ScreenScore"));
        Assert.Equal("Time: 00:24", play.Text("ScreenTime"));
    }

    [Fact]
    public void TheQuitSettingsAndMoreGamesButtonsOpenWhatTheyName()
    {
        Play play = new Play();
        play.Do("click Button_StartGame", "click Button_Menu", "click Button_Quit");
        Assert.Contains("+Window_Quit\n-Button_Menu", play.Screen());
        play.Do("click Button_QuitNo", "click Button_Settings", "click Button_MoreGames", "click Button_Settings");
        Assert.Contains("-Window_Quit\n+Button_Menu\nWindow_Sound: ShowSettings = True\nOpen URL: http://games.example/profile/sample-studio/games\nWindow_Sound: ShowSettings = False", play.Screen());
        Assert.Equal(-1, play.Host.Command("click Button_Quit") + play.Host.Command("click Button_QuitYes"));
    }

    [Fact]
    public void TheSoundSettingsSwitchAndAreRestoredAtTheNextStart()
    {
        string prefs = Path.GetTempFileName();
        Play play = new Play(prefsFile: prefs);
        play.Do("click Button_Music", "click Button_Sound");
        string screen = play.Screen();
        Assert.Contains("Button_Music sprite: Settings_Music_Disabled\nAudio_Music: stopped", screen);
        Assert.Contains("Button_Sound sprite: Settings_General_Disabled\nAudio_Good: stopped, muted", screen);
        Engine.Quit();

        play = new Play(prefsFile: prefs);
        Assert.False(play.Game.Audio_Music.isPlaying);
        Assert.True(play.Game.Audio_Good.mute);
        play.Screen();
        play.Do("click Button_Music", "click Button_Sound");
        screen = play.Screen();
        Assert.Contains("Button_Music sprite: Settings_Music\nAudio_Music: playing", screen);
        Assert.Contains("Button_Sound sprite: Settings_General\nAudio_Good: stopped\n", screen);
    }

    [Fact]
    public void TheTutorialEndsAfterMoreThanFourMovesOnBothSidesAndOnlyOnce()
    {
        string prefs = Path.GetTempFileName();
        Play play = new Play(prefsFile: prefs);
        Assert.True(play.Game.TutorialMode);
        play.Do("click Button_StartGame");
        int move = 0;
        // Keeps moving while move is at most 4 or either side is missing from the bins so far:
        // with bins left, left, left, left, left, right, moves 0 to 5 are played here and move 6
        // follows.
        while (move <= 4 || !play.Game.Positionlist.GetRange(0, move).Contains("left") || !play.Game.Positionlist.GetRange(0, move).Contains("right"))
        {
            play.Move(move++);
        }
        play.Move(move);

        Assert.Contains("TutorialCompleteWindow: DisplayText", play.Screen());
        Assert.Equal("true", PlayerPrefs.GetString("TutorialPerformed"));
        // A new game on the same prefs file skips the tutorial, so it runs only once.
        Assert.False(new Play(prefsFile: prefs).Game.TutorialMode);
    }
}
