/*
 * Drives a startup sequence and some test keys. Each frame it hides the fake loading screen once
 * Platform reports no time left, then shows the small full-screen ad once, then opens the daily
 * bonus dialog once a bonus can be claimed. D and R open the bonus and rate dialogs by hand, and
 * Escape closes the open one or opens the exit dialog.
 */
using UnityEngine;
using Doodle;

public class TestTest : MonoBehaviour {
    private DialogRate dialogRate;
    private DialogDailyBonus dialogDailyBonus;

    /// <summary>
    /// Static, so each startup step happens at most once per app run, even if this component is
    /// created again.
    /// </summary>
    private static bool isDailyBonusShowed = false;
    private static bool isFullScreeShowed = false;
    private static bool isFakeLoadingHided = false;

    void Update()
    {
        if(!isFakeLoadingHided){
            if (Platform.GetTimeLeft() < 0)
            {
                isFakeLoadingHided = true;
                Platform.HideFakeLoading();
            }
        }

        if (isFakeLoadingHided && !isFullScreeShowed)
        {
            isFullScreeShowed = true;
            Platform.ShowFullScreenSmall();
        }

        // GetBonusCount, and with it a native server time call, is queried every frame while no
        // bonus dialog has been shown.
        if (isFakeLoadingHided && !isDailyBonusShowed && Platform.GetBonusCount() >= 0)
        {
            isDailyBonusShowed = true;
            dialogDailyBonus = UIWindowBase.ShowStatic("DoodleHelper/dialogDailyBonus") as DialogDailyBonus;
            // The destroy callback clears the reference, so Escape no longer targets a closed
            // dialog.
            dialogDailyBonus.SetOnDestroyAction(() =>
            {
                dialogDailyBonus = null;
                Debug.Log("dialogDailyBonus onDestroy action callback!");
            });
        }

        if (Input.GetKeyUp(KeyCode.D))
        {
            dialogDailyBonus = UIWindowBase.ShowStatic("DoodleHelper/dialogDailyBonus") as DialogDailyBonus;
            dialogDailyBonus.SetOnDestroyAction(() =>
            {
                dialogDailyBonus = null;
                Debug.Log("dialogDailyBonus onDestroy action callback!");
            });
        }

        if (Input.GetKeyUp(KeyCode.R))
        {
            dialogRate = UIWindowBase.ShowStatic("DoodleHelper/dialogRate") as DialogRate;
            dialogRate.SetOnDestroyAction(() =>
            {
                dialogRate = null;
                Debug.Log("dialograte onDestroy action callback!");
            });
        }

        if (Input.GetKeyUp (KeyCode.Escape)) {
            // Escape closes the bonus dialog before the rate dialog, and opens the exit dialog
            // only when neither is open.
            if (dialogDailyBonus != null) {
                dialogDailyBonus.Dismiss ();
            } else if (dialogRate != null) {
                dialogRate.Dismiss ();
            } else {
                UIWindowBase.ShowStatic ("DoodleHelper/dialogExit");
            }
        }

    }
}
