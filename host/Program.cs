using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

/// <summary>
/// The start: does Unity's part. Builds the scene, starts it, runs frames in real time and runs
/// the commands typed between frames.
/// Usage: host USER [--private] [--boot N]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        bool isPrivate = Array.IndexOf(args, "--private") >= 0;
        int bootIndex = Array.IndexOf(args, "--boot");
        int boot = 100;
        if (args.Length == 0 || bootIndex >= 0 && (bootIndex + 1 == args.Length || !int.TryParse(args[bootIndex + 1], out boot)))
        {
            Console.WriteLine("usage: host USER [--private] [--boot N]");
            return;
        }

        TableScene scene = TableScene.Build(args[0], isPrivate, boot);
        Engine.Start();

        BlockingCollection<string> typed = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) typed.Add(line);
            typed.Add("quit");
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        while (true)
        {
            float dt = (float)clock.Elapsed.TotalSeconds;
            clock.Restart();
            Engine.Step(dt);
            while (typed.TryTake(out string command))
            {
                if (command.Trim() == "quit") return;
                Console.WriteLine("> " + command);
                Console.WriteLine(scene.Do(command));
            }
            Thread.Sleep(16);
        }
    }
}
