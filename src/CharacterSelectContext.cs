/*
 * Carries the select-scene manager and two flags into the CharacterSelect UI type; sound defaults
 * to on and sale display to off.
 */
using QuavaVan;
public class CharacterSelectContext : BaseContext
{
    public SelectSceneManager   selectSceneManager;
    public bool                 playSound;
    public bool                 showSale;
    
    public CharacterSelectContext(SelectSceneManager ssm, bool _showSale = false, bool sound = true) : base(UIType.CharacterSelect)
    {
        this.playSound			= sound;
        this.selectSceneManager = ssm;
        this.showSale 			= _showSale;
    }
}
