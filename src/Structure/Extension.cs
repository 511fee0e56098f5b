using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Residuum.Structure
{
    /// <summary>
    /// Placeable structure with no per-frame behaviour. Center holds the structure it belongs to.
    /// Conveyors count an Extension as a valid send target.
    /// </summary>
    public class Extension : Structure
    {
        public Structure Center;
        public override string Name => "Extension";
        public override GameObject Prefab => Residuum.ExtensionPrefab;
        public override Sprite Sprite => Residuum.ExtensionSprite;

        public override void Update()
        {
        }

        /// <summary>
        /// Center is the structure whose buffer reaches this tile. Tile.Start runs this again once a
        /// restored node holds all its tiles, so a tile restored before its centre finds it too.
        /// </summary>
        public override void Start()
        {
            Center = Tile.node?.tiles.SelectMany(row => row).FirstOrDefault(tile => tile != Tile &&
                tile.structure.BufferSize >= Math.Max(Math.Abs(tile.position.x - Tile.position.x), Math.Abs(tile.position.y - Tile.position.y)))?.structure;
        }

        public override bool IsResource => false;
        public override bool IsCollector => false;
        public override bool IsPowered { get; set; }
        public override bool CanBePowered { get; set; }
        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }
        public override bool IsConstructed { get; set; }
        public override Coroutine Construction { get; set; }

        public override Dictionary<Inventory.Type, int> ResourceCost =>
            new Dictionary<Inventory.Type, int> {{Inventory.Type.Dirt, 1}};

        public override int BufferSize => 0;

        public override T Self<T>()
        {
            return new SelfReturner(this).GetSelf<T>();
        }

        /// <summary>
        /// Health images are indexed by tens (for example, 20 hides image 2); a drop below 0 hides
        /// none. At zero health the tile's structure is cleared.
        /// </summary>
        public override float Health
        {
            get => _health;

            set
            {
                if (_health > value && value % 1f == 0 && value >= 0)
                    HealthImages[(int) value / 10].SetActive(false);
                _health = value;
                if (_health <= 0)
                    Tile.StructureType = Type.Nothing;
            }
        }
    }
}
