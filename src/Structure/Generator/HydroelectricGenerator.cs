/*
 * Water-driven generator costing 5000 Iron, 2000 Stone and 5000 Lead. CanUseWater always reads
 * true, so it is powered exactly while UsingWater is set. Start gives it 50 health, a new
 * CurrentPowered list, a limit of 2 and the camera. DelayTime stays 0, so the power check runs on
 * every constructed frame.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Generator
{
    public class HydroelectricGenerator : GeneratorBase
    {
        public override string Name => "Hydroelectric Generator";

        public override GameObject Prefab => Residuum.HydroelectricGeneratorPrefab;

        public override Sprite Sprite => Residuum.HydroelectricGeneratorSprite;

        public override bool CanUseWater => true;

        public override Dictionary<Inventory.Type, int> ResourceCost => new Dictionary<Inventory.Type, int>()
        {
            {Inventory.Type.Iron, 5000},
            {Inventory.Type.Stone, 2000},
            {Inventory.Type.Lead, 5000},
        };


        public override float Health  => _health;
        
        public override void Start()
        {
            Health = 50;
            CurrentPowered = new List<Tile>();
            MaxPowered = 2;
            _mainCamera = Camera.main;
            
        }
    }
}
