/*
 * A wall costing 75 stone with 35 health, allowing four markers (j from 0 to 3). Start sets the
 * connector prefab first because CheckCorner instantiates it when two perpendicular neighbours are
 * walls.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Residuum.Structure.Wall
{
    public class StoneWall : Wall
    {
        public override string Name => "Stone Wall";
        public override GameObject Prefab => Residuum.StoneWallPrefab;
        public override Sprite Sprite => Residuum.StoneWallSprite;
        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            { Inventory.Type.Stone, 75 }
        };
        public override float Health => _health;

        public override void Start()
        {
            Health = 35;
            CornerPrefab = Residuum.StoneWallConnectorPrefab;
            CheckCorner();
            _mainCamera = Camera.main;
        }
    }
}
