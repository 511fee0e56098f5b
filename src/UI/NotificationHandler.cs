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
        /// Looked up on first use and again once the object is gone, as after a scene change; if no
        /// tagged object exists then, Notify does nothing.
        /// </summary>
        private static GameObject _textParent;
        private static GameObject TextParent => _textParent ? _textParent : _textParent = GameObject.FindWithTag("NotificationText");
        public static Animator Animator => TextParent ? TextParent.GetComponent<Animator>() : null;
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
