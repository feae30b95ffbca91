// Starts the game: the scene "Menu", the frames in real time, and the commands typed on standard input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        BlockingCollection<string> lines = new BlockingCollection<string>();
        // Input is read on a background thread so that frames keep running while ReadLine blocks.
        // CompleteAdding marks the end of input.
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Commands commands = new Commands(Console.Out);
        Commands.StartGame();
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        while (!commands.Quit)
        {
            string line = null;
            // A line is taken only when Ready, so wait and hold delay the next command. The loop
            // ends once Ready is true, the queue is empty and input has closed.
            if (commands.Ready && !lines.TryTake(out line) && lines.IsCompleted)
            {
                break;
            }
            double now = clock.Elapsed.TotalSeconds;
            commands.Frame((float)(now - last), line);
            last = now;
            // Sleeps out the rest of the frame at targetFrameRate, or at 60 per second when that
            // is 0 or less; 60 gives about 16.7 ms per frame.
            double frameTime = 1.0 / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
            double rest = last + frameTime - clock.Elapsed.TotalSeconds;
            if (rest > 0)
            {
                Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
        }
    }
}
