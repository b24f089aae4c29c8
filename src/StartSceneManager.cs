/*
 * Sets up the start scene from Awake. It starts or continues the music, pushes and pops an
 * achievement context, hides the decoration objects when the optimize setting is on and opens the
 * main menu, passing it showFullScreenSmallAtMainMenu. Update turns the Escape key into the back,
 * close or no action of whichever menu context is on top of the stack.
 */
using UnityEngine;
using QuavaVan;

public class StartSceneManager : BaseSceneManager
{
    public GameObject decorateEnv;
    private bool optimize;
    private void Awake()
    {
        OnEnter();
    }

    public override void OnEnter()
    {
        base.OnEnter();
        AudioManager.Instance.PlayOrContinueMusic();
        // The achievement context is pushed with false and popped straight away, so the main menu
        // is the context left on the stack.
        MSingleton<ContextManager>.Instance.Push(new AchievementContext(false));
        MSingleton<ContextManager>.Instance.Pop();
        optimize = MSingleton<PlayerData>.Instance.optimize;
        if (optimize)
        {
            decorateEnv.SetActive(false);
        }

        if (MSingleton<PlayerSelectedInfo>.Instance.showFullScreenSmallAtMainMenu)
        {
            MSingleton<ContextManager>.Instance.Push(new MainMenuContext(true));
        }
        else
        {
            MSingleton<ContextManager>.Instance.Push(new MainMenuContext(false));
        }
    }

    private void Update()
    {
        //Esc button
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // A showing full-screen platform window is closed first and takes priority over every
            // menu; only this branch and the main-menu one play the click sound.
            if (Platform.IsFullScreenSmallShowing())
            {
                AudioManager.Instance.PlayBtnClick();
                Platform.HideFullScreenSmall();
            }
            else if (MSingleton<ContextManager>.Instance.PeekOrNull() is MainMenuContext)
            {
                // On the main menu, Escape opens the exit menu; a second Escape then reaches the
                // ExitMenuContex branch and answers no.
                AudioManager.Instance.PlayBtnClick();
                MSingleton<ContextManager>.Instance.Push(new ExitMenuContex());
            }
            else if (MSingleton<ContextManager>.Instance.PeekOrNull() is OptionMenuContext)
            {
                // Each remaining branch looks up the matching single UI object and calls its own
                // back or close handler, which is expected to pop that context.
                MSingleton<UIManager>.Instance.GetSingleUI(UIType.Option).GetComponent<OptionMenuView>().OnBackBtnClick();
            }
            else if (MSingleton<ContextManager>.Instance.PeekOrNull() is CreditsMenuContext)
            {
                MSingleton<UIManager>.Instance.GetSingleUI(UIType.Credits).GetComponent<CreditsMenuView>().OnBackBtnClick();
            }
            else if (MSingleton<ContextManager>.Instance.PeekOrNull() is DailyBonusContex)
            {
                MSingleton<UIManager>.Instance.GetSingleUI(UIType.DailyBonus).GetComponent<DailyBonusView>().OnCloseBtnClick();
            }
            else if (MSingleton<ContextManager>.Instance.PeekOrNull() is AchievementContext)
            {
                MSingleton<UIManager>.Instance.GetSingleUI(UIType.Achievement).GetComponent<AchievementView>().OnBackBtnClick();
            }
            else if (MSingleton<ContextManager>.Instance.PeekOrNull() is StoreMenuContext)
            {
                MSingleton<UIManager>.Instance.GetSingleUI(UIType.Store).GetComponent<StoreMenuView>().OnBackBtnClick();
            }
            else if (MSingleton<ContextManager>.Instance.PeekOrNull() is HintWindowContext)
            {
                MSingleton<UIManager>.Instance.GetSingleUI(UIType.Hint).GetComponent<HintWindowView>().OnCloseBtnClick();
            }
            else if (MSingleton<ContextManager>.Instance.PeekOrNull() is SpecialSellContext)
            {
                MSingleton<UIManager>.Instance.GetSingleUI(UIType.SpecialSell).GetComponent<SpecialSellView>().OnCloseBtnClick();
            }
            else if (MSingleton<ContextManager>.Instance.PeekOrNull() is ExitMenuContex)
            {
                MSingleton<UIManager>.Instance.GetSingleUI(UIType.Exit).GetComponent<ExitMenuView>().OnNoBtnClick();
            }
        }
    }
}
