/*
 * Sets up a powerable collector costing 500 each of Dirt, Wood and Stone, with 35 health, a cap of
 * 30 and 2 units every 4 seconds. Start finds the Canvas child, then uses GatheredResource, which
 * it reads but never sets, to pick the icon through TypeConversion and, for Iron or Gold, the mesh
 * material. Because CanBePowered is true, it gathers nothing while unpowered.
 */
using System.Collections.Generic;
using Residuum.Structure.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.Structure.Collector
{
    public class Mine : Collector
    {
        public override string Name => "Mine";
        public override GameObject Prefab => Residuum.Mine1Prefab;
        public override Sprite Sprite => Residuum.Mine1Sprite;
        public override Dictionary<Inventory.Type, int> ResourceCost => new Dictionary<Inventory.Type, int>()
        {
            {Inventory.Type.Dirt, 500},
            {Inventory.Type.Wood, 500},
            {Inventory.Type.Stone, 500}
        };
        public override float Health => _health;

        public override void Start()
        {
            // Assigned through Collector's setter, where a rise hides no health image.
            Health = 35;
            CanBePowered = true;
            MaxInventory = 30;
            CollectionRate = 2;
            DelayTime = 4;
            MainCamera = Camera.main;
            for (int i = 0; i < InstantiatedPrefab.transform.childCount; i++)
            {
                if (InstantiatedPrefab.transform.GetChild(i).name == "Canvas")
                {
                    WorldDisplay = InstantiatedPrefab.transform.GetChild(i).gameObject;
                }
            }

            // A restored tile runs this before Tile.Start has made its inventory; Tile.Start runs it
            // again afterwards.
            if (Tile.Inventory != null)
                WorldDisplay.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().sprite =
                    Factory.CreateStructure(Tile.Inventory.TypeConversion[GatheredResource]).MakeStructure().Sprite;

            // Other resources, Lead among them, leave the material untouched here;
            // Collector.SetData also recolours Lead and ResiduumMaterial.
            if (GatheredResource == Inventory.Type.Iron)
            {
                InstantiatedPrefab.transform.GetChild(1).GetChild(1).GetComponent<Renderer>().material =
                    Residuum.ironMaterial;
            }

            if (GatheredResource == Inventory.Type.Gold)
            {
                InstantiatedPrefab.transform.GetChild(1).GetChild(1).GetComponent<Renderer>().material =
                    Residuum.goldMaterial;
            }
        }
    }
}
