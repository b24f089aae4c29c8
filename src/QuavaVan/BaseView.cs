/*
 * Base class for UI views. On Start it adapts the NGUI root and widgets to the screen, and it also
 * offers lifecycle hooks that ContextManager calls. UIAdaptive first sets the root's manualHeight,
 * then converts the screen size into UI units from the parent UIRoot's activeHeight, then sizes
 * the full-screen widget, its mask and the background. The background step reads the screen size
 * stored by the step before it, so the order matters. OnEnter resets scale and position; the other
 * hooks are empty so subclasses can override them.
 */
using System;
using UnityEngine;

namespace QuavaVan
{
	public abstract class BaseView : MonoBehaviour
	{
		public UITexture background;

		public UIWidget fullScreenWidget;

		public UISprite fullScreenMask;

		private int mRealScreenWidth;

		private int mRealScreenHeight;

		/// <summary>
		/// Design size in UI units, portrait: 480 wide and 800 high.
		/// </summary>
		private int cDesignWidth = 480;

		private int cDesignHeight = 800;

		/// <summary>
		/// Extra size added to the mask beyond the screen, 20 units in total on each axis.
		/// </summary>
		private int maskMarginWidth = 20;

		private int maskMarginHeight = 20;

		public virtual void Start()
		{
			this.UIAdaptive();
		}

		public virtual void OnEnter(BaseContext context)
		{
			base.transform.localScale = Vector3.one;
			base.transform.localPosition = Vector3.zero;
		}

		public virtual void OnExit(BaseContext context)
		{
		}

		public virtual void OnPause(BaseContext context)
		{
		}

		public virtual void OnResume(BaseContext context)
		{
		}

		public void DestroySelf()
		{
			UnityEngine.Object.Destroy(base.gameObject);
		}

		private void UIAdaptive()
		{
			this.AdaptiveManualHeight(GameObject.Find("UI Root").GetComponent<UIRoot>());
			this.CalculateScreenWidthHeight();
			this.AdaptiveFullScreenWidget();
			if (this.background != null)
			{
				this.AdaptiveBackgroundSprite();
			}
		}

		private void CalculateScreenWidthHeight()
		{
			// Gives UI units per screen pixel: activeHeight 960 on a screen 2160 pixels high gives
			// 0.444, so 1080×2160 becomes 480×960. The view's parent must hold a UIRoot.
			float uiUnitsPerPixel = (float)base.transform.parent.GetComponent<UIRoot>().activeHeight / Screen.height;
			this.mRealScreenWidth = Mathf.CeilToInt(Screen.width * uiUnitsPerPixel);
			this.mRealScreenHeight = Mathf.CeilToInt(Screen.height * uiUnitsPerPixel);
		}

		private void AdaptiveFullScreenWidget()
		{
			// When there is no full-screen widget, the mask is not sized either.
			if (this.fullScreenWidget == null)
			{
				return;
			}
			if (this.fullScreenWidget != null)
			{
				this.fullScreenWidget.SetDimensions(this.mRealScreenWidth, this.mRealScreenHeight);
			}
			if (this.fullScreenMask != null)
			{
				this.fullScreenMask.SetDimensions(this.mRealScreenWidth + this.maskMarginWidth, this.mRealScreenHeight + this.maskMarginHeight);
			}
		}

		public void AdaptiveManualHeight(UIRoot uiRoot)
		{
			// Screens taller than the 800:480 aspect get a larger manualHeight so the 480-unit
			// design width still fits: 1080×2160 gives 480/1080×2160 = 960. Other screens keep
			// 800.
			if (Convert.ToSingle(Screen.height) / Screen.width > Convert.ToSingle(this.cDesignHeight) / this.cDesignWidth)
			{
				uiRoot.manualHeight = Mathf.RoundToInt(Convert.ToSingle(this.cDesignWidth) / Screen.width * Screen.height);
			}
			else
			{
				uiRoot.manualHeight = this.cDesignHeight;
			}
		}

		public void AdaptiveBackgroundSprite()
		{
			float heightScale = (float)this.mRealScreenHeight / this.cDesignHeight;
			float widthScale = (float)this.mRealScreenWidth / this.cDesignWidth;
			int width = 0;
			int height = 0;
			// If the screen reaches the design size on either axis, the larger scale is used so
			// the background covers the screen; if it is smaller on both axes, the smaller scale
			// is used. Example: 480×960 gives heightScale 1.2 and widthScale 1.0, so the scale is
			// 1.2.
			if (this.mRealScreenWidth >= this.cDesignWidth || this.mRealScreenHeight >= this.cDesignHeight)
			{
				if (heightScale <= widthScale)
				{
					width = Mathf.RoundToInt(this.cDesignHeight * widthScale);
					height = Mathf.RoundToInt(this.cDesignWidth * widthScale);
				}
				else
				{
					width = Mathf.RoundToInt(this.cDesignHeight * heightScale);
					height = Mathf.RoundToInt(this.cDesignWidth * heightScale);
				}
			}
			else if (heightScale <= widthScale)
			{
				width = Mathf.RoundToInt(this.cDesignHeight * heightScale);
				height = Mathf.RoundToInt(this.cDesignWidth * heightScale);
			}
			else
			{
				width = Mathf.RoundToInt(this.cDesignHeight * widthScale);
				height = Mathf.RoundToInt(this.cDesignWidth * widthScale);
			}
			// The variable width holds the scaled design height and height holds the scaled design
			// width, so the background ends up 480×scale wide and 800×scale high, which is 576×960
			// in the example.
			this.background.SetDimensions(height, width);
		}
	}
}
