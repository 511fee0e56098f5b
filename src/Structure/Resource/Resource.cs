/*
 * Base for resource tiles, which count as resources but not collectors. They have no buffer and
 * cost one Dirt by default. Start gives each placed prefab a random turn about the vertical axis.
 * The health setter hides health images as health drops and sets the tile's structure to Nothing
 * at zero.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Resource {
	public abstract class Resource : Structure {
		public override bool IsResource      => true;
		public override bool IsCollector     => false;
		public override bool IsPowered       { get; set; }
		public override bool CanBePowered    { get; set; }
		public override bool CanUseWater     { get; set; }
		public override bool UsingWater      { get; set; }
		public override bool IsConstructed   { get; set; }
		public override Coroutine                  Construction { get; set; }

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Dirt, 1);
				return d;
			}
		}


		public override void Start() {
			// InstantiatedPrefab must exist by the time Start runs. Water overrides Start without
			// calling this method, so it gets no random turn.
			InstantiatedPrefab.transform.rotation = Quaternion.Euler(
			                                                         new Vector3(
			                                                                     0,
			                                                                     Random.Range(0f, 360f),
			                                                                     0
				                                                                    )
			                                                        );
		}

		public override int BufferSize => 0;

		public override T Self<T>() { return new SelfReturner(this).GetSelf<T>(); }

		/// <summary>
		/// Whole-number drops to 0 or more hide health image value / 10. At zero or below, the
		/// tile's structure becomes Type.Nothing.
		/// </summary>
		public override float Health {
			get => _health;
			set {
				// Unlike the other structure setters, negative values skip the image step instead
				// of being clamped: 5 to -3 hides no image, and then the tile is cleared.
				if (_health > value && value % 1 == 0 && value >= 0) {
					HealthImages[(int) value / 10].SetActive(false);
				}

				_health = value;

				if (_health <= 0) this.Tile.StructureType = Type.Nothing;
			}
		}
	}
}
