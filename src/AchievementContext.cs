/*
 * Context for the Achievement UI, carrying the animation flag and a button position.
 */
using QuavaVan;
using UnityEngine;

public class AchievementContext : BaseContext
{
	public Vector3	btn_achievementPos;
	public bool		playAnimation;

	public AchievementContext(bool _playAnimation):base(UIType.Achievement)
	{
		this.playAnimation = _playAnimation;
	}
}
