/*
 * Residuum resource tile. Because this class is itself named Residuum, global:: is needed to reach
 * the shared asset holder.
 */
using UnityEngine;

namespace Residuum.Structure.Resource {
	public class Residuum : Resource {
		public override string     Name   => "Residuum";
		public override GameObject Prefab => global::Residuum.Residuum.ResiduumPrefab;
		public override Sprite     Sprite => global::Residuum.Residuum.ResiduumSprite;

		public override void Update() { }
	}
}
