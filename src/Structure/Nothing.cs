/*
 * Defines the Nothing structure, the type the other structures' Health setters assign to their
 * tile once health reaches 0 or below. It has its own prefab and sprite, a cost of one Dirt, no
 * buffer and no start-up or per-frame work.
 */
using UnityEngine;

namespace Residuum.Structure
{
    public class Nothing : Structure
    {
        public override string Name => "Nothing";

        public override GameObject Prefab => Residuum.NothingPrefab;

        public override Sprite Sprite => Residuum.NothingSprite;
        
        public override void Update()
        {
            
        }

        public override bool IsResource => false;
        public override bool IsCollector => false;
        public override bool IsPowered { get; set; }
        public override bool CanBePowered { get; set; }
        public override bool IsConstructed { get; set; }
        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }
        public override Coroutine Construction { get; set; }

        public override System.Collections.Generic.Dictionary<Inventory.Type, int> ResourceCost => new System.Collections.Generic.Dictionary<Inventory.Type, int>()
        {
            {Inventory.Type.Dirt, 1}
        };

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
                // Hiding needs a strict drop onto a whole number of 0 or more: 20 to 10 hides
                // index 1, while 20 to 10.5 or 20 to -3 hides none.
                if (_health > value && value % 1f == 0f && value >= 0f)
                {
                    HealthImages[(int) value / 10].SetActive(false);
                }

                _health = value;
                if (_health <= 0f)
                {
                   // For this type the assignment names the same type the tile already holds.
                   Tile.StructureType = Type.Nothing;
                }
            }
        }
    }
}
