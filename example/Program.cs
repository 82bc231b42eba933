// Runs the game from its first scene and feeds it commands from stdin or a file, one a line.
using System;
using System.IO;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".cutting-puzzle"), file = null;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else file = args[i];
            }
            Console.OutputEncoding = System.Text.Encoding.UTF8;
            Console.WriteLine("data: " + data);
            Game.Boot(data);
            Game.Frame();
            bool echo = file != null || Console.IsInputRedirected;
            using (TextReader input = file != null ? File.OpenText(file) : Console.In)
            {
                string line;
                while ((line = input.ReadLine()) != null)
                {
                    if (echo && line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) Console.WriteLine("> " + line.Trim());
                    Game.Run(line);
                    if (Engine.QuitRequested) break;
                }
            }
            // The end of input is the player closing the app.
            if (!Engine.QuitRequested) Application.Quit();
            return 0;
        }
    }
}
