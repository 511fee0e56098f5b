/*
 * Forest resource tile: its name, prefab and sprite come from the shared Residuum assets, and it
 * does no per-frame work.
 */
using UnityEngine;

namespace Residuum.Structure.Resource {
	public class Forest : Resource {
		public override string     Name   => "Forest";
		public override GameObject Prefab => global::Residuum.Residuum.ForestPrefab;
		public override Sprite     Sprite => global::Residuum.Residuum.ForestSprite;

		public override void Update() { }
	}
}
