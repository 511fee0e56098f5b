using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure
{
    /// <summary>
    /// Drains its own tile inventory into the pool tile, one unit of every item type it holds on
    /// each update, once built.
    /// </summary>
    public class Teleporter : Structure
    {
        private Camera _mainCamera;
        public override string Name => "Teleporter";
        public override GameObject Prefab => Residuum.TeleporterPrefab;
        public override Sprite Sprite => Residuum.TeleporterSprite;

        public override void Update()
        {
            if (!IsConstructed)
            {
                return;
            }
            
            // A copy is walked, since the loop writes the tile's counts.
            foreach (KeyValuePair<Inventory.Type, int> i in new Dictionary<Inventory.Type, int>(Tile.Inventory.ItemValue))
            {
                // Moves 1 of each type the tile holds every frame.
                if (i.Value <= 0) continue;
                PuppetMaster.PoolTile.Inventory.ItemValue[i.Key] += 1;
                Tile.Inventory.ItemValue[i.Key] -= 1;
            }
        }
        public override bool IsResource => false;
        public override bool IsCollector => false;
        public override bool IsPowered { get; set; }
        public override bool IsConstructed { get; set; }
        public override bool CanBePowered { get; set; }
        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }
        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            { Inventory.Type.Dirt, 1 }
        };
        public override Coroutine Construction { get; set; }
        public override int BufferSize => 0;
        
        public override void Start()
        {
            _mainCamera = Camera.main;
            CanBePowered = true;
            // 50 health gives 5 health markers in Build.
            _health = 50;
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
                _health = value;
                
                if (_health <= 0)
                {
                    // Reaching zero clears the tile, which removes the structure.
                    Tile.StructureType = Type.Nothing;
                }
            }
        }
    }
}
