/*
 * OnAwakeInit binds buttonYes to id 0 and buttonNo to id 100. OnButtonClick quits the application
 * on id 0 and otherwise dismisses the dialog.
 */
using UnityEngine;

namespace Doodle
{
    /// <summary>
    /// Asks before leaving: Yes quits the application, No closes the dialog.
    /// </summary>
    public class DialogExit : Dialog, OnButtonClickListener
    {
        public GameObject buttonYes;
        public GameObject buttonNo;

        public override int Key()
        {
            return (int)GuiType.DIALOG_EXIT;
        }

        public override void OnAwakeInit()
        {
            windowData.destroyAfterHide = true;
            GameHelper.InitButtonClickListener(buttonYes, 0, this);
            GameHelper.InitButtonClickListener(buttonNo, 100, this);
        }

        public void OnButtonClick(string buttonName, int buttonId)
        {
            // Any id other than 0, which here is only 100 from buttonNo, dismisses the dialog
            // instead of quitting.
            if (buttonId == 0)
            {
                Application.Quit();
                return;
            }
            Dismiss();
        }
    }
}
