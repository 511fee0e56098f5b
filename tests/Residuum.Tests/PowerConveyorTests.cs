/*
 * Exercises power, piping and item flow in a debug game with an incubated minion. Buildings are
 * mostly placed directly through Set, then finished by Construct, which puts the cost on the tile,
 * moves the first minion there and runs frames until the structure reports that it is constructed.
 * After that, the tests either go through the overlay's context menu (Fuel, Electricity, Power,
 * Piping, Connect, Rotate, Elbow, Reset) or set flags such as IsPowered and CurrentPowered by
 * hand. Zoom-tile tint colours show the state of a connection, and inventories on tiles and on the
 * pool are read to trace where items went. Belt rotation states decide which neighbour a belt
 * takes items from and which one it sends them to.
 */
using System.Collections.Generic;
using System.Linq;
using Residuum.Structure;
using Residuum.Structure.Collector;
using Residuum.Structure.Generator;
using Residuum.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Type = Residuum.Structure.Structure.Type;
using Item = Residuum.Inventory.Type;

namespace Residuum.Tests
{
    /// <summary>Generators, pumps and piping, conveyor belts, the teleporter and the brewery.</summary>
    public class PowerConveyorTests
    {
        /// <summary>A debug game with the node placed, the overlay open and minions incubated.</summary>
        private static Session Start()
        {
            var session = Session.NewGame(debug: true);
            // Five frames to load, a press and release to place the node, a tap to open the pool's
            // overlay, and then an Incubate wedge so at least one minion exists for Construct.
            session.Run("frames 5", "press 960 540", "release", "tap tile 4 4", "wait 2", "press zoom 4 4", "drag Incubate", "release", "wait 1");
            return session;
        }

        /// <summary>
        /// The overlay tile that shows the tile at (i, j); this needs the overlay to be open.
        /// </summary>
        private static ZoomTile Zoom(int i, int j) =>
            Session.Overlay.tiles.SelectMany(row => row).First(z => z.tile == Session.At(i, j));

        private static T Set<T>(int i, int j, Type type) where T : Structure.Structure
        {
            Session.At(i, j).StructureType = type;
            // Casting the new structure to T throws when the type and T do not match.
            return (T)Session.At(i, j).structure;
        }

        /// <summary>Ends a building's construction as a minion's delivery does: its cost on the tile and a minion on it.</summary>
        private static void Construct(Session session, Tile tile, bool start = true)
        {
            Session.PutCost(tile);
            var minion = PuppetMaster.Minions[0].GetComponent<Minion>();
            // The minion is moved onto the tile because construction expects a minion standing
            // there.
            minion.transform.position = tile.transform.position;
            // With start false no Build coroutine is begun here, and finishing relies on the cost
            // being in place and the minion's position.
            if (start) minion.StartCoroutine(tile.structure.Build(new List<Renderer> { tile.structure.InstantiatedPrefab.GetComponentInChildren<Renderer>() }));
            Session.RunUntil(session, () => tile.structure.IsConstructed, "frames 1", 10);
        }

        private static T Built<T>(Session session, int i, int j, Type type) where T : Structure.Structure
        {
            var structure = Set<T>(i, j, type);
            Construct(session, Session.At(i, j));
            return structure;
        }

        private static string[] Options(Session session, int i, int j)
        {
            // Tapping a zoom tile opens its context menu, and the tap at (5, 5) afterwards closes
            // it again.
            session.Run("tap zoom " + i + " " + j);
            // Debug mode adds Pathfinding Debug to every tile's normal options.
            var options = Session.Find<ContextMenu>("Context Menu").actions.Keys.Select(o => o.name).Where(o => o != "Pathfinding Debug").ToArray();
            session.Run("tap 5 5");
            return options;
        }

        /// <summary>
        /// The tint the overlay gives a zoom tile while a connection is being chosen: gray for the
        /// source and its free tiles, red for a target that can be connected, green or blue for one
        /// that already is.
        /// </summary>
        private static Color Tint(int i, int j) => Zoom(i, j).GetComponent<Image>().color;

        [Fact]
        public void FuelledGeneratorPowersAMineUntilItRunsDry()
        {
            var session = Start();
            var generator = Built<GeneratorBase>(session, 2, 4, Type.Generator);
            var mine = Built<Mine>(session, 1, 4, Type.Mine1);
            mine.GatheredResource = Item.Iron;
            Set<Structure.Structure>(2, 5, Type.Nothing);

            // Fuel starts the generator on its Dust; 20 seconds later 27 to 29 Dust are left on
            // its tile.
            session.Run("tap zoom 2 4", "drag Fuel", "release", "wait 20");
            Assert.InRange(Session.At(2, 4).Inventory.ItemValue[Item.Dust], 27, 29);
            // Electricity marks the generator and the free tile (2, 5) gray and the unpowered mine
            // red, and Power is the only option the mine then offers.
            session.Run("tap zoom 2 4", "drag Electricity", "release");
            Assert.Equal(Color.gray, Tint(2, 4));
            Assert.Equal(Color.gray, Tint(2, 5));
            Assert.Equal(Color.red, Tint(1, 4));
            Assert.Equal(new[] { "Power" }, Options(session, 1, 4));
            session.Run("tap zoom 1 4", "drag Power", "release", "wait 8");
            Assert.True(mine.IsPowered);
            // Powered for 8 seconds, the mine has gathered 4 to 6 Iron.
            Assert.InRange(Session.At(1, 4).Inventory.ItemValue[Item.Iron], 4, 6);

            session.Run("tap zoom 2 4", "drag Electricity", "release");
            // Choosing Electricity again shows the powered mine in green, and now it offers
            // Disconnect.
            Assert.Equal(Color.green, Tint(1, 4));
            Assert.Equal(new[] { "Disconnect" }, Options(session, 1, 4));
            Assert.Equal(new[] { "Close" }, Options(session, 2, 5));
            // Close on the free tile ends the selection and the mine's tint goes back to white.
            session.Run("tap zoom 2 5", "drag Close", "release");
            Assert.Equal(Color.white, Tint(1, 4));

            // Run dry: the next tick finds no Dust and cuts the mine off.
            Session.At(2, 4).Inventory.ItemValue[Item.Dust] = 0;
            // The next tick after the Dust is gone clears the generator's powered list and turns
            // the mine off, so its Iron stays the same over the following 8 seconds.
            session.Run("wait 11");
            Assert.False(mine.IsPowered);
            Assert.Empty(generator.CurrentPowered);
            var iron = Session.At(1, 4).Inventory.ItemValue[Item.Iron];
            session.Run("wait 8");
            Assert.Equal(iron, Session.At(1, 4).Inventory.ItemValue[Item.Iron]);
        }

        [Fact]
        public void GeneratorBurnsOneDustATickAndIsPoweredOnlyWithFuelOrWater()
        {
            var session = Start();
            // The Dust is put on the tile before the generator is built there, so the generator
            // starts with 2.
            Session.At(2, 4).Inventory.ItemValue[Item.Dust] = 2;
            var turbine = Built<GeneratorBase>(session, 2, 4, Type.Generator);
            var hydro = Built<GeneratorBase>(session, 6, 4, Type.HydroelectricGenerator);
            var belt = Built<Conveyor>(session, 2, 6, Type.ConveyorBelt);
            var belt2 = Built<Conveyor>(session, 6, 6, Type.ConveyorBelt);
            hydro.UsingWater = true;
            session.Run("wait 1");
            // After one second one Dust is burnt.
            Assert.Equal(1, Session.At(2, 4).Inventory.ItemValue[Item.Dust]);
            // Wires each belt to its generator by hand: the belt's power flag is set and its tile
            // is added to the generator's powered list.
            foreach (var (generator, powered) in new[] { (turbine, belt), (hydro, belt2) })
            {
                powered.IsPowered = true;
                generator.CurrentPowered.Add(powered.Tile);
            }

            session.Run("wait 10");
            // The second Dust is burnt within 10 seconds, and both belts are still powered: the
            // turbine is only cut on the tick that finds no Dust.
            Assert.Equal(0, Session.At(2, 4).Inventory.ItemValue[Item.Dust]);
            Assert.True(belt.IsPowered);
            Assert.True(belt2.IsPowered);
            // The hydroelectric one stops without water.
            hydro.UsingWater = false;
            // Without water, the hydroelectric generator drops its belt within two frames.
            session.Run("frames 2");
            Assert.False(belt2.IsPowered);
        }

        [Fact]
        public void PumpOnWaterPipesAHydroelectricGeneratorThatPowersABelt()
        {
            var session = Start();
            var hydro = Built<GeneratorBase>(session, 2, 4, Type.HydroelectricGenerator);
            var belt = Built<Conveyor>(session, 2, 6, Type.ConveyorBelt);
            // Water at (1, 4) is what Collect needs in order to offer a Pump.
            Set<Structure.Structure>(1, 4, Type.Water);
            Set<Structure.Structure>(2, 5, Type.Nothing);
            session.Run("tap zoom 1 4", "drag Collect", "release");
            Assert.Contains("Building Name: Pump", session.Run("texts"));
            session.Run("click PumpButton", "wait 2");
            var pump = Assert.IsType<Pump>(Session.At(1, 4).structure);
            // The Pump was ordered through the menu, so no Build coroutine is started here.
            Construct(session, Session.At(1, 4), start: false);
            Set<Structure.Structure>(2, 3, Type.Iron);
            // Collect on Iron offers a Mine1, and the mine takes Iron as its gathered resource.
            session.Run("tap tile 4 4", "wait 2", "tap zoom 2 3", "drag Collect", "release", "click Mine1Button", "wait 2");
            Assert.Equal(Item.Iron, ((Mine)Session.At(2, 3).structure).GatheredResource);
            session.Run("tap tile 4 4", "wait 2");

            // Piping from the pump marks the unconnected generator red and the free tile gray, and
            // Connect is the only option the generator offers.
            session.Run("tap zoom 1 4", "drag Piping", "release");
            Assert.Equal(Color.red, Tint(2, 4));
            Assert.Equal(Color.gray, Tint(2, 5));
            Assert.Equal(new[] { "Close" }, Options(session, 2, 5));
            Assert.Equal(new[] { "Connect" }, Options(session, 2, 4));
            session.Run("tap zoom 2 4", "drag Connect", "release");
            // Connecting sets UsingWater on the generator and puts its tile in the pump's list.
            Assert.True(hydro.UsingWater);
            Assert.Equal(new[] { Session.At(2, 4) }, pump.UsingWaterList);
            session.Run("tap zoom 1 4", "drag Piping", "release");
            // A connected generator shows blue and offers Disconnect.
            Assert.Equal(Color.blue, Tint(2, 4));
            Assert.Equal(new[] { "Disconnect" }, Options(session, 2, 4));
            session.Run("tap zoom 2 5", "drag Close", "release");

            session.Run("tap zoom 2 4", "drag Electricity", "release", "tap zoom 2 6", "drag Power", "release", "wait 2");
            Assert.True(belt.IsPowered);
            // Once it has water, the hydroelectric generator powers the belt at (2, 6) through
            // Electricity and Power.
            Assert.Equal(new[] { Session.At(2, 6) }, hydro.CurrentPowered);
        }

        [Fact]
        public void BeltRotatesChangesShapeAndMovesItemsFromACollectorToThePool()
        {
            var session = Start();
            var generator = Built<GeneratorBase>(session, 2, 6, Type.Generator);
            Session.At(2, 6).Inventory.ItemValue[Item.Dust] = 30;
            Set<Structure.Structure>(1, 4, Type.Iron);
            var mine = Built<Mine>(session, 1, 4, Type.Mine1);
            Session.At(1, 4).Inventory.ItemValue[Item.Iron] = 6;
            var belt = Built<Conveyor>(session, 2, 4, Type.ConveyorBelt);
            session.Run("tap tile 4 4", "wait 2");

            var image = Zoom(2, 4).structureImage.transform;
            // Each Rotate adds one to RotationState and turns the overlay image by 90 degrees
            // clockwise: state 1 shows 270 degrees, and four turns bring it back to 0.
            session.Run("tap zoom 2 4", "drag Rotate", "release");
            Assert.Equal(1, belt.RotationState);
            Assert.Equal(270f, image.eulerAngles.z, 1);
            session.Run("tap zoom 2 4", "drag Rotate", "release", "tap zoom 2 4", "drag Rotate", "release",
                "tap zoom 2 4", "drag Rotate", "release");
            Assert.Equal(0, belt.RotationState);
            Assert.Equal(0f, image.eulerAngles.z % 360f, 1);

            // Elbow sets state 4 and the elbow sprite; Reset goes back to state 0 and the straight
            // sprite.
            session.Run("tap zoom 2 4", "drag Elbow", "release", "wait 3");
            Assert.Equal(4, belt.RotationState);
            Assert.Same(Residuum.Conveyor2Sprite, belt.Sprite);
            session.Run("tap tile 4 4", "wait 2", "tap zoom 2 4", "drag Reset", "release", "wait 3");
            Assert.Equal(0, belt.RotationState);
            Assert.Same(Residuum.ConveyorBeltSprite, belt.Sprite);

            session.Run("tap tile 4 4", "wait 2", "wait 12");
            // An unpowered belt moves nothing, so the mine keeps its 6 Iron even after 12 seconds.
            Assert.Equal(6, Session.At(1, 4).Inventory.ItemValue[Item.Iron]);
            PuppetMaster.PoolTile.Inventory.ItemValue[Item.Iron] = 0;
            session.Run("tap zoom 2 6", "drag Electricity", "release", "tap zoom 2 4", "drag Power", "release");
            Assert.True(belt.IsPowered);
            session.Run("wait 1");
            // Once powered, the belt in state 0 takes from (1, 4) and sends toward the pool's ring
            // at (3, 4): 2 or 3 Iron remain after one second, and after two more all 6 are in the
            // pool.
            Assert.InRange(Session.At(1, 4).Inventory.ItemValue[Item.Iron], 2, 3);
            session.Run("wait 2");
            Assert.Equal(0, Session.At(1, 4).Inventory.ItemValue[Item.Iron] + Session.At(2, 4).Inventory.ItemValue[Item.Iron]);
            Assert.Equal(6, PuppetMaster.PoolTile.Inventory.ItemValue[Item.Iron]);
            // Only the belt was connected, so the mine itself stays unpowered.
            Assert.False(mine.IsPowered);
        }

        [Fact]
        public void BeltTakesFromBehindAndSendsAheadForItsRotation()
        {
            var session = Start();
            foreach (var (i, j) in new[] { (1, 6), (2, 5), (2, 7), (3, 6) }) Set<Structure.Structure>(i, j, Type.Nothing);
            var belt = Built<Conveyor>(session, 2, 6, Type.ConveyorBelt);
            belt.IsPowered = true;
            Session.At(2, 6).Inventory.ItemValue[Item.Wood] = 4;
            // State 0 takes from x-1 and sends to x+1: neither is a belt, collector, smelter, teleporter, brewery, extension or pool.
            session.Run("wait 1");
            // With nothing to take from or send to, the belt keeps its 4 Wood.
            Assert.Equal(4, Session.At(2, 6).Inventory.ItemValue[Item.Wood]);

            // State 1 takes from y+1 and sends to y-1; a smelter behind does not open the way ahead.
            var smelter = Built<Structure.Smelter.Smelter>(session, 2, 7, Type.Smelter1);
            belt.ConveyorRotation();
            session.Run("wait 1");
            Assert.Equal(4, Session.At(2, 6).Inventory.ItemValue[Item.Wood]);
            Assert.Equal(0, Session.At(2, 5).Inventory.ItemValue[Item.Wood]);

            // State 3 takes from y-1 and sends to y+1, into the smelter.
            belt.ConveyorRotation();
            belt.ConveyorRotation();
            Assert.Equal(3, belt.RotationState);
            session.Run("wait 0.6");
            // Sending into the smelter moves 2 Wood within 0.6 seconds.
            Assert.Equal(2, Session.At(2, 6).Inventory.ItemValue[Item.Wood]);
            Assert.Equal(2, Session.At(2, 7).Inventory.ItemValue[Item.Wood]);
            // The smelter receives the Wood and still counts as constructed.
            Assert.True(smelter.IsConstructed);
        }

        [Fact]
        public void BeltChainConservesItems()
        {
            var session = Start();
            // Three belts at (0, 4), (1, 4) and (2, 4), all in state 0, so items move toward x =
            // 3, which is part of the ring around the pool at (4, 4).
            var belts = Enumerable.Range(0, 3).Select(i => Built<Conveyor>(session, i, 4, Type.ConveyorBelt)).ToList();
            foreach (var belt in belts) belt.IsPowered = true;
            Session.At(0, 4).Inventory.ItemValue[Item.Stone] = 10;
            var pool = PuppetMaster.PoolTile.Inventory.ItemValue;
            pool[Item.Stone] = 0;
            // The last belt sends into the pool's ring, so into the pool.
            int Total() => Enumerable.Range(0, 3).Sum(i => Session.At(i, 4).Inventory.ItemValue[Item.Stone]) + pool[Item.Stone];
            // Every quarter second for 3 seconds the 10 Stone on the belts and in the pool add up
            // to exactly 10, and at the end all of it is in the pool.
            for (var step = 0; step < 12; step++)
            {
                session.Run("wait 0.25");
                Assert.Equal(10, Total());
            }
            Assert.Equal(10, pool[Item.Stone]);
        }

        [Fact]
        public void TeleporterMovesItsTileStockToThePoolEveryFrame()
        {
            var session = Start();
            Set<Structure.Structure>(2, 4, Type.Nothing);
            session.Run("tap zoom 2 4", "drag Build", "release", "click TeleporterButton");
            // The teleporter is ordered through the menu, and the session waits a second at a time
            // until it is built.
            Session.RunUntil(session, () => Session.At(2, 4).structure.IsConstructed, "wait 1", 30);
            var pool = PuppetMaster.PoolTile.Inventory.ItemValue;
            pool[Item.Wood] = 100;
            Session.At(2, 4).Inventory.ItemValue[Item.Wood] = 5;
            session.Run("frames 3");
            // One Wood per frame moves from the tile to the pool: 5 becomes 2 after three frames,
            // and 100 becomes 103.
            Assert.Equal(2, Session.At(2, 4).Inventory.ItemValue[Item.Wood]);
            Assert.Equal(103, pool[Item.Wood]);
        }

        [Fact]
        public void BreweryBrewsTheResiduumOnItsTileAndShowsTheAmounts()
        {
            var session = Start();
            Built<Brewery>(session, 2, 4, Type.Brewery);
            Session.At(2, 4).Inventory.ItemValue[Item.ResiduumMaterial] = 3;
            // The brewery's second canvas child holds a two-line text: the ResiduumMaterial on its
            // tile on the first line and the amount brewed on the second.
            var text = Session.At(2, 4).structure.InstantiatedPrefab.transform.Find("Canvas").GetChild(1).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
            session.Run("wait 1");
            // After one second, one of the 3 Residuum has been brewed into 2; ten seconds later a
            // second one has been brewed, giving 1 and 4.
            Assert.Equal("2\n2", text.text);
            session.Run("wait 10");
            Assert.Equal("1\n4", text.text);
            Assert.Equal(1, Session.At(2, 4).Inventory.ItemValue[Item.ResiduumMaterial]);
        }

        [Fact]
        public void DisconnectTakesTheTileOffTheGeneratorSoRunningDryCutsIt()
        {
            var session = Start();
            Session.At(2, 4).Inventory.ItemValue[Item.Dust] = 2;
            var generator = Built<GeneratorBase>(session, 2, 4, Type.Generator);
            var belt = Built<Conveyor>(session, 2, 6, Type.ConveyorBelt);
            // The command list for one Electricity selection from the generator, followed by the
            // given option on the belt.
            string[] Pick(string option) => new[] { "tap zoom 2 4", "drag Electricity", "release", "tap zoom 2 6", "drag " + option, "release" };
            // Five rounds of Power and Disconnect followed by a final Power leave the belt's tile
            // in the powered list only once.
            for (var i = 0; i < 5; i++) session.Run(Pick("Power").Concat(Pick("Disconnect")).ToArray());
            session.Run(Pick("Power"));
            Assert.Equal(new[] { Session.At(2, 6) }, generator.CurrentPowered);
            // The 2 Dust are burnt, and the tick that finds none cuts the belt off.
            session.Run("wait 21");
            Assert.Equal(0, Session.At(2, 4).Inventory.ItemValue[Item.Dust]);
            Assert.False(belt.IsPowered);
        }

        [Fact]
        public void ElbowAndResetTakeFromAndSendToTheBeltsNewSides()
        {
            var session = Start();
            // Smelters on three sides of the belt give it places to take from and send to.
            foreach (var (i, j) in new[] { (1, 6), (2, 5), (3, 6) }) Set<Structure.Smelter.Smelter>(i, j, Type.Smelter1);
            var belt = Built<Conveyor>(session, 2, 6, Type.ConveyorBelt);
            belt.IsPowered = true;
            Session.At(1, 6).Inventory.ItemValue[Item.Wood] = 4;
            Session.At(2, 5).Inventory.ItemValue[Item.Stone] = 4;
            // State 4 takes from y-1 and sends to x+1; state 0 takes from x-1.
            session.Run("tap zoom 2 6", "drag Elbow", "release", "wait 2");
            Assert.Equal(4, Session.At(1, 6).Inventory.ItemValue[Item.Wood]);
            Assert.Equal(4, Session.At(3, 6).Inventory.ItemValue[Item.Stone]);
            // After Reset, state 0 takes the Wood from (1, 6) and sends it to (3, 6).
            session.Run("tap tile 4 4", "wait 2", "tap zoom 2 6", "drag Reset", "release", "wait 2");
            Assert.Equal(4, Session.At(3, 6).Inventory.ItemValue[Item.Wood]);
        }

        [Fact]
        public void BeltIntoThePoolsFarRingFeedsThePoolAfterLoadGame()
        {
            var session = Start();
            // Saves and exits, loads the game from the menu, and then places the node and
            // incubates again as Start does.
            session.Run("click Save & Exit");
            session.Until("menu").Run("frames 5", "click Load Game");
            session.Until("main").Run("frames 5", "press 960 540", "release", "tap tile 4 4", "wait 2", "press zoom 4 4", "drag Incubate", "release", "wait 1");
            // The ring tile (5, 4) is restored after the pool's own tile.
            Set<Woodcutter>(7, 4, Type.Woodcutter);
            var belt = Built<Conveyor>(session, 6, 4, Type.ConveyorBelt);
            // Two rotations give state 2, which takes from the woodcutter at (7, 4) and sends to
            // (5, 4), the ring tile on the far side of the pool.
            belt.ConveyorRotation();
            belt.ConveyorRotation();
            belt.IsPowered = true;
            Session.At(7, 4).Inventory.ItemValue[Item.Wood] = 5;
            PuppetMaster.PoolTile.Inventory.ItemValue[Item.Wood] = 0;
            session.Run("wait 3");
            Assert.Equal(0, Session.At(7, 4).Inventory.ItemValue[Item.Wood] + Session.At(5, 4).Inventory.ItemValue[Item.Wood]);
            // All 5 Wood end up in the pool, and none is left on the woodcutter or on the ring
            // tile.
            Assert.Equal(5, PuppetMaster.PoolTile.Inventory.ItemValue[Item.Wood]);
        }

        [Fact]
        public void TeleporterWithAnEmptyTileLeavesThePoolAlone()
        {
            var session = Start();
            Built<Teleporter>(session, 2, 4, Type.Teleporter);
            // A copy of the pool's stock taken before the teleporter runs.
            var pool = new Dictionary<Item, int>(PuppetMaster.PoolTile.Inventory.ItemValue);
            session.Run("frames 30");
            // With nothing on its tile the teleporter moves nothing over 30 frames, and its own
            // tile stays at zero for every item.
            Assert.Equal(pool, PuppetMaster.PoolTile.Inventory.ItemValue);
            Assert.All(Session.At(2, 4).Inventory.ItemValue.Values, value => Assert.Equal(0, value));
        }

        [Fact]
        public void BeltsFromCollectorsFeedATeleporterAndABrewery()
        {
            var session = Start();
            // The mines are placed but not built; the belts still take their stock.
            Set<Mine>(1, 6, Type.Mine1);
            Set<AdvancedMine>(1, 2, Type.Mine2);
            Built<Teleporter>(session, 3, 6, Type.Teleporter);
            Built<Brewery>(session, 3, 2, Type.Brewery);
            // Both belts are in state 0, so each takes from x = 1 and sends to x = 3.
            foreach (var j in new[] { 6, 2 }) Built<Conveyor>(session, 2, j, Type.ConveyorBelt).IsPowered = true;
            Session.At(1, 6).Inventory.ItemValue[Item.Iron] = 5;
            Session.At(1, 2).Inventory.ItemValue[Item.ResiduumMaterial] = 3;
            PuppetMaster.PoolTile.Inventory.ItemValue[Item.Iron] = 0;
            session.Run("wait 3");
            // All 5 Iron reach the pool through the teleporter, and the brewery, fed by its own
            // belt, shows "0\n2".
            Assert.Equal(5, PuppetMaster.PoolTile.Inventory.ItemValue[Item.Iron]);
            var text = Session.At(3, 2).structure.InstantiatedPrefab.transform.Find("Canvas").GetChild(1).GetChild(0).GetComponent<TMPro.TextMeshProUGUI>();
            Assert.Equal("0\n2", text.text);

            // A teleporter placed ahead of the running belt gets its Dirt from the belt, and fades in once built.
            Set<Structure.Structure>(3, 6, Type.Nothing);
            session.Run("tap zoom 3 6", "drag Build", "release", "click TeleporterButton");
            Session.At(1, 6).Inventory.ItemValue[Item.Dirt] = 5;
            // Dirt put on the mine is carried by the belt to the new teleporter, and once it is
            // built its renderers fade in to above 0.95 alpha.
            Session.RunUntil(session, () => Session.At(3, 6).structure.renderers.All(r => r.material.color.a > 0.95f));
        }
    }
}
