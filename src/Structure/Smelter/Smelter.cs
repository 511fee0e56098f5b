/*
 * Refinery: an unpowered smelter that runs on Dust. It takes one input every 8 seconds, burns one
 * Dust per five items and starts with 40 health.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Smelter {
	public class Smelter : SmelterBase {
		public override string     Name   => "Refinery";
		public override GameObject Prefab => Residuum.SmelterPrefab;
		public override Sprite     Sprite => Residuum.SmelterSprite;

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Lead,  500);
				d.Add(Inventory.Type.Dirt,  200);
				d.Add(Inventory.Type.Stone, 100);
				d.Add(Inventory.Type.Gold,  500);
				return d;
			}
		}

		public override float Health => _health;

		public override void Start() {
			Health        = 40;
			MaxFuel=10;
			maxInventory  = 20;
			delayTime     = 8f;
			smelterInv    = new Inventory();
			smelterInv.ReloadDictionaries();
			// At five items per Dust, 40 seconds of work yields 10 outputs and uses one Dust.
			itemsPerFuel = 5;
			CanBePowered = false;
			_mainCamera  = Camera.main;
		}
	}
}
