/*
 * Overrides no ResourceCost, so it pays whatever Tower defines. Start gives 80 health through the
 * inherited setter and caches the main camera.
 */
using UnityEngine;

namespace Residuum.Structure.Tower
{
    public class KokiumTower : Tower
    {
        public override string Name => "Kokium Tower";
        public override GameObject Prefab => Residuum.KokiumTowerPrefab;
        public override Sprite Sprite => Residuum.KokiumTowerSprite;

        public override float Health => _health;

        public override void Start()
        {
            Health = 80;
            _mainCamera = Camera.main;
        }
    }
}
