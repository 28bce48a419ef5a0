using System;
using UnityEngine;

// Starts the game: an optional argument names the save folder (persistentDataPath). Commands come
// one a line from standard input until quit, its end, or Application.Quit.
if (args.Length > 0)
    Application.persistentDataPath = args[0];
Play.Start();

string line;
while (!Host.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
    if (!Play.Run(line))
        Console.WriteLine(Play.Usage);
