/*
 * Dust resource tile: its name, prefab and sprite come from the shared Residuum assets, and it
 * does no per-frame work.
 */
using UnityEngine;

namespace Residuum.Structure.Resource {
	public class Dust : Resource {
		public override string     Name   => "Dust";
		public override GameObject Prefab => global::Residuum.Residuum.DustPrefab;
		public override Sprite     Sprite => global::Residuum.Residuum.DustSprite;
		

		public override void Update() { }
	}
}
