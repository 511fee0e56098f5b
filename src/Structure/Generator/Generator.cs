/*
 * Defines the generator building: its display name, prefab, sprite and build cost, and the
 * starting health, fuel, delay and powered-tile values its base class works with.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Generator {
	public class Generator : GeneratorBase {
		public override string                      Name        => "Generator";
		public override GameObject                  Prefab      => Residuum.GeneratorPrefab;
		public override Sprite                      Sprite      => Residuum.GeneratorSprite;

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				// Each get builds a fresh dictionary, so a caller that edits the result changes no
				// other cost lookup.
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Iron,  2500);
				d.Add(Inventory.Type.Stone, 1000);
				d.Add(Inventory.Type.Gold,  2500);
				return d;
			}
		}

		public override float Health => _health;
		

		public override void Start() {
			// The getter-only override keeps the inherited setter, and this assignment goes
			// through it.
			Health         = 30;
			CurrentPowered = new List<Tile>();
			MaxFuel        = 30;
			RequiresFuel   = true;
			DelayTime      = 10f;
			MaxPowered     = 5;
			_mainCamera    = Camera.main;
		}
	}
}
