/*
 * Lets the player choose two alloy inputs. SetInput selects slot 0 or 1, and InputResource stores
 * a resource in that slot and shows the sprite of the structure the pool tile's TypeConversion
 * maps it to.
 */
using System.Collections.Generic;
using Residuum.Structure;
using UnityEngine.UI;

namespace Residuum.UI
{
    public class AlloySmeltMenu : UnityEngine.MonoBehaviour
    {
        public List<Image> images;
        private int _inputNum;
        private Inventory.Type[] _input;
        
        private void Start()
        {
            // Only two slots exist, so SetInput must receive 0 or 1, or InputResource indexes past
            // the array.
            _input = new Inventory.Type[2];
        }

        public void SetInput(int num)
        {
            _inputNum = num;
        }

        public void InputResource(Inventory.Type resourceType)
        {
            _input[_inputNum] = resourceType;
            images[_inputNum].sprite = Factory
                .CreateStructure(PuppetMaster.PoolTile.Inventory.TypeConversion[resourceType]).MakeStructure().Sprite;
        }
    }
}
