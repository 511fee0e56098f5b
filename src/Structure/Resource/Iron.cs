/*
 * Iron resource tile: its name, prefab and sprite come from the shared Residuum assets, and it
 * does no per-frame work.
 */
using UnityEngine;

namespace Residuum.Structure.Resource {
	public class Iron : Resource {
		public override string     Name   => "Iron";
		public override GameObject Prefab => global::Residuum.Residuum.IronPrefab;
		public override Sprite     Sprite => global::Residuum.Residuum.IronSprite;

		public override void Update() { }
	}
}
