/*
 * Holds one technology's name, cost, sprite and description. SendData passes these to the
 * ResearchMenu together with this button's Animator.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Residuum.UI
{
    public class ResearchButton : MonoBehaviour
    {
        public Research.Technologies technology;
        public ResearchMenu researchMenu;
        public Image image;
        public TextMeshProUGUI nameText;
        public int residuumCost;
        public string descriptionText;
        
        private bool _unlocked;
        private Animator _animator;
        /// <summary>
        /// Hashing the parameter names once lets later SetBool calls skip a string lookup.
        /// </summary>
        private static readonly int IsDenied = Animator.StringToHash("IsDenied");
        private static readonly int IsAccepted = Animator.StringToHash("IsAccepted");

        private void Start()
        {
            // Until Start runs, SendData passes a null animator and SetDeniedBool throws.
            _animator = GetComponent<Animator>();
        }

        public void SendData()
        {
            researchMenu.SetData(technology, _animator, image.sprite, nameText.text, residuumCost, descriptionText);
        }

        public void SetDeniedBool()
        {
            // Sets IsDenied to false, clearing the flag on this button's animator.
            _animator.SetBool(IsDenied, false);
        }
    }
}
