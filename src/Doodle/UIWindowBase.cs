/*
 * Abstract base for UI windows that UIManagerBase opens, hides and destroys. Showing goes through
 * InternalShow, which applies this window's own showMode to the other open windows, activates the
 * GameObject and calls OnShowWindow, or OnReShowWindow on a return. Hiding runs HideDirectly or
 * its coroutine twin: disable, pre-hide hook, manager HideWindow, hide callback, then destruction
 * when destroyAfterHide is set or the window is a clone. A static prefab-path cache holds windows
 * shown before the manager runs.
 */
using Doodle;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Doodle
{
    public abstract class UIWindowBase : MonoBehaviour
    {
        /// <summary>
        /// 用来标识该UIWindow是克隆出来而非正确窗口
        /// </summary>
        [HideInInspector]
        public bool IsClonedCopy = false;

        //显示该窗口的窗口逻辑Key
        public abstract int Key();

        /// <summary>
        /// Per-window settings: showMode is read by InternalShow and destroyAfterHide by both hide
        /// methods.
        /// </summary>
        public WindowCoreData windowData = new WindowCoreData();

        private int minDepth = 1;

        public int MinDepth
        {
            get { return minDepth; }
            set { minDepth = value; }
        }

        /// <summary>
        /// When set, back navigation goes to the manager's window history; when null, BackWindow
        /// and Escape do nothing in the base code.
        /// </summary>
        private WindowNavigationData navigationData;

        public virtual WindowNavigationData NavigationData
        {
            get { return navigationData; }
            set { navigationData = value; }
        }

        protected bool isEnable = true;

        public virtual bool Enable
        {
            get { return isEnable; }
            set { isEnable = value; }
        }
        #region 生命周期
        /// <summary>
        /// Subclasses put one-time setup in OnAwakeInit; an Awake override that skips base.Awake
        /// loses that call.
        /// </summary>
        protected virtual void Awake()
        {
            OnAwakeInit();
        }
        public abstract void OnAwakeInit();

        public abstract void OnShowWindow(WindowCoreData data = null);

        public abstract void InternalHide(Action onFinsih = null);

        public virtual void OnReShowWindow(WindowCoreData data = null)
        {
            OnShowWindow(data);
        }

        /// <summary>
        /// Seconds to wait before the hide completes; only HideDirectlyCoroutine waits for it, and
        /// HideDirectly discards it. The default 0 means no wait.
        /// </summary>
        public virtual float OnPreHideWindow()
        {
            return 0;
        }

        private Action onHideWindowAction = null;
        /// <summary>
        /// Only one hide callback is kept, so a second call replaces the first; returning this
        /// allows chaining.
        /// </summary>
        public UIWindowBase SetOnHideAction(Action action)
        {
            onHideWindowAction = action;
            return this;
        }
        public virtual void OnHideWindow()
        {
            if (onHideWindowAction != null)
            {
                onHideWindowAction();
            }
        }

        /// <summary>
        /// Subclass cleanup runs first, then the destroy callback, then Unity's Destroy, which
        /// takes effect at the end of the frame, so code after this call still sees a live object.
        /// </summary>
        public virtual void OnDestroyWindow()
        {
            OnBeforeDestroyWindow();
            if (onDestroyAction != null)
            {
                onDestroyAction();
            }
            Destroy(this.gameObject);
        }
        private Action onDestroyAction = null;
        public UIWindowBase SetOnDestroyAction(Action action)
        {
            onDestroyAction = action;
            return this;
        }
        protected virtual void OnBeforeDestroyWindow()
        {
        }
        #endregion
        public virtual void OnAddColliderBg(GameObject obj)
        {
        }

        /// <summary>
		/// 跳转到下一个UI窗口
		/// </summary>
		/// <param name="id"></param>
        public void GoNextWindow(int id)
        {
            var data = new WindowCoreData();
            data.showMode = UIWindowShowMode.HideOtherWindow;
            UIManagerBase.Instance.ShowWindow(id, data);
        }


        /// <summary>
        /// With navigation data the manager goes back one window; without it the call defers to
        /// HandleKeyUp(Escape), which a subclass may override.
        /// </summary>
        public virtual void BackWindow()
        {
            if (navigationData == null)
            {
                HandleKeyUp(KeyCode.Escape);
            }
            else
            {
                UIManagerBase.Instance.GoPreWindow();
            }
        }

        public virtual void HandleKeyUp(KeyCode keyCode)
        {
            // Escape leads to BackWindow only when navigationData is set, the same condition
            // BackWindow uses to call the manager, so in the base code the two never call each
            // other in a loop.
            if (keyCode == KeyCode.Escape)
            {
                if (navigationData != null)
                {
                    BackWindow();
                }
            }
        }

        /// <summary>
        /// The mode comes from this window's windowData, not from showData: DestoryOtherWindow
        /// destroys and HideOtherWindow hides every showing window, while other modes leave them
        /// alone. isBack chooses OnReShowWindow over OnShowWindow.
        /// </summary>
        public virtual void InternalShow(UIManagerBase manager, bool isBack, WindowCoreData showData)
        {
            //根据显示模式显示窗口
            switch (windowData.showMode)
            {
                case UIWindowShowMode.DestoryOtherWindow:
                    manager.DestroyAllShowingWindow();
                    break;
                case UIWindowShowMode.HideOtherWindow:
                    manager.HideAllShowingWindow();
                    break;
            }

            // Activation and Enable come before the show callback, so subclass show code runs on
            // an active, enabled window.
            NGUITools.SetActive(gameObject, true);
            Enable = true;
            if (isBack)
            {
                OnReShowWindow(showData);
            }
            else
            {
                OnShowWindow(showData);
            }

        }

        /// <summary>
        /// 直接显示窗口
        /// </summary>
        /// <param name="showData"></param>
        public virtual void ShowDirectly(WindowCoreData showData)
        {
            NGUITools.SetActive(gameObject, true);
            Enable = true;
            OnShowWindow(showData);
        }

        /// <summary>
        /// 直接隐藏窗口
        /// </summary>
        public virtual void HideDirectly()
        {
            // This is a synchronous hide, so the OnPreHideWindow delay is ignored. Manager calls
            // are skipped when no UIManagerBase instance exists, but the hide callback and
            // destruction still run.
            Enable = false;

            OnPreHideWindow();

            if (UIManagerBase.Instance != null)
            {
                UIManagerBase.Instance.HideWindow(Key(), this);
            }
            OnHideWindow();
            // A destroy-after-hide window is removed from the manager's registry before it is
            // destroyed; a cloned copy is destroyed without that removal.
            if (windowData.destroyAfterHide)
            {
                if (UIManagerBase.Instance != null)
                {
                    UIManagerBase.Instance.RemoveWindow(Key(), this);
                }
                OnDestroyWindow();

            }
            else if (IsClonedCopy)  //如果是克隆出来的UI窗口就直接销毁
            {
                OnDestroyWindow();
            }
        }

        /// <summary>
        /// 协程版本
        /// </summary>
        /// <param name="onFinsih"></param>
        /// <returns></returns>
        public IEnumerator HideDirectlyCoroutine(Action onFinsih)
        {
            // The wait uses Time.realtimeSinceStartup, so Time.timeScale does not stretch it. A
            // 0.3 return waits about 0.3 s of frames, and 0 or less skips the loop. onFinsih runs
            // after OnHideWindow and before the destruction checks.
            Enable = false;

            float timeDelta = OnPreHideWindow();

            float start = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < start + timeDelta)
            {
                yield return null;
            }

            if (UIManagerBase.Instance != null)
            {
                UIManagerBase.Instance.HideWindow(Key(), this);
            }
            OnHideWindow();
            if (onFinsih != null)
            {
                onFinsih();
            }
            if (windowData.destroyAfterHide)
            {
                if (UIManagerBase.Instance != null)
                {
                    UIManagerBase.Instance.RemoveWindow(Key(), this);
                }
                OnDestroyWindow();
            }
            else if (IsClonedCopy)  //如果是克隆出来的UI窗口就直接销毁
            {
                OnDestroyWindow();
            }
        }



        #region 在加载管理器启动之前使用的代码
        public static UIWindowBase ShowStatic(string path, bool singleInstance = true, bool addBgCollider = true, int id = -1)
        {
            return UIManagerBase.StaticShow(path, id, singleInstance, addBgCollider);
        }
        /// <summary>
        /// Maps each prefab path to one window; adding the same path again replaces the earlier
        /// window.
        /// </summary>
        protected static Dictionary<string, UIWindowBase> _dicTempWindow = new Dictionary<string, UIWindowBase>();
        public static UIWindowBase GetTempWindow(string prefabPath)
        {
            if (_dicTempWindow.ContainsKey(prefabPath))
            {
                return _dicTempWindow[prefabPath];
            }
            return null;
        }

        public static void AddTempWindow(string prefabPath, UIWindowBase window)
        {
            if (window == null || DoodleUtils.isNull(prefabPath))
                return;
            if (_dicTempWindow.ContainsKey(prefabPath))
            {
                _dicTempWindow[prefabPath] = window;
            }
            else
            {
                _dicTempWindow.Add(prefabPath, window);
            }
        }
        #endregion

        /// <summary>
        /// 静态销毁方法
        /// </summary>
        private void OnApplicationQuit()
        {
            // Each live window receives this message, so the shared cache may be cleared several
            // times, which does no harm.
            Debug.Log("uiwindowbase OnApplicationQuit");
            _dicTempWindow.Clear();
        }
    }

}
