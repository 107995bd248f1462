using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Host
{
    /// <summary>
    /// dotnet run --project host: runs the game in real time and takes one command a line on stdin.
    /// GAME_SAVE_DIR names the save folder.
    /// </summary>
    static class Program
    {
        static void Main()
        {
            Play.Start(Environment.GetEnvironmentVariable("GAME_SAVE_DIR")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "card-battle"));
            var lines = new BlockingCollection<string>();
            new Thread(() =>
            {
                for (string line; (line = Console.ReadLine()) != null;) lines.Add(line);
                lines.CompleteAdding();
            }) { IsBackground = true }.Start();
            for (int frames = 0; ; frames++)
            {
                Engine.Step();
                if (frames < 10) continue;
                if (lines.TryTake(out var command))
                {
                    frames = 0;
                    if (!Play.Run(command, Console.Out)) break;
                }
                else if (lines.IsCompleted) break;
            }
        }
    }
}
