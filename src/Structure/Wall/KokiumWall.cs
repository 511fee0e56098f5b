/*
 * Pays Wall's default cost of one dirt, since it overrides none. Start gives 100 health, allowing
 * ten markers, and sets the connector prefab before CheckCorner uses it.
 */
using UnityEngine;

namespace Residuum.Structure.Wall
{
    public class KokiumWall : Wall
    {
        public override string Name => "Kokium Wall";
        public override GameObject Prefab => Residuum.KokiumWallPrefab;
        public override Sprite Sprite => Residuum.KokiumWallSprite;

        public override float Health => _health;
        
        public override void Start()
        {
            Health = 100;
            CornerPrefab = Residuum.KokiumWallConnectorPrefab;
            CheckCorner();
            _mainCamera = Camera.main;
        }
    }
}
