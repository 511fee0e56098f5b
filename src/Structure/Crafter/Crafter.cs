/*
 * Base for crafting stations: each is neither resource nor collector, starts unpowered and
 * unbuilt, and costs 1 Dirt unless overridden. Start and Update are empty, so it does no per-frame
 * work. Self wraps this in a SelfReturner and returns its GetSelf<T> result.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.Structure.Crafter
{
    public abstract class Crafter : Structure
    {
        public override bool IsResource => false;
        public override bool IsCollector => false;
        public override bool IsPowered { get; set; } = false;
        public override bool CanBePowered { get; set; } = false;
        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }
        public override bool IsConstructed { get; set; } = false;
        public override Coroutine Construction { get; set; }

        public override Dictionary<Inventory.Type, int> ResourceCost => new Dictionary<Inventory.Type, int>()
        {
            {Inventory.Type.Dirt, 1},
        };

        public override void Start()
        {
        }

        public override void Update()
        {
        }

        public override int BufferSize => 0;

        public override T Self<T>()
        {
            return new SelfReturner(this).GetSelf<T>();
        }


        public override float Health
        {
            get => _health;
            // Example: a station at 40 set to 20 hides image 2, a value of 19.5 hides none, and
            // any value of 0 or below switches the tile's structure type to Nothing.
            set
            {
                //Used for when building/object takes hit
                if (_health > value && value % 1 == 0)
                {
                    HealthImages[System.Math.Max((int) value / 10, 0)].SetActive(false);
                }

                _health = value;
                if (_health <= 0)
                {
                    Tile.StructureType = Type.Nothing;
                }
            }
        }
    }
}
