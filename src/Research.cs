/*
 * Holds the research tree as static lookup tables keyed by the Technologies enum: whether each
 * technology is unlocked, which technologies it depends on, and which structure type it maps to.
 * ReloadDictionaries builds all three tables from literal initializers and replaces whatever they
 * held. It must run before anything reads the fields, which are null until then. The tables share
 * only their key type, and nothing here updates UnlockedTech or checks Prerequisites against it.
 */
using System.Collections.Generic;
using Residuum.Structure;

namespace Residuum {
/// <summary>
/// Static class, so the tables are process-wide shared state: every caller sees the same three
/// dictionaries, and a reload replaces them for all callers at once.
/// </summary>
public static class Research {

    /// <summary>
    /// Declaration order has no effect on the tables below, which name each member explicitly; the
    /// dependency order is held only in Prerequisites.
    /// </summary>
    public enum Technologies {
        // Basic Populations
        Pool1,
        DirtHole,
        ThinkingSpot,
        // Basic housing and walls and towers
        Housing1,
        Walls1,
        Tower1,
        // Resources!!!
        Woodcutter,
        Housing2,
        Tower2,
        Walls2,

        Generator1,

        Quarry,

        Monolith,

        Tower3,
        Walls3,

        /// <summary>
        /// Crafter1 and Crafter2 are the only two members with no Prerequisites entry, while both
        /// appear in UnlockedTech as locked and map to their own structure types; the Dictionary
        /// indexer throws KeyNotFoundException for an absent key.
        /// </summary>
        Crafter1,
        DustMine,
        Housing3,

        Brewery,
        Mine1,
        Smelter1,

        Crafter2,
        ConveyorBelt,
        Housing4,
        Tower4,

        Pump,
        Generator2,

        Alloys1,
        Teleporter,
        Walls4,
        Housing5,
        Tower5,

        Mine2,
        Smelter2,

        Walls5,
        /// <summary>
        /// Housing6 is the only housing tier that maps to Type.Nothing, yet it still depends on
        /// Housing5 and is itself listed as a dependency of both Walls5 and Generator3.
        /// </summary>
        Housing6,

        Generator3,
        Alloys2,

        Walls6,
        Housing7,
        Tower6,

        /// <summary>
        /// Foundations through DuctileMaterials all map to Type.Nothing in
        /// AssociateStructureTechnologies; only Spire, at the end of this group, maps to a
        /// structure type.
        /// </summary>
        Foundations,
        Scaffolding,
        MultistoryConstruction,
        StructuralReinforcement,
        DuctileMaterials,
        /// <summary>
        /// Spire sits at the end of the dependency chain: MultistoryConstruction,
        /// StructuralReinforcement and DuctileMaterials lead back through Housing7, Scaffolding and
        /// Foundations to Alloys1, and from there down to both the Walls1 and Tower1 roots.
        /// </summary>
        Spire
    }

    /// <summary>
    /// True means unlocked, with one entry per Technologies member (47). After ReloadDictionaries
    /// only Pool1, DirtHole, ThinkingSpot and Housing1 are true. Every other member starts false,
    /// including Walls1 and Tower1 even though their dependency lists are empty.
    /// </summary>
    public static Dictionary<Technologies, bool> UnlockedTech;
    /// <summary>
    /// Every member has an entry. Seven keys map to Type.Nothing: Pool1, Housing6 and the five
    /// multi-story steps before Spire.
    /// </summary>
    public static Dictionary<Technologies, Structure.Structure.Type> AssociateStructureTechnologies;
    /// <summary>
    /// Lists only the direct dependencies of each technology, and an empty list marks a root.
    /// Reaching a technology therefore means walking the whole chain. For example, Generator1 lists
    /// Tower2 and Walls2. Tower2 lists Woodcutter, which lists Walls1, and Walls2 lists Housing2,
    /// which lists Tower1, so Generator1 sits above both roots.
    /// </summary>
    public static Dictionary<Technologies, List<Technologies>> Prerequisites;

    /// <summary>
    /// Builds new dictionary instances and assigns them in the order UnlockedTech, Prerequisites,
    /// AssociateStructureTechnologies. Because the fields are replaced rather than cleared, any
    /// unlock state written since the last call is discarded. Code that kept a reference to an
    /// earlier dictionary keeps seeing the old contents.
    /// </summary>
    public static void ReloadDictionaries() {
        // Collection initializers call Add, so a key listed twice in any of the three tables
        // throws ArgumentException when this method runs instead of overwriting the earlier value.
        UnlockedTech = new Dictionary<Technologies, bool>
        {
            { Technologies.Pool1, true },
            { Technologies.DirtHole, true },
            { Technologies.ThinkingSpot, true },

            // Housing
            { Technologies.Housing1, true },
            { Technologies.Housing2, false },
            { Technologies.Housing3, false },
            { Technologies.Housing4, false },
            { Technologies.Housing5, false },
            { Technologies.Housing6, false },
            { Technologies.Housing7, false },

            // Walls
            { Technologies.Walls1, false },
            { Technologies.Walls2, false },
            { Technologies.Walls3, false },
            { Technologies.Walls4, false },
            { Technologies.Walls5, false },
            { Technologies.Walls6, false },

            // Towers
            { Technologies.Tower1, false },
            { Technologies.Tower2, false },
            { Technologies.Tower3, false },
            { Technologies.Tower4, false },
            { Technologies.Tower5, false },
            { Technologies.Tower6, false },

            // Resource extraction
            { Technologies.Woodcutter, false },
            { Technologies.Generator1, false },
            { Technologies.Generator2, false },
            { Technologies.Generator3, false },
            { Technologies.Quarry, false },
            { Technologies.Monolith, false },
            { Technologies.Crafter1, false },
            { Technologies.Crafter2, false },
            { Technologies.DustMine, false },
            { Technologies.Brewery, false },
            { Technologies.Smelter1, false },
            { Technologies.Smelter2, false },
            { Technologies.ConveyorBelt, false },
            { Technologies.Pump, false },
            { Technologies.Alloys1, false },
            { Technologies.Alloys2, false },
            { Technologies.Mine1, false },
            { Technologies.Mine2, false },
            { Technologies.Teleporter, false },

            // Multi-story
            { Technologies.Foundations, false },
            { Technologies.Scaffolding, false },
            { Technologies.MultistoryConstruction, false },
            { Technologies.StructuralReinforcement, false },
            { Technologies.DuctileMaterials, false },
            { Technologies.Spire, false },
        };

        // Each entry gets its own list instance, so mutating one technology's list leaves the
        // others unchanged. The graph as written has no cycles. Of the six empty-list roots, only
        // Walls1 and Tower1 are ever named as a dependency. Pool1, DirtHole, ThinkingSpot and
        // Housing1 stand alone and are exactly the four that UnlockedTech starts as true.
        Prerequisites = new Dictionary<Technologies, List<Technologies>>
        {
            // Basic Stuff
            { Technologies.Pool1, new List<Technologies> { } },

            { Technologies.DirtHole, new List<Technologies> { } },
            { Technologies.ThinkingSpot, new List<Technologies> { } },

            { Technologies.Housing1, new List<Technologies> { } },

            { Technologies.Walls1, new List<Technologies> { } },
            { Technologies.Tower1, new List<Technologies> { } },

            { Technologies.Woodcutter, new List<Technologies> { Technologies.Walls1 } },
            { Technologies.Housing2, new List<Technologies> { Technologies.Tower1 } },
            { Technologies.Tower2, new List<Technologies> { Technologies.Woodcutter } },
            { Technologies.Walls2, new List<Technologies> { Technologies.Housing2 } },
            { Technologies.Generator1, new List<Technologies> { Technologies.Tower2, Technologies.Walls2 } },
            { Technologies.Quarry, new List<Technologies> { Technologies.Generator1 } },
            { Technologies.Tower3, new List<Technologies> { Technologies.Quarry } },
            { Technologies.Walls3, new List<Technologies> { Technologies.Quarry } },
            { Technologies.Monolith, new List<Technologies> { Technologies.Tower3, Technologies.Walls3 } },
            { Technologies.Housing3, new List<Technologies> { Technologies.Monolith } },
            { Technologies.DustMine, new List<Technologies> { Technologies.Monolith } },
            { Technologies.Brewery, new List<Technologies> { Technologies.Housing3 } },
            { Technologies.Mine1, new List<Technologies> { Technologies.DustMine } },
            { Technologies.Smelter1, new List<Technologies> { Technologies.Mine1, Technologies.Brewery } },
            { Technologies.ConveyorBelt, new List<Technologies> { Technologies.Smelter1 } },
            { Technologies.Tower4, new List<Technologies> { Technologies.ConveyorBelt } },
            { Technologies.Housing4, new List<Technologies> { Technologies.ConveyorBelt } },
            { Technologies.Pump, new List<Technologies> { Technologies.Tower4, Technologies.Housing4 } },
            { Technologies.Teleporter, new List<Technologies> { Technologies.Pump } },
            { Technologies.Generator2, new List<Technologies> { Technologies.Pump } },
            { Technologies.Walls4, new List<Technologies> { Technologies.Teleporter } },
            { Technologies.Tower5, new List<Technologies> { Technologies.Generator2 } },
            { Technologies.Housing5, new List<Technologies> { Technologies.Walls4, Technologies.Tower5 } },
            { Technologies.Smelter2, new List<Technologies> { Technologies.Housing5 } },
            { Technologies.Housing6, new List<Technologies> { Technologies.Housing5 } },
            { Technologies.Mine2, new List<Technologies> { Technologies.Housing5 } },
            { Technologies.Walls5, new List<Technologies> { Technologies.Smelter2, Technologies.Mine2, Technologies.Housing6 } },
            { Technologies.Generator3, new List<Technologies> { Technologies.Smelter2, Technologies.Mine2, Technologies.Housing6 } },
            { Technologies.Alloys1, new List<Technologies> { Technologies.Walls5, Technologies.Generator3 } },
            { Technologies.Alloys2, new List<Technologies> { Technologies.Alloys1 } },
            { Technologies.Walls6, new List<Technologies> { Technologies.Alloys1 } },
            { Technologies.Tower6, new List<Technologies> { Technologies.Alloys1 } },
            { Technologies.Scaffolding, new List<Technologies> { Technologies.Walls6 } },
            { Technologies.Housing7, new List<Technologies> { Technologies.Alloys2 } },
            { Technologies.Foundations, new List<Technologies> { Technologies.Tower6 } },
            { Technologies.MultistoryConstruction, new List<Technologies> { Technologies.Scaffolding, Technologies.Foundations, Technologies.Housing7 } },
            { Technologies.DuctileMaterials, new List<Technologies> { Technologies.Scaffolding, Technologies.Foundations, Technologies.Housing7 } },
            { Technologies.StructuralReinforcement, new List<Technologies> { Technologies.MultistoryConstruction, Technologies.DuctileMaterials } },
            { Technologies.Spire, new List<Technologies> { Technologies.MultistoryConstruction, Technologies.StructuralReinforcement, Technologies.DuctileMaterials } },
        };

        // All mapped types other than Type.Nothing are distinct, so a type-to-technology inversion
        // of this table is one-to-one except for the seven keys that share Nothing.
        AssociateStructureTechnologies = new Dictionary<Technologies, Structure.Structure.Type>
        {
            { Technologies.Pool1, Structure.Structure.Type.Nothing },

            { Technologies.DirtHole, Structure.Structure.Type.DirtHole },
            { Technologies.ThinkingSpot, Structure.Structure.Type.ThinkingSpot },
            { Technologies.Housing1, Structure.Structure.Type.DirtHut },

            // Housing
            { Technologies.Housing2, Structure.Structure.Type.LogCabin },
            { Technologies.Housing3, Structure.Structure.Type.StoneHouse },
            { Technologies.Housing4, Structure.Structure.Type.LuxuryHouse },
            { Technologies.Housing5, Structure.Structure.Type.GreatHouse },
            { Technologies.Housing6, Structure.Structure.Type.Nothing },
            { Technologies.Housing7, Structure.Structure.Type.MagisteelHouse },

            // Walls
            { Technologies.Walls1, Structure.Structure.Type.DirtWall },
            { Technologies.Walls2, Structure.Structure.Type.Fence },
            { Technologies.Walls3, Structure.Structure.Type.StoneWalls },
            { Technologies.Walls4, Structure.Structure.Type.GreatWall },
            { Technologies.Walls5, Structure.Structure.Type.IndustrialWall },
            { Technologies.Walls6, Structure.Structure.Type.KokiumWall },

            // Towers
            { Technologies.Tower1, Structure.Structure.Type.DirtMound },
            { Technologies.Tower2, Structure.Structure.Type.WoodTower },
            { Technologies.Tower3, Structure.Structure.Type.StoneTower },
            { Technologies.Tower4, Structure.Structure.Type.ReinforcedTower },
            { Technologies.Tower5, Structure.Structure.Type.GreatTower },
            { Technologies.Tower6, Structure.Structure.Type.KokiumTower },

            // Resource extraction
            { Technologies.Woodcutter, Structure.Structure.Type.Woodcutter },
            { Technologies.Generator1, Structure.Structure.Type.WoodTurbine },
            { Technologies.Generator2, Structure.Structure.Type.Generator },
            { Technologies.Generator3, Structure.Structure.Type.HydroelectricGenerator },
            { Technologies.Quarry, Structure.Structure.Type.Quarry },
            { Technologies.Monolith, Structure.Structure.Type.Monolith },
            { Technologies.Crafter1, Structure.Structure.Type.Crafter1 },
            { Technologies.Crafter2, Structure.Structure.Type.Crafter2 },
            { Technologies.DustMine, Structure.Structure.Type.DustMine },
            { Technologies.Brewery, Structure.Structure.Type.Brewery },
            { Technologies.Smelter1, Structure.Structure.Type.Smelter1 },
            { Technologies.Smelter2, Structure.Structure.Type.Smelter2 },
            { Technologies.ConveyorBelt, Structure.Structure.Type.ConveyorBelt },
            { Technologies.Pump, Structure.Structure.Type.Pump },
            { Technologies.Alloys1, Structure.Structure.Type.ArcFurnace1 },
            { Technologies.Alloys2, Structure.Structure.Type.ArcFurnace2 },
            { Technologies.Mine1, Structure.Structure.Type.Mine1 },
            { Technologies.Mine2, Structure.Structure.Type.Mine2 },
            { Technologies.Teleporter, Structure.Structure.Type.Teleporter },

            // Multi-story
            { Technologies.Foundations, Structure.Structure.Type.Nothing },
            { Technologies.Scaffolding, Structure.Structure.Type.Nothing },
            { Technologies.MultistoryConstruction, Structure.Structure.Type.Nothing },
            { Technologies.StructuralReinforcement, Structure.Structure.Type.Nothing },
            { Technologies.DuctileMaterials, Structure.Structure.Type.Nothing },
            { Technologies.Spire, Structure.Structure.Type.Spire },
        };
    }
}
}
