/*
 * Shows the settings panel. On entry it slides the panel in from the left, sets each toggle's
 * "check" child from PlayerData and subscribes the click handlers, which OnExit removes again.
 * Each toggle flips one PlayerData flag, saves, and animates its check in or out, while the back
 * button slides the panel away and then pops the context. Tweens use SetUpdate(true) so they run
 * even when Time.timeScale is zero.
 */
using DG.Tweening;
using UICommon;
using UnityEngine;
using QuavaVan;

//设置界面
public class OptionMenuView : BaseView
{
	public GameObject btn_Sound;
	public GameObject btn_Music;
	public GameObject btn_Notify;
	public GameObject btn_Joysitck;
    public GameObject btn_ReverseYAxis;


    public Transform optionPanel;
	
	public Transform btn_credit;
    public Transform btn_back;
	
	/// <summary>
	/// False while the panel slides in or out. OnBackBtnClick ignores clicks until the slide-in
	/// tween completes.
	/// </summary>
	public bool canClose = false;


	
	public override void OnEnter (BaseContext context)
	{
		base.OnEnter (context);
		gameObject.SetActive(true);
		// The panel starts one screen width to the left and eases to x = 0 over 0.5 s.
		optionPanel.localPosition = new Vector3(-Screen.width,0,0);
        canClose = false;
		optionPanel.DOLocalMoveX(0, 0.5f).OnComplete(()=>
		    {
		        canClose = true;
		    }).SetEase(Ease.OutBack, 1f, 0f).SetUpdate(true);

		SetUserOption();

		// Handlers are added here and removed in OnExit. Without the removal, each re-entry would
		// add another copy, and a single click would toggle a setting more than once.
		UIEventListener.Get(btn_Music.gameObject).onClick += OnMusicBtnClick;
		UIEventListener.Get(btn_Sound.gameObject).onClick += OnSoundBtnClick;
		UIEventListener.Get(btn_Notify.gameObject).onClick += OnNotifyBtnClick;
		UIEventListener.Get(btn_Joysitck.gameObject).onClick += OnJoystickBtnClick;
		UIEventListener.Get(btn_ReverseYAxis.gameObject).onClick += OnReverseYAxisBtnClick;
	}


	void SetUserOption()
	{
        if (MSingleton<PlayerData>.Instance.isMusicON)
        {
            btn_Music.transform.Find("check").gameObject.SetActive(true);
        }
        else
        {
            btn_Music.transform.Find("check").gameObject.SetActive(false);
        }

        if (MSingleton<PlayerData>.Instance.isSoundON)
	    {
	        btn_Sound.transform.Find("check").gameObject.SetActive(true);
	    }
	    else
	    {
	        btn_Sound.transform.Find("check").gameObject.SetActive(false);
	    }

		if (MSingleton<PlayerData>.Instance.isNotificationON)
		{
            btn_Notify.transform.Find("check").gameObject.SetActive(true);
		}
		else
		{
            btn_Notify.transform.Find("check").gameObject.SetActive(false);
		}
		
		// The joystick check is inverted: it shows when isJoystickMove is false.
		if (MSingleton<PlayerData>.Instance.isJoystickMove)
		{
			btn_Joysitck.transform.Find("check").gameObject.SetActive(false);
		}
		else
		{
			btn_Joysitck.transform.Find("check").gameObject.SetActive(true);
		}

        if (MSingleton<PlayerData>.Instance.isVerticalAxisReverse)
        {
            btn_ReverseYAxis.transform.Find("check").gameObject.SetActive(true);
        }
        else
        {
            btn_ReverseYAxis.transform.Find("check").gameObject.SetActive(false);
        }
	}

	public override void OnExit (BaseContext context)
	{
		base.OnExit (context);
		
		UIEventListener.Get(btn_Music.gameObject).onClick -= OnMusicBtnClick;
		UIEventListener.Get(btn_Sound.gameObject).onClick -= OnSoundBtnClick;
		UIEventListener.Get(btn_Notify.gameObject).onClick -= OnNotifyBtnClick;
		UIEventListener.Get(btn_Joysitck.gameObject).onClick -= OnJoystickBtnClick;
		UIEventListener.Get(btn_ReverseYAxis.gameObject).onClick -= OnReverseYAxisBtnClick;

		gameObject.SetActive(false);
	}
	
	public void OnBackBtnClick()
	{
        if (!canClose)
        {
            return;
        }

        // Cleared at once so that repeated clicks during the 0.3 s slide-out cannot pop more than
        // once.
        canClose = false;
        AudioManager.Instance.PlayBtnClick();
		optionPanel.DOLocalMoveX(-Screen.width, 0.3f).SetUpdate(true).OnComplete(()=> MSingleton<ContextManager>.Instance.Pop());
	}
	
	public void OnMusicBtnClick(GameObject go)
	{
		// The old value drives the whole handler. The flag and audio get its inverse. If the
		// setting was on, the check shrinks for 0.1 s and then hides; if it was off, the check
		// pops in with a 0.5 s bounce.
		bool isON = MSingleton<PlayerData>.Instance.isMusicON;
		AudioManager.Instance.PlayBtnClick();
		MSingleton<PlayerData>.Instance.isMusicON = !isON;
		AudioManager.Instance.UpdateMusicStatus(!isON);
		MSingleton<PlayerData>.Instance.Save();

		Transform check = go.transform.Find("check");
		if (isON)
		{
			check.DOScale(Vector3.zero, 0.1f).SetUpdate(true).OnComplete(()=>check.gameObject.SetActive(false));
		}
		else
		{
			check.gameObject.SetActive(true);
			check.localScale = Vector3.zero;
			check.DOScale(Vector3.one,0.5f).SetEase(Ease.OutBounce).SetUpdate(true);
		}
	}
	
	public void OnSoundBtnClick(GameObject go)
	{
		AudioManager.Instance.PlayBtnClick();
		
		// Same pattern as the music toggle, applied to the sound flag.
		bool isON =MSingleton<PlayerData>.Instance.isSoundON;
		MSingleton<PlayerData>.Instance.isSoundON = !isON;
		AudioManager.Instance.UpdateSoundStatus(!isON);
		MSingleton<PlayerData>.Instance.Save();

		Transform check =  go.transform.Find("check");
		if (isON)
		{
			check.DOScale(Vector3.zero, 0.1f).SetUpdate(true).OnComplete(()=>check.gameObject.SetActive(false));
		}
		else
		{
			check.gameObject.SetActive(true);
			check.localScale = Vector3.zero;
			check.DOScale(Vector3.one,0.5f).SetEase(Ease.OutBounce).SetUpdate(true);
		}
		
	}
	
	public void OnNotifyBtnClick(GameObject go)
	{
		AudioManager.Instance.PlayBtnClick();

		// Same pattern, with Platform.SetNotificationStatus receiving the new value.
		bool isON = MSingleton<PlayerData>.Instance.isNotificationON;
		MSingleton<PlayerData>.Instance.isNotificationON = !isON;
		Platform.SetNotificationStatus(!isON);
		MSingleton<PlayerData>.Instance.Save();

		Transform check = go.transform.Find("check");
		if (isON)
		{
			check.DOScale(Vector3.zero, 0.1f).SetUpdate(true).OnComplete(() => check.gameObject.SetActive(false));
		}
		else
		{
			check.gameObject.SetActive(true);
			check.localScale = Vector3.zero;
			check.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).SetUpdate(true);
		}
	}
	
	public void OnJoystickBtnClick(GameObject go)
	{
		AudioManager.Instance.PlayBtnClick();
		
		bool isON = MSingleton<PlayerData>.Instance.isJoystickMove;
		MSingleton<PlayerData>.Instance.isJoystickMove = !isON;
		MSingleton<PlayerData>.Instance.Save();
		
		Transform check =  go.transform.Find("check");
		// The check is inverted for this setting, so turning isJoystickMove off shows the check
		// and turning it on hides it.
		if (isON)
		{
			check.gameObject.SetActive(true);
			check.localScale = Vector3.zero;
			check.DOScale(Vector3.one,0.5f).SetEase(Ease.OutBounce).SetUpdate(true);
		}
		else
		{
			check.DOScale(Vector3.zero, 0.1f).SetUpdate(true).OnComplete(()=>check.gameObject.SetActive(false));
		}
		
	}


    public void OnReverseYAxisBtnClick(GameObject go)
    {
        AudioManager.Instance.PlayBtnClick();

        // Only the PlayerData flag is changed and saved; no other system is told about it here.
        bool isON = MSingleton<PlayerData>.Instance.isVerticalAxisReverse;
        MSingleton<PlayerData>.Instance.isVerticalAxisReverse = !isON;
        MSingleton<PlayerData>.Instance.Save();

        Transform check = go.transform.Find("check");
        if (isON)
        {
            check.DOScale(Vector3.zero, 0.1f).SetUpdate(true).OnComplete(() => check.gameObject.SetActive(false));
        }
        else
        {
            check.gameObject.SetActive(true);
            check.localScale = Vector3.zero;
            check.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBounce).SetUpdate(true);
        }
    }


    public void OnCreditsBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();
        // The credits context is pushed on top of this menu, which stays open.
        btn_credit.DOShakeScale(0.2f, 0.3f, 10, 90, true).SetUpdate(true);
        MSingleton<ContextManager>.Instance.Push(new CreditsMenuContext());
    }
}
