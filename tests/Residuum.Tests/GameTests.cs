/*
 * Drives whole games through Session's scripted commands (frames, press, drag, release, tap,
 * click, wait, key) and checks the scene that results: the 9 x 9 starting node and its layout,
 * placing that node, the zoom overlay, the context-menu wedges, minions that build, gather, store,
 * remove and sift, the notes shown when an action is refused, edge costs, node randomizing and
 * task ids. Most tests begin from Session.Placed, which returns a game whose node is placed and
 * whose overlay is open. They then set stock or read results straight from static state such as
 * PuppetMaster, TaskQueue, Structure.Pool and Research. Session.Pick runs one named wedge on a
 * tile, and Session.RunUntil keeps stepping until a condition holds.
 */
using System.Collections.Generic;
using System.Linq;
using Residuum.Structure;
using Residuum.UI;
using TMPro;
using UnityEngine;
using Xunit;
using Type = Residuum.Structure.Structure.Type;

namespace Residuum.Tests
{
    /// <summary>A new game: the starting node, the zoom overlay, the menus, and minions that build and gather.</summary>
    public class GameTests
    {
        /// <summary>
        /// The pool tile's own item dictionary, so a write here gives the pool stock directly and a
        /// read shows what minions or belts have delivered.
        /// </summary>
        private static Dictionary<Inventory.Type, int> Pool => PuppetMaster.PoolTile.Inventory.ItemValue;
        /// <summary>
        /// Names of the children of the "Options" object, in child order, so assertions check the
        /// order of the wedges as well as which ones exist.
        /// </summary>
        private static string[] Wedges => GameObject.Find("Options").transform.Cast<Transform>().Select(t => t.name).ToArray();

        [Fact]
        public void NewGameBuildsTheStartingNode()
        {
            var session = Session.NewGame();
            // One frame lets the new game lay out its node; "texts" returns the visible UI text as
            // a single string, searched below with Contains.
            var texts = session.Run("frames 1", "texts");
            Assert.Same(Session.Interaction, global::Residuum.Interaction.Interaction.Instance);
            Assert.Contains("Nodes To Place: Nodes to Place: 1", texts);
            Assert.Contains("Environment Type: Simulated", texts);
            Assert.Contains("Hardware Type: Desktop", texts);
            // Keys each tile of the one placeable node by its grid (x, y) and converts its
            // structure to a Type, so the layout can be checked cell by cell.
            var tiles = Session.Interaction.placeableNodes.Single().tiles.ToDictionary(t => (t.position[0], t.position[1]), t => (Type)t.structure);
            // 9 columns by 9 rows gives the 81 tiles.
            Assert.Equal(81, tiles.Count);
            Assert.Equal(Type.Pool, tiles[(4, 4)]);
            // Tiles within one step of (4, 4) on both axes form the 3 x 3 block around the pool;
            // the 8 that are not the centre are all Extension, so the pool fills the whole block.
            Assert.Equal(8, tiles.Count(t => t.Value == Type.Extension && System.Math.Abs(t.Key.Item1 - 4) <= 1 && System.Math.Abs(t.Key.Item2 - 4) <= 1));
            Assert.Equal(Type.DirtHut, tiles[(4, 1)]);
            Assert.Equal(Type.Dirt, tiles[(1, 1)]);
            Assert.Equal(Type.Stone, tiles[(7, 1)]);
            Assert.Equal(new[] { Type.Forest, Type.Forest, Type.Forest }, new[] { tiles[(1, 7)], tiles[(2, 2)], tiles[(6, 6)] });
            Assert.Equal(Type.Residuum, tiles[(7, 7)]);
            // The starting node carries only Dirt, Stone, Forest and Residuum as resources; none
            // of these five types is rolled onto it.
            Assert.DoesNotContain(tiles.Values, t => t is Type.Water or Type.Dust or Type.Iron or Type.Gold or Type.Lead);

            session.Run("press 960 540", "release");
            // Placing the node turns the starting DirtHut at (4, 1) into a finished building
            // without any minion work.
            Assert.True(Session.At(4, 1).structure.IsConstructed);
        }
    
        [Fact]
        public void PressPlacesTheNodeDragMovesItReleaseCounts()
        {
            var session = Session.NewGame();
            // A press at this point places no node: nothing has been added to nodes, and the node
            // is still waiting in placeableNodes.
            session.Run("press 960 5000", "release");
            Assert.Empty(Session.Interaction.nodes);
            Assert.Single(Session.Interaction.placeableNodes);
            Assert.Contains("Nodes to Place: 1", session.Run("texts"));

            // Here the press itself places the node, and that node sits on the ground plane at y =
            // 0.
            session.Run("press 960 540");
            var node = Session.Interaction.nodes.Single();
            var hit = node.transform.position;
            Assert.Equal(0f, node.transform.position.y, 5);
            session.Run("drag 900 500");
            // The drag moves the placed node by more than 0.01 units while the mode stays Place.
            Assert.True(Vector3.Distance(hit, node.transform.position) > 0.01f);
            Assert.Equal(global::Residuum.Interaction.Interaction.InteractionMode.Place, Session.Interaction.mode);
            // Releasing commits the node: it leaves placeableNodes, the guide text drops to 0 and
            // is hidden, and the mode returns to View.
            session.Run("release");
            Assert.Empty(Session.Interaction.placeableNodes);
            Assert.Equal("Nodes to Place: 0", Session.Interaction.placeableNodesGuideText.text);
            Assert.False(Session.Interaction.placeableNodesGuideText.gameObject.activeSelf);
            Assert.Equal(global::Residuum.Interaction.Interaction.InteractionMode.View, Session.Interaction.mode);
        }

        [Fact]
        public void ZoomOverlayOpensPansZoomsAndCloses()
        {
            var session = Session.Placed();
            var overlay = Session.Overlay;
            Assert.True(overlay.open);
            var zoomTiles = overlay.tiles.SelectMany(row => row).ToList();
            Assert.Equal(81, zoomTiles.Count);
            // Each zoom tile mirrors its tile: it shows the same sprite and sits 50 overlay units
            // per grid step, so tile (4, 4) lands at (200, 200, 0).
            Assert.All(zoomTiles, z =>
            {
                Assert.Same(z.tile.structure.Sprite, z.structureImage.sprite);
                Assert.Equal(new Vector3(z.tile.position.x * 50, z.tile.position.y * 50), z.transform.localPosition);
            });
            Assert.Same(Residuum.PoolSprite, zoomTiles.Single(z => z.tile == Session.At(4, 4)).structureImage.sprite);

            // One scroll step of -2 leaves the overlay's x scale at 0.9.
            session.Run("scroll -2");
            Assert.Equal(0.9f, overlay.rectTransform.localScale.x, 4);
            var before = overlay.transform.position;
            // Holding the horizontal axis at 1 and then letting it go to 0 shifts the overlay 3
            // units to the left.
            session.Run("axis Horizontal 1", "axis Horizontal 0");
            Assert.Equal(before.x - 3, overlay.transform.position.x, 3);

            // The two seconds give Close time to finish: afterwards the tile lists are empty, no
            // ZoomTile child is left and the scale is back to one.
            session.Run("click Close", "wait 2");
            Assert.False(overlay.open);
            Assert.Empty(overlay.tiles);
            Assert.DoesNotContain(overlay.transform.Cast<Transform>(), t => t.GetComponent<ZoomTile>());
            Assert.Equal(Vector3.one, overlay.rectTransform.localScale);

            // A tap while the tiles still slide in, or while Close still destroys them, opens nothing more.
            session.Run("tap tile 4 4", "tap tile 4 4", "wait 2");
            // The second tap arrives while the first one's tiles are still appearing, yet only one
            // set of 81 tiles exists, not 162.
            Assert.Equal(81, overlay.tiles.Sum(row => row.Count));
            // Ten frames after Close the tiles are still being removed, so a tap at that moment
            // leaves the overlay closed and empty.
            session.Run("click Close", "frames 10", "tap tile 4 4", "wait 2");
            Assert.False(overlay.open);
            Assert.Empty(overlay.tiles);
        }

        [Fact]
        public void ContextMenuOffersTheTilesOptionsAndRunsTheOneDraggedOnto()
        {
            var session = Session.Placed();
            // Pressing on the pool's zoom tile opens the wedge menu, and it stays open while the
            // press is held.
            session.Run("press zoom 4 4");
            Assert.Equal(new[] { "Resources", "Incubate" }, Wedges);
            // Releasing without a drag runs nothing; a press and release elsewhere dismisses the
            // menu, and one frame later the wedges are gone.
            session.Run("release", "press 10 10", "release", "frames 1");
            Assert.Empty(Wedges);

            session.Run("press zoom 7 7");
            // The Residuum tile offers Sift on top of Collect and Remove, while the Stone tile at
            // (7, 1) offers only Collect and Remove.
            Assert.Equal(new[] { "Sift", "Collect", "Remove" }, Wedges);
            session.Run("release", "press 10 10", "release", "press zoom 7 1");
            Assert.Equal(new[] { "Collect", "Remove" }, Wedges);
            session.Run("release", "press 10 10", "release");
            var empty = Session.EmptyTile;
            session.Run($"press zoom {empty.position.x} {empty.position.y}");
            // An empty tile offers Build only.
            Assert.Equal(new[] { "Build" }, Wedges);
            session.Run("release", "press 10 10", "release");
            // Setting the type directly leaves a DirtHut that is not yet constructed, and for that
            // the one wedge offered is Construct.
            empty.StructureType = Type.DirtHut;
            session.Run($"press zoom {empty.position.x} {empty.position.y}");
            Assert.Equal(new[] { "Construct" }, Wedges);
            session.Run("release", "press 10 10", "release");

            // A wedge passed over on the way runs nothing; the release runs the one the drag ends on.
            session.Run("press zoom 4 4", "drag Resources", "drag Incubate", "release");
            // The drag ends on Incubate, so a minion exists, and Resources, which was only passed
            // over, did not open the pool menu.
            Assert.NotEmpty(PuppetMaster.Minions);
            Assert.False(Session.Overlay.poolMenu.gameObject.activeSelf);

            // Picking Resources opens the pool menu; one frame later the wedge menu has been taken
            // down.
            Session.Pick(session, Session.At(4, 4), "Resources");
            Assert.True(Session.Overlay.poolMenu.gameObject.activeSelf);
            session.Run("frames 1");
            Assert.Empty(Wedges);
        }
    
        [Fact]
        public void IncubateFillsThePoolUpToItsHouses()
        {
            var session = Session.Placed();
            Session.Pick(session, Session.At(4, 4), "Incubate");
            // The minion appears both in the global PuppetMaster list and in the pool's own list.
            Assert.Single(PuppetMaster.Minions);
            Assert.Single(Structure.Pool.instance.Minions);
            Session.Pick(session, Session.At(4, 4), "Incubate");
            // A second Incubate adds nobody, because one minion already fills the pool's capacity
            // of 1 (MaxMinions starts at 1, as checked further down).
            Assert.Single(PuppetMaster.Minions);
        }

        [Fact]
        public void BuildingNeedsAMinionAndTheCostThenAMinionCarriesIt()
        {
            var session = Session.Placed();
            var empty = Session.EmptyTile;
            Session.Pick(session, empty, "Build");
            // The building menu lists its buttons in this order: ThinkingSpot first, then DirtHut.
            Assert.Equal(new[] { "ThinkingSpotButton", "DirtHutButton" }, Session.Overlay.buildingMenu.content.transform.Cast<Transform>().Select(t => t.name));
            // Without any minion the build is refused, a note says why, and the tile stays
            // Nothing.
            session.Run("click DirtHutButton", "wait 2");
            Assert.Equal("You need a minion to create a structure! Try incubating one at your pool.", Session.Note);
            Assert.Equal(Type.Nothing, empty.StructureType);

            // Reopens the overlay on the pool's node so its tiles can be tapped again.
            session.Run("tap tile 4 4", "wait 2");
            Session.Pick(session, Session.At(4, 4), "Incubate");

            // With 10 Dirt in the pool the DirtHut is affordable; by the end the pool holds 0, so
            // this build used all 10.
            Pool[Inventory.Type.Dirt] = 10;
            session.Run("tap tile 4 4", "wait 2");
            Session.Pick(session, empty, "Build");
            session.Run("click DirtHutButton", "frames 1");
            // The click places the structure right away, but unfinished and fully transparent
            // (alpha 0 on every renderer) until a minion builds it.
            Assert.Equal(Type.DirtHut, empty.StructureType);
            Assert.False(empty.structure.IsConstructed);
            Assert.All(empty.structure.renderers, r => Assert.Equal(0f, r.material.color.a));
            session.Run("wait 2");
            // Two seconds after a successful build order, the overlay has closed.
            Assert.False(Session.Overlay.open);
            Session.RunUntil(session, () => empty.structure.IsConstructed);
            Assert.Equal(0, Pool[Inventory.Type.Dirt]);
            // After construction the renderers fade in to above 0.95 alpha, and the minion has no
            // task left.
            Session.RunUntil(session, () => empty.structure.renderers.All(r => r.material.color.a > 0.95f));
            Assert.Null(PuppetMaster.Minions[0].GetComponent<Minion>().CurrentTask);

            session.Run("tap tile 4 4", "wait 2");
            Session.Pick(session, Session.At(1, 1), "Collect");
            // On a Dirt tile, Collect opens a building menu that offers only the DirtHole.
            Assert.Equal(new[] { "DirtHoleButton" }, Session.Overlay.buildingMenu.content.transform.Cast<Transform>().Select(t => t.name));
            session.Run("press zoom 7 1", "drag Collect", "release");
            // Collect on the Stone tile at (7, 1) is refused with a note instead of opening a
            // menu.
            Assert.Equal("You don't know how to collect this resource.", Session.Note);
        }

        [Fact]
        public void OneMinionBuildsEveryWallQueuedWhileItBuilds()
        {
            // Debug mode, with a minion already incubated, so walls can be queued right away.
            var session = Session.Placed(debug: true, minion: true);
            var walls = new List<Tile>();
            // Each call takes a new empty tile, orders a DirtWall there, and reopens the pool's
            // overlay so the next call can tap tiles.
            void Place()
            {
                walls.Add(Session.EmptyTile);
                Session.Pick(session, walls[^1], "Build");
                session.Run("click DirtWallButton", "wait 2", "tap tile 4 4", "wait 2");
            }
            Place();
            Place();
            // The step that finishes the first wall is the one in which the minion takes the second's task.
            Session.RunUntil(session, () => walls[0].structure.IsConstructed, "frames 1", 3600);
            // At the moment the first wall finishes, the only minion's current task is already the
            // second wall.
            Assert.Same(walls[1], PuppetMaster.Minions[0].GetComponent<Minion>().CurrentTask?.Tile);
            Place();
            // The output of the wait is kept so the test can check that it never printed an
            // exception.
            var output = session.Run("wait 60");
            Assert.All(walls, wall => Assert.True(wall.structure.IsConstructed));

            // A pool that runs short aborts the build and the carried Dirt goes back to it.
            var pool = Session.At(4, 4).Inventory.ItemValue;
            // The pool starts at 90 Dirt and two more walls are queued; 40 are left at the end, so
            // 50 stay spent and whatever the minion was carrying for the build it could not pay
            // for has gone back into the pool.
            pool[Inventory.Type.Dirt] = 90;
            Place();
            Place();
            output += session.Run("wait 60");
            Assert.Equal(40, pool[Inventory.Type.Dirt]);
            Assert.Null(PuppetMaster.Minions[0].GetComponent<Minion>().CurrentTask);
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void MinionsGatherStoreRemoveAndSift()
        {
            var session = Session.Placed();
            Session.Pick(session, Session.At(4, 4), "Incubate");
            Session.Pick(session, Session.At(1, 1), "Collect");
            session.Run("click DirtHoleButton");
            var hole = Session.At(1, 1);
            // Collect on the Dirt tile plus a DirtHole click gives a hole that the incubated
            // minion builds.
            Session.RunUntil(session, () => hole.structure.IsConstructed);
            // A hole finished at the end of a frame makes its first unit in the next one.
            session.Run("frames 1");
            var dirt = hole.Inventory.ItemValue[Inventory.Type.Dirt];
            session.Run("wait 3.05");
            // Over 3.05 seconds the hole produces 2 Dirt.
            Assert.Equal(dirt + 2, hole.Inventory.ItemValue[Inventory.Type.Dirt]);
            // Starting from 9, another 3.05 seconds would make 11, yet the hole stops at 10, and
            // its world display shows that number.
            hole.Inventory.ItemValue[Inventory.Type.Dirt] = 9;
            session.Run("wait 3.05");
            Assert.Equal(10, hole.Inventory.ItemValue[Inventory.Type.Dirt]);
            Assert.Equal("10", hole.structure.WorldDisplay.GetComponentInChildren<TextMeshProUGUI>().text);

            session.Run("tap tile 4 4", "wait 2");
            // Store sends a minion to carry the hole's stock to the pool until the pool holds the
            // 10 Dirt.
            Session.Pick(session, hole, "Store");
            Session.RunUntil(session, () => Pool[Inventory.Type.Dirt] == 10);

            var forests = Session.Interaction.nodes.Last().tiles.SelectMany(c => c).Where(t => t.StructureType == Type.Forest).ToList();
            Session.Pick(session, forests[0], "Remove");
            // Removing a Forest puts 5 Wood into the pool and clears the tile to Nothing.
            Session.RunUntil(session, () => Pool[Inventory.Type.Wood] == 5);
            Assert.Equal(Type.Nothing, forests[0].StructureType);

            // Every other Stone on the node is cleared, so the tile at (7, 1) is the node's last
            // Stone.
            foreach (var stone in Session.Interaction.nodes.Last().tiles.SelectMany(c => c).Where(t => t.StructureType == Type.Stone && t != Session.At(7, 1)))
                stone.StructureType = Type.Nothing;
            Session.Pick(session, Session.At(7, 1), "Remove");
            // Removing the last Stone is refused with a note, and the tile stays Stone.
            Session.RunUntil(session, () => Session.Note == "You need at least one of each resource on the starting node.");
            Assert.Equal(Type.Stone, Session.At(7, 1).StructureType);

            Session.Pick(session, Session.At(7, 7), "Sift");
            // Sifting Residuum puts 10 ResiduumMaterial into the pool and leaves the tile as
            // Residuum.
            Session.RunUntil(session, () => Pool[Inventory.Type.ResiduumMaterial] == 10);
            Assert.Equal(Type.Residuum, Session.At(7, 7).StructureType);

            var hut = Session.EmptyTile;
            hut.StructureType = Type.DirtHut;
            // With only 4 Dirt, Construct ends in a note asking for more Dirt, the minion is left
            // with no task, and the pool keeps its 4.
            Pool[Inventory.Type.Dirt] = 4;
            Session.Pick(session, hut, "Construct");
            Session.RunUntil(session, () => Session.Note.EndsWith("more Dirt.") && PuppetMaster.Minions[0].GetComponent<Minion>().CurrentTask == null);
            Assert.Equal(4, Pool[Inventory.Type.Dirt]);
        }

        [Fact]
        public void KeysHAndTPrintStructuresAndTasks()
        {
            var session = Session.Placed();
            Session.Pick(session, Session.At(7, 7), "Sift");
            // Key H prints one line per structure, with its tile, class and constructed flag;
            // Extension tiles are not listed.
            var structures = session.Run("key H");
            Assert.Contains("Tile: (4.00, 1.00) | Residuum.Structure.House.DirtHut | Constructed: True", structures);
            Assert.Contains("Tile: (4.00, 4.00) | Residuum.Structure.Pool | Constructed: True", structures);
            Assert.DoesNotContain("Extension", structures);
            var id = TaskQueue.Tasks.Single().UniqueID;
            // Key T prints each queued task with its id, type and tile; here the only task is the
            // Sift just ordered.
            Assert.Contains("ID: " + id + " | Type: MineResource | Tile: (7.00, 7.00)", session.Run("key T"));
        }
    
        [Fact]
        public void EdgeCostFollowsTheTileEntered()
        {
            // Running the session until the menu gives the scene the tests below need, without
            // starting a game.
            new Session().Until("menu");
            var graph = new Pathfinder.Graph();
            // A node with no tile, used as the start of every edge below.
            var waypoint = new Pathfinder.Graph.Node(new Pathfinder.Graph.Node[0], null, graph, Vector3.zero);
            // Builds an edge of base weight 3 from the waypoint either back to itself (no type) or
            // to a new node on a new tile of the given type, and returns that edge's weight.
            float Cost(Type? type)
            {
                var end = waypoint;
                if (type is { } t)
                {
                    var tile = Object.Instantiate(Residuum.TilePrefab).GetComponent<Tile>();
                    tile.StructureType = t;
                    end = new Pathfinder.Graph.Node(new Pathfinder.Graph.Node[0], tile, graph, Vector3.zero);
                }
                return new Pathfinder.Graph.Edge(waypoint, end, 3).Weight;
            }
            // Entering no tile or an empty tile keeps the base 3; Water sets 100, Forest doubles
            // the weight to 6, and a DirtHut sets 10000.
            Assert.Equal(3, Cost(null));
            Assert.Equal(3, Cost(Type.Nothing));
            Assert.Equal(100, Cost(Type.Water));
            Assert.Equal(6, Cost(Type.Forest));
            Assert.Equal(10000, Cost(Type.DirtHut));
        }

        [Fact]
        public void NodeRollsEmptyTilesByWeightAndSpreadsOnlyWhatNeighboursHold()
        {
            var session = new Session().Until("menu");
            var node = new GameObject("Node").AddComponent<Node>();
            node.Initialize(new Pathfinder.Graph(), true, false);
            var tiles = node.tiles.SelectMany(c => c).ToList();
            // The centre tile holds a building that neither Randomize nor SpreadResources may
            // overwrite.
            node.tiles[4][4].StructureType = Type.DirtHut;
            var rolled = new List<Type>();
            // Each of the 20 rounds clears the 80 other tiles, waits a frame, rolls again and
            // records the results, which gives 1600 samples.
            for (var round = 0; round < 20; round++)
            {
                foreach (var tile in tiles.Where(t => t.StructureType != Type.DirtHut)) tile.StructureType = Type.Nothing;
                session.Run("frames 1");
                node.Randomize(false);
                rolled.AddRange(tiles.Where(t => t.StructureType != Type.DirtHut).Select(t => t.StructureType));
                Assert.Equal(Type.DirtHut, node.tiles[4][4].StructureType);
            }
            // Randomize never rolls Extension, NothingResource, or any type that comes after
            // NothingResource in the enum.
            Assert.DoesNotContain(rolled, t => t is Type.Extension or Type.NothingResource or > Type.NothingResource);
            // Around two thirds of the rolls are empty (60 to 73 percent) and about a fifth are
            // Forest (15 to 25 percent).
            Assert.InRange(rolled.Count(t => t == Type.Nothing) / (float)rolled.Count, 0.6f, 0.73f);
            Assert.InRange(rolled.Count(t => t == Type.Forest) / (float)rolled.Count, 0.15f, 0.25f);

            foreach (var tile in tiles.Where(t => t.StructureType != Type.DirtHut)) tile.StructureType = Type.Nothing;
            // Only two opposite corners hold resources before the spread.
            node.tiles[0][0].StructureType = Type.Water;
            node.tiles[8][8].StructureType = Type.Stone;
            node.SpreadResources();
            // The spread only copies types that neighbouring tiles already hold, so no Forest,
            // Dirt or other new type appears, and the DirtHut stays in place.
            Assert.All(tiles, t => Assert.Contains(t.StructureType, new[] { Type.Nothing, Type.Water, Type.Stone, Type.DirtHut }));
            Assert.Equal(Type.DirtHut, node.tiles[4][4].StructureType);
        }

        [Fact]
        public void BuildingMenuNamesTheFirstShortfallAndThenTheOtherResources()
        {
            var session = Session.Placed();
            Session.Pick(session, Session.At(4, 4), "Incubate");
            // Unlocks the Brewery so its button appears in the building menu.
            Research.UnlockedTech[Research.Technologies.Brewery] = true;
            var empty = Session.EmptyTile;
            // Each call tries a Brewery on the same empty tile; every attempt is refused, so the
            // tile stays Nothing.
            void Place()
            {
                session.Run("tap tile 4 4", "wait 2");
                Session.Pick(session, empty, "Build");
                session.Run("click BreweryButton", "wait 2");
                Assert.Equal(Type.Nothing, empty.StructureType);
            }
            Place();
            // With the pool short of everything, the note gives the shortfall of the first
            // resource, 500 Dirt, and then names the others.
            Assert.Equal("You need 500 more Dirt, Wood, Stone, Residuum to create this structure.", Session.Note);
            Pool[Inventory.Type.Dirt] = 500;
            // Once Dirt is met, Wood comes first: 1000 needed minus the 10 held gives 990.
            Pool[Inventory.Type.Wood] = 10;
            Place();
            Assert.Equal("You need 990 more Wood, Stone, Residuum to create this structure.", Session.Note);
            Pool[Inventory.Type.Wood] = 1000;
            Pool[Inventory.Type.Stone] = 1000;
            Place();
            // When Dirt, Wood and Stone are all met, only Residuum is named, with no amount.
            Assert.Equal("You need Residuum to create this structure.", Session.Note);
        }

        [Fact]
        public void MaxMinionsCountsLiveHousesAndIncubateFillsUpToIt()
        {
            var session = Session.Placed();
            // At the start the single DirtHut allows one minion.
            Assert.Equal(1, Structure.Pool.MaxMinions);
            var empties = Session.Interaction.nodes.Last().tiles.SelectMany(c => c).Where(t => t.StructureType == Type.Nothing).Take(5).ToList();
            empties[0].StructureType = Type.LogCabin;
            empties[1].StructureType = Type.StoneHouse;
            empties[2].StructureType = Type.Farm;
            empties[3].StructureType = Type.HunterShack;
            empties[4].StructureType = Type.MagisteelHouse;
            // Five more houses of different kinds raise the limit to 15.
            Assert.Equal(15, Structure.Pool.MaxMinions);

            // Taking away the MagisteelHouse drops the limit to 8: CreateMinion(2) and an Incubate
            // together fill the pool to exactly 8, so that house was worth 7.
            empties[4].StructureType = Type.Nothing;
            Structure.Pool.instance.CreateMinion(2);
            Session.Pick(session, Session.At(4, 4), "Incubate");
            Assert.Equal(8, Structure.Pool.instance.Minions.Count);
            Structure.Pool.instance.CreateMinion(1);
            // A further CreateMinion past the limit adds nobody to the global list.
            Assert.Equal(8, PuppetMaster.Minions.Count);
        }

        [Fact]
        public void TaskIdsRiseByOneAcrossReloads()
        {
            Session.Placed();
            var first = TaskQueue.CreateTask(Task.TaskTypes.MineResource, Session.At(7, 7), 1).UniqueID;
            var second = TaskQueue.CreateTask(Task.TaskTypes.RemoveResource, Session.At(1, 1), 1).UniqueID;
            // ReloadLists empties the task list but keeps the id counter running, so the next
            // task's id is first + 2 and not a restart.
            TaskQueue.ReloadLists();
            Assert.Empty(TaskQueue.Tasks);
            Assert.Equal(new[] { first + 1, first + 2 }, new[] { second, TaskQueue.CreateTask(Task.TaskTypes.MineResource, Session.At(7, 7), 1).UniqueID });
        }
    }
}
