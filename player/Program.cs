// player/ is the host standing in for the Unity player and the scene files.
// Start options, then the scene "load" and one typed command per line until EOF, quit or Application.Quit.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.XR.ARFoundation;

namespace Residuum.Player
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            var touch = false;
            for (var i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--touch":
                        touch = true;
                        break;
                    case "--ar":
                        ARSession.deviceAvailable = true;
                        break;
                    case "--data" when i + 1 < args.Length:
                        Application.persistentDataPath = Path.GetFullPath(args[++i]);
                        break;
                    default:
                        Console.Error.WriteLine("usage: player [--touch] [--ar] [--data DIR]");
                        return 2;
                }
            }

            // Unity's persistent data folder always exists.
            Directory.CreateDirectory(Application.persistentDataPath);
            Input.mousePresent = !touch;
            Input.touchSupported = touch;
            Scenes.Register();
            Engine.LoadScene(Residuum.LoadSceneName);

            var commands = new Commands(touch);
            string line;
            while (!Engine.Quitting && (line = Console.ReadLine()) != null)
            {
                try
                {
                    if (!commands.Run(line)) break;
                }
                catch (Exception e) when (e is ArgumentException or FormatException or OverflowException)
                {
                    Console.WriteLine("? " + e.Message);
                }
                catch (Exception e)
                {
                    // As in Unity, a script's exception is logged and the player goes on. A button's or
                    // trigger's script is called through reflection, which wraps what it throws.
                    Debug.LogException(e is TargetInvocationException { InnerException: { } inner } ? inner : e);
                }
            }
            return 0;
        }
    }
}
