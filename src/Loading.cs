/*
 * Shows a loading screen that tears down the current UI, loads the scene named in
 * SceneSwitcher.CurrSceneName asynchronously and draws a progress bar. The static
 * isFakeLoadingHide flag keeps its value across scene loads. On the first run, Start does nothing,
 * and Update polls Platform.GetTimeLeft until it goes negative. LoadingDelay then hides the
 * platform's fake loading screen after a second and calls Init; later runs call Init straight from
 * Start. Init applies the low-performance audio settings, fills in the level goals for the three
 * game scenes and starts loadScene, whose AsyncOperation Update reads each frame.
 */
using System;
using System.Collections;
using UnityEngine;
using QuavaVan;

public class Loading : BaseView
{
    public GameObject describeUI;
    public UISprite sprite_levelType;
    public UILabel[] levelConditionLables;
    /// <summary>
    /// Set by loadScene once the load is requested; until then Update leaves the bar untouched.
    /// </summary>
    private AsyncOperation async;

    public UISprite sprite_loadBG;
    public UISprite sprite_loading;

    public Fading fading;

    /// <summary>
    /// Percent from 0 to 100 derived from async.progress each frame; this value, not currProgress,
    /// sets the bar width.
    /// </summary>
    private uint toProgress;
    private uint currProgress;

    /// <summary>
    /// Static, so it lasts for the whole process; once true, every later Loading scene skips the
    /// fake-loading wait and calls Init from Start.
    /// </summary>
    private static bool isFakeLoadingHide = false;

    #region BaseView Function

    public override void Start()
    {
        base.Start();
        if (isFakeLoadingHide)
        {
            Init();
        }
    }

    #endregion

    private void Init()
    {

        // The performance check runs once per process, and its result is saved as the optimize
        // flag, which the block below reads on every load.
        if (!PerformManager.isInited)
        {
            PerformManager.Init();
            if (PerformManager.IsWorstPerform())
            {
                MSingleton<PlayerData>.Instance.optimize = true;
            }
            else
            {
                MSingleton<PlayerData>.Instance.optimize = false;
            }
            MSingleton<PlayerData>.Instance.Save();
        }

        // With optimize on, music and sound are switched off and saved on each load, even if the
        // player turned them back on.
        if (MSingleton<PlayerData>.Instance.optimize)
        {
            MSingleton<PlayerData>.Instance.isMusicON = false;
            AudioManager.Instance.UpdateMusicStatus(false);
            MSingleton<PlayerData>.Instance.Save();

            MSingleton<PlayerData>.Instance.isSoundON = false;
            AudioManager.Instance.UpdateSoundStatus(false);
            MSingleton<PlayerData>.Instance.Save();
        }

        Platform.HideFeatureView();
        Time.timeScale = 1;
        // Only the three game scenes show the description panel, filled from the level chosen in
        // PlayerSelectedInfo; any other target hides it.
        if (MSingleton<SceneSwitcher>.Instance.CurrSceneName == "Game_Volcano" || MSingleton<SceneSwitcher>.Instance.CurrSceneName == "Game_SnowMountain" || MSingleton<SceneSwitcher>.Instance.CurrSceneName == "Game_GreenMountain")
        {
            describeUI.SetActive(true);
            UpdateLevelCondition(MSingleton<PlayerSelectedInfo>.Instance.SelectedLevel);
        }
        else
        {
            describeUI.SetActive(false);
        }

        toProgress = 0;
        currProgress = 0;
        sprite_loading.width = 0;
        // Unused assets are unloaded and a collection is forced before the next scene is
        // requested.
        Resources.UnloadUnusedAssets();
        GC.Collect();
        StartCoroutine(loadScene());
    }

    private IEnumerator loadScene()
    {
        // Waits 1 / fadeSpeed seconds after starting the fade; for example, a speed of 2 gives a
        // 0.5 s wait before the UI and context managers are destroyed.
        float fadeSpeed = fading.BeginFade(-1);
        float delayTime = 1 / fadeSpeed;
        yield return new WaitForSeconds(delayTime);

        QuavaVan.MSingleton<QuavaVan.UIManager>.Destroy();

        QuavaVan.MSingleton<QuavaVan.ContextManager>.Destroy();

        // The name was stored by SceneSwitcher.ChangeScene before it loaded this loading scene.
        async = Application.LoadLevelAsync(MSingleton<SceneSwitcher>.Instance.CurrSceneName);
        yield return async;
    }

    private void Update()
    {
        // Runs at most once per process, because the flag is set here before LoadingDelay starts.
        if (!isFakeLoadingHide && (Platform.GetTimeLeft() < 0))
        {
            isFakeLoadingHide = true;
            MSingleton<PlayerSelectedInfo>.Instance.dailyBonusShowed = false;
            StartCoroutine(LoadingDelay());
        }

        if (async != null)
        {
            // Example: progress 0.5 gives 50, and with a background 412 wide the bar is (50 / 100)
            // * 400 = 200 wide, since 12 of the background width is held out of the bar.
            toProgress = (uint)(async.progress * 100);
            if (currProgress < toProgress)
            {
                currProgress += 1;
            }
            // Any value from 85 up snaps to 100, so the bar shows full near the end of the load;
            // progress 0.9 gives 90, then 100 and the full 400.
            if (toProgress >= 85)
            {
                toProgress = 100;
            }
            sprite_loading.width = (int)((toProgress / 100.0f) * (sprite_loadBG.width - 12));
        }
    }

    private IEnumerator LoadingDelay()
    {
        // Waits one second before hiding the fake loading screen and starting the real load
        // through Init.
        yield return new WaitForSeconds(1.0f);
        Platform.HideFakeLoading();

        Init();
    }

    /// <summary>
    /// Sets the goal icon and caption for the level type and one text line per condition label.
    /// level.levelConditions needs at least as many entries as levelConditionLables, and a level
    /// type with no case keeps whatever icon was already shown.
    /// </summary>
    private void UpdateLevelCondition(Level level)
    {
        //Level icon
        switch (level.levelType)
        {
            case LevelType.Rank:
                sprite_levelType.spriteName = "Icon_speed";
                sprite_levelType.GetComponentInChildren<UILabel>().text = "[i][b]SPEED[/b][/i]";
                break;
            case LevelType.PickUpCollection:
                sprite_levelType.spriteName = "Icon_score";
                sprite_levelType.GetComponentInChildren<UILabel>().text = "[i][b]SCORE[/b][/i]";
                break;
            case LevelType.Eliminate:
                sprite_levelType.spriteName = "Icon_knockout";
                sprite_levelType.GetComponentInChildren<UILabel>().text = "[i][b]KNOCK OUT[/b][/i]";
                break;
            case LevelType.TimeLimited:
                sprite_levelType.spriteName = "Icon_time";
                sprite_levelType.GetComponentInChildren<UILabel>().text = "[i][b]TIME[/b][/i]";
                break;
            default:
                break;
        }

        //Level condition
        for (int i = 0; i < levelConditionLables.Length; i++)
        {
            switch (level.levelConditions[i].conditionType)
            {
                case ConditionType.FinishTheGame:
                    levelConditionLables[i].text = "Finish the game.[-]";
                    break;
                case ConditionType.GetXplace:
                    string result = string.Empty;
                    // Picks the ordinal suffix from the value: 1 gives "Get 1st place.", 2 "Get
                    // 2nd place.", 3 "Get 3rd place." and 4 "Get 4th place.".
                    if (level.levelConditions[i].value == 1)
                    {
                        result = "st";
                    }
                    else if (level.levelConditions[i].value == 2)
                    {
                        result = "nd";
                    }
                    else if (level.levelConditions[i].value == 3)
                    {
                        result = "rd";
                    }
                    else
                    {
                        result = "th";
                    }
                    levelConditionLables[i].text = string.Format("Get {0}"+result+" place.", level.levelConditions[i].value);
                    break;
                case ConditionType.LowFlyXs:
                    levelConditionLables[i].text = string.Format("Low fly {0}s.", level.levelConditions[i].value);
                    break;
                case ConditionType.ThroughXCircle:
                    levelConditionLables[i].text = string.Format("Througth {0} circle.", level.levelConditions[i].value);
                    break;
                case ConditionType.GetXScore:
                    levelConditionLables[i].text = string.Format("Get {0} Score.", level.levelConditions[i].value);
                    break;
                case ConditionType.FinishInXs:
                    levelConditionLables[i].text = string.Format("Finish in {0}s.", level.levelConditions[i].value);
                    break;
                default:
                    break;
            }
            // The first condition is drawn in green and every later one in blue.
            if (i == 0)
            {
                levelConditionLables[i].color = new Color(47/255.0f, 1, 0);
            }
            else
            {
                levelConditionLables[i].color = new Color(0, 181/255.0f, 253/255.0f);
            }
        }


    }
}
