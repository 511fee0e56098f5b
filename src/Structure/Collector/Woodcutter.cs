/*
 * Sets up a wood-gathering collector at start. It sets health, gathering stats, the resource type
 * and the camera, then finds the prefab's Canvas child and gives its resource icon the forest
 * sprite. Unlike Quarry, it does not look up an Animator.
 */
using System.Collections.Generic;
using Residuum;
using UnityEngine;

namespace Residuum.Structure.Collector
{
    public class Woodcutter : Collector
    {
        public override string Name { get => "Woodcutter"; }
        public override GameObject Prefab { get => Residuum.WoodcutterPrefab; }
        public override Sprite Sprite { get => Residuum.WoodcutterSprite; }
        
        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            {Inventory.Type.Dirt, 600},
            {Inventory.Type.Wood, 25}
        };

        public override float Health { get => _health; }

        public override void Start()
        {
            Health = 30;
            CanBePowered = false;
            MaxInventory = 50;
            CollectionRate = 2;
            DelayTime = 2.5f;
            GatheredResource = Inventory.Type.Wood;
            MainCamera = Camera.main;
            
            for (int i = 0; i < InstantiatedPrefab.transform.childCount; i++)
            {
                // The loop has no break, so the last child named Canvas wins.
                if (InstantiatedPrefab.transform.GetChild(i).name == "Canvas")
                {
                    WorldDisplay = InstantiatedPrefab.transform.GetChild(i).gameObject;
                }
            }

            // This uses the same fixed child path as Quarry, so a Canvas with a different layout
            // breaks this lookup.
            WorldDisplay.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = Residuum.ForestSprite;
        }
    }
}
