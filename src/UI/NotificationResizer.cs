/*
 * Sets the Notify bool on the shared notification animator back to false, so that a later Notify
 * call can raise it again.
 */
using UnityEngine;

namespace Residuum.UI
{
    public class NotificationResizer : MonoBehaviour
    {
        public RectTransform rectTransform;
        private readonly int _notifyTrigger = Animator.StringToHash("Notify");
        
        public void SetTrigger()
        {
            NotificationHandler.Animator.SetBool(_notifyTrigger,false);
        }
    }
}
