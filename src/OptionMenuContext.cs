/*
 * Context for the settings screen, created with UIType.Option.
 */
using UnityEngine;
using QuavaVan;
using DG.Tweening;

public class OptionMenuContext : BaseContext
{
	public OptionMenuContext () : base (UIType.Option)
	{
			
	}
}
