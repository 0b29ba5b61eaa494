using System;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// A message box opened by UIGeneralManager.MessageBox: a title, a text and the buttons asked
    /// for. A click closes the box, then tells onButtonClick which button it was.
    /// </summary>
    public class Panel_PopUpMessageBox : UIPanelBase
    {
        public Text titleText;
        public Text contentText;
        public Button okButton;
        public Button cancelButton;
        public Button nowButton;
        public Button notNowButton;

        /// <summary>
        /// Told the box and the button clicked.
        /// </summary>
        public Action<Panel_PopUpMessageBox, EMBButton> onButtonClick;

        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }

        /// <summary>
        /// Fills the texts and shows the button set: DEFAULT is OK and CANCEL, OK is OK alone,
        /// YES_NO_INPUT is NOW and NOTNOW.
        /// </summary>
        public void SetLayout(string title, string content, EMBButton buttons)
        {
            titleText.text = title;
            contentText.text = content;
            okButton.gameObject.SetActive(buttons == EMBButton.DEFAULT || buttons == EMBButton.OK);
            cancelButton.gameObject.SetActive(buttons == EMBButton.DEFAULT);
            nowButton.gameObject.SetActive(buttons == EMBButton.YES_NO_INPUT);
            notNowButton.gameObject.SetActive(buttons == EMBButton.YES_NO_INPUT);
        }

        public void OnClickOK()
        {
            _Close(EMBButton.OK);
        }

        public void OnClickCancel()
        {
            _Close(EMBButton.CANCEL);
        }

        public void OnClickNow()
        {
            _Close(EMBButton.NOW);
        }

        public void OnClickNotNow()
        {
            _Close(EMBButton.NOTNOW);
        }

        private void _Close(EMBButton button)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
            if (onButtonClick != null)
            {
                onButtonClick(this, button);
            }
        }
    }
}
