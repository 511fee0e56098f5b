/*
 * A tower costing 1000 gold, 2500 stone and 1000 dirt, which Build waits to see on the tile and
 * then zeroes. Start gives 40 health through the inherited setter and caches the main camera.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Tower
{
    public class GreatTower : Tower
    {
        public override string Name => "Great Tower";
        public override GameObject Prefab => Residuum.GreatTowerPrefab;
        public override Sprite Sprite => Residuum.GreatTowerSprite;
        
        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            { Inventory.Type.Gold, 1000 },
            { Inventory.Type.Stone, 2500 },
            { Inventory.Type.Dirt, 1000 }
        };
        
        public override float Health => _health;

        public override void Start()
        {
            Health = 40;
            _mainCamera = Camera.main;
        }
    }
}
