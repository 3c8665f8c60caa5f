// Example host: does the engine's part. It registers the scene builders, loads the first scene,
// runs the steps given on the command line and prints the active scene, the texts on screen and
// the buttons that can be pressed, in brackets. A step that can't be taken is refused and the run goes on.
//   dotnet run --project host -- [Scene] [frames:N | key:K | background | Object.field:x,y | Object.Method[:arg] ...]
using System;
using System.Linq;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Scenes.RegisterAll();
        int first = args.Length > 0 && !Scenes.IsStep(args[0]) ? 1 : 0;
        HostLoop.Start(first == 1 ? args[0] : "MainMenu");
        HostLoop.Step();
        Console.WriteLine(Scenes.Screen());
        foreach (string step in args.Skip(first))
        {
            Console.WriteLine("> " + step);
            try { Scenes.Run(step); }
            catch (ArgumentException refused) { Console.WriteLine("refused: " + refused.Message); }
            Console.WriteLine(Scenes.Screen());
            if (HostLoop.quitRequested) break;
        }
        return HostLoop.Errors.Count == 0 ? 0 : 1;
    }
}
