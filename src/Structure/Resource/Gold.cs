/*
 * Gold resource tile: its name, prefab and sprite come from the shared Residuum assets, and it
 * does no per-frame work.
 */
using UnityEngine;

namespace Residuum.Structure.Resource {
	public class Gold : Resource {
		public override string     Name   => "Gold";
		public override GameObject Prefab => global::Residuum.Residuum.GoldPrefab;
		public override Sprite     Sprite => global::Residuum.Residuum.GoldSprite;

		public override void Update() { }
	}
}
