/*
 * Defines the Pipe structure: not a resource or collector, costing one Dirt, with no buffer, empty
 * Start and Update, and the shared NullPrefab and NullSprite. Its UsingWater flag is a plain
 * auto-property that other code may set, such as Pump.Update for any tile in its list.
 */
using UnityEngine;

namespace Residuum.Structure
{
    public class Pipe : Structure
    {
        public override string Name => "Pipe";

        public override GameObject Prefab => Residuum.NullPrefab;

        public override Sprite Sprite => Residuum.NullSprite;

        public override void Update()
        {
           
        }

        public override bool IsResource => false;
        public override bool IsCollector => false;
        public override bool IsPowered { get; set; }
        public override bool CanBePowered { get; set; }
        public override bool IsConstructed { get; set; }

        public override Coroutine Construction { get; set; }

        public override System.Collections.Generic.Dictionary<Inventory.Type, int> ResourceCost =>
            new System.Collections.Generic.Dictionary<Inventory.Type, int>()
            {
                {Inventory.Type.Dirt, 1}
            };

        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }
        public override int BufferSize => 0;
        public override void Start()
        {
            
        }

        public override T Self<T>()
        {
            return new SelfReturner(this).GetSelf<T>();
        }

        public override float Health
        {
            get => _health;
            set
            {
                if (_health > value && value % 1f == 0f && value >= 0f)
                {
                    // A drop to 15 hides index 1. A drop to 0 hides index 0, and the check below
                    // then also clears the tile.
                    HealthImages[(int) value / 10].SetActive(false);
                }

                _health = value;
                if (_health <= 0f)
                {
                   Tile.StructureType = Type.Nothing;
                }
            }
        }
    }
}
