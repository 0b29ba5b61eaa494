/*
 * Keeps a screen-space icon and an optional popup in step with a CharacterLeo on the globe.
 * UpdateLeoIcon first checks the character's ActiveState, hiding everything when it drops to zero
 * and possibly spawning a city-destroy effect. It then projects the character to the UI, fading
 * the icon near the globe's rim and hiding it behind the globe or off screen, where an edge arrow
 * (hintContainer) points toward it instead. Visible icons refresh their state images, and refresh
 * the popup text while _IsPopupShowing is set. Initialize subscribes to click events and
 * OnDestroyIcon removes them, so the two must be paired.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Manager;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Localization;
using Assets.Script.Utilities;
using Assets.Script.Data;
using Assets.Script.Cameras;

namespace Assets.Script.UI
{
    /// <summary>
    /// Subclasses override the protected virtual steps; LeoObj and billBoard must be assigned
    /// before UpdateLeoIcon runs, since every update path reads them.
    /// </summary>
    public class LeoIcon : MonoBehaviour
    {
        /// <summary>
        /// Added to the summed panel height in SetLayout, and also reused as the smallest footer
        /// offset above a city icon in _RealizeIconPosition.
        /// </summary>
        private const float panelHeightBuff = 60f;//平常面板底部處需要留的高度
        /// <summary>
        /// Vertical gap between stacked panel parts in SetLayout, and the number of degrees the
        /// visibility limit shrinks across the zoom range in _RealizeIconPosition.
        /// </summary>
        private const float localHeightBuff = 15f;

        /// <summary>
        /// ShowPopup sets its local position and SetLayout sets its height.
        /// </summary>
        public GameObject panelContent; //可切換高度的背板
        public GameObject panelBarObj;
        public Text panelText;
        public Image panelBarProgress;
        public GameObject panelImage;
        public GameObject panelTitle;
        public GameObject panelContainer;//panel
        /// <summary>
        /// Shown while the character is on the camera's side of the globe and on screen; its
        /// CanvasGroup alpha fades near the rim.
        /// </summary>
        public GameObject iconContainer;//活性狀態與data中的LeoState相關
        /// <summary>
        /// Edge arrow shown instead of the icon while the character is hidden; ShowLeoHint places
        /// and rotates it.
        /// </summary>
        public GameObject hintContainer;

        public GameObject LeoActive;
        public GameObject LeoPrepare;
        public GameObject leoForbit;
        public Image leoPrepareProgress; 
        public Image leoLeaveProgress;
        public GameObject labImage;
        public GameObject awarenessImage;
        public GameObject carbonImage;
        public GameObject WheelObj;
        public Animation WheelAnim;

        [HideInInspector]
        public CharacterLeo LeoObj;
        [HideInInspector]
        public Panel_SourceBillboard billBoard;

        /// <summary>
        /// Local positions for panelContent chosen in ShowPopup: downY when the icon sits above
        /// local y 20, upY otherwise; leftX when the icon is right of centre, rightX otherwise.
        /// </summary>
        public float downY = 50f;
        public float upY = 250f;
        public float leftX = -243f;
        public float rightX = 243f;

        /// <summary>
        /// Distance the projected point is pushed outward from the globe center before it is
        /// converted to screen space.
        /// </summary>
        public float ZOffset = 0.1f;

        //VFX
        protected GameObject destroyVfx;

        /// <summary>
        /// True while the popup should be open; _RealizeIconPosition turns panelContainer back on
        /// from this flag after the rim check has hidden it.
        /// </summary>
        protected bool _IsPopupShowing;

        /// <summary>
        /// True only when this object is active and at least one of the popup or the icon is
        /// showing.
        /// </summary>
        public bool isVisible
        {
            get
            {
                return gameObject.activeSelf && (panelContainer.activeSelf || iconContainer.activeSelf);
            }
        }

        public void UpdateLeoIcon()
        {
            UpdateIcon();
        }

        /// <summary>
        /// Each call adds the handlers again, so pair every call with exactly one OnDestroyIcon;
        /// the popup always starts closed.
        /// </summary>
        public virtual void Initialize()
        {
            _IsPopupShowing = false;
            panelContainer.SetActive(false);

            EventManager.Instance.OnClickEarth += OnClickEarth;
            EventManager.Instance.OnClickScreen += OnClickScreen;
        }

        void OnClickScreen(object sender, ScreenClickEventArgs args)
        {
            //如果點到的是icon本身，就不退出
            if (args.onClickGameObj != null)
            {
                // Clicks inside this icon's own hierarchy, or on an object tagged TimeBoard, leave
                // the popup open; any other click, including one that hits nothing, closes it.
                if (args.onClickGameObj.transform.IsChildOf(transform) || args.onClickGameObj.tag == "TimeBoard")
                {
                    return;
                }
            }
            HidePopup();
        }

        void OnClickEarth(object obj, EarthClickEventArgs args)
        {
            HidePopup();
        }

        //#--update popup icon behaviro-#
        void UpdateIcon()
        {
            // Stops when ActiveState is zero or less; _CheckLeoState has already hidden popup and
            // arrow in that case.
            if (!_CheckLeoState()) return;

            // False means the character is behind the globe or off screen, and icon and panel have
            // already been deactivated.
            bool wasInBoundary = _RealizeIconPosition();

            if (!wasInBoundary) //對到背面就關掉
            {
                ShowLeoHint();
                return;
            }

            HideLeoHint();
            _RealizeBackImage();

            if (_IsPopupShowing)
            {
                _UpdatePopupPanel();
            }
        }


        /// <summary>
        /// Returns true when ActiveState is positive; a traveling character keeps its icon but
        /// loses the popup. At zero or below, the first update that still finds the icon active
        /// hides it and spawns a city-destroy effect on the city's billboard icon, once while
        /// destroyVfx holds a reference.
        /// </summary>
        protected virtual bool _CheckLeoState()
        {
            int activeness = LeoObj.ActiveState;

            if (activeness > 0)
            {
                if (LeoObj.IsTraveling)
                {
                    HidePopup();
                }
            }
            //disappearing with leo destroyed on city, not sure where to put this, currently put in LeoIcon
            else
            {
                if (iconContainer.activeSelf)
                {
                    iconContainer.SetActive(false);
                    //switch off -> switch on means leo & city is gone
                    if (destroyVfx == null && LeoObj.cityObj != null)
                    {
                        SourceIcon cityIcon = billBoard.GetSourceIcon(LeoObj.cityObj.m_sourceId);

                        if (cityIcon == null)
                        {
                            Debug.LogWarning("Can't find the city icon for city destroy vfx!");
                        }
                        else
                        {
                            // Taken from the shared pool, parented under the city's source object
                            // and reset to zero offset and unit scale so it sits exactly on the
                            // city.
                            destroyVfx = SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.VFX_CITY_DESTROY);
                            destroyVfx.transform.SetParent(cityIcon.source.transform);
                            destroyVfx.transform.localPosition = Vector3.zero;
                            destroyVfx.transform.localScale = Vector3.one;

                            // LookAt points the effect's forward axis at the globe center. Rotate
                            // then spins it around that axis until its up matches vn, the cross of
                            // world up and the center-to-city vector. The sign comes from a triple
                            // product, so the turn goes the right way.
                            destroyVfx.transform.LookAt(GameConstConfig.earthcenter);
                            Vector3 vecCenterPlayer = cityIcon.source.transform.position - GameConstConfig.earthcenter;
                            Vector3 v1 = Vector3.up;
                            Vector3 vn = Vector3.Cross(v1, vecCenterPlayer);
                            Vector3 v0 = destroyVfx.transform.up;
                            float rotAngle = Vector3.Angle(vn, v0);
                            float offset = (Vector3.Dot(Vector3.Cross(v0, vn), vecCenterPlayer) < 0) ? 1f : -1f;
                            destroyVfx.transform.Rotate(Vector3.forward, rotAngle * offset, Space.Self);

                            destroyVfx.SetActive(true);

                            //設定特效種類
                            VFXCityDestroy vfx = destroyVfx.GetComponent<VFXCityDestroy>();
                            if (vfx != null)
                            {
                                vfx.Initialize(cityIcon);
                            }


                            WorldManager.Instance.InitializeObjectPlaySpeed(destroyVfx);
                        }
                    }
                }

                // Runs on every inactive update, not only on the transition, so popup and arrow
                // stay hidden.
                HidePopup();
                HideLeoHint();

            }

            return activeness > 0;
        }


        /// <summary>
        /// Projects both the globe center and the hint point into the parent's rect plane, puts
        /// hintContainer at the hint point and turns its right axis toward the projected center.
        /// </summary>
        protected virtual void ShowLeoHint()
        {
            Camera cam = CameraControl.Instance.targetCamera;
            Camera uiCam = UIManager.Instance.UICamera;

            Vector3 earthCenter = WorldManager.Instance.m_planetEarth.position;
            Vector3 earthCenterScreenPos = cam.WorldToScreenPoint(earthCenter);
            earthCenterScreenPos.z = 0;
            Vector3 pos0 = Vector3.zero;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.parent.GetComponent<RectTransform>(), earthCenterScreenPos, uiCam, out pos0);

            Vector3 disasterWorldPos = LeoObj.transform.position;

            //get hint pos
            Vector3 hintWorldPos = GetHintWorldPos(earthCenter, cam.transform.position, disasterWorldPos);
            Vector3 hintScreenPos = cam.WorldToScreenPoint(hintWorldPos);

            Vector3 pos1 = Vector3.zero;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.parent.GetComponent<RectTransform>(), hintScreenPos, uiCam, out pos1);

            // Points from the hint toward the globe center in UI space; assigning it to right
            // rotates the arrow within the plane.
            Vector3 moveDir = (pos0 - pos1).normalized;
            hintContainer.transform.position = pos1;
            hintContainer.transform.right = moveDir;

            // Uses the inverse of this object's scale, so an arrow under this transform keeps unit
            // size while _RealizeIconPosition scales the icon with zoom.
            hintContainer.transform.localScale = new Vector3(1 / this.transform.localScale.x, 1 / this.transform.localScale.y, 1 / this.transform.localScale.z);

            if (!hintContainer.activeSelf)
            {
                hintContainer.SetActive(true);
            }
        }


        protected virtual void HideLeoHint()
        {

            if (hintContainer.activeSelf)
            {
                hintContainer.SetActive(false);
            }
        }

        //#-測試功能-#
        public void OnClickShortcut()
        {
            // Moves the camera to look at the character at the current field of view, unless a
            // world sequence has started.
            if (WorldManager.Instance.IsSequenceStart) return;

            CameraControl.Instance.SetCameraLookEarthPosition(LeoObj.transform.position, CameraControl.Instance.targetCamera.fieldOfView);
        }

        /// <summary>
        /// Strips from the center-to-character vector its part along the view axis, leaving a
        /// direction in the plane through earthPos perpendicular to the view. It returns the point
        /// at distance R·dc/√(dc²−R²) along that direction, where tangent lines from the camera to
        /// a sphere of radius R cross the plane. The hint thus lies on that sphere's outline on
        /// screen.
        /// </summary>
        protected Vector3 GetHintWorldPos(Vector3 earthPos, Vector3 cameraPos, Vector3 disaterPos)
        {
            Vector3 dirCameraToEarth = earthPos - cameraPos;

            Vector3 dirCenterToDis = disaterPos - earthPos;

            //remove dirCameraToEarthComponent from dirCenterToDis

            float dotValue = Vector3.Dot(dirCameraToEarth, dirCenterToDis);
            // Projection factor onto the view axis; the camera must not sit on earthPos or this
            // divides by zero. A character exactly on the view axis leaves a zero vector, whose
            // normalized form is zero, so the hint falls on earthPos.
            float nComponentLength = dotValue / dirCameraToEarth.sqrMagnitude;
            Vector3 dirCameraToEarthComponent = dirCameraToEarth * nComponentLength;

            Vector3 dirPerpendicularToCamera = dirCenterToDis - dirCameraToEarthComponent;
            Vector3 dirNormalized = dirPerpendicularToCamera.normalized;

            float R = 63.71f;
            float R2 = R * R;
            float dc2 = dirCameraToEarth.sqrMagnitude;
            // Needs dc² greater than R², that is, the camera outside the sphere. Example: dc = 2R
            // gives dist = 4R²/3, so hintLen is about 1.155R.
            float dist = R2 * dc2 / (dc2 - R2);
            float hintLen = Mathf.Sqrt(dist);

            return dirNormalized * hintLen + earthPos;
        }

        /// <summary>
        /// ActiveState 2 shows the active image and action details, 1 shows the preparation
        /// countdown, and anything else hides both.
        /// </summary>
        protected virtual void _RealizeBackImage()
        {
            if (LeoObj.ActiveState == 2)
            {
                if (!LeoActive.activeSelf)
                {
                    LeoActive.SetActive(true);
                    // On the first active update LeoPrepare gets its Hide trigger; it is
                    // deactivated only on a later update, once its CanvasGroup alpha has reached
                    // 0, so the fade can finish.
                    LeoPrepare.GetComponent<Animator>().SetTrigger("Hide");
                }
                else if (LeoPrepare.GetComponent<CanvasGroup>().alpha == 0)
                {
                    LeoPrepare.SetActive(false);
                }


                // Badges are cleared before the switch so only the current mode's badge shows;
                // modes 2 and 4 share the awareness image, and other values show none.
                if (!LeoObj.IsTraveling)
                {
                    carbonImage.SetActive(false);
                    awarenessImage.SetActive(false);
                    labImage.SetActive(false);
                    switch (WorldManager.Instance.PM_LeoActionMode)
                    {
                        case 1:
                            carbonImage.SetActive(true);
                            break;
                        case 2:
                            awarenessImage.SetActive(true);
                            break;
                        case 3:
                            labImage.SetActive(true);
                            break;
                        case 4:
                            awarenessImage.SetActive(true);
                            break;
                    }

                    WheelObj.SetActive(true);
                    //設定輪子速度
                    float speed = 3 * LeoObj.Influence;
                    // Example: Influence 0.5 gives speed 1.5, while mode 3 forces 1; the loop
                    // below then multiplies by timeFactor.
                    if (WorldManager.Instance.PM_LeoActionMode == 3)
                    {
                        speed = 1f;
                    }
                    foreach (AnimationState state in WheelAnim)
                    {
                        state.speed = speed * TimeManager.Instance.timeFactor;
                    }

                    // Fill counts down the remaining interval: 3 left out of 10 gives 0.7.
                    leoLeaveProgress.fillAmount = 1 - (float)WorldManager.Instance.PM_LeoCurrentActionInterval / (float)WorldManager.Instance.PM_LeoCurrentActionInterval_Max;
                }
                else
                {
                    leoLeaveProgress.fillAmount = 0;
                    WheelObj.SetActive(false);
                }

                if (LeoObj.currentState == LeoState.DISABLE)
                {
                    leoForbit.SetActive(true);
                }
                else
                {
                    leoForbit.SetActive(false);
                }

            }
            else if (LeoObj.ActiveState == 1)
            {
                // Same countdown math on the disappear wait; Play is triggered again when the
                // object is active but fully faded out, as after a Hide.
                leoPrepareProgress.fillAmount = 1f - (float)WorldManager.Instance.PM_LeoCurrentDisappearWait / (float)WorldManager.Instance.PM_LeoCurrentDisappearWait_Max;
                LeoActive.SetActive(false);
                if (!LeoPrepare.activeSelf)
                {
                    LeoPrepare.SetActive(true);
                    LeoPrepare.GetComponent<Animator>().SetTrigger("Play");
                }
                else if (LeoPrepare.GetComponent<CanvasGroup>().alpha == 0)
                {
                    LeoPrepare.GetComponent<Animator>().SetTrigger("Play");
                }
            }
            else
            {
                LeoActive.SetActive(false);
                LeoPrepare.SetActive(false);
            }
        }



        //get position
        protected virtual bool _RealizeIconPosition()
        {
            // Returns whether the icon is shown. A character staying at a city (not traveling,
            // StaySourceId not -1) is anchored to the city node and placed above the city's
            // billboard icon. Otherwise its own world position is projected to the screen.
            Vector3 worldPos;
            //將世界座標轉屏幕座標
            if (!LeoObj.IsTraveling && LeoObj.StaySourceId != -1)
            {
                // Looks cityObj up again when it is missing or belongs to another source, then
                // snaps the character onto the city.
                if (LeoObj.cityObj == null || LeoObj.cityObj.m_sourceId != LeoObj.StaySourceId)
                {
                    LeoObj.cityObj = WorldManager.Instance.GetSourceNode(LeoObj.StaySourceId);
                }

                // Subtracting the inward direction moves the point ZOffset outward, away from the
                // globe center.
                worldPos = LeoObj.cityObj.transform.position - (CameraControl.Instance.EarthCenterPosition - LeoObj.cityObj.transform.position).normalized * ZOffset;
                LeoObj.transform.position = LeoObj.cityObj.transform.position;
            }
            else
            {
                worldPos = LeoObj.transform.position - (CameraControl.Instance.EarthCenterPosition - LeoObj.transform.position).normalized * ZOffset;
            }

            Vector2 WorldPos = CameraControl.Instance.targetCamera.WorldToScreenPoint(worldPos);
            //set color and visibility
            Vector3 dirCenterToIcon = LeoObj.transform.position - CameraControl.Instance.EarthCenterPosition;

            // Despite the name this holds an angle in degrees between the camera direction and the
            // character: 0 faces the camera, 180 is the far side.
            var cos = Vector3.Angle(CameraControl.Instance.vectorEarthToCamera, dirCenterToIcon);

            // Visibility limit in degrees: 82 at the MinSize field of view, falling linearly by
            // localHeightBuff to 67 at MaxSize.
            float denominator = (82f - (CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize) / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) * localHeightBuff);
            // Width of the fade band: limit 82 and angle 77 gives alpha (82−77)/10 = 0.5, angles
            // up to 72 give full alpha.
            float myCos = 10f;

            // Hidden beyond the limit, more than 40 pixels past either side, or more than 60 below
            // the bottom; the top edge is not checked.
            if (cos > denominator || WorldPos.x > Screen.width + 40 || WorldPos.x < -40 || WorldPos.y < -60)
            {
                if (iconContainer.activeSelf)
                {
                    iconContainer.SetActive(false);
                }
                if (panelContainer.activeSelf)
                {
                    panelContainer.SetActive(false);
                }
                return false;

            }
            else if (cos > denominator - myCos)
            {
                if (!iconContainer.activeSelf)
                {
                    iconContainer.SetActive(true);
                }
                if (_IsPopupShowing)
                {
                    if (!panelContainer.activeSelf)
                    {
                        panelContainer.SetActive(true);
                    }
                    panelContainer.GetComponent<CanvasGroup>().alpha = (denominator - cos) / myCos;
                }
                iconContainer.GetComponent<CanvasGroup>().alpha = (denominator - cos) / myCos;

            }

            else
            {
                if (!iconContainer.activeSelf)
                {
                    iconContainer.SetActive(true);
                }
                if (_IsPopupShowing)
                {
                    if (!panelContainer.activeSelf)
                    {
                        panelContainer.SetActive(true);
                    }
                    panelContainer.GetComponent<CanvasGroup>().alpha = 1;
                }
                iconContainer.GetComponent<CanvasGroup>().alpha = 1;
            }



            //auto scale
            float autoScaleFactor = -(CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize) / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) / 2 + 1;
            // autoScaleFactor is 1 at MinSize and 0.5 at MaxSize; the panel gets the inverse scale
            // while the icon root gets the factor itself.
            if (_IsPopupShowing)
            {
                panelContainer.transform.localScale = new Vector3(1.0f / autoScaleFactor, 1.0f / autoScaleFactor, 1);
            }
            transform.localScale = new Vector3(autoScaleFactor, autoScaleFactor, 1);


            float up_footer_height = 0;
            if (!LeoObj.IsTraveling && LeoObj.StaySourceId != -1)
            {
                // cityObj was resolved earlier in this call, so it matches StaySourceId here.
                SourceIcon cityicon = billBoard.GetSourceIcon(LeoObj.cityObj.m_sourceId);
                Vector3 cityPos = cityicon.transform.localPosition;

				// Offset above the city icon follows the city's initial health bracket: 60, 69 or
				// 82.
				if (LeoObj.cityObj.CityInitHealthPoint <= WorldManager.Instance.CityState1)
				{
					up_footer_height = panelHeightBuff;
				}
				else if (LeoObj.cityObj.CityInitHealthPoint <= WorldManager.Instance.CityState2)
				{
					up_footer_height = 69;
				}
				else
				{
					up_footer_height = 82;
				}

                // An active second button row on the city icon overrides the bracket with 156.
                if (cityicon.buttonContainer2.activeSelf)
                {
                    up_footer_height = 156;
                }


                // Scaled with zoom: 82 at factor 0.5 becomes 41.
                cityPos.y += up_footer_height * autoScaleFactor;
                if (transform.localPosition != cityPos)
                {
                    transform.localPosition = cityPos;
                }
            }
            else
            {


                Vector3 targetPOs;
                // A traveling character is placed at its projected screen point in the parent's
                // rect plane.
                RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.parent.GetComponent<RectTransform>(), WorldPos, UIManager.Instance.UICamera, out targetPOs);
                if (transform.position != targetPOs)
                {
                    transform.position = targetPOs;
                }
            }



            return true;
        }



        /// <summary>
        /// Chooses panelContent's side and height from the icon's local position so the panel opens
        /// away from the icon. The text is filled before the flag is set, and the final layout runs
        /// one frame later.
        /// </summary>
        void ShowPopup()
        {
            // raise the small description panel if possible
            UIManager.Instance.ShowPanel(UIPanelType.PopUp_Description, false, false);
            Panel_InGameHUD inGameHud = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            if (inGameHud != null)
            {
                inGameHud.DeactiveDescriptionPanel();
            }

            // change panel position
            Vector3 panelPos = panelContent.transform.localPosition;
            Vector3 pos = transform.localPosition;
            // Example: an icon at (120, 40) places the panel at (leftX, downY), that is (−243, 50)
            // with the defaults.
            if (pos.y > 20)
            {
                panelPos.y = downY;
            }
            else
            {
                panelPos.y = upY;
            }
            if (transform.localPosition.x > 0)
            {
                panelPos.x = leftX;
            }
            else
            {
                panelPos.x = rightX;
            }
            panelContent.transform.localPosition = panelPos;

            _UpdatePopupPanel();

            _IsPopupShowing = true;
            if (!panelContainer.activeSelf)
            {
                panelContainer.SetActive(true);
            }
            // Layout is deferred so sizes are read after any layout changes from the text just
            // set.
            StartCoroutine(SetLayout());
        }

        /// <summary>
        /// After one frame, sets panelContent's height to title + text + image heights, plus the
        /// bar when shown, plus 60. It then stacks the image 15 below the text's bottom and the bar
        /// 15 below the image's. Example: 40 + 80 + 100 with no bar gives 280.
        /// </summary>
        protected IEnumerator SetLayout()
        {
            yield return null;
            float heightSum = panelTitle.GetComponent<RectTransform>().sizeDelta.y + panelText.GetComponent<RectTransform>().sizeDelta.y + panelImage.GetComponent<RectTransform>().sizeDelta.y;
            if (panelBarObj.activeSelf)
            {
                heightSum += panelBarObj.GetComponent<RectTransform>().sizeDelta.y;
            }
            heightSum += panelHeightBuff;

            Vector2 size = panelContent.GetComponent<RectTransform>().sizeDelta;
            panelContent.GetComponent<RectTransform>().sizeDelta = new Vector2(size.x, heightSum);
            var pos = (Vector2)panelImage.transform.localPosition;
            pos.y = panelText.transform.localPosition.y - panelText.GetComponent<RectTransform>().sizeDelta.y - localHeightBuff;
            panelImage.transform.localPosition = pos;

            pos = (Vector2)panelBarObj.transform.localPosition;
            pos.y = panelImage.transform.localPosition.y - panelImage.GetComponent<RectTransform>().sizeDelta.y - localHeightBuff;
            panelBarObj.transform.localPosition = pos;
        }

        /// <summary>
        /// Only clears the flag and hides the container; _RealizeIconPosition keeps it hidden while
        /// the flag is false.
        /// </summary>
        public void HidePopup()
        {

            _IsPopupShowing = false;
            if (panelContainer.activeSelf)
            {
                panelContainer.SetActive(false);
            }
        }


        /// <summary>
        /// Ignored while a world sequence runs; otherwise toggles the popup.
        /// </summary>
        public void OnClick()
        {
            if (WorldManager.Instance.IsSequenceStart)
                return;

            if (_IsPopupShowing)
            {
                HidePopup();
            }
            else
            {
                ShowPopup();
            }
        }


        /// <summary>
        /// At ActiveState 2 the bar fills with Influence and the mode's text shows the remaining
        /// action interval. Modes 2 and 4 share one text, mode 3 hides the bar, and other modes
        /// leave the text unchanged. Any other state shows the disappear wait.
        /// </summary>
        protected virtual void _UpdatePopupPanel()
        {
            if (LeoObj.ActiveState == 2)
            {
                panelBarProgress.fillAmount = LeoObj.Influence;
                switch (WorldManager.Instance.PM_LeoActionMode)
                {
                    case 1:
                        panelBarObj.SetActive(true);
                        panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_UI_LeoPanel_Reduce_Carbon"), WorldManager.Instance.PM_LeoCurrentActionInterval.ToString());
                        break;
                    case 2:
                        panelBarObj.SetActive(true);
                        panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_UI_LeoPanel_Increase_Awareness"), WorldManager.Instance.PM_LeoCurrentActionInterval.ToString());
                        break;
                    case 3:
                        panelBarObj.SetActive(false);
                        panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_UI_LeoPanel_Build_Lab"), WorldManager.Instance.PM_LeoCurrentActionInterval.ToString());
                        break;

					case 4:
						panelBarObj.SetActive(true);
						panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_UI_LeoPanel_Increase_Awareness"), WorldManager.Instance.PM_LeoCurrentActionInterval.ToString());
						break;
                }
            }
            else
            {

                panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_UI_LeoPanel_Prepare"), WorldManager.Instance.PM_LeoCurrentDisappearWait.ToString());
                panelBarObj.SetActive(false);
            }
        }


        /// <summary>
        /// Drops the character reference and removes the handlers added in Initialize; no update
        /// may run afterwards, since every update path reads LeoObj.
        /// </summary>
        public virtual void OnDestroyIcon()
        {
            LeoObj = null;
            EventManager.Instance.OnClickEarth -= OnClickEarth;
            EventManager.Instance.OnClickScreen -= OnClickScreen;
        }
    }
}
