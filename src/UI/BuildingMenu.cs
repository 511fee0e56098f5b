/*
 * Scrollable menu of the structures a zoomed tile can take. Open shows the panel and fills it with
 * one BuildingButton per option, and Close hides it and destroys the buttons. PlaceObject checks
 * that a minion exists and that the pool holds enough resources. It then changes the tile's
 * structure, starts the build coroutine on the prefab's renderers and queues a ConstructBuilding
 * task.
 */
using System.Collections.Generic;
using Residuum.Structure;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.UI
{
    public class BuildingMenu : MonoBehaviour
    {
        public GameObject content;
        public GameObject buttonPrefab;
        public ZoomTile zoomTile;
        private bool _created;
        private static readonly int Clip = Shader.PropertyToID("Clip");

        public void Open(ZoomTile tile)
        {
            // Closing first clears any earlier buttons; otherwise CreateButtons would return early
            // and keep the old list.
            if (_created) Close();
            transform.GetChild(0).gameObject.SetActive(true);
            GetComponent<Image>().enabled = true;
            GetComponent<ScrollRect>().enabled = true;
            zoomTile = tile;
            CreateButtons();
        }

        public void Close()
        {
            DestroyButtons();
            transform.GetChild(0).gameObject.SetActive(false);
            GetComponent<Image>().enabled = false;
            GetComponent<ScrollRect>().enabled = false;
        }

        private void CreateButtons()
        {
            if (_created) return;
            zoomTile.CheckStructureOptions();
            foreach (var structureOption in zoomTile.structuresOptions)
            {
                var button = Instantiate(buttonPrefab, content.transform);
                // Set right after Instantiate and before the button's Start runs, so the button
                // reads the correct type when it fills its name and sprite.
                button.GetComponent<BuildingButton>().buildingType = structureOption;
                button.name = structureOption + "Button";
            }

            // Each option adds 60 units of height, so five options make the content 300 tall.
            content.GetComponent<RectTransform>().sizeDelta = new Vector2(0, 60) * zoomTile.structuresOptions.Count;
            _created = true;
        }

        private void DestroyButtons()
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // the loop and every child is visited.
            for (var i = 0; i < content.transform.childCount; i++)
                Destroy(content.transform.GetChild(i).gameObject);
            _created = false;
        }

        public void PlaceObject(Structure.Structure.Type type)
        {
            if (PuppetMaster.Minions.Count == 0)
            {
                NotificationHandler.Notify("You need a minion to create a structure! Try incubating one at your pool.");
                return;
            }
            var missingResources = "";
            // For the first shortfall the message gives the amount, and each later one adds only
            // its name after a comma. ResiduumMaterial is always shown as just "Residuum". For
            // example, a cost of 10 Dirt with 4 in the pool, plus missing Stone, produces "You
            // need 6 more Dirt, Stone to create this structure."
            foreach (var cost in Factory.CreateStructure(type).MakeStructure().ResourceCost)
                if (PuppetMaster.PoolTile.Inventory.ItemValue[cost.Key] < cost.Value)
                    if (missingResources == "")
                    {
                        if (cost.Key == Inventory.Type.ResiduumMaterial)
                        {
                            missingResources += "Residuum";
                        }
                        else
                        {
                            missingResources += cost.Value - PuppetMaster.PoolTile.Inventory.ItemValue[cost.Key] + " more " + cost.Key;
                        }
                    }
                    else
                    {
                        if (cost.Key == Inventory.Type.ResiduumMaterial)
                        {
                            missingResources += ", Residuum";
                        }
                        else
                        {
                            missingResources += ", " + cost.Key;
                        }
                    }

            if (missingResources != "")
            {
                NotificationHandler.Notify("You need " + missingResources + " to create this structure.");
                return;
            }

            // When a resource tile is built over, the old resource type is kept. A Collector
            // placed there is set to gather the inventory type matching that old resource.
            if (zoomTile.tile.structure.IsResource)
            {
                var old = zoomTile.tile.StructureType;
                zoomTile.tile.StructureType = type;
                if (zoomTile.tile.structure is Structure.Collector.Collector collector)
                {
                    collector.GatheredResource = zoomTile.tile.Inventory.StructureToInventoryConversion[old];
                    collector.SetData();
                }
            }
            else
            {
                zoomTile.tile.StructureType = type;
            }

            var renderers = new List<Renderer>();

            GetRenderers(zoomTile.tile.structure.InstantiatedPrefab.transform, renderers);

            // The coroutine runs on this menu component, so it stops if the menu's GameObject is
            // deactivated or destroyed.
            zoomTile.tile.structure.Construction = StartCoroutine(zoomTile.tile.structure.Build(renderers));
            // The number of minions needed equals the number of resource types in the cost; for
            // example, a cost of Dirt and Stone asks for 2.
            TaskQueue.CreateTask(Task.TaskTypes.ConstructBuilding, zoomTile.tile, zoomTile.tile.structure.ResourceCost.Count, 0, Inventory.Type.Dirt, type, false, zoomTile.tile.structure.ResourceCost);
        }

        /// <summary>
        /// If the root has a Renderer, only that one is taken and its children are ignored.
        /// Otherwise, children with a Renderer whose material has _Color are added, and children
        /// without a Renderer are searched recursively. A child with a Renderer but no _Color is
        /// skipped together with its subtree.
        /// </summary>
        private List<Renderer> GetRenderers(Transform transform, List<Renderer> renderers)
        {
            if (transform.GetComponent<Renderer>())
            {
                renderers.Add(transform.GetComponent<Renderer>());
            }
            else
            {
                for (var i = 0; i < transform.childCount; i++)
                {
                    if (transform.GetChild(i).GetComponent<Renderer>() && transform.GetChild(i).GetComponent<Renderer>().material.HasProperty("_Color"))
                        renderers.Add(transform.GetChild(i).GetComponent<Renderer>());
                    if (!transform.GetChild(i).GetComponent<Renderer>() && transform.GetChild(i).childCount > 0)
                        renderers = GetRenderers(transform.GetChild(i).transform, renderers);
                }
            }
            return renderers;
        }
    }
}
