/*
 * Tracks two back-to-back timed sales whose end times are stored in PlayerPrefs as DateTime ticks.
 * On the first run, Init sets the first sale to end two days from now and the second two days
 * after that; later runs reload both. GetTimeOnSaleLeft returns the seconds left in whichever sale
 * is still running and records that sale in currentSpecialSell. UpdateNext, UpdateFirst and
 * UpdateSecond end an unbought sale at the current time, and ending the first one gives the second
 * a fresh two-day window from now.
 */
using UnityEngine;
using System;
using QuavaVan;

public class SpecialSell
{
    private const long DAY = TimeSpan.TicksPerDay;

    /// <summary>
    /// Special sell currently running.
    /// </summary>
    public SpecialSellType currentSpecialSell;
    /// <summary>
    /// First special sell end time
    /// </summary>
    private long firstDuration;

    /// <summary>
    /// Second special sell end time
    /// </summary>
    private long secondDuration;
    /// <summary>
    /// Sale duration multiple of the first sale .
    /// </summary>
    private int firstDurationMultiple = 2;

    /// <summary>
    /// Sale duration multiple of the second sale .
    /// </summary>
    private int secondDurationMultiple = 2;

    /// <summary>
    /// Read from PlayerPrefs with a default of 1, so it is true only until Init first runs and
    /// stores 0.
    /// </summary>
    private bool isFirstOpen;

    private SpecialSell()
    {
        Init();
    }

    /// <summary>
    /// Get Time left after playerbact the limited store
    /// </summary>
    /// <returns></returns>
    public long GetTimeOnSaleLeft()
    {
        currentSpecialSell = SpecialSellType.None;

        // Ticks are converted to whole seconds with truncation: an end 36 hours away gives
        // 129,600, and less than one second left gives 0, which counts as ended.
        long leftTime = (firstDuration - System.DateTime.Now.Ticks) / TimeSpan.TicksPerSecond;

        if (leftTime > 0)
        {
            currentSpecialSell = SpecialSellType.First;
            return leftTime;
        }
        leftTime = (secondDuration - System.DateTime.Now.Ticks) / TimeSpan.TicksPerSecond;
        if (leftTime > 0)
        {
            currentSpecialSell = SpecialSellType.Second;
            return leftTime;
        }
        // With both sales ended the result is 0, and the type becomes First if the first sale was
        // bought, otherwise Second.
        if (MSingleton<PlayerData>.Instance.purchaseFistSell)
        {
            currentSpecialSell = SpecialSellType.First;
        }
        else
        {
            currentSpecialSell = SpecialSellType.Second;
        }
        leftTime = 0;

        return leftTime;
    }

    /// <summary>
    /// Store sale will keep showing until player buyed the stuff
    /// </summary>
    private void Init()
    {
        isFirstOpen = PlayerPrefs.GetInt("firstOpen_specialSell",1) == 1;
        if (isFirstOpen)
        {
            PlayerPrefs.SetInt("firstOpen_specialSell", 0);
            // Example: Init at ticks N makes the first sale end at N + 2 days and the second at N
            // + 4 days.
            firstDuration = System.DateTime.Now.Ticks + firstDurationMultiple * DAY;
            secondDuration = System.DateTime.Now.Ticks + secondDurationMultiple * DAY + firstDurationMultiple * DAY;
            PlayerPrefs.SetString("FirstDuration", firstDuration.ToString());
            PlayerPrefs.SetString("SecondDuration", secondDuration.ToString());
        }
        else
        {
            try
            {
                firstDuration = long.Parse(PlayerPrefs.GetString("FirstDuration"));
                secondDuration = long.Parse(PlayerPrefs.GetString("SecondDuration"));
            }
            catch (Exception e)
            {
                Debug.Log(e.StackTrace);
                firstDuration = System.DateTime.Now.Ticks + firstDurationMultiple * DAY;
                secondDuration = System.DateTime.Now.Ticks + secondDurationMultiple * DAY + firstDurationMultiple * DAY;
                PlayerPrefs.SetString("FirstDuration", firstDuration.ToString());
                PlayerPrefs.SetString("SecondDuration", secondDuration.ToString());
            }

        }
    }

    /// <summary>
    /// Update the next sale to produce 
    /// </summary>
    public void UpdateNext()
    {
        // Reads currentSpecialSell as last set by GetTimeOnSaleLeft; the call at the end refreshes
        // it after the new end times are stored.
        if (currentSpecialSell == SpecialSellType.First)
        {
            if (MSingleton<PlayerData>.Instance.purchaseFistSell == false)
            {
                firstDuration = System.DateTime.Now.Ticks;
                PlayerPrefs.SetString("FirstDuration", firstDuration.ToString());
            }
            if (MSingleton<PlayerData>.Instance.purchaseSecondSell == false)
            {
                secondDuration = System.DateTime.Now.Ticks + secondDurationMultiple * DAY;
                PlayerPrefs.SetString("SecondDuration", secondDuration.ToString());
            }
        }
        else if (currentSpecialSell == SpecialSellType.Second)
        {
            if (MSingleton<PlayerData>.Instance.purchaseSecondSell == false)
            {
                secondDuration = System.DateTime.Now.Ticks;
                PlayerPrefs.SetString("SecondDuration", secondDuration.ToString());
            }
        }
        GetTimeOnSaleLeft();
    }

    public void UpdateFirst()
    {
        // Unlike UpdateNext, a bought first sale returns here and leaves the second sale's end
        // time unchanged.
        if (MSingleton<PlayerData>.Instance.purchaseFistSell == true)
        {
            return;
        }
        firstDuration = System.DateTime.Now.Ticks;
        PlayerPrefs.SetString("FirstDuration", firstDuration.ToString());
        if (MSingleton<PlayerData>.Instance.purchaseSecondSell == true)
        {
            return;
        }
        secondDuration = System.DateTime.Now.Ticks + secondDurationMultiple * DAY;
        PlayerPrefs.SetString("SecondDuration", secondDuration.ToString());
    }

    public void UpdateSecond()
    {
        if (MSingleton<PlayerData>.Instance.purchaseSecondSell == true)
        {
            return;
        }
        secondDuration = System.DateTime.Now.Ticks;
        PlayerPrefs.SetString("SecondDuration", secondDuration.ToString());
    }
}
