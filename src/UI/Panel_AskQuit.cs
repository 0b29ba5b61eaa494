/*
 * Popup that asks the player to confirm quitting. It picks the popup camera and PopupUI layer when
 * a CameraControl exists, otherwise the general UI camera and UI layer. Cancel only closes the
 * panel, and confirm quits the application.
 */
using UnityEngine;
using UnityEngine.UI;

using Assets.Script.Cameras;
using Assets.Script.Manager;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Models;

namespace Assets.Script.UI
{
    public class Panel_AskQuit : UIPanelBase
    {
        public Panel_AskQuit()
        {
        }       
        public override UIPanelType GetPanelType()
        {
            return UIPanelType.AskQuit;
        }
        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }
        public override void OnShowPanel()
        {
            Canvas canvas = this.GetComponent<Canvas>();
            // Same camera choice as the quality popup: the popup camera in game, the general UI
            // camera elsewhere.
            if (null != CameraControl.Instance)
            {
                canvas.worldCamera = CameraControl.Instance.popupCamera;
                this.gameObject.layer = LayerMask.NameToLayer("PopupUI");
            }
            else
            {
                canvas.worldCamera = UIGeneralManager.Instance.UICamera;
                this.gameObject.layer = LayerMask.NameToLayer("UI");
            }
        }
        public override void OnHidePanel()
        {
        }

        public void OnClickCancel()
        {
            UIGeneralManager.Instance.ShowPanel(UIPanelType.AskQuit, false);
        }
        public void OnClickConfirm()
        {
			// Application.Quit is ignored when running inside the Unity editor, so confirming
			// there leaves the panel open.
			Application.Quit();
        }
    }
}
