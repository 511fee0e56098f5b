/*
 * Stone House: it costs 5000 Stone and 500 Wood, holds three minions and starts with 30 health.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.House {
	public class StoneHouse : House {
		public override string                      Name        => "Stone House";
		public override GameObject                  Prefab      => Residuum.StoneHousePrefab;
		public override Sprite                      Sprite      => Residuum.StoneHouseSprite;

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Stone, 5000);
				d.Add(Inventory.Type.Wood,  500);
				return d;
			}
		}

		public override float                       Health      => _health;

		public override void Start() {
			Minions      = new List<Minion>();
			MaxMinions   = 3;
			// This uses House's setter. Drops to 20, 10 and 0 later hide images 2, 1 and 0.
			Health       = 30;
			_mainCamera = Camera.main;
		}
	}
}
