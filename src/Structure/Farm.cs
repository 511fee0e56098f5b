using UnityEngine;

namespace Residuum.Structure
{
    /// <summary>
    /// Costs one Dirt and adds one to Pool.MaxMinions when counted on the grid.
    /// </summary>
    public class Farm : Structure
    {
        public override string Name => "Farm";

        public override GameObject Prefab => Residuum.FarmPrefab;

        public override Sprite Sprite => Residuum.FarmSprite;
        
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
                // Images are hidden only when health falls onto a whole number of 0 or more, so
                // HealthImages needs an entry at index value / 10 for each such value below the
                // current health; 35 to 20 hides index 2. A drop below 0 only clears the tile.
                if (_health > value && value % 1f == 0f && value >= 0f)
                {
                    HealthImages[(int) value / 10].SetActive(false);
                }

                _health = value;
                if (_health <= 0f)
                {
                   // At zero or below the tile is reset to Nothing, which is how a destroyed
                   // structure leaves the map.
                   Tile.StructureType = Type.Nothing;
                }
            }
        }
    }
}
