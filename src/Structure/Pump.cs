/*
 * Defines the Pump structure, a collector costing 5000 Iron and 1000 Lead that starts at 70
 * health. Once it is constructed, each Update turns its WorldDisplay toward the main camera cached
 * in Start. When UsingWaterList holds more than one tile, Update also resets the UsingWater flag
 * of every tile in it.
 */
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine;

namespace Residuum.Structure
{
    public class Pump : Structure
    {
        public override string Name => "Pump";

        public override GameObject Prefab => Residuum.PumpPrefab;

        public override Sprite Sprite => Residuum.PumpSprite;

        /// <summary>
        /// Created in Start. Nothing in this class adds to it, while Update reads and empties it.
        /// </summary>
        public List<Tile> UsingWaterList;
        private Camera _mainCamera;

        public override void Update()
        {
            // Before construction finishes, neither the display nor the list is touched.
            if (!IsConstructed)
            {
                return;
            }
            
            var cameraPos = _mainCamera.transform.position;
            WorldDisplay.transform.LookAt(cameraPos, Vector3.up);
            WorldDisplay.transform.Rotate(0f, 180f, 0f);
            
            // With 0 or 1 entries nothing changes. With 3, all three structures get UsingWater
            // false and the list ends empty.
            if (UsingWaterList.Count > 1)
            {
                foreach (var tile in UsingWaterList)
                {
                    tile.structure.UsingWater = false;
                }
                UsingWaterList.Clear();
            }
        }

        public override bool IsResource => false;
        public override bool IsCollector => true;
        public override bool IsPowered { get; set; }
        public override bool CanBePowered { get; set; }
        public override bool CanUseWater { get; set; }
        public override bool UsingWater { get; set; }

        public override bool IsConstructed { get; set; }
        public override Coroutine Construction { get; set; }

        public override System.Collections.Generic.Dictionary<Inventory.Type, int> ResourceCost => new System.Collections.Generic.Dictionary<Inventory.Type, int>()
        {
            {Inventory.Type.Iron, 5000},
            {Inventory.Type.Lead, 1000}
        };

        public override int BufferSize => 0;
        public override void Start()
        {
            _health = 70f;
            UsingWaterList = new List<Tile>();
            _mainCamera = Camera.main;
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
                // There is no lower bound here: negative whole values also hide an image, clamped
                // to index 0. A drop to -20 gives -20 / 10 = -2, so index 0 is hidden and then the
                // tile is cleared.
                if (_health > value && value % 1f == 0f)
                {
                    HealthImages[System.Math.Max((int) value / 10, 0)].SetActive(false);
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
