using System;
using System.IO;
using UnityEngine;

namespace Player
{
    /// <summary>
    /// Starts the game as the Unity player does, then takes one command a line from standard input
    /// in place of the touch screen (see README).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = null;
            string scene = null;
            for (int i = 0; i < args.Length - 1; i++)
            {
                if (args[i] == "--data") data = args[i + 1];
                // An editor scene outside the build list, played alone in place of scene 0.
                if (args[i] == "--scene") scene = args[i + 1];
                // The game server's answers from another data folder (a copy of stubs/GameServer/data with changes).
                if (args[i] == "--server-data") GameSparks.Core.GS.Transport = new GameServer.Server(Path.GetFullPath(args[i + 1]));
            }
            Boot.Start(data ?? Path.Combine(Path.GetTempPath(), "caldanex-player"), scene);
            var touch = new Touchscreen(Console.Out);
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") return 0;
                touch.Run(line);
            }
            if (!Engine.QuitRequested) touch.RunUntilSettled();
            Console.Out.Write(touch.Screen());
            return 0;
        }
    }
}
