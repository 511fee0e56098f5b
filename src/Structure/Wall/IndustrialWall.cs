/*
 * A wall costing 100 iron, 25 stone and 100 lead, 225 in all. Start gives 70 health, allowing
 * seven markers; dropping from 70 to 60 hides marker 6. The connector prefab is set before
 * CheckCorner instantiates it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Wall
{
    public class IndustrialWall : Wall
    {
        public override string Name => "Industrial Wall";
        public override GameObject Prefab => Residuum.IndustrialWallPrefab;
        public override Sprite Sprite => Residuum.IndustrialWallSprite;

        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            { Inventory.Type.Iron, 100 },
            { Inventory.Type.Stone, 25 },
            { Inventory.Type.Lead, 100 }
        };
        
        public override float Health => _health;
        
        public override void Start()
        {
            Health = 70;
            CornerPrefab = Residuum.IndustrialWallConnectorPrefab;
            CheckCorner();
            _mainCamera = Camera.main;
        }
    }
}
