/*
 * Plays rounds through Play and checks the score text, the game-over window and the final score
 * for a wrong move and for the timer.
 */
using Xunit;

public class RoundTests
{
    [Fact]
    public void MovesToTheBinsSideScoreAndTheOtherSideEndsTheRound()
    {
        Play play = new Play();
        play.Do("click Button_StartGame");
        for (int move = 0; move < 3; move++)
        {
            play.Move(move);
            // After move 0 the score reads 1, and after move 2 it reads 3.
            Assert.Equal((move + 1).ToString(), play.Text("ScreenScore"));
        }

        play.Move(3, false);
        play.Do("wait 3");

        string screen = play.Screen();
        Assert.Contains("+Window_GameOver", screen);
        Assert.Equal("Your Score was \n3 !", play.Text("Text_FinalScore"));
    }

    [Fact]
    public void TheRoundEndsWhenTheTimeRunsOut()
    {
        Play play = new Play();
        // The round's limit falls after the 24.5 seconds waited here and within the next second.
        play.Do("click Button_StartGame", "wait 24.5");
        Assert.DoesNotContain("+Window_GameOver", play.Screen());

        play.Do("wait 1");
        Assert.Contains("+Window_GameOver", play.Screen());
        Assert.Equal("Your Score was \n0 !", play.Text("Text_FinalScore"));
    }
}
