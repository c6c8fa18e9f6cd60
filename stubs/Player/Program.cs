// Stand-in for the Unity player: starts the game against the server stand-in, runs frames in real
// time and reads typed lines: `click <path>` taps the object at that path, `show` prints what is
// on screen, `quit` ends, as does the end of the input.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

static class Program
{
    static void Main()
    {
        GameManager gameManager = PlayerHost.StartGame(new GameServer());
        Stopwatch clock = Stopwatch.StartNew();
        double last = 0;
        // The first scene is loaded before the player takes input.
        while (gameManager.state == GameState.Login && clock.Elapsed.TotalSeconds < 10)
        {
            last = Frame(clock, last);
        }

        ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
        bool inputEnded = false;
        Thread reader = new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Enqueue(line);
            }
            inputEnded = true;
        });
        reader.IsBackground = true;
        reader.Start();

        while (true)
        {
            string line;
            while (lines.TryDequeue(out line))
            {
                if (!Command(line.Trim()))
                {
                    return;
                }
                last = Frame(clock, last);
            }
            if (inputEnded && lines.IsEmpty)
            {
                return;
            }
            last = Frame(clock, last);
        }
    }

    static double Frame(Stopwatch clock, double last)
    {
        Thread.Sleep(16);
        double now = clock.Elapsed.TotalSeconds;
        EngineStandIn.Tick((float)(now - last));
        return now;
    }

    static bool Command(string line)
    {
        if (line == "quit")
        {
            return false;
        }
        if (line == "show")
        {
            Console.Write(PlayerHost.Show());
        }
        else if (line.StartsWith("click "))
        {
            string path = line.Substring("click ".Length).Trim();
            if (!PlayerHost.Click(path))
            {
                Console.WriteLine("Nothing at " + path);
            }
        }
        else if (line.Length > 0)
        {
            Console.WriteLine("Commands: click <path>, show, quit");
        }
        return true;
    }
}
