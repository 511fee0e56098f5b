/*
 * Defines the Monolith structure, costing 1000 each of Stone, Dirt and Wood, with its own prefab
 * and sprite, no buffer and no per-frame work. Start gives it 50 health. Its Health setter stores
 * the value and clears the tile once health reaches 0 or below.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure
{
    public class Monolith : Structure
    {
        public override string Name => "Monolith";

        public override GameObject Prefab => Residuum.MonolithPrefab;

        public override Sprite Sprite => Residuum.MonolithSprite;
        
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

        public override Dictionary<Inventory.Type, int>ResourceCost => new Dictionary<Inventory.Type, int>()
        {
            {Inventory.Type.Stone, 1000},
            {Inventory.Type.Dirt, 1000},
            {Inventory.Type.Wood, 1000}
        };

        public override int BufferSize => 0;
        
        public override void Start()
        {
            // Written straight to the field so the setter does not touch the tile
            // during startup.
            _health = 50f;
        }

        public override T Self<T>()
        {
            return new SelfReturner(this).GetSelf<T>();
        }
        
        /// <summary>
        /// Unlike the other structures in these files, this setter never touches HealthImages. No
        /// health image is hidden, and any value, fractional or negative, is simply stored.
        /// </summary>
        public override float Health
        {
            get => _health;
            set
            {
                _health = value;
                if (_health <= 0f)
                {
                   Tile.StructureType = Type.Nothing;
                }
            }
        }
    }
}
