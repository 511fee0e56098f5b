/*
 * A wall costing 100 stone, 25 dirt, 100 wood and 50 gold, 275 in TotalResources. Start gives 60
 * health, allowing six markers, sets the connector prefab before CheckCorner needs it, and caches
 * the camera.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Wall
{
    public class GreatWall : Wall
    {
        public override string Name => "Great Wall";
        public override GameObject Prefab => Residuum.GreatWallPrefab;
        public override Sprite Sprite => Residuum.GreatWallSprite;

        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            { Inventory.Type.Stone, 100 },
            { Inventory.Type.Dirt, 25 },
            { Inventory.Type.Wood, 100 },
            { Inventory.Type.Gold, 50 }
        };
        
        public override float Health => _health;
        
        public override void Start()
        {
            Health = 60;
            CornerPrefab = Residuum.GreatWallConnectorPrefab;
            CheckCorner();
            _mainCamera = Camera.main;
        }
    }
}
