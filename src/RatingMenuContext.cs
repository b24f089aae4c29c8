/*
 * Context that opens the rating UI type and carries no extra data.
 */
using UnityEngine;
using QuavaVan;

public class RatingMenuContext : BaseContext
{
    public RatingMenuContext()
        : base(UIType.rating)
    {
    }
}
