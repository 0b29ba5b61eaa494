/*
 * Shows a marker with a countdown ring over a region while a REGION_REQUIREMENT world reaction
 * targets it, plus a description panel that opens on tap. Initialize builds an anchor GameObject
 * at the region's link point and subscribes to earth and screen clicks. UpdateRRIcon then runs
 * each frame: _CheckRRState copies the matching reaction from WorldManager.activeReactionList into
 * wData, _RealizeIconPosition projects, fades and scales the marker, _RealizeBackImage fills the
 * ring, and _UpdatePopupPanel refreshes the text. When the reaction leaves the list, a success or
 * fail animation plays and the marker hides 2.5 seconds later. OnDestroyIcon removes the anchor
 * and the handlers that Initialize added.
 */
using Assets.Script.Cameras;
using Assets.Script.Localization;
using Assets.Script.Manager;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

namespace Assets.Script.UI
{
    public class RequirementIcon : MonoBehaviour
    {
        private const float panelHeightBuff = 40f;		//パネル上のボタンの隙間
        /// <summary>
        /// Used twice below: as the width of the fade band in degrees in _RealizeIconPosition, and
        /// as the vertical gap between the text and the image in SetLayout.
        /// </summary>
        private const float localHeightBuff = 10f;		//パネルを地球に向かって横に動かす補正

        /// <summary>
        /// True only when this object is active and either the marker or the panel is active.
        /// </summary>
        public bool isVisible {
            get { return this.gameObject.activeSelf && ( panelContainer.activeSelf || iconContainer.activeSelf );  }
        }

        public Image icon;
        public int regionId;
        public GameObject panelContent;
        public Text panelTitleText;
        public Text panelContentText;
        public Text panelTimeText;
        public Image iconProgress;
        public GameObject panelContainer;
        public GameObject iconContainer;
        public GameObject gotoButton;
        [HideInInspector]
        public GameObject regionObj;

        /// <summary>
        /// ShowPopup picks one of downY or upY and one of leftX or rightX as the panel content's
        /// local position, placing the panel opposite the marker's side of the screen.
        /// </summary>
        public float panelScale = 1f;
        public float downY = -50f;
        public float upY = 143f;
        public float leftX = -243f;
        public float rightX = 243f;

        /// <summary>
        /// Distance the marker's point is pushed outward from the globe along the region's radius.
        /// </summary>
        public float ZOffset = 0.1f;
        /// <summary>
        /// Sideways shift applied to the anchor in its own space after it has been turned to face
        /// the globe centre.
        /// </summary>
        public float XOffset = -15f;

        protected bool _IsPopupShowing = false;
        /// <summary>
        /// The reaction currently shown, or null when no REGION_REQUIREMENT reaction targets
        /// regionId. Its change between null and non-null starts and ends the marker.
        /// </summary>
        protected WorldReactionData wData = null;

        protected Animator completeAnim = null;    //onにすることで再生されるアニメーションです。減少バーが消えて、成功か失敗が表示されます。
        /// <summary>
        /// Set while the result animation plays, so the marker keeps following the globe even
        /// though _UpdateIcon stops once _CheckRRState returns false. HideIconContainer clears it.
        /// </summary>
        protected bool playAnim = false;

        protected CanvasGroup iconContainerCanvas;

        public GameObject panelTitle;
        public GameObject panelText;
        public GameObject panelImage;
        public GameObject panelTime;
        public GameObject panelButton;

        public void UpdateRRIcon() {
            _UpdateIcon();
        }

        /// <summary>
        /// Replaces any earlier anchor, places the new one at the region's link point and turns it
        /// toward the globe centre. Because of that turn, the X translation below moves the anchor
        /// across the surface rather than along world X.
        /// </summary>
        public virtual void Initialize()
        {
            if (regionObj != null) Destroy(regionObj);
           
            regionObj = new GameObject();
            regionObj.name = "RequirementIconPoint_" + regionId;
            regionObj.transform.position = WorldManager.Instance.GetRegionDictionary()[regionId].linkPointObject.transform.position;
            regionObj.transform.LookAt(CameraControl.Instance.EarthCenterPosition);
            regionObj.transform.Translate(new Vector3(XOffset, 0, 0), Space.Self);

            completeAnim = iconContainer.GetComponent<Animator>();  //フェード時のアニメーション制御用。
            iconContainerCanvas = iconContainer.GetComponent<CanvasGroup>();

            _IsPopupShowing = false;

            // Both start hidden. _RealizeIconPosition activates the marker once a reaction is
            // found and the region is in view.
            panelContainer.SetActive(false);
            iconContainer.SetActive(false);

            EventManager.Instance.OnClickEarth += new System.EventHandler<EarthClickEventArgs>(OnClickEarth);
            EventManager.Instance.OnClickScreen += new System.EventHandler<ScreenClickEventArgs>(OnClickScreen);
        }

        /// <summary>
        /// Clicks on this icon's own children, or on an object tagged TimeBoard, keep the panel
        /// open. Any other click closes it, including one with no object.
        /// </summary>
        protected void OnClickScreen(System.Object sender, ScreenClickEventArgs args)
        {
            if (args.onClickGameObj != null) {
                if (args.onClickGameObj.transform.IsChildOf(this.transform) || args.onClickGameObj.tag == "TimeBoard")
                    return;
            }

            HidePopup();
        }

        protected void OnClickEarth(System.Object obj, EarthClickEventArgs args)
        {
            HidePopup();
        }

        /// <summary>
        /// The state check runs first so that wData is current. The ring is refilled only while the
        /// marker is in view, and the panel text is refreshed every frame the panel is open.
        /// </summary>
        void _UpdateIcon()
        {
            if (_CheckRRState() == false)
                return;

            bool _posResult = _RealizeIconPosition();
            if (_posResult) _RealizeBackImage();
            if (_IsPopupShowing) _UpdatePopupPanel();
        }

        /// <summary>
        /// When several active reactions target regionId, the last one in the list ends up in
        /// wData.
        /// </summary>
        protected virtual bool _CheckRRState()
        {
            bool sign = false;
            for (int i = 0; i < WorldManager.Instance.activeReactionList.Count; i++)
            {
                WorldReactionType type = WorldManager.Instance.activeReactionList[i].type;

                if (type != WorldReactionType.REGION_REQUIREMENT)
                    continue;

                if (WorldManager.Instance.activeReactionList[i].affectRegionId == regionId)
                {
                    sign = true;
                    
                    //Change Dat
                    if (wData == null)
                    {
                        StopCoroutine(HideIconContainer());
                        if (iconContainer.activeSelf)
                        {
                            iconContainer.SetActive(false);
                            iconContainer.SetActive(true);
                        } 
                    }

                    wData = WorldManager.Instance.activeReactionList[i];
                }
            }

            if (sign == false)
            {
                // This block runs only on the first frame after the reaction disappears, because
                // it sets wData to null. It fires the result trigger and schedules the hide.
                if (wData != null)
                {
                    if (completeAnim != null)
                    {
                        playAnim = true;
                        
                        completeAnim.StopPlayback();
                        if (wData.result == WorldReactionData.ResultType.SUCCESS)
                            completeAnim.SetTrigger("success");
                        else
                            completeAnim.SetTrigger("fail");
                    }
                    StartCoroutine(HideIconContainer());
                    wData = null;
                }

                HidePopup();
            }

            if (playAnim)
                _RealizeIconPosition();

            return sign;
        }

        /// <summary>
        /// Waits 2.5 seconds so the success or fail animation can be seen before the marker is
        /// deactivated.
        /// </summary>
        protected IEnumerator HideIconContainer()
        {
            //destory reaction button after showing result
            yield return new WaitForSeconds(2.5f);
            iconContainer.SetActive(false);

            playAnim = false;
        }

        /// <summary>
        /// Opens the ability panel on the tab of the reaction's region. It is ignored while a world
        /// sequence runs or when no reaction is shown.
        /// </summary>
        public void OnClickShortcutButton()
        {
            if (WorldManager.Instance.IsSequenceStart)
                return;

            if (wData == null)
                return;

            Panel_AbilityMap panel = UIManager.Instance.ShowPanel(UIPanelType.InGame_Ability, true) as Panel_AbilityMap;
            panel.OnChooseTab(wData.affectRegionId, true);
        }

        /// <summary>
        /// Projects the globe-to-point vector onto the camera axis and removes that part, leaving a
        /// direction at right angles to the view. It returns the point along that direction, in the
        /// plane through the globe centre, where a tangent from the camera crosses: distance
        /// R·L/sqrt(L²−R²), with R = 50 × 1.2742 ≈ 63.71 and L the camera distance. For L = 2R this
        /// is 2R/√3 ≈ 73.6. L must exceed R for the root to be real.
        /// </summary>
        private Vector3 GetHintWorldPos(Vector3 earthPos, Vector3 cameraPos, Vector3 disaterPos)
        {
            //camera and earth
            Vector3 earthToCamera = earthPos - cameraPos;

            //earth to disaster
            Vector3 earthToDisaster = disaterPos - earthPos;

            //cast
            float ratio = Vector3.Dot(earthToCamera, earthToDisaster) / earthToCamera.sqrMagnitude;
            Vector3 castVec = earthToCamera * ratio;

            //nomal
            Vector3 nomVec = earthToDisaster - castVec;

            //like UV coordinate
            Vector3 normDir = nomVec.normalized;

            //radius of earth
            float earthRadius = 50f * 1.2742f;
            float edr = earthRadius * earthRadius;

            // l^2
            float edl = earthToCamera.sqrMagnitude;

            // R * R' * R'' / R'' - R * R = R * R / R'' - R * R = R * R (R / R'' - 1)
            // distanceToSea * hintLS.sqrMagnitude / earthToCamera.sqrMagnitude - distanceToSea * distanceToSea
            // = distanceToSea * distanceToSea ( hintLS.sqrMagnitude / earthToCamera.sqrMagnitude - 1 )
            // (earthRadius * earthRadius ) * ( earthToCamera.sqrMagnitude / ( earthToCamera.sqrMagnitude - earthRadius * earthRadius ) - 1 )
            // (earthRadius * earthRadius ) * ( earthToCamera.sqrMagnitude - ( earthToCamera.sqrMagnitude - earthRadius * earthRadius ) ) / ( earthToCamera.sqrMagnitude - earthRadius * earthRadius )
            // (earthRadius * earthRadius * earthToCamera.sqrMagnitude ) / ( earthToCamera.sqrMagnitude - earthRadius * earthRadius )
            float len = edr * edl / ( edl - edr );
            float sqrtLen = Mathf.Sqrt(len);

            Vector3 edpd = normDir * sqrtLen + earthPos;

            return edpd;
        }

        

        /// <summary>
        /// The ring shows the fraction of the countdown already used; 3 turns left out of 10 gives
        /// 0.7.
        /// </summary>
        void _RealizeBackImage()
        {
            if (wData == null)
                return;

            iconProgress.fillAmount = 1f - (float)wData.countdownTurn / (float)wData.maxCountdown;
        }
        

        /// <summary>
        /// Uses the angle between CameraControl.vectorEarthToCamera and the region's radius. The
        /// limit is 82 degrees at MinSize and 67 at MaxSize.
        /// </summary>
        protected bool _RealizeIconPosition()
        {
            // cal center pos of icon
            Vector3 iconPos = regionObj.transform.position - ( CameraControl.Instance.EarthCenterPosition - regionObj.transform.position ).normalized * ZOffset;
            Vector2 iconBackPos = CameraControl.Instance.targetCamera.WorldToScreenPoint(iconPos);

            // cal the angle between the disaster and camera
            Vector3 earthTodisaster = regionObj.transform.position - CameraControl.Instance.EarthCenterPosition;
            float angle = Vector3.Angle(CameraControl.Instance.vectorEarthToCamera, earthTodisaster);
            
            float _maxCameraAngle = 82f - (CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize)
                                          / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) * 15f;
            float _buff = localHeightBuff;

            // out of earth area
            if (angle > _maxCameraAngle || iconBackPos.x > Screen.width + 40f || iconBackPos.x < -40f || iconBackPos.y < -60f )
            {
                //out of screne
                if (iconContainer.activeSelf )
                    iconContainer.SetActive(false);

                if (panelContainer.activeSelf)
                    panelContainer.SetActive(false);

                // Beyond the limit, or more than 40 pixels past either side or 60 below the
                // screen, the marker and the panel are both deactivated, and _UpdateIcon then
                // skips the ring update.
                return false;
            }


            // show or hide container
            if (angle > _maxCameraAngle - _buff)
            {
                // In the last 10 degrees before the limit, the marker fades linearly, and the
                // panel too if it is open; a limit of 82 and an angle of 77 give alpha 0.5.
                if (!iconContainer.activeSelf)
                    iconContainer.SetActive(true);

                if(_IsPopupShowing)
                {
                    if (!panelContainer.activeSelf)
                        panelContainer.SetActive(true);
                    panelContainer.GetComponent<CanvasGroup>().alpha = (_maxCameraAngle - angle) / _buff; 
                }

                // Fallback for when Initialize has not yet cached the CanvasGroup.
                if( null == iconContainerCanvas )
                {
                    iconContainerCanvas = iconContainer.GetComponent<CanvasGroup>();
                }
                iconContainerCanvas.alpha = (_maxCameraAngle - angle) / _buff; 
            }
            else
            {
                if (!iconContainer.activeSelf)
                    iconContainer.SetActive(true);

                if (_IsPopupShowing)
                {
                    if (!panelContainer.activeSelf)
                        panelContainer.SetActive(true);
                    panelContainer.GetComponent<CanvasGroup>().alpha = 1f; 
                }

                if( null == iconContainerCanvas )
                {
                    iconContainerCanvas = iconContainer.GetComponent<CanvasGroup>();
                }
                iconContainerCanvas.alpha = 1f;
            }
            

            // update icon position
            Vector3 screenPos;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(transform.parent.GetComponent<RectTransform>(), iconBackPos, UIManager.Instance.UICamera, out screenPos);

            // Marker scale goes from 1 at MinSize to 0.5 at MaxSize. The open panel gets the
            // inverse, so at 0.5 it is scaled to twice panelScale.
            float value = -(CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize)
                / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) / 2f + 1f;

            // update panel scale
            if( _IsPopupShowing )
            {
                panelContainer.transform.localScale = new Vector3(panelScale / value, panelScale / value, 1f);
            }

            this.transform.localScale = new Vector3(value, value, 1f);

            if(this.transform.position != screenPos)
                this.transform.position = screenPos;

            return true;
        }

        /// <summary>
        /// Closes the HUD description first, then positions the content. A marker above local y 20
        /// puts the panel at downY, otherwise upY; a marker right of centre puts it at leftX,
        /// otherwise rightX.
        /// </summary>
        private void ShowPopup()
        {
            UIManager.Instance.ShowPanel(UIPanelType.PopUp_Description, false);

            Panel_InGameHUD panel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            if( panel != null )
            {
                panel.DeactiveDescriptionPanel();
            }

            // change pos of panel
            Vector3 contentPos = panelContent.transform.localPosition;
            Vector3 currentPos = this.transform.localPosition;

            if (currentPos.y > 20f) contentPos.y = downY;
            else contentPos.y = upY;

            if (transform.localPosition.x > 0) contentPos.x = leftX;
            else contentPos.x = rightX;

            panelContent.transform.localPosition = contentPos;

            // The text is filled before the panel is marked open and before the layout pass, so
            // SetLayout measures the new strings.
            _UpdatePopupPanel();

            _IsPopupShowing = true;

            if (!panelContainer.activeSelf)
                panelContainer.SetActive(true);  

            StartCoroutine(SetLayout());
        }

        /// <summary>
        /// Waits one frame before reading sizes. The panel height is the sum of its sections plus
        /// panelHeightBuff. The image, time and button are then stacked downward from the text,
        /// with localHeightBuff between the text and the image.
        /// </summary>
        IEnumerator SetLayout()
        {
            yield return null;

            // change size of panel
            float height = panelTitle.GetComponent<RectTransform>().sizeDelta.y
						+ panelText.GetComponent<RectTransform>().sizeDelta.y
						+ panelImage.GetComponent<RectTransform>().sizeDelta.y
						+ panelTime.GetComponent<RectTransform>().sizeDelta.y;

            if (panelButton.activeSelf)
                height += panelButton.GetComponent<RectTransform>().sizeDelta.y;
				// This line is outside the if, so the padding is added whether or not the button
				// is shown.
				height += panelHeightBuff;

            Vector2 originalSize = panelContent.GetComponent<RectTransform>().sizeDelta;
            panelContent.GetComponent<RectTransform>().sizeDelta = new Vector2(originalSize.x, height);

            // contents pos
            Vector2 tempVec = panelImage.transform.localPosition;
            tempVec.y = panelText.transform.localPosition.y - panelText.GetComponent<RectTransform>().sizeDelta.y - localHeightBuff;
            panelImage.transform.localPosition = tempVec;

            tempVec = panelTime.transform.localPosition;
            tempVec.y = panelImage.transform.localPosition.y - panelImage.GetComponent<RectTransform>().sizeDelta.y;
            panelTime.transform.localPosition = tempVec;

            tempVec = panelButton.transform.localPosition;
            tempVec.y = panelTime.transform.localPosition.y - panelTime.GetComponent<RectTransform>().sizeDelta.y;
            panelButton.transform.localPosition = tempVec;
        }

        public void HidePopup()
        {
            _IsPopupShowing = false;

            if (panelContainer.activeSelf)
                panelContainer.SetActive(false);
        }

        /// <summary>
        /// Toggles the panel; taps are ignored while a world sequence runs.
        /// </summary>
        public void OnClick()
        {
            // No interaction during event
            if ( WorldManager.Instance.IsSequenceStart )
                return;

            // Hide currently showing
            if (_IsPopupShowing)
                HidePopup();
            // Show current clicked
            else
                ShowPopup();
        }

        private void _UpdatePopupPanel()
        {
            if (wData == null)
                return;

            string title = string.Empty;
            string desp = string.Empty;

            // With no abilities to modify, the panel shows the profit texts, naming only the
            // region's tab, and hides the goto button. Otherwise the requirement texts also name
            // the localized group and the button is shown.
            if (wData.modifyAblities.Count == 0) {
                gotoButton.SetActive(false);
                
                title = LocalizationManager.Instance.GetText("LOC_WorldReaction_RR_title_profit");
                desp = string.Format(LocalizationManager.Instance.GetText("LOC_WorldReaction_RR_description_profit"), LocalizationManager.Instance.GetText("LOC_UI_Ability_Tab_" + wData.affectRegionId.ToString()));
                
            } else {
                if (!gotoButton.activeSelf) {
                    gotoButton.SetActive(true);
                }
                
                title = LocalizationManager.Instance.GetText("LOC_WorldReaction_RR_title");
                desp = string.Format(LocalizationManager.Instance.GetText("LOC_WorldReaction_RR_description"), LocalizationManager.Instance.GetText("LOC_UI_Ability_Tab_" + wData.affectRegionId.ToString()), LocalizationManager.Instance.GetText(wData.locGroupName));
                
            }

            panelTitleText.text = title;
            panelContentText.text = desp;
            // The countdown line is filled from the remaining turns in both cases.
            panelTimeText.text = string.Format(LocalizationManager.Instance.GetText("LOC_WorldReaction_COP_countdown"), wData.countdownTurn);
        }

        /// <summary>
        /// Removing a newly created delegate works because delegates compare equal by target and
        /// method, so this undoes the subscriptions made in Initialize.
        /// </summary>
        public void OnDestroyIcon()
        {
            if (regionObj != null) Destroy(regionObj);
            regionObj = null;

            EventManager.Instance.OnClickEarth -= new System.EventHandler<EarthClickEventArgs>(OnClickEarth);
            EventManager.Instance.OnClickScreen -= new System.EventHandler<ScreenClickEventArgs>(OnClickScreen);
        }
    }
}
