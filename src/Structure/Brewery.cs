/*
 * Once built, turns residuum material on its tile into twice as much in a store of its own, one
 * unit per ten-second period. Start sets the period, finds the label under the prefab's Canvas and
 * creates the store, and Update relies on all three. Each frame Update turns the Canvas toward the
 * main camera. While material remains and the store is under 1000, it runs the countdown. Each
 * expiry moves 1 unit off the tile, adds 2 to the store and refreshes the label.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Residuum.Structure
{
    public class Brewery : Structure
    {
        private float _currentTime;
        private float _maxTime;
        private Camera _mainCamera;
        private TextMeshProUGUI _text;
        private Inventory _brewInv;
        private bool _once;
        public override string Name => "Brewery";
        public override GameObject Prefab => Residuum.ResiduumBreweryPrefab;
        public override Sprite Sprite => Residuum.ResiduumBrewerySprite;

        public override void Update()
        {
            if (!IsConstructed)
                return;
            if (!_once)
            {
                _once = true;
                // Priming with this frame's deltaTime lets the subtraction below reach zero in
                // this same frame, so the first conversion comes at once rather than after a full
                // period, provided the checks below pass.
                _currentTime = Time.deltaTime;
            }

            if (!WorldDisplay)
                WorldDisplay = InstantiatedPrefab.transform.Find("Canvas").gameObject;
            var pos = _mainCamera.transform.position;
            // LookAt aims the canvas's forward axis at the camera, and the half-turn after it puts
            // the canvas's face, not its back, toward the viewer.
            WorldDisplay.transform.LookAt(pos, Vector3.up);
            WorldDisplay.transform.Rotate(0f, 180f, 0f);

            // This and the cap check below return before the countdown, so the timer pauses while
            // the tile is empty or the store is full.
            if (Tile.Inventory.ItemValue[Inventory.Type.ResiduumMaterial] <= 0)
                return;
            Debug.Log(Tile.Inventory.ItemValue[Inventory.Type.ResiduumMaterial]);

            // Each step adds 2, so a store at 999 passes this check and ends at 1001.
            if (_brewInv.ItemValue[Inventory.Type.ResiduumMaterial] >= 1000)
                return;
            _currentTime -= Time.deltaTime;
            if (_currentTime > 0)
                return;
            Tile.Inventory.ItemValue[Inventory.Type.ResiduumMaterial] -= 1;
            _brewInv.ItemValue[Inventory.Type.ResiduumMaterial] += 2;
            _currentTime = _maxTime;

            // The label changes only on a conversion: tile count above store count. For example,
            // tile 5 and store 0 become 4 over 2.
            _text.text = Tile.Inventory.ItemValue[Inventory.Type.ResiduumMaterial] + "\n" +
                         _brewInv.ItemValue[Inventory.Type.ResiduumMaterial];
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
                {Inventory.Type.Dirt, 500},
                {Inventory.Type.Wood, 1000},
                {Inventory.Type.Stone, 1000},
                {Inventory.Type.ResiduumMaterial, 500}
            };

        public override void Start()
        {
            Health = 30;
            _maxTime = 10;
            _mainCamera = Camera.main;
            _text = InstantiatedPrefab.transform.Find("Canvas").GetChild(1).GetChild(0).GetComponent<TextMeshProUGUI>();
            _brewInv = new Inventory();
            _brewInv.ReloadDictionaries();
        }

        public override int BufferSize => 0;

        public override T Self<T>()
        {
            return new SelfReturner(this).GetSelf<T>();
        }

        public override float Health
        {
            get => _health;

            set
            {
                // Health images are indexed by tens, so dropping to exactly 20 hides image 2. Only
                // whole-number values hide an image; -10 or lower hides image 0.
                if (_health > value && value % 1f == 0)
                    HealthImages[System.Math.Max((int) value / 10, 0)].SetActive(false);
                _health = value;
                if (_health <= 0)
                    Tile.StructureType = Type.Nothing;
            }
        }
    }
}
