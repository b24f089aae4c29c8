/*
 * Estimates a device quality tier from system memory and graphics memory in megabytes. It is
 * computed on the first read of CurrentQuality and cached after that.
 */
using UnityEngine;

public enum Quality
{
	Worst = 0,
	Low = 1,
	Medium = 2,
	High = 3, 
}

public class QualityManager {
		
	public static bool hasInit = false;
	
	private static Quality currentQuality = Quality.Low;
	public static Quality CurrentQuality
	{
		get
		{
			if(!hasInit)
			{
				DetectQuality();
			}
			return currentQuality; 
		}
	}
	
	private static void DetectQuality()
	{
		hasInit = true;
		Quality memoryQ = GetMemoryQuality();
		Quality graphicsMemoryQ = GetGraphicsMemoryQuality();
		// A weaker GPU lowers the memory tier by exactly one step, however much weaker it is: 1024
		// MB of RAM (High) with 256 MB of GPU memory (Medium) gives Medium. The memory tier is
		// never Worst here, so the cast stays in range.
		if(graphicsMemoryQ < memoryQ)
		{
			currentQuality = (Quality)((int)memoryQ - 1);  
		}
		else
		{
			currentQuality = memoryQ;
		}
	}
	
	public static Quality GetMemoryQuality()
	{
		int memory = SystemInfo.systemMemorySize;
		if(memory < 300)
			return Quality.Worst;
		if(memory < 500)
			return Quality.Low;
		if(memory < 900)
			return Quality.Medium;
		return Quality.High;
	}
	
	public static Quality GetGraphicsMemoryQuality()
	{
		int memory = SystemInfo.graphicsMemorySize;
		if(memory < 128)
			return Quality.Worst;
		if(memory < 130)
			return Quality.Low;  // SGS Dual CPU but GPU is SGS 
		if(memory < 300)
			return Quality.Medium;
		return Quality.High;
	}
}
