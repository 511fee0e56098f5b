/*
 * A wall named "Wood Wall", costing 50 wood with 25 health, allowing three health markers. Start
 * sets its connector prefab before CheckCorner so corners use it, then caches the camera for
 * Update.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Wall
{
    public class Fence : Wall
    {
        public override string Name => "Wood Wall";
        public override GameObject Prefab => Residuum.FencePrefab;
        public override Sprite Sprite => Residuum.FenceSprite;
        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            { Inventory.Type.Wood, 50 }
        };
        public override float Health => _health;

        public override void Start()
        {
            Health = 25;
            CornerPrefab = Residuum.WoodWallConnectorPrefab;
            CheckCorner();
            _mainCamera = Camera.main;
        }
    }
}
