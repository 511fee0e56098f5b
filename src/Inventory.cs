/*
 * Tracks item counts by item type and maps item types to and from structure types. Both the counts
 * and the maps start empty; ReloadDictionaries replaces all three with full tables and sets every
 * count to zero. Morrowium, Kokium and Magisteel map to the Nothing structure type and have no
 * reverse entry, so the reverse table has nine keys against twelve item types.
 */
using System;
using System.Collections.Generic;
using Residuum.Structure;
using UnityEngine;

namespace Residuum
{
    public class Inventory
    {
        /// <summary>
        /// Numeric values 0 to 11 follow declaration order, and save data stores these numbers, so
        /// reordering or inserting members changes what saved counts load as.
        /// </summary>
        public enum Type
        {
            NothingResource,
            ResiduumMaterial,
            Dirt,
            Wood,
            Stone,
            Dust,
            Iron,
            Gold,
            Lead,
            Morrowium,
            Kokium,
            Magisteel,
        }
        /// <summary>
        /// Stays empty until ReloadDictionaries runs, so reading a missing type throws
        /// KeyNotFoundException; Data's InventoryData.Deserialize fills it only with saved types.
        /// </summary>
        public Dictionary<Type, int> ItemValue = new Dictionary<Type, int>();
        public Dictionary<Type, Structure.Structure.Type> TypeConversion = new Dictionary<Type, Structure.Structure.Type>();
        public Dictionary<Structure.Structure.Type, Type> StructureToInventoryConversion = new Dictionary<Structure.Structure.Type, Type>();
        
        public void ReloadDictionaries()
        {
            ItemValue = new Dictionary<Type, int>
            {
                {Type.NothingResource, 0},
                {Type.ResiduumMaterial, 0},
                {Type.Dirt, 0},
                {Type.Wood, 0},
                {Type.Stone, 0},
                {Type.Dust, 0},
                {Type.Iron, 0},
                {Type.Gold, 0},
                {Type.Lead, 0},
                {Type.Morrowium, 0},
                {Type.Kokium, 0},
                {Type.Magisteel, 0}
            };
            
            TypeConversion = new Dictionary<Type, Structure.Structure.Type>
            {
                {Type.NothingResource, Structure.Structure.Type.NothingResource},
                {Type.ResiduumMaterial, Structure.Structure.Type.Residuum},
                {Type.Dirt, Structure.Structure.Type.Dirt},
                {Type.Wood, Structure.Structure.Type.Forest},
                {Type.Stone, Structure.Structure.Type.Stone},
                {Type.Dust, Structure.Structure.Type.Dust},
                {Type.Iron, Structure.Structure.Type.Iron},
                {Type.Gold, Structure.Structure.Type.Gold},
                {Type.Lead, Structure.Structure.Type.Lead},
                {Type.Morrowium, Structure.Structure.Type.Nothing},
                {Type.Kokium, Structure.Structure.Type.Nothing},
                {Type.Magisteel, Structure.Structure.Type.Nothing}
            };
            
            // The Nothing structure type has no key here, so converting it back throws
            // KeyNotFoundException rather than resolving to one of the three types that map to it.
            StructureToInventoryConversion = new Dictionary<Structure.Structure.Type, Type>
            {
                {Structure.Structure.Type.NothingResource, Type.NothingResource},
                {Structure.Structure.Type.Residuum, Type.ResiduumMaterial},
                {Structure.Structure.Type.Dirt, Type.Dirt},
                {Structure.Structure.Type.Forest, Type.Wood},
                {Structure.Structure.Type.Stone, Type.Stone},
                {Structure.Structure.Type.Dust, Type.Dust},
                {Structure.Structure.Type.Iron, Type.Iron},
                {Structure.Structure.Type.Gold, Type.Gold},
                {Structure.Structure.Type.Lead, Type.Lead}
            };
        }
    }
}
