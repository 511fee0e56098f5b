/*
 * Reinforced House: it costs 10000 Lead, 7500 Stone and 1000 Wood, holds five minions and starts
 * with 50 health.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.House {
	public class ReinforcedHouse : House {
		public override string     Name   => "Reinforced House";
		public override GameObject Prefab => Residuum.ReinforcedHousePrefab;
		public override Sprite     Sprite => Residuum.ReinforcedHouseSprite;

		public override float Health => _health;

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Lead,  10000);
				d.Add(Inventory.Type.Stone, 7500);
				d.Add(Inventory.Type.Wood,  1000);
				return d;
			}
		}

		public override void Start() {
			Minions      = new List<Minion>();
			MaxMinions   = 5;
			// Starting from 50, whole-number drops to 40, 30, 20, 10 and 0 hide images 4 down to
			// 0.
			Health       = 50;
			_mainCamera = Camera.main;
		}
	}
}
