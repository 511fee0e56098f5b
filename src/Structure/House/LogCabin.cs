/*
 * Log Cabin house: it costs 2000 Wood, 100 Stone and 100 Dirt, holds two minions and starts with
 * 20 health.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.House {
	public class LogCabin : House {
		public override string     Name   => "Log Cabin";
		public override GameObject Prefab => Residuum.LogCabinPrefab;
		public override Sprite     Sprite => Residuum.LogCabinSprite;

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Wood,  2000);
				d.Add(Inventory.Type.Stone, 100);
				d.Add(Inventory.Type.Dirt,  100);
				return d;
			}
		}

		public override float                       Health      => _health;

		public override void Start() {
			Minions      = new List<Minion>();
			MaxMinions   = 2;
			// Starting from 20, whole-number drops to 10 and then 0 hide health images 1 and 0.
			Health       = 20;
			_mainCamera = Camera.main;
		}
	}
}
