/*
 * Empty resource tile named Nothing: it uses the Nothing prefab and the empty-resource sprite, and
 * it does no per-frame work.
 */
using UnityEngine;

namespace Residuum.Structure.Resource {
	public class NothingResource : Resource {
		public override string     Name   => "Nothing";
		public override GameObject Prefab => global::Residuum.Residuum.NothingPrefab;
		public override Sprite     Sprite => global::Residuum.Residuum.EmptyResourceSprite;

		public override void Update() { }
	}
}
