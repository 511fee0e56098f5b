/*
 * Defines the Hunter Shack structure with its own prefab and sprite, a cost of one Dirt, no
 * buffer, and empty Start and Update. Pool.MaxMinions counts each tile holding this type as room
 * for one minion, so building or losing one changes how many minions the pool may create.
 */
using UnityEngine;

namespace Residuum.Structure
{
    public class HunterShack : Structure
    {
        public override string Name => "Hunter Shack";

        public override GameObject Prefab => Residuum.HunterShackPrefab;

        public override Sprite Sprite => Residuum.HunterShackSprite;
        
        public override void Update()
        {
            
        }

        public override bool IsResource => false;
        public override bool IsCollector => false;
        public override bool IsPowered { get; set; }
        public override bool CanBePowered { get; set; }
        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }
        public override bool IsConstructed { get; set; }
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
                // Fractional health values skip this step, so a health image stays visible until a
                // later drop lands on a whole number. A drop below 0 only clears the tile.
                if (_health > value && value % 1f == 0f && value >= 0f)
                {
                    // The index is the new health's tens digit after integer division: a drop to
                    // 30 hides HealthImages[3], and a drop to 9 hides HealthImages[0].
                    HealthImages[(int) value / 10].SetActive(false);
                }

                _health = value;
                if (_health <= 0f)
                {
                   // Setting the tile's type is the setter's only destruction step; no other
                   // member of this class is reset here.
                   Tile.StructureType = Type.Nothing;
                }
            }
        }
    }
}
