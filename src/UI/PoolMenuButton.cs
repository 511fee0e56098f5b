/*
 * Sends a resource chosen in the pool menu to a smelting menu. Alloys, Dust and Residuum only show
 * a notification explaining why they can't be refined. The six raw types go to the alloy or the
 * plain smelt menu, depending on the alloy flag.
 */
using System;
using Residuum.UI;
using UnityEngine;

namespace Residuum.UI
{
    public class PoolMenuButton : MonoBehaviour
    {
        public Inventory.Type resourceType;
        public AlloySmeltMenu alloySmeltMenu;
        public SmeltMenu smeltMenu;
        public PoolMenu poolMenu;
        public bool alloy;
        public void SendResourceToMenu()
        {
            switch (resourceType)
            {
                case Inventory.Type.Morrowium:
                case Inventory.Type.Kokium:
                case Inventory.Type.Magisteel:
                    NotificationHandler.Notify("You cannot refine an alloy as it is already in it's purest form.");
                    break;
                case Inventory.Type.Dust:
                    NotificationHandler.Notify("You cannot refine Dust as it is too unstable.");
                    break;
                case Inventory.Type.ResiduumMaterial:
                    NotificationHandler.Notify("You cannot refine Residuum. It needs to be brewed into a finer form.");
                    break;
                case Inventory.Type.Dirt:
                case Inventory.Type.Wood:
                case Inventory.Type.Stone:
                case Inventory.Type.Iron:
                case Inventory.Type.Gold:
                case Inventory.Type.Lead:
                    if (alloy) alloySmeltMenu.InputResource(resourceType);
                    else smeltMenu.InputResource(resourceType);
                    
                    // The pool menu closes only for accepted types. After a refusal it stays open,
                    // so another resource can be chosen.
                    poolMenu.Close();
                    break;
                default:
                    // Any Inventory.Type value not listed above throws, so each new type must be
                    // placed in one of these groups.
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
