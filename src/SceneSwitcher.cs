/*
 * Records which scene to open next and always goes through the loading scene, whose Loading view
 * reads CurrSceneName and loads that scene asynchronously.
 */
using UnityEngine;

public class SceneSwitcher
{
    private const string startSceneName = "StartScene";
    private const string loadingSceneName = "LoadingScene";
    private const string game_VolcanoName = "Game_Volcano";
    private const string game_SnowMountain = "Game_SnowMountain";
    private const string game_GreenMountain = "Game_GreenMountain";
    private const string selectScene = "SelectScene";
    public SceneEnum CurrScene;

    public string CurrSceneName = startSceneName;

    private SceneSwitcher()
    {
    }

    public void ChangeScene(SceneEnum scene)
    {
        // Starts from the loaded level's name, so an enum value with no case below makes the
        // loading scene reload the current scene.
        CurrSceneName = Application.loadedLevelName;
        CurrScene = scene;
        switch (scene)
        {
            case SceneEnum.StartScene:
                CurrSceneName = startSceneName;
                break;
            case SceneEnum.Game_Volcano:
                CurrSceneName = game_VolcanoName;
                break;
            case SceneEnum.Game_SnowMountain:
                CurrSceneName = game_SnowMountain;
                break;
            case SceneEnum.Game_GreenMountain:
                CurrSceneName = game_GreenMountain;
                break;
            case SceneEnum.SelectScene:
                CurrSceneName = selectScene;
                break;
        }

        // Only the loading scene is loaded here; the target scene is loaded later by Loading.
        Application.LoadLevel(loadingSceneName);
    }
}
