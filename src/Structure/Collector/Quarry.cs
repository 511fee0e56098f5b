/*
 * Sets up a stone-gathering collector once its prefab exists. It caches an optional Animator and
 * sets health, gathering stats, the resource and the camera. It then finds the prefab's Canvas
 * child and puts the stone sprite into that display's resource icon.
 */
using System.Collections.Generic;
using Residuum;
using UnityEngine;

namespace Residuum.Structure.Collector {
    public class Quarry : Collector {
        public override string Name { get => "Quarry"; }
        public override GameObject Prefab { get => Residuum.QuarryPrefab; }
        public override Sprite Sprite { get => Residuum.QuarrySprite; }
        
        public override Dictionary<Inventory.Type, int> ResourceCost => new()
        {
            { Inventory.Type.Dirt, 500 }, 
            { Inventory.Type.Wood, 1000 }
        };

        public override float Health { get => _health; }

        public override void Start() {
            // Without an Animator on the prefab, _animator is left as it was.
            if (InstantiatedPrefab.GetComponent<Animator>())
            {
                _animator = InstantiatedPrefab.GetComponent<Animator>();
            }
            
            Health = 35;
            CanBePowered = false;
            MaxInventory = 100;
            CollectionRate = 1;
            DelayTime = 1.25f;
            GatheredResource = Inventory.Type.Stone;
            MainCamera = Camera.main;
            
            for (int i = 0; i < InstantiatedPrefab.transform.childCount; i++)
            {
                // The loop has no break, so if several children are named Canvas, the last one
                // becomes WorldDisplay.
                if (InstantiatedPrefab.transform.GetChild(i).name == "Canvas")
                {
                    WorldDisplay = InstantiatedPrefab.transform.GetChild(i).gameObject;
                }
            }

            // This relies on the icon Image sitting at child 1, then 0, then 0 of the Canvas.
            WorldDisplay.transform.GetChild(1).GetChild(0).GetChild(0).GetComponent<UnityEngine.UI.Image>().sprite = Residuum.StoneSprite;
        }
    }
}
