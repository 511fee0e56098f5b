/*
 * Great House building: it costs 10000 Wood, 1000 Stone and 500 Lead, houses up to seven minions
 * and starts with 30 health.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.House {
	public class GreatHouse : House {
		public override string                      Name        => "Great House";
		public override GameObject                  Prefab      => Residuum.GreatHousePrefab;
		public override Sprite                      Sprite      => Residuum.GreatHouseSprite;

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Wood,  10000);
				d.Add(Inventory.Type.Stone, 1000);
				d.Add(Inventory.Type.Lead,  500);
				return d;
			}
		}

		public override float                       Health      => _health;

		public override void Start() {
			Minions      = new List<Minion>();
			MaxMinions   = 7;
			// This uses House's setter. Later whole-number drops to 20, 10 and 0 hide health
			// images 2, 1 and 0.
			Health       = 30;
			_mainCamera = Camera.main;
		}
	}
}
