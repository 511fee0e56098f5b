/*
 * Wood Tower: it costs 2500 Wood and 500 Stone and starts with 20 health. Its Start also sets the
 * main camera that Tower.Update needs.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Tower {
	public class WoodTower : Tower {
		public override string     Name   => "Wood Tower";
		public override GameObject Prefab => Residuum.WoodTowerPrefab;
		public override Sprite     Sprite => Residuum.WoodTowerSprite;

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Wood,  2500);
				d.Add(Inventory.Type.Stone, 500);
				return d;
			}
		}

		public override float Health => _health;

		public override void Start() {
			// This uses Tower's setter; drops to 10 and then 0 hide images 1 and 0.
			Health      = 20;
			_mainCamera = Camera.main;
		}
	}
}
