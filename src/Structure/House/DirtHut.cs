/*
 * The cheapest house: it costs 10 Dirt, holds one minion and starts with 10 health.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.House {
	public class DirtHut : House {
		public override string     Name   => "Dirt Hut";
		public override GameObject Prefab => Residuum.DirtHutPrefab;
		public override Sprite     Sprite => Residuum.DirtHutSprite;

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Dirt, 10);
				return d;
			}
		}

		public override float Health => _health;

		public override void Start() {
			Minions      = new List<Minion>();
			MaxMinions   = 1;
			// This goes through House's setter. Going from 0 to 10 is a rise, so no health image
			// is hidden.
			Health       = 10;
			_mainCamera = Camera.main;
			// A hut standing on tile (4, 1) starts already constructed; huts anywhere else start
			// unbuilt.
			if (this.Tile.position == new Vector2(4, 1)) IsConstructed = true;
		}
	}
}
