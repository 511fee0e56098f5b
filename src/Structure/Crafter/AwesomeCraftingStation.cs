/*
 * Crafting station with 60 starting health and the CraftingStation4 prefab and sprite; its cost,
 * flags and idle Update are inherited from Crafter.
 */
using UnityEngine;

namespace Residuum.Structure.Crafter
{
    public class AwesomeCraftingStation : Crafter
    {
        public override string Name => "Awesome Crafting Station";
        public override GameObject Prefab => Residuum.CraftingStation4Prefab;
        public override Sprite Sprite => Residuum.CraftingStation4Sprite;
        public override float Health => _health;

        public override void Start()
        {
            Health = 60;
        }
    }
}
