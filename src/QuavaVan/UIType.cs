/*
 * Fixed set of view resource paths, each wrapped in a UIType whose Name is the last path segment.
 * The static fields are created once, when the class is first used. UIType does not override
 * Equals, so two instances built from the same path are different objects and compare unequal.
 * Path and Name can only be set by the constructor.
 */
using System;

namespace QuavaVan
{
	public class UIType
	{
		public static readonly UIType MainMenu = new UIType("View/MainMenuView");

		public static readonly UIType Achievement = new UIType("View/AchievementView");

		public static readonly UIType Exit = new UIType("View/ExitMenuView");

		public static readonly UIType DailyBonus = new UIType("View/DailyBonusView");

		public static readonly UIType SpecialSell = new UIType("View/SpecialSellView");

		public static readonly UIType Credits = new UIType("View/CreditsMenuView");

		public static readonly UIType CharacterSelect = new UIType("View/CharacterSelectView");

		public static readonly UIType LevelSelect = new UIType("View/LevelSelectView");

		public static readonly UIType TerrainSelect = new UIType("View/TerrainSelectView");

		public static readonly UIType CountDown = new UIType("View/CountDownView");

		public static readonly UIType GameHUD = new UIType("View/GameHUDView");

		public static readonly UIType PauseMenu = new UIType("View/PauseMenuView");

		public static readonly UIType FinishMenu = new UIType("View/FinishMenuView");

		public static readonly UIType FailMenu = new UIType("View/FailMenuView");

		public static readonly UIType Option = new UIType("View/OptionMenuView");

		public static readonly UIType rating = new UIType("View/RatingMenuView");

		public static readonly UIType Store = new UIType("View/StoreMenuView");

		public static readonly UIType Hint = new UIType("View/HintWindowView");

		public static readonly UIType StoreHint = new UIType("View/StoreHintWindowView");

		public string Path
		{
			get;
			private set;
		}

		public string Name
		{
			get;
			private set;
		}

		public UIType(string path)
		{
			this.Path = path;
			// Name is the text after the last slash, so "View/MainMenuView" gives "MainMenuView";
			// for a path with no slash LastIndexOf returns -1, so Name is the whole path.
			this.Name = path.Substring(path.LastIndexOf('/') + 1);
		}

		public override string ToString()
		{
			// Text form for logs, for example "path : View/StoreMenuView name : StoreMenuView".
			return string.Format("path : {0} name : {1}", this.Path, this.Name);
		}
	}
}
