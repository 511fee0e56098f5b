/*
 * Plays whole games through Session by feeding it scripted commands, such as presses, drags, taps,
 * waits, clicks, scrolls and key presses, and then asserts on what the game shows. Most tests
 * begin with Started, which places the first node, opens its overlay on tile 4 4 and by default
 * incubates one minion. Place then builds a structure through that overlay, and Finish completes
 * it with the minion that Started made. Markers and Shown count a structure's visible health
 * markers, and Gremlin spawns a gremlin at a chosen spot. The checks read statics such as Session,
 * PuppetMaster and Research, so they describe whichever game the test last started or loaded.
 */
using System.Linq;
using Residuum.Interaction.Paradigms.Hardware;
using Residuum.Scene;
using Residuum.Structure.Tower;
using Residuum.UI;
using UnityEngine;
using UnityEngine.XR.ARFoundation;
using Xunit;
using T = Residuum.Structure.Structure.Type;

namespace Residuum.Tests
{
    /// <summary>Towers and gremlins, walls, the Monolith's new node, debug mode, the camera, notifications, touch and AR.</summary>
    public class DefenceWorldTests
    {
        // ---- helpers ----

        /// <summary>A new game with the first node placed at the screen's centre and its overlay open.</summary>
        private static Session Started(bool debug = true, bool touch = false, bool ar = false, bool minion = true)
        {
            var session = Session.NewGame(debug, touch, ar);
            // The press and release must come before the tap, because tile 4 4 belongs to the node
            // that the press places.
            session.Run("frames 2", "press 960 540", "release", "tap tile 4 4", "wait 2");
            // The one incubated minion is the builder that Finish moves about. It also fills the
            // pool, which is why the notification test's second Incubate is refused. Tests that
            // build nothing pass minion: false.
            if (minion) session.Run("press zoom 4 4", "drag Incubate", "release");
            return session;
        }

        /// <summary>
        /// This is a property, not a stored node, so after a save and load it names the reloaded
        /// game's node, as the restored-tower test needs.
        /// </summary>
        private static Node FirstNode => Session.Interaction.nodes[0];

        /// <summary>
        /// Returns the tile dx columns and dy rows away in the same node's grid, indexed by
        /// position x and then y. For example, At(tiles[1][4], 1, 0) is tiles[2][4]. An offset past
        /// the grid's edge throws.
        /// </summary>
        private static Tile At(Tile t, int dx, int dy) => t.node.tiles[(int)t.position.x + dx][(int)t.position.y + dy];

        /// <summary>Builds TYPE on the tile through the zoom overlay's Build option and the building menu.</summary>
        private static void Place(Session session, Tile tile, T type)
        {
            // Build is picked from the zoom overlay, so the overlay is reopened the way Started
            // opens it whenever an earlier step has closed it.
            if (!Session.Overlay.open) session.Run("tap tile 4 4", "wait 2");
            Session.Pick(session, tile, "Build");
            // The building menu's button is named after the enum value, so T.KokiumTower clicks
            // KokiumTowerButton.
            session.Run($"click {type}Button", "wait 2");
            // Checking the placement here makes a refused build fail inside this helper rather
            // than at some later assertion.
            Assert.Equal(type, tile.StructureType);
        }

        /// <summary>Finishes a placed structure at once: its resources are on the tile and a minion stands there.</summary>
        private static void Finish(Session session, Tile tile)
        {
            Session.PutCost(tile);
            // Runs up to ten frames, moving minion 0 onto the tile before each one. The loop ends
            // early once construction is done, and the assertion after it fails if ten frames were
            // not enough. This needs Started's minion.
            for (var i = 0; i < 10 && !tile.structure.IsConstructed; i++)
            {
                PuppetMaster.Minions[0].transform.position = tile.transform.position;
                session.Run("frames 1");
            }
            Assert.True(tile.structure.IsConstructed);
        }

        /// <summary>
        /// The markers are the children of the first child under the model's Canvas. Shown counts
        /// those whose own activeSelf is set, so a hidden parent does not change the count.
        /// </summary>
        private static GameObject Markers(Tile tile) => tile.structure.InstantiatedPrefab.transform.Find("Canvas").GetChild(0).gameObject;
        private static int Shown(GameObject markers) => Enumerable.Range(0, markers.transform.childCount).Count(i => markers.transform.GetChild(i).gameObject.activeSelf);

        /// <summary>
        /// Instantiate names a copy after its prefab with (Clone) added, and that name is how the
        /// AR session origin's instance is found.
        /// </summary>
        private static ARPlaneManager PlaneManager => GameObject.Find(Residuum.AugmentedSessionOriginPrefab.name + "(Clone)").GetComponent<ARPlaneManager>();

        private static Gremlin Gremlin(Tile tile, Vector3 offset)
        {
            // The newest gremlin is taken as the list's last entry and is then moved to the tile's
            // position plus the offset.
            PuppetMaster.SpawnGremlins(1, tile);
            var gremlin = PuppetMaster.Gremlins[^1];
            gremlin.transform.position = tile.transform.position + offset;
            return gremlin.GetComponent<Gremlin>();
        }

        // ---- one test a job ----

        [Fact]
        public void FirstTowerWarnsSendsThreeGremlinsAndShootsThemDown()
        {
            var session = Started();
            var tile = Session.EmptyTile;
            Place(session, tile, T.KokiumTower);
            // Allows up to thirty five-second waits, 150 seconds of game time, for the tower to
            // finish, and stops as soon as it is constructed.
            for (var i = 0; i < 30 && !tile.structure.IsConstructed; i++) session.Run("wait 5");
            session.Run("frames 2");
            Assert.Equal("Watch out! There are Gremlins coming for your resources!", Session.Note);
            Assert.True(PuppetMaster.CanGremlinsSpawn);
            Assert.Equal(3, PuppetMaster.Gremlins.Count);

            // They walk to the tower and strike it (a marker goes each ten) while it shoots them, one hit a
            // second; its 80 health outlasts them.
            for (var i = 0; i < 60 && PuppetMaster.Gremlins.Count > 0; i++) session.Run("wait 1");
            Assert.Empty(PuppetMaster.Gremlins);
            // A health between 1 and 79 means the tower was struck but still stands.
            Assert.InRange(tile.structure.Health, 1, 79);
            // Markers follow health in tens with the fraction dropped, so a health of 57 would
            // show five markers.
            Assert.Equal((int)tile.structure.Health / 10, Shown(Markers(tile)));
            Assert.Equal(T.KokiumTower, tile.StructureType);
        }

        [Fact]
        public void WallsBesideWallsTurnAndJoinIntoConnectors()
        {
            var session = Started();
            // Three tiles the random map may hold resources on, cleared as the game clears a tile.
            var a = FirstNode.tiles[1][4];
            foreach (var tile in new[] { a, At(a, 1, 0), At(a, 0, 1) }) tile.StructureType = T.Nothing;
            Place(session, a, T.DirtWall);
            Place(session, At(a, 1, 0), T.DirtWall);
            // With only its east neighbour, tile a keeps the straight wall model; the connector
            // appears only once the north wall is added.
            Assert.Equal("DirtWall(Clone)", a.structure.InstantiatedPrefab.name);
            Place(session, At(a, 0, 1), T.DirtWall);

            // a has walls east and north: the connector with those two arms; the north wall turns to face it.
            var model = a.structure.InstantiatedPrefab;
            Assert.Equal("DirtWallCorner(Clone)", model.name);
            // The arm children run west, east, south, north, as the corner test's 1010, 1110 and
            // 1111 show, so the east and north arms are indices 1 and 3.
            Assert.Equal(new[] { false, true, false, true }, Enumerable.Range(0, 4).Select(i => model.transform.GetChild(i).gameObject.activeSelf));
            // The angles are compared to one decimal place: the north wall turns 90 degrees about
            // y, while the east wall keeps 0.
            Assert.Equal(90f, At(a, 0, 1).structure.InstantiatedPrefab.transform.rotation.eulerAngles.y, 1);
            Assert.Equal(0f, At(a, 1, 0).structure.InstantiatedPrefab.transform.rotation.eulerAngles.y, 1);
        }

        [Fact]
        public void MonolithsNewNodeIsPlacedAndGetsItsOwnOverlay()
        {
            var session = Started();
            var tile = Session.EmptyTile;
            Place(session, tile, T.Monolith);
            Finish(session, tile);
            // The Monolith's own tile is zoomed because New Node is dragged from that tile, not
            // from the pool on 4 4. The drag closes the overlay and switches to Place mode with
            // one node waiting.
            session.Run("tap tile 4 4", "wait 2", $"press zoom {tile.position.x} {tile.position.y}", "drag New Node", "release", "wait 2");
            Assert.False(Session.Overlay.open);
            Assert.Equal(global::Residuum.Interaction.Interaction.InteractionMode.Place, Session.Interaction.mode);
            Assert.Single(Session.Interaction.placeableNodes);

            // A short drag and release puts the waiting node down, which brings back View mode.
            // The tap then opens the overlay on the new node, whose first overlay tile belongs to
            // nodes[1].
            session.Run("press 300 400", "drag 320 420", "release", "tap tile 4 4", "wait 2");
            Assert.Equal(2, Session.Interaction.nodes.Count);
            Assert.Empty(Session.Interaction.placeableNodes);
            Assert.Equal(global::Residuum.Interaction.Interaction.InteractionMode.View, Session.Interaction.mode);
            Assert.Equal(0f, Session.Interaction.nodes[1].transform.position.y, 3);
            Assert.True(Session.Overlay.open);
            Assert.Same(Session.Interaction.nodes[1], Session.Overlay.tiles[0][0].tile.node);

            // The first node's structures stay listed beside the new node's.
            var structures = session.Run("key H");
            // The pool at (4, 4) and the starting DirtHut at (4, 1) belong to the first node, so
            // they must survive the second node's arrival.
            Assert.Contains("Tile: (4.00, 4.00) | Residuum.Structure.Pool | Constructed: True", structures);
            Assert.Contains("Tile: (4.00, 1.00) | Residuum.Structure.House.DirtHut | Constructed: True", structures);
            Assert.Contains($"Tile: {tile.position} | Residuum.Structure.Monolith | Constructed: True", structures);
            // Both nodes' 81 tiles, none of the destroyed sections (the new game's, the new node's) built only to be saved.
            Assert.Equal(162, Structure.Factory.TilesWithStructures.Count);
        }

        [Fact]
        public void DebugModeUnlocksFillsReportsThePointerAndShowsPaths()
        {
            var session = Session.NewGame(debug: true);
            session.Run("frames 2");
            Assert.True(GameObject.Find("Debug Menu").activeSelf);
            Assert.All(Research.UnlockedTech.Values, Assert.True);
            // Reads the debug menu's Interaction Status text afresh on each call.
            string Status() => Session.Find<UnityEngine.UI.Text>("Interaction Status").text;
            Assert.Equal("Up", Status());
            // While a press is held, the status names what it landed on: open world, a tile, or a
            // screen point at 100 1000 after the overlay is closed. Releasing sets it back to Up.
            session.Run("press 960 540", "drag 950 530");
            Assert.Equal("Down (World)", Status());
            session.Run("release", "press tile 4 4");
            Assert.Equal("Down (Tile)", Status());
            session.Run("release", "wait 2", "click Close", "wait 2", "press 100 1000");
            Assert.Equal("Down (Screen)", Status());
            session.Run("release");
            Assert.Equal("Up", Status());
            // Debug mode fills the pool's stone to int.MaxValue.
            Assert.Equal(int.MaxValue, PuppetMaster.PoolTile.Inventory.ItemValue[Inventory.Type.Stone]);

            var tile = FirstNode.tiles[2][3];
            session.Run("tap tile 4 4", "wait 2", "press zoom 2 3", "drag Pathfinding Debug", "release");
            // The expected path is recomputed from tile 2 3's path node to the node's EastNode,
            // keeping only steps that lie on a tile. Each of those steps must use the highlight
            // material, while tile 8 0 must not.
            var path = Pathfinder.Path(tile.pathNode, FirstNode.EastNode).Where(n => n.Tile != null).Select(n => n.Tile).ToList();
            Assert.NotEmpty(path);
            Assert.All(path, t => Assert.Same(Residuum.highlight, t.GetComponent<MeshRenderer>().sharedMaterial));
            Assert.NotSame(Residuum.highlight, FirstNode.tiles[8][0].GetComponent<MeshRenderer>().sharedMaterial);
        }

        [Fact]
        public void CameraPansLevelZoomsWithinLimitsTurnsAndHoldsStillUnderTheOverlay()
        {
            var session = Session.NewGame();
            session.Run("frames 2");
            var camera = Camera.main;
            var start = camera.transform.position;
            // Applies one second of full Horizontal input, then one second of Vertical, resetting
            // each to 0 so that the next acts alone.
            session.Run("axis Horizontal 1", "wait 1", "axis Horizontal 0", "axis Vertical 1", "wait 1", "axis Vertical 0");
            // Panning keeps the height to four decimals while x and z both grow.
            Assert.Equal(start.y, camera.transform.position.y, 4);
            Assert.True(camera.transform.position.x > start.x + 0.9f && camera.transform.position.z > start.z + 0.4f);

            // Scrolling changes the field of view within clamps: 15 units bring it to 45, a
            // further 100 stop at the floor of 20, and -500 stops at the ceiling of 90.
            session.Run("scroll 15");
            Assert.Equal(45f, camera.fieldOfView, 3);
            session.Run("scroll 100");
            Assert.Equal(20f, camera.fieldOfView, 3);
            session.Run("scroll -500");
            Assert.Equal(90f, camera.fieldOfView, 3);

            var yaw = camera.transform.rotation.eulerAngles.y;
            // Mouse X turns the camera only while the right button is held. One frame of 30 with
            // no button leaves the yaw unchanged, while 30 with the right button held adds 30,
            // taken modulo 360 because Euler angles wrap.
            session.Run("axis Mouse X 30", "frames 1", "axis Mouse X 0", "hold none");
            Assert.Equal(yaw, camera.transform.rotation.eulerAngles.y, 3);
            session.Run("axis Mouse X 30", "hold right", "axis Mouse X 0", "hold none");
            Assert.Equal((yaw + 30f) % 360f, camera.transform.rotation.eulerAngles.y, 1);

            // With the overlay open, the same pan and a scroll change neither the position nor the
            // 90-degree field of view left by the earlier scroll.
            session.Run("press 960 540", "release", "tap tile 4 4", "wait 2");
            Assert.True(Session.Overlay.open);
            var held = camera.transform.position;
            session.Run("axis Horizontal 1", "wait 1", "axis Horizontal 0", "scroll 5");
            Assert.Equal(held, camera.transform.position);
            Assert.Equal(90f, camera.fieldOfView, 3);
        }

        [Fact]
        public void NotificationsShowTheirTextAndRaiseTheNotifyFlagInEveryGame()
        {
            var session = Started();
            var popup = Session.Overlay.notificationPopup;
            // Started already incubated one minion, so this second Incubate is refused with the
            // note.
            session.Run("press zoom 4 4", "drag Incubate", "release");
            Assert.Equal("The pool has too many minions already. Try building some more houses.", Session.Note);
            // Notify is raised along with the note and cleared again within three seconds.
            var notify = Animator.StringToHash("Notify");
            Assert.True(popup.GetComponent<Animator>().GetBool(notify));
            session.Run("wait 3");
            Assert.False(popup.GetComponent<Animator>().GetBool(notify));

            // Back to the menu and into a new game: the new scene's banner shows the next notification.
            session.Run("click Save & Exit", "frames 5");
            session.Until("menu").Run("frames 5", "click New Game");
            // The new game repeats Started's steps and then incubates twice: the first Incubate
            // fills the pool, and the second brings back the same note in the new scene.
            session.Until("main").Run("frames 2", "press 960 540", "release", "tap tile 4 4", "wait 2",
                "press zoom 4 4", "drag Incubate", "release", "press zoom 4 4", "drag Incubate", "release");
            Assert.Equal("The pool has too many minions already. Try building some more houses.", Session.Note);
        }

        [Fact]
        public void TouchPointsPansAndPinches()
        {
            var session = Started(touch: true, minion: false);
            // With touch: true, the interaction hardware is Mobile.
            Assert.IsType<Mobile>(global::Residuum.Interaction.Interaction.Hardware);
            Assert.True(Session.Overlay.open);
            var camera = Camera.main;
            session.Run("click Close", "wait 2");
            var start = camera.transform.position;
            // A 60-pixel finger drag to the right moves the camera more than 0.9 to the left,
            // keeping its height.
            session.Run("press 200 900", "drag 260 900", "release");
            Assert.Equal(start.y, camera.transform.position.y, 4);
            Assert.True(camera.transform.position.x < start.x - 0.9f);
            // A pinch of 20 takes the field of view from 60 to 40.
            session.Run("pinch 20");
            Assert.Equal(40f, camera.fieldOfView, 3);
            // Taps still open the overlay after the pan and pinch.
            session.Run("tap tile 4 4", "wait 2");
            Assert.True(Session.Overlay.open);
        }

        [Fact]
        public void ArSetsThePlanePrefabAndPlacesTheNodeWhereTheRayHits()
        {
            var session = Session.NewGame(ar: true);
            session.Run("frames 2");
            Assert.IsType<global::Residuum.Interaction.Paradigms.Environment.Augmented>(global::Residuum.Interaction.Interaction.Environment);
            // With planes visible, the Visible Plane prefab's instance is parented to the plane
            // manager.
            Assert.Same(PlaneManager.transform, GameObject.Find("Visible Plane(Clone)").transform.parent);
            // One press and release at 960 700 places the only node.
            session.Run("press 960 700", "release");
            Assert.Single(Session.Interaction.nodes);

            // A fresh AR session turns AR Planes Visible off in Options before starting, which
            // swaps in the Invisible Plane prefab.
            session = new Session(ar: true).Until("menu");
            session.Run("frames 5", "click Options", "toggle AR Planes Visible off", "click Back", "click New Game");
            session.Until("main").Run("frames 2");
            Assert.Same(PlaneManager.transform, GameObject.Find("Invisible Plane(Clone)").transform.parent);
        }

        // ---- the rules they rest on ----

        [Fact]
        public void GremlinHealthHidesItsMarkersAndAtZeroDestroysItAndLeavesTheWaves()
        {
            Started(minion: false);
            var gremlin = Gremlin(PuppetMaster.PoolTile, Vector3.zero);
            var images = gremlin.healthImages;
            // A health of 4.5 shows every image. Each whole value then hides the image at that
            // index: 4 hides images[4], and 2 hides images[2] while images[3], skipped over, stays
            // shown.
            gremlin.Health = 4.5f;
            Assert.All(images, i => Assert.True(i.activeSelf));
            gremlin.Health = 4;
            Assert.False(images[4].activeSelf);
            gremlin.Health = 2;
            Assert.False(images[2].activeSelf);
            Assert.True(images[3].activeSelf);
            gremlin.Health = 0;
            Assert.False(images[0].activeSelf);
            // At zero the gremlin leaves PuppetMaster.Gremlins.
            Assert.Empty(PuppetMaster.Gremlins);

            // A later wave picks among the living only.
            var other = Gremlin(PuppetMaster.PoolTile, Vector3.zero);
            // A wave of one aimed at the pool finds only the living gremlin, and the list still
            // holds just that one.
            PuppetMaster.TargetBuilding(1, PuppetMaster.PoolTile);
            Assert.Single(PuppetMaster.Gremlins);
            Assert.Same(other.gameObject, PuppetMaster.Gremlins[0]);
            // A hit that takes it below zero destroys it too.
            other.Health = -1;
            Assert.Empty(PuppetMaster.Gremlins);
        }

        [Fact]
        public void GremlinsAndMinionsCrossAResourceTileAtHalfSpeed()
        {
            var session = Started();
            var tiles = FirstNode.tiles;
            // The five tiles around the route are cleared and 8 7 is made a Forest, so the walk
            // from 8 8 to 8 6 passes over the resource tile.
            foreach (var (i, j) in new[] { (8, 8), (8, 6), (7, 8), (7, 7), (7, 6) }) tiles[i][j].StructureType = T.Nothing;
            tiles[8][7].StructureType = T.Forest;
            var gremlin = Gremlin(tiles[8][8], Vector3.zero);
            var minion = PuppetMaster.Minions[0].GetComponent<Minion>();
            // The minion is put on 8 8 and its current tile set to match, so its path starts where
            // the gremlin's does.
            minion.transform.position = tiles[8][8].transform.position;
            minion.currentTile = tiles[8][8];
            session.Run("frames 1");
            gremlin.MoveTo(tiles[8][6]);
            minion.MoveTo(tiles[8][6]);
            var speeds = new System.Collections.Generic.List<float>();
            // Over 120 frames, a walker's speed is sampled whenever it is within 0.03 of the
            // Forest tile's centre. At least one sample is needed, and every sample must be 0.125.
            for (var i = 0; i < 120; i++)
            {
                session.Run("frames 1");
                foreach (var (walker, speed) in new[] { (gremlin.transform, gremlin.speed), (minion.transform, minion.speed) })
                    if (Vector3.Distance(walker.position, tiles[8][7].transform.position) < 0.03f) speeds.Add(speed);
            }
            Assert.NotEmpty(speeds);
            Assert.All(speeds, s => Assert.Equal(0.125f, s));
        }

        [Fact]
        public void RandomEventBeforeTheNodeIsPlacedSendsNoWave()
        {
            // Session.Placed saves a game in debug mode. Loading it with debug enabled, and with
            // no press, leaves the node unplaced while Allow Gremlins runs for 1200 seconds, and
            // the output must contain no exception.
            Session.Placed(debug: true).Run("click Save & Exit");
            var session = new Session().Until("menu");
            session.Run("frames 5", "click Options", "toggle Debug Mode on", "click Back", "click Load Game");
            var output = session.Until("main").Run("frames 2", "click Allow Gremlins", "wait 1200");
            Assert.DoesNotContain("Exception", output);
        }

        [Fact]
        public void GremlinSentASecondTimeWalksTheNewPath()
        {
            var session = Started(minion: false);
            var gremlin = Gremlin(FirstNode.tiles[8][8], Vector3.zero);
            session.Run("frames 1");
            gremlin.MoveTo(FirstNode.tiles[8][6]);
            // Allows up to twenty half-second waits, ten seconds, to reach the first target before
            // the second order. The gremlin must end on the second tile, within 0.06 of its
            // centre.
            for (var i = 0; i < 20 && gremlin.currentTile != FirstNode.tiles[8][6]; i++) session.Run("wait 0.5");
            var second = FirstNode.tiles[6][8];
            gremlin.MoveTo(second);
            for (var i = 0; i < 20 && gremlin.currentTile != second; i++) session.Run("wait 0.5");
            Assert.Same(second, gremlin.currentTile);
            Assert.True(Vector3.Distance(gremlin.transform.position, second.transform.position) < 0.06f);
        }

        [Fact]
        public void GremlinSentToThePathsFirstTileGoesOntoIt()
        {
            var session = Started(minion: false);
            var target = FirstNode.tiles[8][8];
            // Spawned 0.1 from the target's centre, the gremlin is sent to the very tile it stands
            // near. After two seconds it must count as being on that tile.
            var gremlin = Gremlin(target, new Vector3(0.1f, 0, 0));
            session.Run("frames 1");
            gremlin.MoveTo(target);
            session.Run("wait 2");
            Assert.Same(target, gremlin.currentTile);
        }

        [Fact]
        public void StartingHutAndRestoredTowerHaveMarkersForTheFirstStrike()
        {
            var session = Started(minion: false);
            var hut = FirstNode.tiles[4][1];
            // One point of damage to the starting hut at 4 1 leaves none of its markers shown.
            hut.structure.Health -= 1;
            Assert.Equal(0, Shown(Markers(hut)));

            var tile = Session.EmptyTile;
            var (i, j) = ((int)tile.position.x, (int)tile.position.y);
            // The tower is set directly on the tile rather than built, then saved and loaded.
            // After the reload the tile is fetched again from the new FirstNode.
            tile.StructureType = T.StoneTower;
            session.Run("click Save & Exit");
            session.Until("menu").Run("frames 5", "click Load Game");
            session.Until("main").Run("frames 2", "press 960 540", "release", "tap tile 4 4", "wait 2");
            tile = FirstNode.tiles[i][j];
            Assert.True(tile.structure.IsConstructed);
            // A health of 20 shows two markers on the restored tower.
            tile.structure.Health = 20;
            Assert.Equal(2, Shown(Markers(tile)));
        }

        [Fact]
        public void StructureHealthHidesMarkersByTensAndAtZeroClearsTheTile()
        {
            var session = Started();
            var tile = Session.EmptyTile;
            Place(session, tile, T.StoneTower);
            Finish(session, tile);
            var markers = Markers(tile);
            // A finished stone tower shows three markers. A health of 25.5 keeps all three, 20
            // hides child 2, 9 hides child 0 while child 1 stays shown, and 0 clears the tile to
            // Nothing.
            Assert.Equal(3, Shown(markers));
            tile.structure.Health = 25.5f;
            Assert.Equal(3, Shown(markers));
            tile.structure.Health = 20;
            Assert.False(markers.transform.GetChild(2).gameObject.activeSelf);
            tile.structure.Health = 9;
            Assert.False(markers.transform.GetChild(0).gameObject.activeSelf);
            Assert.True(markers.transform.GetChild(1).gameObject.activeSelf);
            tile.structure.Health = 0;
            Assert.Equal(T.Nothing, tile.StructureType);

            // A belt, a Monolith and a Teleporter have no markers: a strike only lowers their health.
            foreach (var type in new[] { T.ConveyorBelt, T.Monolith, T.Teleporter })
            {
                tile = Session.EmptyTile;
                Place(session, tile, type);
                Finish(session, tile);
                tile.structure.Health -= 10;
                Assert.Equal(type, tile.StructureType);
                tile.structure.Health = 0;
                Assert.Equal(T.Nothing, tile.StructureType);
            }

            // Strikes of Health -= 10 hide a marker each and clear the tile at zero: a crafting station
            // (its base's Start is empty), a Magisteel House (its Start stores 50) and a tower.
            foreach (var type in new[] { T.Crafter1, T.MagisteelHouse, T.WoodTower })
            {
                tile = Session.EmptyTile;
                Place(session, tile, type);
                Finish(session, tile);
                markers = Markers(tile);
                // Strikes once per shown marker, each strike taking one marker away, so three
                // markers need three strikes and the last one clears the tile.
                for (var shown = Shown(markers); shown > 0; shown--)
                {
                    Assert.Equal(type, tile.StructureType);
                    tile.structure.Health -= 10;
                    Assert.Equal(shown - 1, Shown(markers));
                }
                Assert.Equal(T.Nothing, tile.StructureType);
            }

            // A Farm, a Fire and the pool have no markers: a drop to -10 clears the tile all the same.
            foreach (var type in new[] { T.Farm, T.Fire })
            {
                tile = Session.EmptyTile;
                // The structure is set straight onto the tile, with no placement or construction,
                // and then dropped to -10.
                tile.StructureType = type;
                tile.structure.Health = -10;
                Assert.Equal(T.Nothing, tile.StructureType);
            }
            // The pool is likewise cleared by a drop to -10.
            PuppetMaster.PoolTile.structure.Health = -10;
            Assert.Equal(T.Nothing, PuppetMaster.PoolTile.StructureType);
        }

        [Fact]
        public void TowerShootsTheNearestGremlinWithinReachOnceASecond()
        {
            var session = Started();
            var tile = Session.EmptyTile;
            Place(session, tile, T.WoodTower);
            Finish(session, tile);
            session.Run("frames 3"); // the first tower's own wave has picked its three
            // The spawn distances from the tower are far 0.15, near 0.08, and outside about 0.30
            // (0.05 across and 0.3 deep), so near is the closest.
            var far = Gremlin(tile, new Vector3(0.15f, 0, 0));
            var near = Gremlin(tile, new Vector3(0, 0, 0.08f));
            var outside = Gremlin(tile, new Vector3(0.05f, 0, 0.3f));
            // Bullets come from the shared pool, so an active pooled bullet marks a shot.
            var bullets = ObjectPooler.SharedInstance.pooledObjects.Select(b => b.GetComponent<Bullet>()).ToList();
            // No shot may come in the first 0.8 seconds. After that, up to thirty frames are
            // allowed until exactly one bullet is active, aimed at near.
            session.Run("wait 0.8");
            Assert.DoesNotContain(bullets, b => b.gameObject.activeSelf);
            for (var i = 0; i < 30 && !bullets.Any(b => b.gameObject.activeSelf); i++) session.Run("frames 1");
            Assert.Single(bullets, b => b.gameObject.activeSelf);
            Assert.Same(near, bullets.First(b => b.gameObject.activeSelf).gremlinToAttack);
            // Half a second later, near is down from 5 to 4 while the other two are untouched.
            session.Run("wait 0.5");
            Assert.Equal(4f, near.Health);
            Assert.Equal(5f, far.Health);
            Assert.Equal(5f, outside.Health);
        }

        [Fact]
        public void WallCornerShowsAnArmTowardEveryNeighbour()
        {
            Started(minion: false);
            var centre = FirstNode.tiles[1][1];
            string Arms(Tile t) => string.Concat(Enumerable.Range(0, 4).Select(i => t.structure.InstantiatedPrefab.transform.GetChild(i).gameObject.activeSelf ? "1" : "0"));
            // The centre tile at 1 1 gets walls to the west, south, east and north in turn. Arms
            // reads children 0 to 3 as 1 when active and 0 when not.
            centre.StructureType = T.StoneWalls;
            At(centre, -1, 0).StructureType = T.StoneWalls;
            // With one neighbour, the tile keeps the plain StoneWall model.
            Assert.Equal("StoneWall(Clone)", centre.structure.InstantiatedPrefab.name);
            At(centre, 0, -1).StructureType = T.StoneWalls;
            Assert.Equal("1010", Arms(centre));
            At(centre, 1, 0).StructureType = T.StoneWalls;
            Assert.Equal("1110", Arms(centre));
            At(centre, 0, 1).StructureType = T.StoneWalls;
            Assert.Equal("1111", Arms(centre));
            Assert.Equal("StoneWallConnector(Clone)", centre.structure.InstantiatedPrefab.name);
        }

        [Fact]
        public void MobileZoomIgnoresPinchesSlowerThanFivePixelsASecond()
        {
            var session = Started(touch: true, minion: false);
            session.Run("click Close", "wait 2");
            var camera = Camera.main;
            // A pinch of 0.1 is ignored and the view stays at 60; a pinch of 0.2 takes it to 59.8.
            session.Run("pinch 0.1");
            Assert.Equal(60f, camera.fieldOfView, 3);
            session.Run("pinch 0.2");
            Assert.Equal(59.8f, camera.fieldOfView, 3);

            // Input.touches is set directly to one moved touch, and a new Mobile's Zoom reads it
            // and answers 0.
            Input.touches = new[] { new Touch { position = Vector2.zero, deltaPosition = new Vector2(1, 1), deltaTime = 0.02f, phase = TouchPhase.Moved } };
            Assert.Equal(0f, new Mobile().Zoom());
        }
    }
}
