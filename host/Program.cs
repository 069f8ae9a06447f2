// Does Unity's part for the game: steps the player's frame loop.
using System;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        EngineLoop.Step(30);
        Console.WriteLine("Frames stepped: " + Time.frameCount + ", game time " + Time.time.ToString("0.00") + " s");
        return EngineLoop.Exceptions.Count == 0 ? 0 : 1;
    }
}
