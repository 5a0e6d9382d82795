// The example host's start: builds the level, then runs frames in real time, 60 a second, with one typed command a frame at most.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        RuntimePlatform platform = Application.platform;
        // The option must be followed by a RuntimePlatform name, which Enum.TryParse matches with
        // case. A missing or unknown name prints the usage and returns 2. Without the option, the
        // platform stays at Application.platform's value.
        int option = Array.IndexOf(args, "--platform");
        if (option >= 0 && (option + 1 >= args.Length || !Enum.TryParse(args[option + 1], out platform)))
        {
            Console.Error.WriteLine("usage: dotnet run --project example [--platform Android|WindowsPlayer|LinuxPlayer]");
            return 2;
        }

        BlockingCollection<string> lines = new BlockingCollection<string>();
        // Reading stdin on its own thread lets frames keep running between commands. The thread is
        // a background one, so it does not hold the process open. End of input completes the
        // collection.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Host host = new Host(platform, Console.Out);
        Stopwatch clock = Stopwatch.StartNew();
        double lastFrame = 0;
        float waiting = 0;
        // Keeps looping while a wait is pending even after input ends, so a final "wait 2" still
        // runs out.
        while (waiting > 0 || !lines.IsCompleted)
        {
            if (waiting <= 0 && lines.TryTake(out string line))
            {
                waiting = host.Command(line);
                if (waiting < 0)
                {
                    break;
                }
            }

            // Sleeps until 1/60 s after the last frame. Math.Max gives 0 when the frame is already
            // late.
            Thread.Sleep(Math.Max(0, (int)((lastFrame + 1 / 60.0 - clock.Elapsed.TotalSeconds) * 1000)));
            double now = clock.Elapsed.TotalSeconds;
            host.Frame((float)(now - lastFrame));
            waiting -= (float)(now - lastFrame);
            lastFrame = now;
        }
        Engine.Quit();
        return 0;
    }
}
