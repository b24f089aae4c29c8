/*
 * Context that opens the special sell UI type and carries no extra data.
 */
using UnityEngine;
using QuavaVan;

public class SpecialSellContext : BaseContext
{
    public SpecialSellContext()
        : base(UIType.SpecialSell)
    {
    }

}
