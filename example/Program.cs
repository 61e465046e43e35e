// The start: level 0, then the main level, then the typed commands of Scenes.Command until the app quits
// or the input ends.
using System;
using UnityEngine;

Scenes.Register();
Engine.LoadLevel(0);
Engine.Run(7);
Console.Write(Engine.ScreenText());
Console.WriteLine(Scenes.Help);
for (string line; !Engine.Said.Contains("quit") && (line = Console.ReadLine()) != null;)
{
    try
    {
        string shown = Scenes.Command(line);
        if (shown != null) Console.WriteLine(shown.TrimEnd());
    }
    catch (Exception e)
    {
        Console.WriteLine(e.Message);
    }
}
