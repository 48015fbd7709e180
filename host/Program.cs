// The game's start: builds the first scene, then runs the engine's frame loop in real time until Ctrl+C; the log goes to the console.
using System;
using System.Threading;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0) Application.persistentDataPath = args[0];
            var stop = false;
            Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop = true; };
            FirstScene.Build();
            while (!stop && !EngineLoop.QuitRequested)
            {
                EngineLoop.Frame();
                Thread.Sleep(16);
            }
        }
    }
}
