/*
 * A tower costing 2000 iron, 2000 stone and 5000 lead, so Build puts 9000 into TotalResources.
 * Start gives 50 health through the setter inherited from Tower and caches the main camera.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Tower
{
    public class ReinforcedTower : Tower
    {
        public override string Name => "Reinforced Tower";
        public override GameObject Prefab => Residuum.ReinforcedTowerPrefab;
        public override Sprite Sprite => Residuum.ReinforcedTowerSprite;
        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            { Inventory.Type.Iron, 2000 },
            { Inventory.Type.Stone, 2000 },
            { Inventory.Type.Lead, 5000 }
        };
        public override float Health => _health;

        public override void Start()
        {
            Health = 50;
            _mainCamera = Camera.main;
        }
    }
}
