/*
 * Carries the GameSceneManager to the view opened under UIType.FinishMenu.
 */
using QuavaVan;

public class FinishMenuContex : BaseContext
{
    public GameSceneManager gameSceneManager;
    public FinishMenuContex(GameSceneManager gsm) : base(UIType.FinishMenu)
    {
        this.gameSceneManager = gsm;
    }
}
