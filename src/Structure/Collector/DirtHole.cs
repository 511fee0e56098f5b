/*
 * Sets up a free, unpowered collector that always gathers Dirt. Start gives it 10 health, a cap of
 * 10 and 1 Dirt every 1.5 seconds, so an empty hole fills in 10 ticks, about 13.5 seconds after
 * building. It sets the icon straight to the Dirt sprite, with no TypeConversion lookup.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.Structure.Collector
{
    public class DirtHole : Collector
    {
        public override string Name => "Dirt Hole";
        public override GameObject Prefab => Residuum.DirtHolePrefab;
        public override Sprite Sprite => Residuum.DirtHoleSprite;
        public override Dictionary<Inventory.Type, int> ResourceCost => new Dictionary<Inventory.Type, int>();
        public override float Health => _health;

        public override void Start()
        {
            // Runs Collector's setter, since only the getter is overridden.
            Health = 10;
            CanBePowered = false;
            MaxInventory = 10;
            CollectionRate = 1;
            DelayTime = 1.5f;
            GatheredResource = Inventory.Type.Dirt;
            MainCamera = Camera.main;
            for (int i = 0; i < InstantiatedPrefab.transform.childCount; i++)
            {
                if (InstantiatedPrefab.transform.GetChild(i).name == "Canvas")
                {
                    WorldDisplay = InstantiatedPrefab.transform.GetChild(i).gameObject;
                }
            }

            WorldDisplay.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().sprite =
                Residuum.DirtSprite;
        }
    }
}
