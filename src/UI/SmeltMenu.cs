/*
 * Drives a smelter's panel. Open binds the panel to a tile and shows it, and Update refreshes
 * counts and the output sprite every frame while it is open. InputResource sets the smelter's
 * selected resource and queues a task to bring that resource in, and Close hides the panel. The
 * tile's structure is cast to SmelterBase throughout, so the panel works only on smelter tiles.
 */
using System.Collections.Generic;
using Residuum.Structure.Smelter;
using Residuum.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.UI
{
    public class SmeltMenu : MonoBehaviour
    {
        public Image inputImage;
        public Image outputImage;
        public Image fuelImage;
        public RectTransform input1;
        public GameObject input0;
        public List<TextMeshProUGUI> text;
        public Tile tile;
        private bool _opened;

        private void Update()
        {
            if (!_opened) return;

            // text[0] shows the tile's Dust and text[1] the tile's stock of the selected resource.
            // text[2] shows the smelter's own store and is updated only while the input0 row is
            // visible.
            text[0].text = $"{tile.Inventory.ItemValue[Inventory.Type.Dust]}";
            text[1].text = $"{tile.Inventory.ItemValue[((SmelterBase)tile.structure).selectedResource]}";

            if (input0.activeSelf)
            {
                text[2].text =
                    $"{((SmelterBase)tile.structure).smelterInv.ItemValue[((SmelterBase)tile.structure).selectedResource]}";
            }

            // The output sprite appears once the smelter holds any of the selected resource. It is
            // built from the structure that the resource type converts to.
            if (((SmelterBase)tile.structure).smelterInv.ItemValue[((SmelterBase)tile.structure).selectedResource] > 0)
            {
                outputImage.sprite = Structure.Factory.CreateStructure(
                    PuppetMaster.PoolTile.Inventory
                        .TypeConversion[((SmelterBase)tile.structure).selectedResource]).MakeStructure().Sprite;
            }
            else
            {
                outputImage.sprite = Residuum.EmptyResourceSprite;
            }
        }

        public void InputResource(Inventory.Type resourceType)
        {
            ((SmelterBase)tile.structure).selectedResource = resourceType;
            inputImage.sprite = Structure.Factory.CreateStructure(
                PuppetMaster.PoolTile.Inventory.TypeConversion[resourceType]).MakeStructure().Sprite;
            
            // Queues a CollectAndMove task for this tile, carrying the chosen resource type.
            TaskQueue.CreateTask(Task.TaskTypes.CollectAndMove, tile, 1,
                10, resourceType);
        }

        public void Open(Tile t)
        {
            tile = t;
            transform.GetChild(0).gameObject.SetActive(true);
            GetComponent<Image>().enabled = true;
            inputImage.sprite = Structure.Factory.CreateStructure(
                    PuppetMaster.PoolTile.Inventory.TypeConversion[((SmelterBase)tile.structure).selectedResource])
                .MakeStructure().Sprite;

            // Powered smelters hide the input0 row and centre input1 at the top. Other smelters
            // show input0 and pin input1 to the top-right corner, 70 units in from each edge.
            if (tile.structure.CanBePowered)
            {
                input0.SetActive(false);
                input1.anchorMax = new Vector2(0.5f, 1);
                input1.anchorMin = new Vector2(0.5f, 1);
                input1.anchoredPosition = new Vector2(0, -70);
            }
            else
            {
                input0.SetActive(true);
                input1.anchorMax = new Vector2(1, 1);
                input1.anchorMin = new Vector2(1, 1);
                input1.anchoredPosition = new Vector2(-70, -70);
            }

            // Update does nothing until this is set, and Close clears it again.
            _opened = true;
        }

        public void Close()
        {
            transform.GetChild(0).gameObject.SetActive(false);
            GetComponent<Image>().enabled = false;
            _opened = false;
        }
    }
}
