/*
 * Shows one research technology and lets the player buy it with the Residuum held in the pool
 * tile's inventory. SetData fills the panel and reads the tech's unlocked state from Research.
 * Unlock checks prerequisites and cost, then sets that shared state and deducts the cost, playing
 * the accepted or denied animation. FixedUpdate watches the screen aspect and swaps between
 * horizontal and vertical layout groups when it changes.
 */
using System;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.UI
{
    public class ResearchMenu : MonoBehaviour
    {
        public Image icon;
        public RectTransform treePanel;
        public RectTransform infoPanel;
        
        public TextMeshProUGUI nameText;
        public TextMeshProUGUI costText;
        public TextMeshProUGUI descriptionText;

        public GameObject discoverButtonText;

        public Animator animator;
        private static readonly int IsDenied = Animator.StringToHash("IsDenied");
        private static readonly int IsAccepted = Animator.StringToHash("IsAccepted");
        //----------------//
        public Research.Technologies selectedTech; // The Technology this menu is set to
        public int residuumCost; // The amount of residuum remaining needed to unlock
        public bool unlocked;

        private bool _horizontal = true;

        /// <summary>
        /// SetData must run before Unlock, because Unlock uses the tech, cost and animator stored
        /// here. The button reads Discovered in green or Discover in white, based on the tech's
        /// current state.
        /// </summary>
        public void SetData(Research.Technologies t, Animator a, Sprite i, string n, int c, string d)
        {
            selectedTech = t;
            animator = a;
            icon.sprite = i;
            nameText.text = n;
            costText.text = $"{c}";
            residuumCost = c;
            descriptionText.text = d;
            unlocked = Research.UnlockedTech[selectedTech];
            
            if (unlocked)
            {
                discoverButtonText.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Discovered";
                discoverButtonText.GetComponent<Image>().color = new Color(0f, 0.35f, 0.02f, 1f);//Green
            }
            else
            {
                discoverButtonText.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Discover";
                discoverButtonText.GetComponent<Image>().color = Color.white; //White
            }
        }
        public void Unlock()
        {
            if (unlocked) return;
            
            // Denied if any prerequisite is still locked. A tech with an empty prerequisite list
            // passes this check.
            if (Research.Prerequisites[selectedTech].Any(tech => !Research.UnlockedTech[tech]))
            {
                animator.SetBool(IsDenied, true);
                return;
            }
            
            // The cost is compared with the pool's Residuum. For example, with 30 held and a cost
            // of 50 the purchase is denied; with exactly 50 held it is accepted and leaves 0.
            if (PuppetMaster.PoolTile.Inventory.ItemValue[Inventory.Type.ResiduumMaterial] < residuumCost)
            {
                animator.SetBool(IsDenied, true);
                return;
            }

            animator.SetBool(IsAccepted, true);

            // The shared Research entry and this menu's flag are both set, so a later SetData for
            // this tech shows it as discovered and Unlock returns at once.
            Research.UnlockedTech[selectedTech] = true;
            unlocked = true;
            discoverButtonText.transform.GetChild(0).GetComponent<TextMeshProUGUI>().text = "Discovered";
            discoverButtonText.GetComponent<Image>().color = new Color(0f, 0.35f, 0.02f, 1f); //Green
            PuppetMaster.PoolTile.Inventory.ItemValue[Inventory.Type.ResiduumMaterial] -= residuumCost;
        }

        /// <summary>
        /// _horizontal starts as true, so a portrait screen switches to the vertical layout at the
        /// first fixed step. A square screen keeps whichever layout it has.
        /// </summary>
        private void FixedUpdate()
        {
            if (_horizontal)
            {
                if (Screen.height <= Screen.width) return;
                _horizontal = false;
                Upright();
            }
            else
            {
                if (Screen.height >= Screen.width) return;
                _horizontal = true;
                Horizontal();
            }
        }

        private void Upright()
        {
            // A GameObject cannot hold two layout groups at once. The old group is removed
            // immediately so that AddComponent can succeed in the same call.
            DestroyImmediate(GetComponent<HorizontalLayoutGroup>());
            gameObject.AddComponent<VerticalLayoutGroup>();
        }

        private void Horizontal()
        {
            DestroyImmediate(GetComponent<VerticalLayoutGroup>());
            var layout = gameObject.AddComponent<HorizontalLayoutGroup>();
            layout.childControlWidth = false;
            layout.reverseArrangement = true;
            layout.childAlignment = TextAnchor.MiddleCenter;

            // Panel widths are set only here; Upright leaves them at their current sizes.
            infoPanel.sizeDelta = new Vector2(200,0);
            treePanel.sizeDelta = new Vector2(940,0);
        }
    }
}
