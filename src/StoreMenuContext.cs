/*
 * Store context whose showCointToggle chooses which tab opens first.
 */
using UnityEngine;
using QuavaVan;

public class StoreMenuContext : BaseContext
{
    public StoreMenuContext(bool showCoin)
        : base(UIType.Store)
    {
        showCointToggle = showCoin;
    }
    
    public bool showCointToggle;
}
