using System;
using UnityEngine;

/// <summary>
/// The start: builds the game's two scenes and runs them on the engine stand-in, reading the
/// player's commands from standard input. An argument such as 1920x1080 sets the screen size.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string[] size = (args.Length > 0 ? args[0] : "960x540").Split('x');
        Scenes.Boot(int.Parse(size[0]), int.Parse(size[1]));
        Engine.Run(Console.In);
    }
}
