/*
 * Shows a currency collect button over one region of the globe and pays out its value when it is
 * tapped. Callers pass the pending total through ShowCollectButton and call UpdateRegionIcon every
 * frame. That call projects the region's anchor to the screen, fades the button near the globe's
 * edge and scales it with camera zoom. OnClickCollectButton adds the stored total to
 * DarkForceManager, hides the button and starts _PlayVFX, which spawns pooled coin effects at the
 * region's link point over several frames. While that effect counter is nonzero, the button cannot
 * be shown again.
 */
using System.Collections;
using Assets.Script.Cameras;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    public class RegionCurrencyIcon : MonoBehaviour
    {
        /// <summary>
        /// Root of the button. _RealizeIconPosition drives its CanvasGroup alpha, and
        /// OnClickCollectButton reads that alpha to ignore taps on a hidden button.
        /// </summary>
        public GameObject container;
        public Text currencyText;
        [HideInInspector]
        public int id = 0;
        [HideInInspector]
        public Transform parentTransform;
        [HideInInspector]
        public Data.Region region;
        [HideInInspector]
        public float ZOffset;
        //-----------------------------------------------------------------------------------------------------------
        bool _showCollectButton;
        /// <summary>
        /// Last total passed to ShowCollectButton. It is both the number on the button and the
        /// amount paid out on click.
        /// </summary>
        float dfpPoints;
        /// <summary>
        /// Remaining effect counter. It is kept even while _PlayVFX runs, and a nonzero value means
        /// the effect is still playing.
        /// </summary>
        int vfxPoints;
        //-----------------------------------------------------------------------------------------------------------
        public void UpdateRegionIcon()
        {
            UpdateIcon();
        }

        public void Initialize()
        {
            container.gameObject.SetActive(false);
            _showCollectButton = false;
            vfxPoints = 0;
        }

        public void ShowCollectButton(float total)
        {
            // update
            if(dfpPoints != total)
            {
                currencyText.text = total.ToString();
                dfpPoints = total;
            }

            // The container is activated only when it is not already showing and no coin effect is
            // running. A new total that arrives during the effect updates the text but leaves the
            // button hidden until a later call.
            if ( !_showCollectButton &&
                 vfxPoints == 0)
            {
                _showCollectButton = true;
                container.SetActive(true);
            }
        }

        public void HideCollectButton()
        {
            if(_showCollectButton)
            {
                _showCollectButton = false;
                container.SetActive(false);
            }
        }

        public void OnClickCollectButton()
        {
            // _RealizeIconPosition sets alpha to 0 when the region is past the globe's edge or off
            // screen, so taps in that state are ignored.
            if (container.GetComponent<CanvasGroup>().alpha == 0)
                return;
            
            DarkForceManager.Instance.IncreaseDFP( dfpPoints );
            vfxPoints = Mathf.RoundToInt(dfpPoints);

            // Clamps the effect count to an even number from 6 to 60. For example 15 stays 15
            // after rounding and drops to 14, 100 becomes 60, and 3 drops to 2 and is raised to 6.
            if (vfxPoints > 60)
                vfxPoints = 60;
            if (vfxPoints % 2 != 0)
                vfxPoints--;
            if (vfxPoints < 6)
                vfxPoints = 6;

            // Stopping by name before starting by name ends any earlier run, so only one loop
            // counts down vfxPoints.
            StopCoroutine("_PlayVFX");
            StartCoroutine("_PlayVFX");

            HideCollectButton();
        }

        IEnumerator _PlayVFX()
        {
            // Counts down by 2 each frame and spawns one coin whenever the counter is a multiple
            // of 6. A start of 14 spawns at 12 and 6, giving two coins, and a start of 60 spawns
            // ten.
            while( vfxPoints > 0 )
            {
                if( vfxPoints % 6 == 0)
                {
                    GameObject spawnedObj = SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.COIN_COLLECT_NORMAL);
                    spawnedObj.transform.position = region.linkPointObject.transform.position;
                }

                vfxPoints -= 2;
                yield return null;
            }

            vfxPoints = 0;
        }

        void UpdateCollectText()
        {
        }
        
        /// <summary>
        /// Does nothing while the button is hidden. When the region is out of view, the position
        /// check returns false and the scale is left as it was.
        /// </summary>
        void UpdateIcon()
        {
            if(_showCollectButton == false )
                return;

            if (_RealizeIconPosition() == false)
                return;

            _RealizeIconSize();
            _RealizeBackImage();
        }

        void _RealizeBackImage()
        {
            // nothing
        }

        void _RealizeIconSize()
        {
            // Scale falls linearly from 1.6 when fieldOfView equals MinSize to 1.1 at MaxSize; a
            // field of view halfway between gives 1.35.
            float value = -(CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize)
                / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) / 2f + 1.6f;

        
            this.transform.localScale = new Vector3(value, value, 1f);
        }

        /// <summary>
        /// Places the anchor ZOffset further out from the globe centre along the region's radius
        /// and projects it to the screen. It then measures, from the globe centre, the angle
        /// between the camera container and the region.
        /// </summary>
        bool _RealizeIconPosition()
        {
            // cal center pos of icon
            Vector3 iconPos = parentTransform.position - (CameraControl.Instance.EarthCenterPosition - parentTransform.position).normalized * ZOffset;
            Vector2 iconBackPos = CameraControl.Instance.targetCamera.WorldToScreenPoint(iconPos);

            // cal the angle between the region and camera
            // (EarthCenter - D.Pos).normalized * radius = arc == (iconPos - D.pos)
            Vector3 earthTodisaster = parentTransform.position - CameraControl.Instance.EarthCenterPosition;
            Vector3 earthToCamera = CameraControl.Instance.cameraContainer.transform.position - CameraControl.Instance.EarthCenterPosition;
            float angle = Vector3.Angle(earthToCamera, earthTodisaster);

            // The visibility limit shrinks as the view widens: 82 degrees at MinSize and 67 at
            // MaxSize.
            float _maxCameraAngle = 82f - (CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize)
                                          / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) * 15f;
            float _buff = 10f;


            // out of earth area
            if (angle > _maxCameraAngle || iconBackPos.x > Screen.width + 40f || iconBackPos.x < -40f || iconBackPos.y < -60f )
            {
                // Beyond the angle limit, or more than 40 pixels past either side or 60 below the
                // screen, the button turns transparent and stops taking raycasts. It stays active,
                // so _showCollectButton stays set.
                container.GetComponent<CanvasGroup>().blocksRaycasts = false;
                container.GetComponent<CanvasGroup>().alpha = 0f;
                return false;
            }

            // show or hide container
            container.GetComponent<CanvasGroup>().blocksRaycasts = true;

            // Within 10 degrees of the limit the button fades linearly; with a limit of 82 and an
            // angle of 77 the alpha is 0.5.
            if (angle > _maxCameraAngle - _buff)
                container.GetComponent<CanvasGroup>().alpha = (_maxCameraAngle - angle) / _buff;
            else
                container.GetComponent<CanvasGroup>().alpha = 1f;


            // update icon position
            Vector3 screenPos;
            // Converts the screen point into the plane of the parent RectTransform through the UI
            // camera, so the button sits over the region.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.parent.GetComponent<RectTransform>(), iconBackPos, UIManager.Instance.UICamera, out screenPos);
            this.transform.position = screenPos; 


            return true;
        }

        public void OnDestroyIcon()
        {
            // nothing
        }

    }
}
