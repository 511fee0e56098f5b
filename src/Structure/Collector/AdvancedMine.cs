/*
 * Sets up a powerable collector that costs 500 Stone plus 2500 each of Iron, Gold and Lead. Start
 * fills the Collector tuning fields (50 health, a cap of 50, 2 units every 2 seconds), finds the
 * Canvas child that Collector.Update turns toward the camera, and picks the icon and mesh material
 * from GatheredResource, which Start reads but never assigns.
 */
using System.Collections.Generic;
using Residuum.Structure.Resource;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.Structure.Collector
{
    public class AdvancedMine : Collector
    {
        public override string Name => "Advanced Mine";
        public override GameObject Prefab => Residuum.Mine2Prefab;
        public override Sprite Sprite => Residuum.Mine2Sprite;
        public override Dictionary<Inventory.Type, int> ResourceCost => new Dictionary<Inventory.Type, int>()
        {
            {Inventory.Type.Stone, 500},
            {Inventory.Type.Iron, 2500},
            {Inventory.Type.Gold, 2500},
            {Inventory.Type.Lead, 2500},
        };
        public override float Health => _health;

        public override void Start()
        {
            // Only the getter is overridden here, so this assignment goes through Collector's
            // setter, which hides no health image when the value rises.
            Health = 50;
            CanBePowered = true;
            MaxInventory = 50;
            CollectionRate = 2;
            DelayTime = 2f;
            MainCamera = Camera.main;
            // If several children are named Canvas, the last one found is kept.
            for (int i = 0; i < InstantiatedPrefab.transform.childCount; i++)
            {
                if (InstantiatedPrefab.transform.GetChild(i).name == "Canvas")
                {
                    WorldDisplay = InstantiatedPrefab.transform.GetChild(i).gameObject;
                }
            }

            // The icon is the sprite of the resource structure mapped from GatheredResource, so
            // that resource needs an entry in TypeConversion. A restored tile runs this before
            // Tile.Start has made its inventory; Tile.Start runs it again afterwards.
            if (Tile.Inventory != null)
                WorldDisplay.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<Image>().sprite =
                    Factory.CreateStructure(Tile.Inventory.TypeConversion[GatheredResource]).MakeStructure().Sprite;

            // Only Lead and ResiduumMaterial swap the material here; Collector.SetData also covers
            // Iron and Gold.
            if (GatheredResource == Inventory.Type.Lead)
            {
                InstantiatedPrefab.transform.GetChild(1).GetChild(1).GetComponent<Renderer>().material =
                    Residuum.leadMaterial;
            }
            

            if (GatheredResource == Inventory.Type.ResiduumMaterial)
            {
                InstantiatedPrefab.transform.GetChild(1).GetChild(1).GetComponent<Renderer>().material =
                    Residuum.residuumMaterial;
            }
        }
    }
}
