/*
 * Crafting station with 20 starting health and the CraftingStation prefab and sprite; its cost,
 * flags and idle Update are inherited from Crafter.
 */
using UnityEngine;

namespace Residuum.Structure.Crafter
{
    public class CraftingStation : Crafter
    {
        public override string Name => "Crafting Station";
        public override GameObject Prefab => Residuum.CraftingStationPrefab;
        public override Sprite Sprite => Residuum.CraftingStationSprite;
        public override float Health => _health;

        public override void Start()
        {
            Health = 20;
        }
    }
}
