/*
 * Shows a modal hint with a title, content and an optional Yes button. HintWindowContext carries
 * the text, the flag and the Yes callback into HintWindowView.OnEnter. The window slides in from
 * the left, and close requests are ignored until that slide ends. Closing slides it back out and
 * pops the context.
 */
using UnityEngine;
using QuavaVan;
using DG.Tweening;

public class HintWindowContext : BaseContext
{
	public string title;
	public string content;
	public bool showBtnYes;
	public System.Action btnYesCallBack;

	public HintWindowContext(string _title, string _content, bool _showBtnYes, System.Action _btnYesCallBack):base(UIType.Hint)
	{
		this.title = _title;
		this.content = _content;
		this.showBtnYes = _showBtnYes;
		this.btnYesCallBack = _btnYesCallBack;
	}
}
public class HintWindowView : BaseView
{
	public UILabel label_title;
	public UILabel label_content;
	public UIButton btn_yes;
	public UIButton btn_no;
	public Transform hintWindow;

	/// <summary>
	/// Guards OnCloseBtnClick: it is false during the slide-in and again once a close starts, so a
	/// second tap cannot pop twice.
	/// </summary>
	private bool canClose = false;

	public override void OnEnter (QuavaVan.BaseContext context)
	{
		base.OnEnter (context);
		HintWindowContext mContext = (HintWindowContext)context;
		gameObject.SetActive (true);

		canClose = false;
		hintWindow.transform.localPosition =new Vector3(-Screen.width,0,0);
		// SetUpdate(true) runs the slide independently of Time.timeScale, so it still plays while
		// the game is paused.
		hintWindow.transform.DOLocalMoveX (0, 0.4f).SetEase (Ease.OutBack, 1f, 0f).SetUpdate(true).OnComplete(delegate() {
			canClose = true;
		});

		this.label_title.text = "[00b5fd][b][i]" + mContext.title;
		this.label_content.text = "[00b5fd]" + mContext.content;

		if (!mContext.showBtnYes) {
			btn_yes.gameObject.SetActive (false);
			return;
		}
		btn_yes.gameObject.SetActive (true);

		// btnYesCallBack must be set whenever showBtnYes is true, since this handler calls it
		// without a check; OnExit clears onClick so handlers do not pile up across entries.
		EventDelegate.Add (btn_yes.onClick, delegate() {
			AudioManager.Instance.PlayBtnClick ();
			btn_yes.transform.DOShakeScale (0.2f, 0.3f, 10, 90, true);
			ContextManager.Instance.Pop ();
			mContext.btnYesCallBack ();
		});
	}

	public override void OnExit (QuavaVan.BaseContext context)
	{
		base.OnExit (context);
		btn_yes.onClick.Clear ();
		gameObject.SetActive (false);
	}

	public void OnCloseBtnClick()
	{
		if (!canClose) return;
		canClose = false;
		AudioManager.Instance.PlayBtnClick ();
        btn_no.transform.DOShakeScale(0.2f, 0.2f, 10, 90, true);
		hintWindow.transform.DOLocalMoveX (-Screen.width, 0.3f).SetUpdate(true).OnComplete(delegate() {
			ContextManager.Instance.Pop ();
		});
	}
}
