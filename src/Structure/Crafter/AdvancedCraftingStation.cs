/*
 * Crafting station with 40 starting health and the CraftingStation2 prefab and sprite; its 1 Dirt
 * cost and idle Update come from Crafter.
 */
using UnityEngine;

namespace Residuum.Structure.Crafter
{
    public class AdvancedCraftingStation : Crafter
    {
        public override string Name => "Advanced Crafting Station";
        public override GameObject Prefab => Residuum.CraftingStation2Prefab;
        public override Sprite Sprite => Residuum.CraftingStation2Sprite;
        public override float Health => _health;

        public override void Start()
        {
            Health = 40;
        }
    }
}
