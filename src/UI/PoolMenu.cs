/*
 * Shows how many of each item type the pool tile's inventory holds and hands the item buttons
 * under the content transform to smelting. Start maps each item type to its label, and FixedUpdate
 * rewrites every label from PuppetMaster.PoolTile's inventory on each physics step. Item buttons
 * sit two levels down, as children of content's children. Open only shows the menu, so
 * UseMenuForSmelt must be called to make the buttons clickable again after Close has turned them
 * off.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Residuum.UI
{
    public class PoolMenu : MonoBehaviour
    {
        public Transform content;
        public TextMeshProUGUI dirtText;
        public TextMeshProUGUI residuumText;
        public TextMeshProUGUI woodText;
        public TextMeshProUGUI stoneText;
        public TextMeshProUGUI dustText;
        public TextMeshProUGUI ironText;
        public TextMeshProUGUI goldText;
        public TextMeshProUGUI leadText;
        public TextMeshProUGUI morrowiumText;
        public TextMeshProUGUI kokiumText;
        public TextMeshProUGUI magisteelText;

        /// <summary>
        /// Filled in Start, one entry per item type. A key repeated in the initializer would throw
        /// ArgumentException.
        /// </summary>
        private Dictionary<Inventory.Type, TextMeshProUGUI> _amountText;
        
        
        private void Start()
        {
            _amountText = new Dictionary<Inventory.Type, TextMeshProUGUI>()
            {
                {Inventory.Type.Dirt, dirtText},
                {Inventory.Type.ResiduumMaterial, residuumText},
                {Inventory.Type.Wood, woodText},
                {Inventory.Type.Stone, stoneText},
                {Inventory.Type.Dust, dustText},
                {Inventory.Type.Iron, ironText},
                {Inventory.Type.Gold, goldText},
                {Inventory.Type.Lead, leadText},
                {Inventory.Type.Morrowium, morrowiumText},
                {Inventory.Type.Kokium, kokiumText},
                {Inventory.Type.Magisteel, magisteelText}
            };
        }

        /// <summary>
        /// The alloy flag is copied into every item button, so what a click does depends on the
        /// last call here.
        /// </summary>
        public void UseMenuForSmelt(bool alloy)
        {
            for (var i = 0; i < content.childCount; i++)
            {
                for (var j = 0; j < content.GetChild(i).childCount; j++)
                {
                    // Each grandchild of content needs both a Button and a PoolMenuButton, or
                    // GetComponent returns null and this line throws.
                    content.GetChild(i).GetChild(j).GetComponent<Button>().enabled = true;
                    content.GetChild(i).GetChild(j).GetComponent<PoolMenuButton>().alloy = alloy;
                }
            }
        }

        public void Close()
        {
            // Disabling item buttons to avoid removing an item when press outside the menu
            for (var i = 0; i < content.childCount; i++)
            {
                for (var j = 0; j < content.GetChild(i).childCount; j++)
                {
                    content.GetChild(i).GetChild(j).GetComponent<Button>().enabled = false;
                }
            }
            
            // Hiding the menu leaves its buttons turned off until the next UseMenuForSmelt.
            gameObject.SetActive(false);
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        
        private void FixedUpdate()
        {
            foreach (var pair in _amountText)
            {
                // Reads the live counts on every fixed step rather than reacting to changes, so a
                // label can lag by at most one physics step.
                pair.Value.text = $"{PuppetMaster.PoolTile.Inventory.ItemValue[pair.Key]}";
            }
        }
    }
}
