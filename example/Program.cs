using System;
using UnityEngine;

/// <summary>
/// The start: builds the scene, runs its first second and a half (the ad service registers its
/// listener after one second), then reads commands from stdin until quit or the end of the input
/// (which also quits). PlayerPrefs persist in their file between starts.
/// </summary>
public static class Program
{
    public static void Main()
    {
        SceneBuilder.Build();
        EngineHost.Run(1.5f);

        var echo = Console.IsInputRedirected;
        Console.WriteLine("Game console. " + Commands.Help);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (echo) Console.WriteLine("> " + line);
            var output = Commands.Execute(line);
            if (output.Length > 0) Console.WriteLine(output);
            if (line.Trim().Equals("quit", StringComparison.OrdinalIgnoreCase)) return;
        }
        Console.WriteLine(Commands.Execute("quit"));
    }
}
