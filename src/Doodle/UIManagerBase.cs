using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Doodle
{
    /// <summary>
    /// Keeps the windows by key, shows and hides them and goes back through the windows that a
    /// window hid. StaticShow also works before or without a manager.
    /// </summary>
    public class UIManagerBase : MonoBehaviour
    {
        public static UIManagerBase Instance;

        private Dictionary<int, UIWindowBase> allWindows = new Dictionary<int, UIWindowBase>();
        private Dictionary<int, UIWindowBase> showingWindows = new Dictionary<int, UIWindowBase>();
        private Stack<UIWindowBase> backSequence = new Stack<UIWindowBase>();

        protected virtual void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Loads the window prefab at path under the UI Root and shows it; a single instance is
        /// kept per path in UIWindowBase's temp map and shown again. id is the window's key in the
        /// manager, -1 takes the window's own Key().
        /// </summary>
        public static UIWindowBase StaticShow(string path, int id, bool singleInstance, bool addBgCollider)
        {
            UIWindowBase window = singleInstance ? UIWindowBase.GetTempWindow(path) : null;
            if (window == null)
            {
                GameObject prefab = Resources.Load(path) as GameObject;
                if (prefab == null)
                {
                    Debug.LogError("no window prefab at " + path);
                    return null;
                }
                GameObject go = Instantiate(prefab) as GameObject;
                go.name = prefab.name;
                UIRoot root = FindObjectOfType(typeof(UIRoot)) as UIRoot;
                if (root != null)
                {
                    go.transform.parent = root.transform;
                    go.transform.localScale = Vector3.one;
                }
                window = go.GetComponent<UIWindowBase>();
                if (addBgCollider)
                {
                    GameObject bg = new GameObject("BgCollider");
                    bg.transform.parent = go.transform;
                    bg.AddComponent<BoxCollider>();
                    window.OnAddColliderBg(bg);
                }
                if (singleInstance)
                {
                    UIWindowBase.AddTempWindow(path, window);
                }
                else
                {
                    window.IsClonedCopy = true;
                }
            }
            if (Instance == null)
            {
                window.ShowDirectly(null);
            }
            else
            {
                int key = id < 0 ? window.Key() : id;
                Instance.allWindows[key] = window;
                Instance.ShowWindow(key, null);
            }
            return window;
        }

        public void ShowWindow(int id, WindowCoreData data)
        {
            UIWindowBase window;
            if (!allWindows.TryGetValue(id, out window) || window == null)
            {
                Debug.LogWarning("no window " + id);
                return;
            }
            showingWindows.Remove(id);
            UIWindowShowMode showMode = data != null ? data.showMode : window.windowData.showMode;
            if (showMode != UIWindowShowMode.DoNothing)
            {
                WindowNavigationData navigation = new WindowNavigationData();
                navigation.hiddenWindows.AddRange(showingWindows.Values);
                window.NavigationData = navigation;
                backSequence.Push(window);
            }
            // The mode passed in hides the others without destroying them, so going back shows
            // them again; the window's own mode is left to InternalShow.
            if (data != null && data.showMode == UIWindowShowMode.HideOtherWindow)
            {
                foreach (KeyValuePair<int, UIWindowBase> pair in showingWindows.ToList())
                {
                    HideWindow(pair.Key, pair.Value);
                }
            }
            window.InternalShow(this, false, data);
            showingWindows[id] = window;
        }

        /// <summary>
        /// Hides the last window shown over others and shows again the windows it hid.
        /// </summary>
        public void GoPreWindow()
        {
            while (backSequence.Count > 0 && backSequence.Peek() == null)
            {
                backSequence.Pop();
            }
            if (backSequence.Count == 0)
            {
                return;
            }
            UIWindowBase current = backSequence.Pop();
            WindowNavigationData navigation = current.NavigationData;
            current.NavigationData = null;
            current.HideDirectly();
            foreach (UIWindowBase window in navigation.hiddenWindows.Where(w => w != null))
            {
                window.InternalShow(this, true, null);
                showingWindows[window.Key()] = window;
            }
        }

        public void HideWindow(int key, UIWindowBase window)
        {
            showingWindows.Remove(key);
            NGUITools.SetActive(window.gameObject, false);
        }

        public void RemoveWindow(int key, UIWindowBase window)
        {
            allWindows.Remove(key);
            showingWindows.Remove(key);
        }

        public void HideAllShowingWindow()
        {
            foreach (UIWindowBase window in showingWindows.Values.ToList())
            {
                window.HideDirectly();
            }
        }

        public void DestroyAllShowingWindow()
        {
            foreach (KeyValuePair<int, UIWindowBase> pair in showingWindows.ToList())
            {
                RemoveWindow(pair.Key, pair.Value);
                pair.Value.OnDestroyWindow();
            }
        }
    }
}
