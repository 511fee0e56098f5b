/*
 * Defines a dock structure whose start and per-frame hooks do nothing. It costs one unit of Dirt,
 * and its only behaviour is in the health setter, which hides health images on drops and clears
 * the tile once health reaches zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure
{
    public class Dock : Structure
    {
        public override string Name => "Dock";
        public override GameObject Prefab => Residuum.DockPrefab;
        public override Sprite Sprite => Residuum.DockSprite;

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

        public override Dictionary<Inventory.Type, int> ResourceCost =>
            new Dictionary<Inventory.Type, int>
            {
                {Inventory.Type.Dirt, 1}
            };

        public override void Start()
        {
        }

        /// <summary>
        /// With 0, a dock is never taken as an Extension's Center, because any other tile is at
        /// least one step away.
        /// </summary>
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
                // Only whole values count: a drop to 15 hides image 1, a drop to 15.5 hides none,
                // and a rise hides nothing.
                if (_health > value && value % 1f == 0 && value >= 0)
                    HealthImages[(int) value / 10].SetActive(false);
                _health = value;
                if (_health <= 0)
                    Tile.StructureType = Type.Nothing;
            }
        }
    }
}
