/*
 * A wall costing 50 dirt with 15 health, allowing two health markers, since j runs while j < 1.5.
 * Start must set CornerPrefab before CheckCorner, which instantiates it for corners.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Wall
{
    public class DirtWall : Wall
    {
        public override string Name => "Dirt Wall";
        public override GameObject Prefab => Residuum.DirtWallPrefab;
        public override Sprite Sprite => Residuum.DirtWallSprite;
        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            { Inventory.Type.Dirt, 50 }
        };

        public override float Health => _health;

        public override void Start()
        {
            Health = 15;
            CornerPrefab = Residuum.DirtWallCornerPrefab;
            CheckCorner();
            _mainCamera = Camera.main;
        }
    }
}
