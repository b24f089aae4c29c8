/*
 * Context for the GameHUD view, holding the scene's GameSceneManager.
 */
using QuavaVan;

public class GameHUDContext : BaseContext {
    public GameSceneManager gameSceneManager;
    public GameHUDContext(GameSceneManager gsm) : base(UIType.GameHUD) {
        gameSceneManager = gsm;
    }
}
