using System;
using UnityEngine;

namespace Doodle
{
    /// <summary>
    /// A window that closes itself: Dismiss hides the object, then hides the window through
    /// HideDirectly, which destroys it when windowData.destroyAfterHide is set.
    /// </summary>
    public abstract class Dialog : UIWindowBase
    {
        /// <summary>
        /// A dialog shows as its prefab is laid out; subclasses fill in their content.
        /// </summary>
        public override void OnShowWindow(WindowCoreData data = null)
        {
        }

        public override void InternalHide(Action onFinsih = null)
        {
            NGUITools.SetActive(gameObject, false);
            if (onFinsih != null)
            {
                onFinsih();
            }
        }

        public void Dismiss()
        {
            InternalHide(HideDirectly);
        }
    }
}
