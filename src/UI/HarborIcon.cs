using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.Manager;
using UnityEngine;

namespace Assets.Script.UI
{
    /// <summary>
    /// Billboard marker of an active harbour: it follows the harbour's place on the globe and is
    /// wanted (needToShow) only while that place faces the camera and is on screen. It is the
    /// harbour's coin bubble: touching it pays the harbour's stock as dark-force points.
    /// </summary>
    public class HarborIcon : MonoBehaviour
    {
        public int id;
        public bool needToShow;
        /// <summary>
        /// Lift of the marker above the globe surface.
        /// </summary>
        public float ZOffset = 1f;

        private GameObject _harborObj;

        public void Initialize(int harborId, GameObject harborObj)
        {
            id = harborId;
            name = "HarborIcon_" + harborId;
            _harborObj = harborObj;
            transform.localScale = Vector3.one;
            needToShow = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// Pays the harbour's stock as dark-force points.
        /// </summary>
        public void OnClickHarbor()
        {
            HarborData harbor = WorldManager.Instance.harborDatas[id];
            DarkForceManager.Instance.IncreaseDFP(harbor.currencyNotCollect);
            harbor.currencyNotCollect = 0f;
        }

        /// <summary>
        /// Places the marker over the harbour. The visible cone around the camera axis shrinks
        /// from 82 degrees at the narrowest field of view to 67 at the widest, and the marker
        /// shrinks from 1 to 0.5 as the camera zooms out.
        /// </summary>
        public void UpdateHarborIcon()
        {
            CameraControl cameraControl = CameraControl.Instance;
            Vector3 harborPos = _harborObj.transform.position;
            Vector3 iconPos = harborPos - (cameraControl.EarthCenterPosition - harborPos).normalized * ZOffset;
            Vector2 screenPos = cameraControl.targetCamera.WorldToScreenPoint(iconPos);
            float zoom = (cameraControl.targetCamera.fieldOfView - cameraControl.MinSize) / (cameraControl.MaxSize - cameraControl.MinSize);
            float angle = Vector3.Angle(cameraControl.cameraContainer.transform.position - cameraControl.EarthCenterPosition, harborPos - cameraControl.EarthCenterPosition);
            needToShow = angle <= 82f - zoom * 15f && screenPos.x <= Screen.width + 40f && screenPos.x >= -40f && screenPos.y >= -60f;
            if (!needToShow)
            {
                return;
            }
            Vector3 worldPoint;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.parent.GetComponent<RectTransform>(), screenPos, UIManager.Instance.UICamera, out worldPoint);
            transform.position = worldPoint;
            float scale = 1f - zoom / 2f;
            transform.localScale = new Vector3(scale, scale, 1f);
        }
    }
}
