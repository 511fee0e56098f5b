/*
 * Stone resource tile: its name, prefab and sprite come from the shared Residuum assets, and it
 * does no per-frame work.
 */
using UnityEngine;

namespace Residuum.Structure.Resource {
	public class Stone : Resource {
		public override string     Name   => "Stone";
		public override GameObject Prefab => global::Residuum.Residuum.StonePrefab;
		public override Sprite     Sprite => global::Residuum.Residuum.StoneSprite;

		public override void Update() { }
	}
}
