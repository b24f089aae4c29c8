using UnityEngine;

namespace Doodle
{
    /// <summary>
    /// The keys the windows report from Key().
    /// </summary>
    public enum GuiType
    {
        DIALOG_DAILY_BONUS,
        DIALOG_RATE,
        DIALOG_EXIT,
    }

    public interface OnButtonClickListener
    {
        void OnButtonClick(string buttonName, int buttonId);
    }

    public static class GameHelper
    {
        /// <summary>
        /// A tap on the object calls the listener with the object's name and the given id.
        /// </summary>
        public static void InitButtonClickListener(GameObject button, int id, OnButtonClickListener listener)
        {
            UIEventListener.Get(button).onClick = delegate(GameObject go)
            {
                listener.OnButtonClick(go.name, id);
            };
        }
    }

    public static class DoodleUtils
    {
        public static bool isNull(string s)
        {
            return string.IsNullOrEmpty(s);
        }
    }
}
