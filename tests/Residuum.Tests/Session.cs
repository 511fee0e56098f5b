using System;
using System.IO;
using System.Linq;
using Residuum.Player;
using Residuum.UI;
using TMPro;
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
        public static readonly string DataFolder = Path.Combine(Path.GetTempPath(), "residuum-tests-" + Environment.ProcessId);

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

        /// <summary>A new game with its starting node placed, its zoom overlay open and (if asked) a minion incubated.</summary>
        public static Session Placed(bool debug = false, bool minion = false)
        {
            var session = NewGame(debug);
            session.Run("press 960 540", "release", "tap tile 4 4", "wait 2");
            if (minion) Pick(session, PuppetMaster.PoolTile, "Incubate");
            return session;
        }

        public static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();

        public static Interaction.Interaction Interaction => Find<Interaction.Interaction>("Main");
        public static ZoomOverlay Overlay => Find<ZoomOverlay>("Zoom Overlay");

        /// <summary>Tile (i, j) of the newest node.</summary>
        public static Tile At(int i, int j) => Interaction.nodes.Last().tiles[i][j];

        /// <summary>The first empty tile of the newest node.</summary>
        public static Tile EmptyTile => Interaction.nodes.Last().tiles.SelectMany(c => c).First(t => t.StructureType == Structure.Structure.Type.Nothing);

        public static TextMeshProUGUI NotificationText => Overlay.notificationPopup.transform.GetChild(0).GetComponent<TextMeshProUGUI>();

        /// <summary>The notification's text while it shows, else "".</summary>
        public static string Note => NotificationText.gameObject.activeInHierarchy ? NotificationText.text : "";

        /// <summary>Picks the option from the context menu of the tile's zoom tile.</summary>
        public static void Pick(Session session, Tile tile, string option) =>
            session.Run($"press zoom {tile.position.x} {tile.position.y}", "drag " + option, "release");

        /// <summary>Runs the step (a tenth of a second by default) until done holds, at most the given times (a minute), then asserts it holds.</summary>
        public static void RunUntil(Session session, Func<bool> done, string step = "frames 6", int times = 600)
        {
            for (var i = 0; i < times && !done(); i++) session.Run(step);
            Assert.True(done());
        }

        /// <summary>Puts the structure's cost on its tile, as if minions had carried it there.</summary>
        public static void PutCost(Tile tile)
        {
            foreach (var cost in tile.structure.ResourceCost) tile.Inventory.ItemValue[cost.Key] = cost.Value;
        }
    }
}
