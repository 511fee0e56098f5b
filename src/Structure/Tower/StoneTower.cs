/*
 * A tower costing 2000 stone and 100 dirt, 2100 in TotalResources once Build starts. Start sets 30
 * health through the inherited setter, caches the main camera and leaves all else to Tower.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Tower
{
    public class StoneTower : Tower
    {
        public override string Name => "Stone Tower";
        public override GameObject Prefab => Residuum.StoneTowerPrefab;
        public override Sprite Sprite => Residuum.StoneTowerSprite;

        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            { Inventory.Type.Stone, 2000 },
            { Inventory.Type.Dirt, 100 }
        };
        
        public override float Health => _health;

        public override void Start()
        {
            Health = 30;
            _mainCamera = Camera.main;
        }
    }
}
