/*
 * Shows the achievement screen. On entry it fills the coin labels, subscribes to coin-change
 * events and rebuilds one list item per database entry under a grid. A coroutine then lays out the
 * grid and, when the context asks for animation, slides the top panel down and the scroll view in
 * from the left. The back button is ignored until that slide has had time to finish; it slides
 * both panels out and pops the context after the longer tween. OnExit undoes the subscriptions and
 * items made on entry and, for animated entries, returns the panels to the positions saved during
 * the slide-in.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using QuavaVan;
using UnityEngine;


public class AchievementView : BaseView
{
	public UILabel		lable_Coin;
	public UILabel		lable_SuperCoin;
	public UIGrid		m_UIGrid;
	public Transform[]	uniformScaleGameObjectArray;
	public Transform	topPanel;
	public Transform	scrollView;

	private AchievementDatabase	achievementDatabase;
	/// <summary>
	/// Holds the items built by the last OnEnter. OnExit destroys them and sets this to null, and
	/// OnEnter destroys any it still finds before rebuilding.
	/// </summary>
	private GameObject[]		achievementItems;
	private Vector3 			btn_achievementPos;

	public	Transform			btn_coin;
	public	Transform			btn_superCoin;

	/// <summary>
	/// Gate for OnBackBtnClick: false from OnEnter until CanCloseDelay or SetCanCloseTrue sets it,
	/// and cleared again on each accepted back press.
	/// </summary>
	private bool				canClose;
	/// <summary>
	/// Resting positions recorded just before the slide-in, which OnExit uses to put the panels
	/// back.
	/// </summary>
	private	Vector3				top_OriginPos;
	private	Vector3				scroll_OriginPos;

	/// <summary>
	/// Context of the current entry; its playAnimation flag is read again by the coroutine and by
	/// OnExit.
	/// </summary>
	private AchievementContext ac;

	public override void OnEnter(BaseContext context)
	{
		base.OnEnter(context);
		this.gameObject.SetActive(true);
        ac = (AchievementContext)context;

		canClose = false;

		btn_achievementPos = ac.btn_achievementPos;
		// [b][i] is NGUI markup for bold italic text; OnCoinChange and OnSuperCoinChange keep the
		// same prefix.
		lable_Coin.text = "[b][i]" + MSingleton<PlayerData>.Instance.Coins;
		lable_SuperCoin.text = "[b][i]" + MSingleton<PlayerData>.Instance.SuperCoins;

		// OnExit removes these handlers; without that, each re-entry would add one more handler to
		// the shared PlayerData instance.
		MSingleton<PlayerData>.Instance.OnCoinChangeEvent += OnCoinChange;
		MSingleton<PlayerData>.Instance.OnSuperCoinChangeEvent += OnSuperCoinChange;
		
		UIAjust uiAjust = this.GetComponent<UIAjust>();
		for (int i=0;i<uniformScaleGameObjectArray.Length;i++)
		{
			this.uniformScaleGameObjectArray[i].transform.localScale = Vector3.one;
			uiAjust.SetScreenSize(this.uniformScaleGameObjectArray[i].transform);
		}

		// The database is loaded once and kept for later entries.
		if(achievementDatabase == null)
		{
			achievementDatabase = Resources.Load(Consts.Database_Achievement) as AchievementDatabase;
		}
		//instantiate achievementItems
		if(this.achievementItems != null)
		{
			for(int i=0; i<this.achievementItems.Length;i++)
			{
				Destroy(this.achievementItems[i]);
			}

			// The array is sized from the database list, so an empty list produces no items.
			this.achievementItems = new GameObject[achievementDatabase.AchievementList.Count];
		}
		else
		{
			this.achievementItems = new GameObject[achievementDatabase.AchievementList.Count];
		}
			
		for(int i=0; i<this.achievementItems.Length; i++)
		{
			this.achievementItems[i] = Instantiate(Resources.Load(Consts.AchievementItemLoadPath)) as GameObject;
			this.achievementItems[i].GetComponent<AchievementItem>().SetDisplay(achievementDatabase.AchievementList[i]);
			// Each item is named by its list index, e.g. the third becomes "2".
			this.achievementItems[i].name = i.ToString();

			// Assigning transform.parent keeps the world scale, so local scale is set back to one
			// under the grid.
			achievementItems[i].transform.parent = m_UIGrid.transform;
			achievementItems[i].transform.localScale = Vector3.one;
		}

		StartCoroutine(RePositionDelay());
	}

	private IEnumerator RePositionDelay()
	{
		// The panels stay invisible until the end of the frame, when they are shown again at the
		// moment they are moved to their start positions.
		if(ac.playAnimation)
		{
			topPanel.GetComponent<UIWidget>().alpha = 0f;
			scrollView.GetComponent<UIPanel>().alpha = 0f;
		}

		yield return new WaitForEndOfFrame();

		if(ac.playAnimation)
		{
			topPanel.GetComponent<UIWidget>().alpha = 1f;
			scrollView.GetComponent<UIPanel>().alpha = 1f;

			//move up
			top_OriginPos = topPanel.localPosition;
			Vector3 topPanelTargetPos = topPanel.localPosition;
			// The start is one widget height above the resting position, e.g. a 120-high panel
			// starts 120 units higher and tweens down over 0.4 s.
			Vector3 topPanelStartPos = topPanel.localPosition + new Vector3(0f,topPanel.GetComponent<UIWidget>().height,0f);
			// MoveRect shifts the rect by the start-minus-current delta, and the tween then
			// carries it back to the recorded target.
			NGUIMath.MoveRect(topPanel.GetComponent<UIRect>(),topPanelStartPos.x - topPanel.localPosition.x, topPanelStartPos.y - topPanel.localPosition.y);
			TweenPosition.Begin(topPanel.gameObject, 0.4f, topPanelTargetPos);

			//move left
			scroll_OriginPos = scrollView.localPosition;
			Vector3 scrollViewTargetPos = scrollView.localPosition;
			// The scroll view starts a full screen width to the left and tweens back over 0.5 s.
			Vector3 scrollViewStartPos = scrollView.localPosition - new Vector3(Screen.width,0f,0f);
			NGUIMath.MoveRect(scrollView.GetComponent<UIRect>(),scrollViewStartPos.x - scrollView.localPosition.x, scrollViewStartPos.y - scrollView.localPosition.y);
			TweenPosition.Begin(scrollView.gameObject, 0.5f, scrollViewTargetPos);

			//canClose!
			StartCoroutine(CanCloseDelay(0.5f));
		}

		// The frame waits let the items created in OnEnter settle before the grid lays them out
		// and the parent scroll view is reset to its start.
		yield return new WaitForEndOfFrame();
		
		m_UIGrid.Reposition();

		yield return new WaitForEndOfFrame();

		m_UIGrid.transform.parent.GetComponent<UIScrollView>().ResetPosition();
	}

	private IEnumerator CanCloseDelay(float t)
	{
		yield return new WaitForSeconds(t);
		canClose = true;
	}

	public override void OnExit(BaseContext context)
	{
		base.OnExit(context);

		MSingleton<PlayerData>.Instance.OnCoinChangeEvent -= OnCoinChange;
		MSingleton<PlayerData>.Instance.OnSuperCoinChangeEvent -= OnSuperCoinChange;

		this.fullScreenWidget.transform.localPosition = Vector3.zero;
		this.fullScreenWidget.transform.localScale = Vector3.one;

		this.gameObject.SetActive(false);

		//release AchievementItems
		for(int i=0;i<achievementItems.Length;i++)
		{
			Destroy(achievementItems[i]);
		}
			
		// With null here, the next OnEnter has nothing to destroy.
		achievementItems = null;

		// This moves the panels back to their saved resting places, undoing the slide-out from
		// OnBackBtnClick; if they never moved, the delta is zero.
		if(ac.playAnimation)
		{
			//move down
			NGUIMath.MoveRect(topPanel.GetComponent<UIRect>(), top_OriginPos.x - topPanel.localPosition.x, top_OriginPos.y - topPanel.localPosition.y);
			
			//move right
			NGUIMath.MoveRect(scrollView.GetComponent<UIRect>(), scroll_OriginPos.x - scrollView.localPosition.x, scroll_OriginPos.y - scrollView.localPosition.y);
		}
	}

	public void OnBackBtnClick()
	{
		// This blocks presses during the slide-in and repeated presses while a pop is pending.
		if(!canClose)
			return;
		canClose = false;

		AudioManager.Instance.PlayBtnClick();
		//move top
		Vector3 topPanelTargetPos = topPanel.localPosition + new Vector3(0f,topPanel.GetComponent<UIWidget>().height,0f);
		TweenPosition.Begin(topPanel.gameObject, 0.2f, topPanelTargetPos);

		//move left
		Vector3 scrollTargetPos = scrollView.localPosition - new Vector3(Screen.width,0f,0f);
		TweenPosition.Begin(scrollView.gameObject, 0.3f, scrollTargetPos);

		// The pop waits 0.3 s, the length of the longer tween.
		StartCoroutine(DelayPop(0.3f));
	}

	private IEnumerator DelayPop(float t)
	{
		yield return new WaitForSeconds(t);
		MSingleton<ContextManager>.Instance.Pop();
	}
	/// <summary>
	/// Pops at once, with no canClose check.
	/// </summary>
	public void OnFadeOutFinish()
	{
		MSingleton<ContextManager>.Instance.Pop();
	}
	private void OnCoinChange(int value)
	{
		lable_Coin.text = "[b][i]" + value;
	}
	private void OnSuperCoinChange(int value)
	{
		lable_SuperCoin.text = "[b][i]" + value;
	}

	public void OnCoinStoreBtnClick()
	{
		AudioManager.Instance.PlayBtnClick();
		
		// The DOTween shake lasts 0.2 s with strength 0.3, vibrato 10 and randomness 90, and fades
		// out; the store push follows without waiting for it.
		btn_coin.transform.DOShakeScale(0.2f, 0.3f, 10, 90, true);

		MSingleton<ContextManager>.Instance.Push(new StoreMenuContext(true));
	}

	public void OnSuperCoinStoreBtnClick()
	{
		AudioManager.Instance.PlayBtnClick();

		btn_superCoin.transform.DOShakeScale(0.2f, 0.3f, 10, 90, true);
		
		// The coin button passes true and this button passes false.
		MSingleton<ContextManager>.Instance.Push(new StoreMenuContext(false));
	}

	/// <summary>
	/// When playAnimation is false, CanCloseDelay never runs, so this is the only shown way the
	/// back button becomes usable.
	/// </summary>
	public void SetCanCloseTrue()
	{
		canClose = true;
	}
}
