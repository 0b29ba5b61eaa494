/*
 * Popup that asks whether to apply a quality change proposed by FPSChecker. On show, it uses the
 * popup camera and PopupUI layer when a CameraControl exists, otherwise the general UI camera and
 * UI layer. Both buttons close the panel before passing the answer to FPSChecker.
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
    public class Panel_AskQuality : UIPanelBase
    {
        public Panel_AskQuality()
        {
        }
        public override UIPanelType GetPanelType()
        {
            return UIPanelType.AskQuality;
        }
        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }
        public override void OnShowPanel()
        {
            Canvas canvas = this.GetComponent<Canvas>();
            // CameraControl.Instance is null where there is no game camera controller, so the
            // general UI camera is used instead.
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
            // Hides the panel before cancelling, so the dialog is gone whatever CancelTuneQuality
            // does next.
            UIGeneralManager.Instance.ShowPanel(UIPanelType.AskQuality, false);
            Singleton<FPSChecker>.Instance.CancelTuneQuality();
        }
        public void OnClickConfirm()
        {
            UIGeneralManager.Instance.ShowPanel(UIPanelType.AskQuality, false);
            Singleton<FPSChecker>.Instance.ConfirmTuneQuality();
        }
    }
}
