/*
 * Turns a Structure.Type value into a concrete Factory subclass. That subclass's MakeStructure
 * override then builds the matching Structure object, so callers can get a structure for any type
 * without naming its class. Use takes two steps: CreateStructure picks and constructs a fresh
 * factory, then MakeStructure on it produces the structure. PoolGameObject, for one, chains both
 * just to read the resulting Sprite. The class also carries one static Tile-to-Structure
 * dictionary shared by all code, which ReloadDictionaries swaps for an empty one when a new
 * scene's tiles are to be linked.
 */
using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;


namespace Residuum.Structure
{
    /// <summary>
    /// The base class holds no instance fields. A factory carries nothing but which MakeStructure
    /// override runs, so it can be created per request and dropped after use.
    /// </summary>
    public abstract class Factory
    {
        /// <summary>
        /// Public, static and not readonly, so every structure and factory sees one shared
        /// dictionary that any code may read or replace. It has no initializer, and in this class
        /// only ReloadDictionaries assigns it, so until that call it is null and any lookup or add
        /// would throw.
        /// </summary>
        public static Dictionary<Tile, Structure> TilesWithStructures;

        /// <summary>
        /// Instance method that makes a specific Structure object of this Factory instance.
        /// </summary>
        /// <returns>Specific Structure object of this specific Factory instance.</returns>
        public abstract Structure MakeStructure(); 


        /// <summary>
        /// Static method that reloads static dictionaries inside structure's instances in between scene changes.
        /// Should be called before Awake() methods of structures when changing scens in order to properly create
        /// new connections to the new tile grid of objects.
        /// </summary>
        public static void ReloadDictionaries()
        {
            // A new empty dictionary replaces the old one instead of clearing it. Entries keyed by
            // the previous scene's tiles go with the old dictionary, while code still holding the
            // old reference keeps seeing those entries.
            TilesWithStructures = new Dictionary<Tile, Structure>();
        }

        /// <summary>
        /// Static method that takes a StructureType and calls its corresponding constructor and returns
        /// a Factory object of that structure type. This method basically delegates the specialization of the instance.
        /// </summary>
        /// <param name="type">The type of structure to create the Factory for.</param>
        /// <returns>Factory instance of the structure chosen.</returns>
        /// <exception cref="ArgumentOutOfRangeException">An argument was out of the range of valid values.</exception>
        public static Factory CreateStructure(Structure.Type type)
        {
            // Every case builds a new factory, so two calls with the same type give two distinct
            // objects and nothing is cached. The type alone decides the result; no other input or
            // state is consulted.
            switch (type)
            {
                // The empty type is handled like any other and yields a real factory, so callers
                // asking for Nothing get an object rather than null.
                case Structure.Type.Nothing:
                    return new Factories.NothingFactory();
                case Structure.Type.Extension:
                    return new Factories.ExtensionFactory();
                case Structure.Type.Dirt:
                    return new Factories.DirtFactory();
                case Structure.Type.Stone:
                    return new Factories.StoneFactory();                
                case Structure.Type.Forest:
                    return new Factories.ForestFactory();                
                case Structure.Type.Water:
                    return new Factories.WaterFactory();               
                case Structure.Type.Dust:
                    return new Factories.DustFactory();                
                case Structure.Type.Residuum:
                    return new Factories.ResiduumFactory();
                case Structure.Type.Iron:
                    return new Factories.IronFactory();
                case Structure.Type.Gold:
                    return new Factories.GoldFactory();
                case Structure.Type.Lead:
                    return new Factories.LeadFactory();
                case Structure.Type.Pool:
                    return new Factories.PoolFactory();
                case Structure.Type.DirtHole:
                    return new Factories.DirtHoleFactory();
                case Structure.Type.ThinkingSpot:
                    return new Factories.ThinkingSpotFactory();
                case Structure.Type.DirtHut:
                    return new Factories.DirtHutFactory();
                case Structure.Type.DirtWall:
                    return new Factories.DirtWallFactory();
                case Structure.Type.DirtMound:
                    return new Factories.DirtMoundFactory();
                case Structure.Type.Farm:
                    return new Factories.FarmFactory();
                case Structure.Type.Woodcutter:
                    return new Factories.WoodcutterFactory();
                case Structure.Type.Fire:
                    return new Factories.FireFactory();
                case Structure.Type.LogCabin:
                    return new Factories.LogCabinFactory();
                case Structure.Type.WoodTower:
                    return new Factories.WoodTowerFactory();
                case Structure.Type.Fence:
                    return new Factories.FenceFactory();
                case Structure.Type.HunterShack:
                    return new Factories.HunterShackFactory();
                case Structure.Type.Dock:
                    return new Factories.DockFactory();
                case Structure.Type.WoodTurbine:
                    return new Factories.WoodTurbineFactory();
                case Structure.Type.Quarry:
                    return new Factories.QuarryFactory();                
                case Structure.Type.Monolith:
                    return new Factories.MonolithFactory();
                case Structure.Type.StoneTower:
                    return new Factories.StoneTowerFactory();
                case Structure.Type.StoneWalls:
                    return new Factories.StoneWallsFactory();
                case Structure.Type.Crafter1:
                    return new Factories.Crafter1Factory();
                case Structure.Type.DustMine:
                    return new Factories.DustMineFactory();
                case Structure.Type.StoneHouse:
                    return new Factories.StoneHouseFactory();
                case Structure.Type.Brewery:
                    return new Factories.BreweryFactory();
                // Names differ here: Mine1 pairs with MineFactory, with no number, while Mine2
                // further down pairs with Mine2Factory.
                case Structure.Type.Mine1:
                    return new Factories.MineFactory();
                case Structure.Type.Smelter1:
                    return new Factories.Smelter1Factory();
                case Structure.Type.Crafter2:
                    return new Factories.Crafter2Factory();
                case Structure.Type.ConveyorBelt:
                    return new Factories.ConveyorBeltFactory();
                case Structure.Type.ReinforcedHouse:
                    return new Factories.ReinforcedHouseFactory();
                case Structure.Type.LuxuryHouse:
                    return new Factories.LuxuryHouseFactory();
                case Structure.Type.ReinforcedTower:
                    return new Factories.ReinforcedTowerFactory();
                case Structure.Type.Pipe:
                    return new Factories.PipeFactory();
                case Structure.Type.Pump:
                    return new Factories.PumpFactory();
                case Structure.Type.Generator:
                    return new Factories.GeneratorFactory();
                case Structure.Type.HydroelectricGenerator:
                    return new Factories.HydroelectricGeneratorFactory();
                case Structure.Type.ArcFurnace1:
                    return new Factories.ArcFurnace1Factory();
                case Structure.Type.Crafter3:
                    return new Factories.Crafter3Factory();
                case Structure.Type.Teleporter:
                    return new Factories.TeleporterFactory();
                case Structure.Type.GreatWall:
                    return new Factories.GreatWallFactory();
                case Structure.Type.GreatHouse:
                    return new Factories.GreatHouseFactory();
                case Structure.Type.GreatTower:
                    return new Factories.GreatTowerFactory();
                case Structure.Type.Mine2:
                    return new Factories.Mine2Factory();
                case Structure.Type.Smelter2:
                    return new Factories.Smelter2Factory();
                case Structure.Type.IndustrialWall:
                    return new Factories.IndustrialWallFactory();
                case Structure.Type.ArcFurnace2:
                    return new Factories.ArcFurnace2Factory();
                case Structure.Type.Crafter4:
                    return new Factories.Crafter4Factory();
                case Structure.Type.KokiumWall:
                    return new Factories.KokiumWallFactory();
                case Structure.Type.MagisteelHouse:
                    return new Factories.MagisteelHouseFactory();
                case Structure.Type.KokiumTower:
                    return new Factories.KokiumTowerFactory();
                case Structure.Type.Spire:
                    return new Factories.SpireFactory();
                // NothingResource is its own enum member, distinct from Nothing above, and has its
                // own factory.
                case Structure.Type.NothingResource:
                    return new Factories.NothingResourceFactory();
                // Any value without a case ends here, such as an integer cast to the enum that
                // names no member, or an enum member with no case in this switch. A member added
                // to Structure.Type therefore also needs a case above, or creating it throws. The
                // requested value is passed into the exception so its message shows what was asked
                // for.
                default:
                    throw new ArgumentOutOfRangeException(nameof(type), type, null);
            }
        }
    }
}
