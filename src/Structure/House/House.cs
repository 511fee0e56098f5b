/*
 * Base for houses, which are never resources or collectors. A house keeps a minion list and a cap,
 * links health to on-screen health images, and sets the tile's structure to Nothing when health
 * runs out. Once the house is built, Update turns its world canvas toward the main camera every
 * frame. Subclasses set cost, capacity and starting health in their own Start.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.Structure.House {
	public abstract class House : Structure {
		protected Camera _mainCamera;

		public override bool IsResource => false;

		public override bool IsCollector => false;

		public override bool IsPowered { get; set; }

		public override bool CanBePowered { get; set; }

		public override bool IsConstructed { get; set; }

		public override bool CanUseWater { get; set; }

		public override bool UsingWater { get; set; }

		public override Coroutine Construction { get; set; }

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Dirt, 1);
				return d;
			}
		}

		public override int BufferSize => 0;

		public override T Self<T>() { return new SelfReturner(this).GetSelf<T>(); }

		public override float Health {
			get => _health;
			set {
				// Images hide only on a drop to a whole number. 30 to 20 hides image 2, 30 to 25.5
				// hides none, and 10 to -15 hides image 0 because Max lifts index -1 to 0.
				if (_health > value && value % 1 == 0) {
					HealthImages[System.Math.Max((int) value / 10, 0)].SetActive(false);
				}

				_health = value;

				if (_health <= 0) this.Tile.StructureType = Type.Nothing;
			}
		}

		public int              MaxMinions { get; set; }
		public List<Minion> Minions    { get; set; }

		public override void Update() {
			if (!IsConstructed) return;
			
			Vector3 cameraPosition = _mainCamera.transform.position;

			// WorldDisplay is looked up on first use, as the prefab's child named Canvas. Unity's
			// null check also treats a destroyed object as missing.
			if (!WorldDisplay) {
				WorldDisplay = InstantiatedPrefab.transform.Find("Canvas").gameObject;
			}
			// LookAt points the canvas's forward axis at the camera; the half turn then shows its
			// front instead of its back.
			WorldDisplay.transform.LookAt(cameraPosition, Vector3.up);
			WorldDisplay.transform.Rotate(0, 180, 0);
			
		}

		public override void Start() {
			Minions     = new List<Minion>();
			_mainCamera = Camera.main;
		}

		public void CreateMinion() {
			// This only logs Pool.MaxMinions and creates no minion.
			Debug.Log($"The pool creates minions rather than houses now. Maximum minions: {Pool.MaxMinions}");
		}
	}
}
