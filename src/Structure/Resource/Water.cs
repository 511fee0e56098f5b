/*
 * Water resource tile. Its Start replaces the tile mesh's material with the shared water material
 * and does not apply Resource's random rotation.
 */
using UnityEngine;

namespace Residuum.Structure.Resource {
	public class Water : Resource {
		public override string     Name   => "Water";
		public override GameObject Prefab => global::Residuum.Residuum.WaterPrefab;
		public override Sprite     Sprite => global::Residuum.Residuum.WaterSprite;

		public override void Start() { 
			(Tile.GetComponent<MeshRenderer>()).material = global::Residuum.Residuum.WaterMaterial;
		}
		
		public override void Update() { }
	}
}
