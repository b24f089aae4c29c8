using UnityEngine;

namespace Doodle
{
    /// <summary>
    /// Asks for a rating: Rate opens the store page, both buttons close the dialog.
    /// </summary>
    public class DialogRate : Dialog, OnButtonClickListener
    {
        public GameObject buttonRate;
        public GameObject buttonLater;

        public override int Key()
        {
            return (int)GuiType.DIALOG_RATE;
        }

        public override void OnAwakeInit()
        {
            windowData.destroyAfterHide = true;
            GameHelper.InitButtonClickListener(buttonRate, 0, this);
            GameHelper.InitButtonClickListener(buttonLater, 100, this);
        }

        public void OnButtonClick(string buttonName, int buttonId)
        {
            if (buttonId == 0)
            {
                Platform.Rating();
            }
            Dismiss();
        }
    }
}
