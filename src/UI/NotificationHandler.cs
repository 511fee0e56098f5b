using TMPro;
using UnityEngine;

namespace Residuum.UI
{
    /// <summary>
    /// Shows a single text banner through an animator on the object tagged NotificationText.
    /// </summary>
    public static class NotificationHandler
    {
        /// <summary>
        /// Looked up once on first use of the class; if no tagged object exists then, Notify does
        /// nothing.
        /// </summary>
        private static readonly GameObject TextParent = GameObject.FindWithTag("NotificationText");
        public static readonly Animator Animator = TextParent ? TextParent.GetComponent<Animator>() : null;
        private static readonly int NotifyTrigger = Animator.StringToHash("Notify");
        
        public static void Notify(string text)
        {
            if (!TextParent) return;
            TextParent.SetActive(true);
            TextParent.transform.GetComponentInChildren<TextMeshProUGUI>().text = text;
            Animator.SetBool(NotifyTrigger, true);
        }
    }
}
