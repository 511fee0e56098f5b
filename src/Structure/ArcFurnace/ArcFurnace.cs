/*
 * Defines electric arc furnace structures on a shared abstract base. The base marks furnaces as
 * neither resource nor collector, leaves the per-frame hooks empty, and owns a health setter that
 * hides health markers as health drops and clears the tile at zero. The two furnaces add their
 * name, visuals, cost and health reading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.ArcFurnace {
    public abstract class ArcFurnaceBase : Structure
    {
        public override bool IsResource => false;
        public override bool IsCollector => false;
        public override bool IsPowered { get; set; }
        public override bool CanBePowered { get; set; }
        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }
        public override bool IsConstructed { get; set; }
        public override Coroutine Construction { get; set; }
        
        /// <summary>
        /// Each read builds a new dictionary, so a caller that edits the returned costs does not
        /// change later reads. Subclasses replace this one-dirt default.
        /// </summary>
        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            {Inventory.Type.Dirt, 1}
        };

        public override int BufferSize => 0;

        public override void Start() {}

        public override void Update() {}

        public override T Self<T>() => new SelfReturner(this).GetSelf<T>();
        
        public override float Health
        {
            get => _health;
            set
            {
                // A marker is hidden only when health drops to a whole number. The index is the
                // new value's tens digit: 40 to 30 hides HealthImages[3], 12.5 hides nothing, and
                // negative values clamp to index 0.
                if (_health > value && value % 1 == 0)
                {
                    HealthImages[Math.Max((int)value / 10, 0)].SetActive(false);
                }

                _health = value;
                
                // The marker step above has already run for this value before a zero or negative
                // health empties the tile.
                if (_health <= 0)
                {
                    Tile.StructureType = Structure.Type.Nothing;
                }
            }
        }
    }

    public class ArcFurnace : ArcFurnaceBase
    {
        public override string Name { get => "Electric Arc Furnace"; }
        public override GameObject Prefab { get => Residuum.FurnacePrefab; }
        public override Sprite Sprite { get => Residuum.FurnaceSprite; }
        
        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            {Inventory.Type.Iron, 500},
            {Inventory.Type.Gold, 200},
            {Inventory.Type.Stone, 200}
        };
        
        /// <summary>
        /// Reads the stored health; writes go through the base setter, which hides the markers.
        /// </summary>
        public override float Health { get => _health; }

        /// <summary>
        /// This goes through the base setter, so the marker and zero-health checks also run for
        /// this starting value.
        /// </summary>
        public override void Start() { Health = 40f; }
    }

    public class AdvancedElectricalArcFurnace : ArcFurnaceBase
    {
        public override string Name { get => "Advanced Electric Arc Furnace"; }
        public override GameObject Prefab { get => Residuum.NullPrefab; }
        public override Sprite Sprite { get => Residuum.NullSprite; }
        
        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            {Inventory.Type.Dust, 500},
            {Inventory.Type.Lead, 1000},
            {Inventory.Type.Iron, 1000},
            {Inventory.Type.Gold, 1000}
        };

        /// <summary>
        /// Reads always return 60, whatever is stored. Writes still reach the base setter, and the
        /// base's empty Start leaves the stored value unset.
        /// </summary>
        public override float Health { get => 60f; }
    }
}
