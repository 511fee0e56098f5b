/*
 * Base for smelters. Once a smelter is constructed, Update turns its world canvas toward the
 * camera. Then, on a timer, it takes one unit of selectedResource from the tile's inventory and
 * adds two to the smelter's own inventory. Powered smelters run only while IsPowered. Unpowered
 * smelters need Dust in the tile inventory and spend one Dust every itemsPerFuel items. Subclasses
 * set the delay, fuel rate and CanBePowered in their Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Smelter {
	public abstract class SmelterBase : Structure {
		/// <summary>
		/// Seconds left until the next item. It starts at 0, so the first item completes on the
		/// first frame where every condition holds.
		/// </summary>
		private            float                      _currentTime;
		/// <summary>
		/// Items smelted since Dust was last spent; only unpowered smelters count them.
		/// </summary>
		private            int                        _itemsSmelted;
		public             Inventory.Type             selectedResource;
		public             int                        MaxFuel { get; set; }
		public             int                        maxInventory;
		protected          float                      delayTime;
		public             Inventory                  smelterInv;
		protected          int                        itemsPerFuel;
		protected          Camera                     _mainCamera;
		public override    bool                       IsResource    => false;
		public override    bool                       IsCollector   => false;
		public override    bool                       IsPowered     { get; set; }
		public override    bool                       CanBePowered  { get; set; }
		public override    bool                       CanUseWater   { get; set; }
		public override    bool                       UsingWater    { get; set; }
		public override    bool                       IsConstructed { get; set; }
		public override    Coroutine                  Construction  { get; set; } = null;

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Dirt, 1);
				return d;
			}
		}

		public override void Start() {
			smelterInv = new Inventory();
			smelterInv.ReloadDictionaries();
			_mainCamera = Camera.main;
		}

		public override int BufferSize => 0;

		public override T Self<T>() { return new SelfReturner(this).GetSelf<T>(); }

		public override float Health {
			get => _health;
			set {
				if (_health > value && value % 1 == 0) {
					HealthImages[System.Math.Max((int) value / 10, 0)].SetActive(false);
				}

				_health = value;

				if (_health <= 0) this.Tile.StructureType = Type.Nothing;
			}
		}
		
		public override void Update() {
			if (!IsConstructed) return;

			Vector3 cameraPosition = _mainCamera.transform.position;
			WorldDisplay.transform.LookAt(cameraPosition, Vector3.up);
			WorldDisplay.transform.Rotate(0, 180, 0);
			
			if (!IsConstructed) return;
			if (this.Tile.Inventory.ItemValue[selectedResource] <= 0) return;
			if (CanBePowered && !IsPowered) return;
			// An unpowered smelter with no Dust stops here. The timer is not advanced while it
			// waits, so it resumes from where it stopped.
			if (this.Tile.Inventory.ItemValue[Inventory.Type.Dust] <= 0 && !CanBePowered) {
				return;
			}

			// The countdown runs only on frames where every condition above holds.
			_currentTime -= Time.deltaTime;


			if (!(_currentTime <= 0)) return;
			// One input becomes two outputs: one unit is taken from the tile's inventory and two
			// are added to the smelter's own.
			this.Tile.Inventory.ItemValue[selectedResource] -= 1;

			smelterInv.ItemValue[selectedResource] += 2;

			if (!CanBePowered) {
				_itemsSmelted++;

				// With itemsPerFuel set to 5, the fifth item spends one Dust and resets the count
				// to zero.
				if (_itemsSmelted >= itemsPerFuel) {
					this.Tile.Inventory.ItemValue[Inventory.Type.Dust] -= 1;
					_itemsSmelted                                           =  0;
				}
			}

			// The timer is reset to the full delay rather than added to, so any time past zero on
			// this frame is dropped.
			_currentTime = delayTime;
		}
	}
}
