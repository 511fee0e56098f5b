/*
 * Dust-fuelled generator costing 1500 Wood, 100 Stone and 100 Dirt, with 10 health. Start turns on
 * RequiresFuel with a 30-second tick, so each tick burns one Dust from its tile, and 30 Dust lasts
 * 30 ticks, about 15 minutes. It ticks only while CurrentPowered lists at most 4 tiles.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

namespace Residuum.Structure.Generator
{
    public class WoodTurbine : GeneratorBase
    {
        public override string Name => "Wood Turbine";
        public override GameObject Prefab => Residuum.WoodTurbinePrefab;
        public override Sprite Sprite => Residuum.WoodTurbineSprite;
        public override Dictionary<Inventory.Type, int> ResourceCost => new Dictionary<Inventory.Type, int>()
        {
            {Inventory.Type.Wood, 1500},
            {Inventory.Type.Stone, 100},
            {Inventory.Type.Dirt, 100},
        };

        public override float Health => _health;

        public override void Start()
        {
            Health = 10;
            CurrentPowered = new List<Tile>();
            MaxFuel = 30;
            RequiresFuel = true;
            DelayTime = 30;
            MaxPowered = 4;
            _mainCamera = Camera.main;
        }
    }
}
