/*
 * Advanced Refinery: a powered smelter that needs no Dust fuel. It turns one input into two
 * outputs every 4 seconds and starts with 60 health.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Smelter {
	public class AdvancedSmelter : SmelterBase {
		public override string     Name   => "Advanced Refinery";
		public override GameObject Prefab => Residuum.SmelterPrefab;
		public override Sprite     Sprite => Residuum.SmelterSprite;

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Iron,  500);
				d.Add(Inventory.Type.Dirt,  1000);
				d.Add(Inventory.Type.Stone, 1000);
				d.Add(Inventory.Type.Dust,  100);
				return d;
			}
		}

		public override float Health => _health;

		public override void Start() {
			Health        = 60;
			maxInventory  = 500;
			delayTime     = 4f;
			// This Start replaces SmelterBase.Start without calling it, so the inventory and
			// camera are set up again here.
			smelterInv    = new Inventory();
			smelterInv.ReloadDictionaries();
			CanBePowered = true;
			_mainCamera  = Camera.main;
		}
	}
}
