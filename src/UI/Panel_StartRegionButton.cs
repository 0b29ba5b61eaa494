using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.Localization;
using Assets.Script.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// The button that confirms the selected region as the start region. It sits over the point
    /// of the globe where the region was clicked and follows it while the globe turns.
    /// </summary>
    public class Panel_StartRegionButton : UIPanelBase
    {
        /// <summary>
        /// The button (Confirm) and its label.
        /// </summary>
        public RectTransform buttonTrans;
        public Text confirmText;

        private Vector3 _worldPoint;

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.Start_Region;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }

        public override void OnShowPanel()
        {
            confirmText.text = LocalizationManager.Instance.GetText("LOC_Tutorial_ConfirmButton_StartRegion");
        }

        public override void OnHidePanel()
        {
        }

        /// <summary>
        /// Puts the button over this point of the globe.
        /// </summary>
        public void SetPosition(Vector3 point)
        {
            _worldPoint = point;
            _Place();
        }

        /// <summary>
        /// Starts the game in the selected region; the hint on the HUD closes.
        /// </summary>
        public void OnClickConfirm()
        {
            int regionId = WorldManager.Instance.GetCurrentSelectRegion();
            Region region;
            if (!WorldManager.Instance.GetRegionDictionary().TryGetValue(regionId, out region))
            {
                return;
            }
            Panel_InGameHUD hud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            if (hud != null)
            {
                hud.startRegionObj.gameObject.SetActive(false);
            }
            WorldManager.Instance.SetStartRegion(region);
        }

        private void LateUpdate()
        {
            _Place();
        }

        private void _Place()
        {
            Vector2 screenPoint = CameraControl.Instance.targetCamera.WorldToScreenPoint(_worldPoint);
            Vector3 uiPoint;
            if (RectTransformUtility.ScreenPointToWorldPointInRectangle(GetComponent<RectTransform>(), screenPoint, UIManager.Instance.UICamera, out uiPoint))
            {
                buttonTrans.position = uiPoint;
            }
        }
    }
}
