using System;
using System.Collections.Generic;

namespace Doodle
{
    /// <summary>
    /// How showing a window treats the windows already shown.
    /// </summary>
    public enum UIWindowShowMode
    {
        DoNothing,
        HideOtherWindow,
        DestoryOtherWindow,
    }

    /// <summary>
    /// A window's own show settings.
    /// </summary>
    [Serializable]
    public class WindowCoreData
    {
        public UIWindowShowMode showMode = UIWindowShowMode.DoNothing;
        public bool destroyAfterHide = false;
    }

    /// <summary>
    /// Kept by a window shown over others: the windows it hid, shown again when going back.
    /// </summary>
    public class WindowNavigationData
    {
        public List<UIWindowBase> hiddenWindows = new List<UIWindowBase>();
    }
}
