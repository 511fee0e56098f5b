/*
 * Crafting station with 50 starting health and the CraftingStation3 prefab and sprite; its cost,
 * flags and idle Update are inherited from Crafter.
 */
using UnityEngine;

namespace Residuum.Structure.Crafter
{
    public class ImprovedCraftingStation : Crafter
    {
        public override string Name => "Improved Crafting Station";
        public override GameObject Prefab => Residuum.CraftingStation3Prefab;
        public override Sprite Sprite => Residuum.CraftingStation3Sprite;
        public override float Health => _health;

        public override void Start()
        {
            Health = 50;
        }
    }
}
