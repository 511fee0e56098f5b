/*
 * Lead resource tile: its name, prefab and sprite come from the shared Residuum assets, and it
 * does no per-frame work.
 */
using UnityEngine;

namespace Residuum.Structure.Resource {
	public class Lead : Resource {
		public override string     Name   => "Lead";
		public override GameObject Prefab => global::Residuum.Residuum.LeadPrefab;
		public override Sprite     Sprite => global::Residuum.Residuum.LeadSprite;

		public override void Update() { }
	}
}
