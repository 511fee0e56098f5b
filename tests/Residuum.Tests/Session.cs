using System;
using System.IO;
using Residuum.Player;
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using Xunit;

// The stand-in engine and the game keep their state in statics: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Residuum.Tests
{
    /// <summary>A run of the player from its start at the loading scene, driven by its own commands.</summary>
    public sealed class Session
    {
        public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "residuum-tests-" + Environment.ProcessId) + Path.DirectorySeparatorChar;

        static Session()
        {
            Directory.CreateDirectory(DataFolder);
            Application.persistentDataPath = DataFolder;
            Scenes.Register();
        }

        private readonly StringWriter _output = new();
        private readonly Commands _commands;

        public Session(bool touch = false, bool ar = false)
        {
            ARSession.deviceAvailable = ar;
            Input.mousePresent = !touch;
            Input.touchSupported = touch;
            Input.touches = Array.Empty<Touch>();
            Input.SetMouseButton(0, false);
            Screen.width = 1920;
            Screen.height = 1080;
            Console.SetOut(_output);
            _commands = new Commands(touch, _output);
            Engine.LoadScene("load");
        }

        /// <summary>Runs the commands and returns what they printed.</summary>
        public string Run(params string[] lines)
        {
            var start = _output.ToString().Length;
            foreach (var line in lines) _commands.Run(line);
            return _output.ToString().Substring(start);
        }

        /// <summary>Runs frames until the scene is up.</summary>
        public Session Until(string scene)
        {
            for (var i = 0; i < 1000 && Engine.ActiveScene != scene; i++) Engine.Frame();
            Assert.Equal(scene, Engine.ActiveScene);
            return this;
        }

        /// <summary>From the start to a new game's main scene, with the menu's toggles set first.</summary>
        public static Session NewGame(bool debug = false, bool touch = false, bool ar = false)
        {
            Data.Delete();
            var session = new Session(touch, ar).Until("menu");
            session.Run("frames 5", "click Options", "toggle Debug Mode " + (debug ? "on" : "off"), "click Back", "click New Game");
            return session.Until("main");
        }

        public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    }
}
