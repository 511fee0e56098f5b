/*
 * Defines the Spire structure, the costliest shown: 100000 each of Dirt, Stone, Wood, Iron, Gold,
 * Lead and Dust, plus 1000 ResiduumMaterial. Start sets 100 health and caches the main camera.
 * Once constructed, each Update turns WorldDisplay toward that camera.
 */
using UnityEngine;

namespace Residuum.Structure
{
    public class Spire : Structure
    {
        public override string Name => "Spire";

        public override GameObject Prefab => Residuum.SpirePrefab;

        public override Sprite Sprite => Residuum.SpireSprite;

        private Camera _mainCamera;
        
        public override void Update()
        {
            if (!IsConstructed)
            {
                return;
            }
            
            // Relies on _mainCamera cached in Start.
            var cameraPos = _mainCamera.transform.position;
            WorldDisplay.transform.LookAt(cameraPos, Vector3.up);
            WorldDisplay.transform.Rotate(0f, 180f, 0f);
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
            {Inventory.Type.Dirt, 100000},
            {Inventory.Type.Stone, 100000},
            {Inventory.Type.Wood, 100000},
            {Inventory.Type.Iron, 100000},
            {Inventory.Type.Gold, 100000},
            {Inventory.Type.Lead, 100000},
            {Inventory.Type.Dust, 100000},
            {Inventory.Type.ResiduumMaterial, 1000}
        };

        public override int BufferSize => 0;
        public override void Start()
        {
            // Set on the field directly, so the setter neither hides images nor checks the tile
            // during start-up.
            _health = 100f;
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
                // Whole-number drops hide the image at the new tens digit, clamped at 0 for
                // negatives. A drop from 100 to 90 hides index 9, while a drop to -15 computes -1
                // and hides index 0.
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
