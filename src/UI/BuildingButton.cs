/*
 * One entry in the building menu. On Start it shows the name and sprite of a structure of
 * buildingType, and it can either build that type through the BuildingMenu three parents up or
 * close the zoom overlay with an empty callback.
 */
using Residuum.Structure;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.UI
{
    public class BuildingButton : MonoBehaviour
    {
        public Structure.Structure.Type buildingType;
        public Text text;
        public Image image;

        private void Start()
        {
            text.text = Factory.CreateStructure(buildingType).MakeStructure().Name;
            image.sprite = Factory.CreateStructure(buildingType).MakeStructure().Sprite;
        }

        public void PlaceBuilding()
        {
            transform.parent.parent.parent.GetComponent<BuildingMenu>().PlaceObject(buildingType);
        }

        public void CloseMenu()
        {
            GameObject.Find("Zoom Overlay").GetComponent<ZoomOverlay>().BeginClose(delegate { return; });
        }
    }
}
