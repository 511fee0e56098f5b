/*
 * A tower costing 200 dirt. Start sets its 10 starting health through the setter Tower supplies,
 * since this class overrides only the getter, and caches the main camera.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Tower
{
    public class DirtMound : Tower
    {
        public override string Name => "Dirt Mound";
        public override GameObject Prefab => Residuum.DirtMoundPrefab;
        public override Sprite Sprite => Residuum.DirtMoundSprite;
        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            { Inventory.Type.Dirt, 200 }
        };

        public override float Health => _health;

        public override void Start()
        {
            Health = 10;
            _mainCamera = Camera.main;
        }
    }
}
