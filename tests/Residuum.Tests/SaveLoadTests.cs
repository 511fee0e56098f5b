/*
 * Tests save a game with "Save & Exit" and restore it with "Load Game", both within one Session
 * and from a new Session. After loading they check structures, unlocks, pool amounts, minions and
 * the task queue, and that "New Game" deletes the save and starts from default state. Helpers
 * place the node with a fixed press, find a structure by position in Factory.TilesWithStructures,
 * and write raw BinaryFormatter graphs to the save path to test how the loader treats unexpected
 * types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Residuum.Structure;
using Residuum.Structure.Collector;
using Residuum.Structure.Research;
using UnityEngine;
using Xunit;

namespace Residuum.Tests
{
    /// <summary>Save &amp; Exit, Load Game within one run and across runs, and the save file itself.</summary>
    public class SaveLoadTests
    {
        /// <summary>
        /// A serializable type defined in the test assembly, so it lies outside the game's own
        /// types and the loader should refuse it.
        /// </summary>
        [Serializable]
        public class Foreign
        {
            public int value;
        }

        /// <summary>
        /// Lets the scene settle, then presses and releases at screen point 960,540 to place the
        /// node.
        /// </summary>
        private static readonly string[] PlaceTheNode = { "frames 5", "press 960 540", "release", "wait 1" };

        /// <summary>
        /// Single throws unless exactly one structure sits at (i, j), so a missing or duplicated
        /// structure fails the test here.
        /// </summary>
        private static T At<T>(int i, int j) where T : Structure.Structure =>
            (T)Factory.TilesWithStructures.Single(pair => pair.Key.position == new Vector2(i, j)).Value;

        /// <summary>"I J" of the first empty tile of the placed node (resources spread at random).</summary>
        private static string Empty()
        {
            // Formatted as "I J" so it can be appended to commands such as "press zoom".
            var tile = Session.EmptyTile;
            return tile.position.x + " " + tile.position.y;
        }

        /// <summary>A debug game: the node placed, a minion, a thinking spot on the first empty tile and a mine on the residuum that wait for their work.</summary>
        private static Session PlayThenSaveAndExit()
        {
            var session = Session.NewGame(debug: true);
            session.Run(PlaceTheNode);
            // Incubates a minion at the pool tile (4, 4), orders a thinking spot on the empty tile
            // and a mine on (7, 7), then waits only briefly, so work is still queued when the game
            // is saved.
            session.Run("tap tile 4 4", "wait 2", "press zoom 4 4", "drag Incubate", "release", "wait 1",
                "press zoom " + Empty(), "drag Build", "release", "frames 2", "click ThinkingSpotButton", "wait 3",
                "tap tile 4 4", "wait 2", "press zoom 7 7", "drag Collect", "release", "frames 2", "click Mine2Button", "wait 3");
            Assert.NotEmpty(TaskQueue.Tasks);
            session.Run("click Save & Exit");
            // Save & Exit writes the save file before returning to the menu scene.
            Assert.True(File.Exists(Data.SavePath));
            return session.Until("menu");
        }

        [Fact]
        public void SaveAndExitThenLoadGameInTheSameRun()
        {
            var session = PlayThenSaveAndExit();
            session.Run("frames 5", "click Load Game");
            session.Until("main").Run("frames 2");
            // After loading, debug mode is off, the node must be placed again, and no tasks or
            // minions exist until then.
            Assert.False(Residuum.DebugMode);
            Assert.Single(Session.Interaction.placeableNodes);
            Assert.Empty(TaskQueue.Tasks);
            Assert.Empty(PuppetMaster.Minions);

            var output = session.Run(PlaceTheNode);
            output += session.Run("tap tile 4 4", "wait 2");
            // Debug-game values come back from the save even without debug mode: every technology
            // is unlocked and Stone is int.MaxValue.
            Assert.All(Research.UnlockedTech.Values, Assert.True);
            Assert.Equal(int.MaxValue, Pool.instance.Tile.Inventory.ItemValue[Inventory.Type.Stone]);
            Assert.True(At<AdvancedMine>(7, 7).IsConstructed);
            var spot = (ThinkingSpot)Factory.TilesWithStructures.Values.Single(structure => structure is ThinkingSpot);
            Assert.True(spot.IsConstructed);
            // The restored thinking spot has its world display rebuilt, not only its data.
            Assert.NotNull(spot.WorldDisplay);

            output += session.Run("press zoom 4 4", "drag Incubate", "release", "wait 1", "press zoom 4 4", "drag Incubate", "release", "frames 2");
            Assert.Single(PuppetMaster.Minions);
            // Building a dirt wall checks that the restored unlocks and a new minion still work
            // together after loading.
            output += session.Run("press zoom " + Empty(), "drag Build", "release", "frames 2", "click DirtWallButton", "wait 20");
            Assert.True(Factory.TilesWithStructures.Values.Single(structure => structure is Structure.Wall.DirtWall).IsConstructed);
            // The collected output of every command is scanned for any exception text.
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void LoadGameInTheNextRunThenNewGameStartsFresh()
        {
            PlayThenSaveAndExit();
            // A new Session stands for the next run, so loading must work from the file alone.
            var session = new Session().Until("menu");
            session.Run("frames 5", "click Load Game");
            session.Until("main").Run(PlaceTheNode);
            var output = session.Run("tap tile 4 4", "wait 2");
            Assert.True(Factory.TilesWithStructures.Values.Single(structure => structure is ThinkingSpot).IsConstructed);
            Assert.All(Research.UnlockedTech.Values, Assert.True);
            Assert.Equal(int.MaxValue, Pool.instance.Tile.Inventory.ItemValue[Inventory.Type.Dirt]);
            Assert.DoesNotContain("Exception", output);

            session.Run("click Save & Exit");
            session.Until("menu").Run("frames 5", "click New Game");
            // Starting a new game deletes the save file.
            Assert.False(File.Exists(Data.SavePath));
            session.Until("main").Run(PlaceTheNode);
            // A fresh game has exactly four technologies unlocked, no Dirt and no thinking spot.
            Assert.Equal(4, Research.UnlockedTech.Count(tech => tech.Value));
            Assert.Equal(0, Pool.instance.Tile.Inventory.ItemValue[Inventory.Type.Dirt]);
            Assert.DoesNotContain(Factory.TilesWithStructures.Values, structure => structure is ThinkingSpot);
        }

        [Fact]
        public void TheSaveLandsInsideTheDataFolder()
        {
            Session.Placed().Run("click Save & Exit");
            // The save is written as residuum.save directly inside the data folder.
            Assert.True(File.Exists(Path.Combine(Session.DataFolder, "residuum.save")));
        }

        [Fact]
        public void BeltsAndWallsSideBySideComeBackFromASave()
        {
            var session = Session.Placed();
            // Structure types are set directly on the tiles, so the save holds belts and walls
            // that no minion built.
            foreach (var (i, j) in new[] { (1, 6), (2, 6) }) Session.At(i, j).StructureType = Structure.Structure.Type.ConveyorBelt;
            foreach (var (i, j) in new[] { (6, 1), (6, 2) }) Session.At(i, j).StructureType = Structure.Structure.Type.DirtWall;
            session.Run("click Save & Exit");
            session.Until("menu").Run("frames 5", "click Load Game");
            session.Until("main").Run(PlaceTheNode);
            // "key H" prints a listing in the form "position | type", which is matched against the
            // expected structures.
            var output = session.Run("tap tile 4 4", "wait 2", "key H");
            Assert.DoesNotContain("Exception", output);
            foreach (var listed in new[] { "(4.00, 4.00) | Residuum.Structure.Pool", "(4.00, 1.00) | Residuum.Structure.House.DirtHut",
                         "(1.00, 6.00) | Residuum.Structure.Conveyor", "(2.00, 6.00) | Residuum.Structure.Conveyor",
                         "(6.00, 1.00) | Residuum.Structure.Wall.DirtWall", "(6.00, 2.00) | Residuum.Structure.Wall.DirtWall" })
                Assert.Contains(listed, output);

            // The walls turn toward each other as new ones do; the first belt, powered, passes its items to the second.
            Assert.All(new[] { Session.At(6, 1), Session.At(6, 2) }, t => Assert.Equal(90f, t.structure.InstantiatedPrefab.transform.rotation.eulerAngles.y, 1));
            // Powering the first belt makes it pass all 4 Dirt to the second within 1.2 s.
            Session.At(1, 6).structure.IsPowered = true;
            Session.At(1, 6).Inventory.ItemValue[Inventory.Type.Dirt] = 4;
            session.Run("wait 1.2");
            Assert.Equal(4, Session.At(2, 6).Inventory.ItemValue[Inventory.Type.Dirt]);
        }

        [Fact]
        public void LoadGameBringsTheSavedMinionsBackOnceAndANewGameNone()
        {
            var session = Session.Placed(debug: true, minion: true);
            var hut = Session.EmptyTile;
            Session.Pick(session, hut, "Build");
            session.Run("click DirtHutButton");
            Session.RunUntil(session, () => hut.structure.IsConstructed);
            session.Run("tap tile 4 4", "wait 2");
            Session.Pick(session, Session.At(4, 4), "Incubate");
            // The hut allows a second minion, so incubating brings the count to two.
            Assert.Equal(2, PuppetMaster.Minions.Count);
            session.Run("click Save & Exit");
            session.Until("menu").Run("frames 5", "click Load Game");
            session.Until("main").Run(PlaceTheNode);
            session.Run("tap tile 4 4", "wait 2");
            Assert.Equal(2, PuppetMaster.Minions.Count);
            // No notification appears on load, and the saved minions come back once, not doubled.
            Assert.Equal("", Session.Note);

            Session.Pick(session, Session.At(7, 7), "Sift");
            Session.Pick(session, Session.At(7, 7), "Sift");
            // A minion takes a task on a fixed step; one frame in six holds none, two frames always one.
            session.Run("frames 2");
            // Both Sift tasks have left the queue within two frames.
            Assert.Empty(TaskQueue.Tasks);

            session.Run("click Save & Exit");
            session.Until("menu").Run("frames 5", "click New Game");
            session.Until("main").Run(PlaceTheNode);
            session.Run("tap tile 4 4", "wait 2");
            // A new game after that save starts with no minions.
            Assert.Empty(PuppetMaster.Minions);
        }

        [Fact]
        public void TheBinderRefusesTypesFromOutsideTheGame()
        {
            var session = new Session().Until("menu");
            Write(new Foreign { value = 1 });
            session.Run("frames 5");
            var output = session.Run("click Load Game", "frames 2");
            // The load error names the unexpected type by its full name.
            Assert.Contains("SerializationException: Unexpected type in save file: " + typeof(Foreign).FullName, output);

            // A collection from the core library is refused when it carries a type from outside.
            Write(new List<ArrayList> { new ArrayList() });
            // Calling Data.Load directly throws as well, and Data.Delete then removes the rejected
            // file.
            Assert.Throws<SerializationException>(() => Data.Load());
            Data.Delete();
        }

        private static void Write(object graph)
        {
            using var stream = new FileStream(Data.SavePath, FileMode.Create);
#pragma warning disable SYSLIB0011
            new BinaryFormatter().Serialize(stream, graph);
#pragma warning restore SYSLIB0011
        }
    }
}
