/*
 * Thinking Spot research station: it costs 50 Dirt and starts with 30 health. Once constructed, it
 * turns its world canvas toward the main camera every frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Research {
	public class ThinkingSpot : ResearchStation {
		private                  Camera _mainCamera;
		public override          string     Name                  => "Thinking Spot";

		public override          GameObject Prefab                => Residuum.ThinkingSpotPrefab;

		public override          Sprite     Sprite                => Residuum.ThinkingSpotSprite;

		public override          bool       IsConstructed         { get; set; }

		public override          float      Health                => _health;

		public override Dictionary<Inventory.Type, int> ResourceCost {
			get {
				Dictionary<Inventory.Type, int> d = new Dictionary<Inventory.Type, int>();
				d.Add(Inventory.Type.Dirt, 50);
				return d;
			}
		}

		public override void Update() {
			if (!IsConstructed) return;

			Vector3 cameraPosition = _mainCamera.transform.position;
			// WorldDisplay must already be assigned here, because unlike House.Update this method
			// does not look it up.
			WorldDisplay.transform.LookAt(cameraPosition, Vector3.up);
			WorldDisplay.transform.Rotate(0, 180, 0);
		}

		public override void Start() {
			// This uses ResearchStation's setter; rising from 0 to 30 hides no image.
			Health      = 30;
			_mainCamera = Camera.main;
		}
	}
}
