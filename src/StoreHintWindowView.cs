/*
 * Hint window offering a trip to the suit store. Entering slides it in, shows the message in a
 * colored label and, once the slide ends, asks the game scene manager to populate characters with
 * the context's suit. No removes that character and slides the window out before popping. Yes may
 * advance the saved level, then switches to the select scene opening on the suit view.
 */
using UnityEngine;
using DG.Tweening;
using QuavaVan;

public class StoreHintWindowView : BaseView
{
    public UILabel label_content;
    public Transform btn_yes;
    public Transform btn_no;

    public Transform hintWindow;

    bool canClose = false;

    GameSceneManager _gameSceneManager;

    public override void OnEnter(BaseContext context)
    {
        base.OnEnter(context);
        StoreHintWindowContext currentContext=(StoreHintWindowContext)context;
        _gameSceneManager = currentContext.gameSceneManager;

        gameObject.SetActive(true);

        canClose = false;
        hintWindow.localPosition = new Vector3(-Screen.width, 0, 0);
        // PopulateChracters runs in the completion callback, so the preview appears only after the
        // window has settled.
        hintWindow.DOLocalMoveX(0, 0.4f).SetEase(Ease.OutBack).SetUpdate(true)
            .OnComplete(() =>
            {
                canClose = true;
                _gameSceneManager.PopulateChracters(currentContext.suit);
            });

        // The prefix is label color markup.
        label_content.text = "[00b5fd]"+ currentContext.content ;
    }
    public override void OnExit(BaseContext context)
    {
        base.OnExit(context);
        gameObject.SetActive(false);
    }
    public void OnNoBtnClick()
    {
        if (!canClose) return;
        canClose = false;
        AudioManager.Instance.PlayBtnClick();
        _gameSceneManager.DestoryStoreCharacter();

        btn_no.DOShakeScale(0.2f, 0.2f, 10, 90, true);
        hintWindow.DOLocalMoveX(-Screen.width, 0.3f).SetUpdate(true)
            .OnComplete(() =>
            {
                MSingleton<ContextManager>.Instance.Pop();
            });
    }
    public void OnYesBtnClick()
    {
        AudioManager.Instance.PlayBtnClick();

        UpdateSelectedLevel();
        btn_yes.DOShakeScale(0.5f, 0.5f, 10, 90, true);
        MSingleton<PlayerSelectedInfo>.Instance.selectSceneStartView = SelectSceneStartView.Suit;
        MSingleton<SceneSwitcher>.Instance.ChangeScene(SceneEnum.SelectScene);
    }
    public void UpdateSelectedLevel()
    {
        // Stores anything only when at least one finish condition was met. It then saves the next
        // level, plus the next terrain when that is what unlocked, as the one to use.
        if (_gameSceneManager.finishConditionCount < 1)
        {
            return;
        }

        if (_gameSceneManager.isNextLevelUnlock)
        {
            MSingleton<PlayerData>.Instance.usedLevel = _gameSceneManager.nextLevelName;
            MSingleton<PlayerData>.Instance.Save();
        }
        else if (_gameSceneManager.isNextTerrainUnlock)
        {
            MSingleton<PlayerData>.Instance.usedLevel = _gameSceneManager.nextLevelName;
            MSingleton<PlayerData>.Instance.usedTerrain = _gameSceneManager.nextTerrainName;
            MSingleton<PlayerData>.Instance.Save();
        }
    }
}
