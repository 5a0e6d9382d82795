using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A player at the example host, with a fixed frame step and a PlayerPrefs file of its own.</summary>
public class Play
{
    public const float Step = 1 / 60f;

    public readonly StringWriter Output = new StringWriter();
    public readonly Host Host;

    public Play(RuntimePlatform platform = RuntimePlatform.LinuxPlayer, string prefsFile = null, string gameJoltUser = null, string googlePlayUser = null)
    {
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefsFile ?? Path.GetTempFileName());
        Environment.SetEnvironmentVariable("GAMEJOLT_USER", gameJoltUser);
        Environment.SetEnvironmentVariable("GOOGLEPLAY_USER", googlePlayUser);
        Host = new Host(platform, Output);
    }

    public GameManager Game
    {
        get { return UnityEngine.Object.FindObjectOfType<GameManager>(); }
    }

    /// <summary>Each command, then the frames it asks to wait (one at least).</summary>
    public void Do(params string[] commands)
    {
        foreach (string command in commands)
        {
            float wait = Host.Command(command);
            do
            {
                Host.Frame(Step);
                wait -= Step;
            }
            while (wait > 1e-4f);
        }
    }

    /// <summary>Moves to the side of the next bin (or the other side), as a player who looks does.</summary>
    public void Move(int moveCount, bool right = true)
    {
        string side = Game.Positionlist[moveCount];
        Do(right ? side : side == "left" ? "right" : "left");
    }

    public string Text(string name)
    {
        return GameObject.Find(name).GetComponent<Text>().text;
    }

    /// <summary>What the host printed since the last call; no script may have failed.</summary>
    public string Screen()
    {
        string printed = Output.ToString();
        Output.GetStringBuilder().Clear();
        Assert.DoesNotContain("Exception", printed);
        return printed;
    }
}
