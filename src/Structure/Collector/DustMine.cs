/*
 * Sets up an unpowered Dust collector costing 500 Dirt, 200 Wood and 1000 Stone. Start gives it 30
 * health, a cap of 50 and 5 Dust every 3 seconds, so from empty it lands exactly on the cap after
 * 10 ticks. The first tick comes at once and the last about 27 seconds after building. The icon is
 * the Dust sprite, set directly.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.Structure.Collector
{
    public class DustMine : Collector
    {
        public override string Name => "Dust Mine";
        public override GameObject Prefab => Residuum.DustMinePrefab;
        public override Sprite Sprite => Residuum.DustMineSprite;
        public override System.Collections.Generic.Dictionary<Inventory.Type, int> ResourceCost =>
            new System.Collections.Generic.Dictionary<Inventory.Type, int>()
            {
                {Inventory.Type.Dirt, 500},
                {Inventory.Type.Wood, 200},
                {Inventory.Type.Stone, 1000},
            };
        public override float Health => _health;

        public override void Start()
        {
            Health = 30;
            CanBePowered = false;
            MaxInventory = 50;
            CollectionRate = 5;
            DelayTime = 3;
            GatheredResource = Inventory.Type.Dust;
            MainCamera = Camera.main;
            for (int i = 0; i < InstantiatedPrefab.transform.childCount; i++)
            {
                if (InstantiatedPrefab.transform.GetChild(i).name == "Canvas")
                {
                    WorldDisplay = InstantiatedPrefab.transform.GetChild(i).gameObject;
                }
            }

            WorldDisplay.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().sprite =
                Residuum.DustSprite;


            
        }
    }
}
