/*
 * Chooses a Performance tier once, from the longer screen side and QualityManager's detected tier,
 * and then applies settings for that tier. Init must run before the Is...Perform checks return a
 * detected tier; until then performance reads HIGH. Only the worst and low tiers change Unity's
 * quality level.
 */
using UnityEngine;

public class PerformManager {
	
	public static bool isInited = false;

	public static int LOAD_ENEMY_TYPE_NUM = 1;

	public static int LOAD_ENEMY_SHELL_TYPE_NUM = 1;
	
	public static int LOAD_FOOD_TYPE_NUM = 2;

	public  enum Performance
	{
		WORST = 0,
		LOW = 1,
		MIDDLE=2,
		HIGH = 3,
	}

	static public Performance performance = Performance.HIGH;
	
    static public bool IsWorstPerform()
    {
        return performance == Performance.WORST;
    }

    static public bool IsLowPerform()
    {
		return performance == Performance.LOW;
    }

    static public bool IsMiddlePerform()
    {
        return performance == Performance.MIDDLE;
    }

    static public bool IsHighPerform()
    {
        return performance == Performance.HIGH;
    }

	public static void Init()
	{
		// Later calls do nothing, so detection and settings run at most once.
		if(isInited)
			return ;
		isInited = true;
		GetPerformConfig();
		switch(performance)
		{
		case Performance.WORST:
			SetWorstConfigureParam();
			break;
		case Performance.LOW:
			SetLowConfigureParam();
			break;
		case Performance.MIDDLE:
			SetMediumConfigureParam();
			break;
		case Performance.HIGH:
			SetHighConfigureParam();
			break;
		}
	}

	private static void GetPerformConfig()
	{
		// width is the longer screen side and height the shorter, so orientation does not matter.
		int width = Screen.width > Screen.height ? Screen.width : Screen.height;

        int height = Screen.width > Screen.height ? Screen.height : Screen.width;
		

		// pixel width level
		int pixelLevel = 0;
		if(width < 480)
		{
			pixelLevel = 0;
		}
		else if(width < 800)
		{
			pixelLevel = 1;
		}
		else
		{
			pixelLevel = 2; 
		}

		// A longer side under 480 pixels forces WORST whatever the device quality.
		if(pixelLevel == 0)
		{
			performance = Performance.WORST;
			return ;
		}

		switch(QualityManager.CurrentQuality)
		{
		case Quality.Worst:
		{
			performance = Performance.WORST;
			break;
		}
		case Quality.Low:
		{
			performance = Performance.LOW;
			break;
		}
		// For example, Medium quality on a 1280-pixel side gives MIDDLE and on a 720-pixel side
		// gives LOW; High splits the same way into HIGH or LOW.
		case Quality.Medium:
		{
			if(pixelLevel == 1)
			{
				performance = Performance.LOW;
			}
			else if(pixelLevel == 2)
			{
				performance = Performance.MIDDLE;
			}
			break;
		}
		case Quality.High:
		{
			if(pixelLevel == 1)
			{
				performance = Performance.LOW;
			}
			else if(pixelLevel == 2)
			{
				performance = Performance.HIGH;
			}
			break;
		}
		}
	}

	private static void SetWorstConfigureParam()
	{
		SetLowConfigureParam();
	}

	private static void SetLowConfigureParam()
	{
		// Selects the first entry in the project's quality settings list.
		QualitySettings.SetQualityLevel(0);
	}

	private static void SetMediumConfigureParam()
	{
	}

	private static void SetHighConfigureParam()
	{

	}
}
