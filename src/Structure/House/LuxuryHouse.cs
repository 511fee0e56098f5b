/*
 * Luxury House: it costs 2500 Iron, 2500 Stone, 15000 Gold and 2000 Dust, holds seven minions and
 * starts with 30 health.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.House {
	public class LuxuryHouse : House {
		public override string                      Name        => "Luxury House";
		public override GameObject                  Prefab      => Residuum.LuxuryHousePrefab;
		public override Sprite                      Sprite      => Residuum.LuxuryHouseSprite;

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Iron,  2500);
				d.Add(Inventory.Type.Stone, 2500);
				d.Add(Inventory.Type.Gold,  15000);
				d.Add(Inventory.Type.Dust,  2000);
				return d;
			}
		}

		/// <summary>
		/// Only the getter is overridden here; the assignment in Start uses House's setter.
		/// </summary>
		public override float                       Health      => _health;

		public override void Start() {
			Minions      = new List<Minion>();
			MaxMinions   = 7;
			Health       = 30;
			_mainCamera = Camera.main;
		}
	}
}
