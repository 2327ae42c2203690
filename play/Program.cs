using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene, then runs one command a line from standard input.
/// </summary>
public static class Program
{
    public static void Main()
    {
        string seed = Environment.GetEnvironmentVariable("GAME_SEED");
        if (!string.IsNullOrEmpty(seed))
        {
            UnityEngine.Random.InitState(int.Parse(seed));
        }
        Scene.Build();
        Host.Frame();
        string line;
        while (!Host.HasQuit && null != (line = Console.ReadLine()))
        {
            Console.WriteLine("> " + line);
            Commands.Run(line);
        }
        if (!Host.HasQuit)
        {
            Application.Quit();
        }
    }
}
