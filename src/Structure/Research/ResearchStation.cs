/*
 * Base for research buildings. They are not resources or collectors, have no buffer and cost one
 * Dirt by default. Start does nothing here. A health setter hides health images as health falls
 * and sets the tile's structure to Nothing at zero. Subclasses such as ThinkingSpot supply
 * IsConstructed, name, prefab and the camera-facing display.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Research {
	public abstract class ResearchStation : Structure {
		public override    bool                       IsResource    => false;
		public override    bool                       IsCollector   => false;
		public override    bool                       IsPowered     { get; set; }
		public override    bool                       CanBePowered  { get; set; }
		public override    bool                       CanUseWater   { get; set; }
		public override    bool                       UsingWater    { get; set; }
		public override    Coroutine                  Construction  { get; set; }

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Dirt, 1);
				return d;
			}
		}

		public override void Start() { }
		public override int BufferSize => 0;

		public override T Self<T>() { return new SelfReturner(this).GetSelf<T>(); }

		public override float Health {
			get => _health;
			set {
				// Example: 30 to 20 hides image 2, and 20 to 19.5 hides nothing. 10 to -15 hides
				// image 0, since (int)-15 / 10 is -1 and Max raises it to 0.
				if (_health > value && value % 1 == 0) {
					HealthImages[System.Math.Max((int) value / 10, 0)].SetActive(false);
				}

				_health = value;

				if (_health <= 0) this.Tile.StructureType = Type.Nothing;
			}
		}
	}
}
