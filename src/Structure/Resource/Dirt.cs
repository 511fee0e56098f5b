/*
 * Dirt resource tile: its name, prefab and sprite come from the shared Residuum assets, and it
 * does no per-frame work.
 */
using UnityEngine;

namespace Residuum.Structure.Resource {
	public class Dirt : Resource {
		public override string     Name   => "Dirt";
		public override GameObject Prefab => global::Residuum.Residuum.DirtPrefab;
		public override Sprite     Sprite => global::Residuum.Residuum.DirtSprite;

		public override void Update() { }
	}
}
