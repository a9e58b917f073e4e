// The console program that plays Unity's part: it builds the scenes, runs frames and reads typed commands.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Reads commands line by line until "quit", end of input or the game asking to quit; "show" prints
/// here and everything else goes to Host.Command.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // Without an argument the save folder is ".puzzle-game" in the user's home;
        // CreateDirectory does nothing if it exists.
        string saveFolder = args.Length > 0 ? args[0] : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".puzzle-game");
        Directory.CreateDirectory(saveFolder);
        Host.Start(saveFolder);
        Console.WriteLine("Commands: tap NAME, drop ROW COL, set NAME VALUE, center NAME, back, wait SECONDS, pause, resume, show, quit");
        string line;
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            if (words[0] == "show") { Console.Write(Host.Show()); continue; }
            // A failing command prints its message and the loop keeps reading.
            try
            {
                string answer = Host.Command(words);
                if (answer != null) Console.WriteLine(answer);
            }
            catch (Exception e) { Console.WriteLine("error: " + e.Message); }
        }
        if (EngineLoop.QuitRequested) Console.WriteLine("The game quit.");
        // Returns 0 whichever way the loop ended.
        return 0;
    }
}
