// The example host: plays the Unity player's part on the console. It starts the game and reads
// one command a line from standard input (see README.md): wait, send, click, mouse, release, key,
// show, quit.
using System;
using System.Globalization;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        PlayerHost.Start();
        string line;
        // Reading stops at end of input or once the game asks to quit.
        while (!PlayerHost.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Splits into at most four words, and the fourth keeps the rest of the line. So "send
            // Obj Method hello world" gives "hello world" as the argument.
            string[] words = line.Trim().Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // A command missing its words throws on words[n]. So does a key name that KeyCode
            // lacks, and either one ends the host.
            switch (words[0])
            {
                case "wait":
                    PlayerHost.Wait(Number(words[1]));
                    break;
                case "send":
                    string arg = words.Length > 3 ? words[3] : null;
                    if (!PlayerHost.Send(words[1], words[2], arg)) Console.WriteLine("No object " + words[1]);
                    break;
                case "click":
                    if (!PlayerHost.Click(words[1])) Console.WriteLine("No object " + words[1]);
                    break;
                case "mouse":
                    PlayerHost.Mouse(Number(words[1]), Number(words[2]));
                    PlayerHost.Frames(1);
                    break;
                case "release":
                    PlayerHost.Release();
                    break;
                case "key":
                    PlayerHost.Key((KeyCode)Enum.Parse(typeof(KeyCode), words[1]));
                    break;
                case "show":
                    Console.Write(PlayerHost.Show(words.Length > 1 ? words[1] : null));
                    break;
                case "quit":
                    PlayerHost.Quit();
                    break;
                default:
                    Console.WriteLine("Unknown command: " + words[0]);
                    break;
            }
        }
    }

    /// <summary>
    /// Invariant culture, so "0.5" parses the same under every locale.
    /// </summary>
    static float Number(string word) { return float.Parse(word, CultureInfo.InvariantCulture); }
}
