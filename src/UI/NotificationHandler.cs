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
        /// Looked up on first use of the class and again once a scene load has destroyed it; while
        /// no active tagged object exists, Notify does nothing.
        /// </summary>
        private static GameObject TextParent = GameObject.FindWithTag("NotificationText");
        public static Animator Animator = TextParent ? TextParent.GetComponent<Animator>() : null;
        private static readonly int NotifyTrigger = Animator.StringToHash("Notify");
        
        public static void Notify(string text)
        {
            if (!TextParent) Animator = (TextParent = GameObject.FindWithTag("NotificationText")) ? TextParent.GetComponent<Animator>() : null;
            if (!TextParent) return;
            TextParent.SetActive(true);
            TextParent.transform.GetComponentInChildren<TextMeshProUGUI>().text = text;
            Animator.SetBool(NotifyTrigger, true);
        }
    }
}
