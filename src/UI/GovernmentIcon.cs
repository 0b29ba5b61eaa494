/*
 * Shows a marker on the globe above one region while a government-action or shelter-building world
 * reaction targets it, with a clickable popup that describes the reaction. Initialize builds a
 * helper point at the region's link point and subscribes to click events; OnDestroyIcon removes
 * both. UpdateGAIcon is called repeatedly: _CheckGAState finds the matching reaction and keeps it
 * in wData, _RealizeIconPosition projects the point to the screen and fades, scales or hides the
 * icon near the globe's rim, _RealizeBackImage draws countdown progress, and the popup text
 * refreshes while the popup is open. When the reaction ends, a success or fail trigger fires and
 * the icon hides after 2.5 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using System.Collections;
using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.Localization;
using Assets.Script.Manager;

namespace Assets.Script.UI
{
    public class GovernmentIcon : MonoBehaviour
    {
        public int regionId;
        public Image icon;
        public GameObject panelContent;
        public Text panelTitleText;
        public Text panelContentText;
        public Image iconProgress;
        public GameObject panelContainer;
        public GameObject iconContainer;
        [HideInInspector]
        public GameObject regionObj;
        /// <summary>
        /// Popup offsets picked by ShowPopup: downY when the icon's local y is above 20, otherwise
        /// upY; leftX when the icon sits right of x 0, otherwise rightX. This puts the popup on the
        /// side opposite the icon's offset.
        /// </summary>
        public float downY = -50f;
        public float upY = 143f;
        public float leftX = -243f;
        public float rightX = 243f;
        public float panelScale = 1.0f;
        public Image fillAmount;
        public Image fillAmountCondition;
        public GameObject yesText;
        public GameObject noText;
        public Text regionText;
        public Text resultText;
        public Text resultBgText;
        public GameObject redBgObj;

        public GameObject barObj;

        public GameObject panelTitle;
        public GameObject panelImage;
        public GameObject panelText;
        public GameObject panelBar;
        public GameObject panelResult;
        public GameObject panelTime;
        public GameObject panelBg;
        public GameObject titleBG;

        /// <summary>
        /// panelHeightBuff is padding added to the popup height in SetLayout and the title height
        /// above which the title background grows. localHeightBuff is a vertical gap in SetLayout
        /// and also the fade band, in degrees, in _RealizeIconPosition.
        /// </summary>
        private const float panelHeightBuff = 50f;
        private const float localHeightBuff = 10f;
        /// <summary>
        /// ZOffset pushes the projected point outward from the earth centre. XOffset shifts the
        /// helper point sideways once, in Initialize.
        /// </summary>
        public float ZOffset = 0.1f;
        public float XOffset = 15.0f;
        /// <summary>
        /// The local x range that the condition marker redBgObj slides across as completeAwareness
        /// goes from 0 to 100.
        /// </summary>
        public float startBgX = -19.0f;
        public float endBgX = 160f;
        protected bool _IsPopupShowing = false;
        /// <summary>
        /// wData is the reaction being shown, and null means none. A change from non-null to null
        /// is what starts the end animation.
        /// </summary>
        protected WorldReactionData wData;
        protected Animator completeAnim;
        /// <summary>
        /// playAnim stays true from the end trigger until HideIconContainer finishes, so the icon
        /// keeps tracking the globe while _CheckGAState reports no reaction.
        /// </summary>
        protected bool playAnim = false;
        protected CanvasGroup iconContainerCanvas;

        /// <summary>
        /// The icon counts as visible when this object is active and either its icon or its popup
        /// container is active.
        /// </summary>
        public bool isVisible { get { return gameObject.activeSelf && (panelContainer.activeSelf || iconContainer.activeSelf); } }

        public void UpdateGAIcon()
        {
            _UpdateIcon ();
        }

        public virtual void Initialize()
        {
            // Initialize can run again; the previous helper point is destroyed first.
            if (regionObj != null)
            {
                Destroy (regionObj);
            }
            regionObj = new GameObject ();
            regionObj.name = "GovernmentIconPoint_" + regionId;
            // Indexing the region dictionary throws if regionId has no entry.
            regionObj.transform.position = WorldManager.Instance.GetRegionDictionary () [regionId].linkPointObject.transform.position;
            regionObj.transform.LookAt (CameraControl.Instance.EarthCenterPosition);
            // After LookAt, local x is perpendicular to the line toward the earth centre, so
            // XOffset moves the point sideways along the globe's surface.
            regionObj.transform.Translate (new Vector3 (XOffset, 0, 0), Space.Self);
            completeAnim = iconContainer.GetComponent<Animator> ();
            iconContainerCanvas = iconContainer.GetComponent<CanvasGroup>();
            _IsPopupShowing = false;
            panelContainer.SetActive (false);
            iconContainer.SetActive (false);
            // These subscriptions are removed only in OnDestroyIcon.
            EventManager.Instance.OnClickEarth += OnClickEarth;
            EventManager.Instance.OnClickScreen += OnClickScreen;
        }

        protected void OnClickScreen(object sender, ScreenClickEventArgs args)
        {
            if (args.onClickGameObj != null)
            {
                // Clicks inside this icon's hierarchy, or on an object tagged TimeBoard, leave the
                // popup open. Every other click, including one with no target object, closes it.
                if (args.onClickGameObj.transform.IsChildOf(transform) || 
                    args.onClickGameObj.tag == "TimeBoard")
                {
                    return;
                }
            }
            HidePopup();
        }

        protected void OnClickEarth(object obj, EarthClickEventArgs args)
        {
            HidePopup();
        }
			
        protected void _UpdateIcon()
        {
            // The state check runs first, so a finished reaction hides before any placement. The
            // progress image updates only when the icon is on screen.
            if (!_CheckGAState())
            {
                return;
            }
            bool drawable = _RealizeIconPosition ();
            if (drawable)
            {
                _RealizeBackImage ();
            }

            if (_IsPopupShowing)
            {
                _UpdatePopupPanel ();
            }
        }

        protected virtual bool _CheckGAState()
        {
            bool gaIconEnable = false;
            // Every active reaction is scanned, and if several match this region, the last one
            // ends up in wData.
            for (int i = 0; i < WorldManager.Instance.activeReactionList.Count; i++)
            {
                switch (WorldManager.Instance.activeReactionList[i].type)
                {
                    case WorldReactionType.GOVERNMENT_ACTION:
                        if (WorldManager.Instance.activeReactionList[i].affectRegionId == regionId)
                        {
                            gaIconEnable = true;
                            // A reaction newly picked up while nothing was tracked: if the
                            // container is still showing an end animation, toggling it off and on
                            // resets its Animator before reuse.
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
                        break;
                    case WorldReactionType.BUILD_SHELTER:
                        if (WorldManager.Instance.activeReactionList[i].shelterRegionId == regionId)
                        {
                            gaIconEnable = true;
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
                        break;
                }
            }
            // No reaction matches. If one was tracked, this fires the trigger for its result,
            // schedules the hide and clears wData so the trigger fires only once. The popup is
            // closed on every such call.
            if (!gaIconEnable)
            {
                if (wData != null)
                {
                    if (completeAnim != null)
                    {
                        playAnim = true;
                        completeAnim.StopPlayback ();
                        if (wData.result == WorldReactionData.ResultType.SUCCESS)
                        {
                            completeAnim.SetTrigger ("success");
                        }
                        else
                        {
                            completeAnim.SetTrigger ("fail");
                        }
                    }
					
                    StartCoroutine (HideIconContainer ());
                    wData = null;                 
                }
                HidePopup ();
            }
            // During the end animation, keep placing the icon even though no reaction is active.
            if (playAnim)
            {
                _RealizeIconPosition ();
            }
            return gaIconEnable;
        }

        /// <summary>
        /// Hides the icon container 2.5 seconds after the end trigger and ends the tracking started
        /// by playAnim.
        /// </summary>
        protected IEnumerator HideIconContainer()
        {
            yield return new WaitForSeconds (2.5f);
            iconContainer.SetActive (false);
            playAnim = false;
        }

        protected virtual void _RealizeBackImage()
        {
            if (wData == null)
            {
                return;
            }
            // Progress rises as the countdown falls: countdownTurn 3 of maxCountdown 10 gives 1 −
            // 0.3 = 0.7.
            iconProgress.fillAmount = 1f - (float)wData.countdownTurn / (float)wData.maxCountdown;
        }

        protected virtual bool _RealizeIconPosition()
        {
            // Subtracting the normalised direction toward the earth centre moves the point ZOffset
            // away from the centre.
            Vector3 pointOnGlobe = regionObj.transform.position - (CameraControl.Instance.EarthCenterPosition - regionObj.transform.position).normalized * ZOffset;

            Vector2 posOnScreen = CameraControl.Instance.targetCamera.WorldToScreenPoint(pointOnGlobe);
            Vector3 earthToIcon = regionObj.transform.position - CameraControl.Instance.EarthCenterPosition;
            // The angle between the camera-facing direction and the region. maxAngle falls
            // linearly from 82 at MinSize field of view to 67 at MaxSize; halfway between them it
            // is 82 − 7.5 = 74.5.
            float iconAngle = Vector3.Angle(CameraControl.Instance.vectorEarthToCamera, earthToIcon);
            float maxAngle = 82f - (CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize) / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) * 15f;
            float relocatePercent = localHeightBuff;
            // Beyond maxAngle, or more than 40 px off either side or 60 px below the screen, both
            // containers are hidden and the caller skips the progress image. There is no check
            // past the top edge.
            if (iconAngle > maxAngle || posOnScreen.x > Screen.width + 40 || posOnScreen.x < -40 || posOnScreen.y < -60)
            {
                if (iconContainer.activeSelf)
                {
                    iconContainer.SetActive (false);
                }
                if (panelContainer.activeSelf)
                {
                    panelContainer.SetActive (false);
                }
                return false;
            }

            // Within the last localHeightBuff (10) degrees before maxAngle, alpha fades linearly.
            // With maxAngle 74.5 and iconAngle 70, alpha is 4.5 / 10 = 0.45.
            if (iconAngle > (maxAngle - relocatePercent))
            {
                if (!iconContainer.activeSelf)
                {
                    iconContainer.SetActive (true);
                }
                if (_IsPopupShowing)
                {
                    if (!panelContainer.activeSelf)
                    {
                        panelContainer.SetActive (true);
                    }
                    panelContainer.GetComponent<CanvasGroup> ().alpha = (maxAngle - iconAngle) / relocatePercent;
                }
                // The canvas group is fetched again if it was not cached, for example when this
                // runs before Initialize.
                if (null == iconContainerCanvas)
                {
                    iconContainerCanvas = iconContainer.GetComponent<CanvasGroup>();
                }
                iconContainerCanvas.alpha = (maxAngle - iconAngle) / relocatePercent;
            }
            else
            {
                if (!iconContainer.activeSelf)
                {
                    iconContainer.SetActive (true);
                }
                if (_IsPopupShowing)
                {
                    if (!panelContainer.activeSelf)
                    {
                        panelContainer.SetActive (true);
                    }
                    panelContainer.GetComponent<CanvasGroup> ().alpha = 1;
                }
                if (null == iconContainerCanvas)
                {
                    iconContainerCanvas = iconContainer.GetComponent<CanvasGroup>();
                }
                iconContainerCanvas.alpha = 1;
            }

            Vector3 localPoint;
            RectTransformUtility.ScreenPointToWorldPointInRectangle (transform.parent.GetComponent<RectTransform> (),
                posOnScreen, UIManager.Instance.UICamera,
                out localPoint);
            // transScale goes from 1 at MinSize field of view to 0.5 at MaxSize. The popup gets
            // panelScale / transScale (2 × panelScale at 0.5), which cancels this object's own
            // scale.
            float transScale = -(CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize) / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) / 2.0f + 1.0f;
            if (_IsPopupShowing)
            {
                panelContainer.transform.localScale = new Vector3 (panelScale / transScale, panelScale / transScale, 1.0f);
            }
            transform.localScale = new Vector3 (transScale, transScale, 1.0f);
            // Writes the position only when it changed.
            if (transform.position != localPoint)
            {
                transform.position = localPoint;
            }
            return true;
        }

        private void ShowPopup()
        {
            // Opens the description popup panel and turns off the HUD's own description panel, if
            // the HUD is present.
            UIManager.Instance.ShowPanel(UIPanelType.PopUp_Description, false, false);
            var inGameHUD = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            if (inGameHUD != null)
            {
                inGameHUD.DeactiveDescriptionPanel();
            }

            // The offsets come from the icon's local position; see the downY/leftX fields.
            Vector3 position = panelContent.transform.localPosition;
            Vector3 localPosition = transform.localPosition;
            if (localPosition.y > 20)
            {
                position.y = downY;
            }
            else
            {
                position.y = upY;
            }
            if (transform.localPosition.x > 0)
            {
                position.x = leftX;
            }
            else
            {
                position.x = rightX;
            }
            panelContent.transform.localPosition = position;
            // Content is filled before the flag is set. Layout is deferred to SetLayout so it
            // reads sizes after the new text has been applied.
            _UpdatePopupPanel ();
            _IsPopupShowing = true;

            if (!panelContainer.activeSelf)
            {
                panelContainer.SetActive (true);
            }
            StartCoroutine (SetLayout ());
        }

        IEnumerator SetLayout()
        {
            // Waits one frame before reading sizeDelta values, so sizes changed by the text
            // written this frame take effect first.
            yield return null;
            // Popup height is the sum of the title, text, image and time heights, plus the bar and
            // result heights only when the bar is shown, plus 50 padding.
            float y = panelTitle.GetComponent<RectTransform> ().sizeDelta.y + panelText.GetComponent<RectTransform> ().sizeDelta.y + panelImage.GetComponent<RectTransform> ().sizeDelta.y + panelTime.GetComponent<RectTransform> ().sizeDelta.y;
            if (panelBar.activeSelf)
            {
                y += panelBar.GetComponent<RectTransform> ().sizeDelta.y + panelResult.GetComponent<RectTransform> ().sizeDelta.y;
            }
            y += panelHeightBuff;
            Vector2 unitSize = panelContent.GetComponent<RectTransform> ().sizeDelta;
            panelContent.GetComponent<RectTransform> ().sizeDelta = new Vector2 (unitSize.x, y);
            // A title taller than the padding gets a background 110 high. A shorter title leaves
            // the background as it was.
            if (panelTitle.GetComponent<RectTransform> ().sizeDelta.y > panelHeightBuff)
            {				
                unitSize = titleBG.GetComponent<RectTransform> ().sizeDelta;
                titleBG.GetComponent<RectTransform> ().sizeDelta = new Vector2 (unitSize.x, 110);
            }

            // Stacks downward from the title: text starts at the title's bottom, and the image
            // starts 10 below the text.
            Vector2 pos = panelText.transform.localPosition;
            pos.y = panelTitle.transform.localPosition.y - panelTitle.GetComponent<RectTransform> ().sizeDelta.y;
            panelText.transform.localPosition = pos;
            pos = panelImage.transform.localPosition;
            pos.y = panelText.transform.localPosition.y - panelText.GetComponent<RectTransform> ().sizeDelta.y - localHeightBuff;

            panelImage.transform.localPosition = pos;

            // With the bar: the bar overlaps the image's bottom by 20, the result sits 10 above
            // the bar's bottom, the time sits 25 below the result, and the background is placed 40
            // below the bar.
            if (panelBar.activeSelf)
            {
                pos = panelBar.transform.localPosition;
                pos.y = panelImage.transform.localPosition.y - panelImage.GetComponent<RectTransform> ().sizeDelta.y + 20;

                panelBar.transform.localPosition = pos;		

                pos = panelResult.transform.localPosition;
                pos.y = panelBar.transform.localPosition.y - panelBar.GetComponent<RectTransform> ().sizeDelta.y + 10;
                panelResult.transform.localPosition = pos;

				
                pos = panelTime.transform.localPosition;
                pos.y = panelResult.transform.localPosition.y - panelResult.GetComponent<RectTransform> ().sizeDelta.y - 25;
                panelTime.transform.localPosition = pos;


                pos = panelBar.transform.localPosition;
                pos.y = pos.y - 40;
                panelBg.transform.localPosition = pos;
                 
            }
            else
            {
                // Without the bar, the time sits 10 above the image's bottom.
                pos = panelTime.transform.localPosition;
                pos.y = panelImage.transform.localPosition.y - panelImage.GetComponent<RectTransform> ().sizeDelta.y + localHeightBuff;
                panelTime.transform.localPosition = pos;
            }
        }

        public void HidePopup()
        {
            // Clearing the flag also stops _UpdateIcon refreshing the popup and
            // _RealizeIconPosition reopening it.
            _IsPopupShowing = false;
            if (panelContainer.activeSelf)
            {
                panelContainer.SetActive (false);
            }
        }
            
        public void OnClick()
        {
            // Clicks are ignored while the world manager reports a sequence in progress.
            if (WorldManager.Instance.IsSequenceStart)
            {
                return;
            }
            if (_IsPopupShowing)
            {
                HidePopup ();
            }
            else
            {
                ShowPopup ();
            }
        }

        /// <summary>
        /// Chooses the fill routine by reaction type. Other types, or no reaction, leave the popup
        /// unchanged.
        /// </summary>
        protected virtual void _UpdatePopupPanel()
        {
            if (wData == null)
            {
                return;
            }
            if (wData.type == WorldReactionType.GOVERNMENT_ACTION)
            {
                _UpdateGovernmentActionInfo ();
            }
            else if (wData.type == WorldReactionType.BUILD_SHELTER)
            {
                _UpdateBuildShelterInfo ();
            }
        }

        private void _UpdateGovernmentActionInfo()
        {
            string title = string.Empty;
            // The title is chosen in this order: ban flag first, then no ability changes (profit),
            // then a carbon modifier, and otherwise the tax title.
            if (wData.banFlag != 0)
            {
                title = string.Format(
                    LocalizationManager.Instance.GetText("LOC_WorldReaction_GA_title_ban"),
                    LocalizationManager.Instance.GetText("LOC_UI_Ability_Tab_" + wData.affectRegionId),
                    LocalizationManager.Instance.GetText(wData.locGroupName));
            }
            else if (wData.modifyAblities.Count == 0)
            {
                title = string.Format (
                    LocalizationManager.Instance.GetText ("LOC_WorldReaction_GA_title_profit"),
                    LocalizationManager.Instance.GetText ("LOC_UI_Ability_Tab_" + wData.affectRegionId));
            }
            else if (wData.carbonModifier != 0)
            {
                title = string.Format (
                    LocalizationManager.Instance.GetText ("LOC_WorldReaction_GA_title_carbon"),
                    LocalizationManager.Instance.GetText ("LOC_UI_Ability_Tab_" + wData.affectRegionId),
                    LocalizationManager.Instance.GetText (wData.locGroupName));
            }
            else
            {
                title = string.Format (
                    LocalizationManager.Instance.GetText ("LOC_WorldReaction_GA_title_tax"),
                    LocalizationManager.Instance.GetText ("LOC_UI_Ability_Tab_" + wData.affectRegionId),
                    LocalizationManager.Instance.GetText (wData.locGroupName));
            }
            // With no ability changes, the vote bar and marker are hidden and both result texts
            // are cleared.
            if (wData.modifyAblities.Count == 0)
            {
                barObj.SetActive (false);
                redBgObj.SetActive (false);
                resultText.text = string.Empty;
                resultBgText.text = resultText.text;
            }
            else
            {
                if (!barObj.activeSelf)
                {
                    barObj.SetActive (true);
                }
                if (!redBgObj.activeSelf)
                {
                    redBgObj.SetActive (true);
                }
                Region r = WorldManager.Instance.GetRegionDictionary() [wData.affectRegionId];
                float awarenessPercent = r.GetAwarenessPercent;
                // completeAwareness is a 0–100 percent. At 60 the marker sits at −19 + 179 × 0.6 =
                // 88.4 with the default x range.
                float conditionPercent = wData.completeAwareness / 100.0f;
                Vector3 backPos = redBgObj.transform.localPosition;
                backPos.x = startBgX + (endBgX - startBgX) * conditionPercent;
                redBgObj.transform.localPosition = backPos;
                fillAmount.fillAmount = awarenessPercent;
                // Awareness equal to the condition counts as passing here. The condition fill
                // shows the smaller of the two values: awareness 0.7 against a condition of 0.6
                // fills to 0.6 and shows the positive result.
                if (awarenessPercent >= conditionPercent)
                {
                    fillAmountCondition.fillAmount = conditionPercent;
                    resultText.text = LocalizationManager.Instance.GetText ("LOC_WorldReaction_Vote_Positive").ToUpper();
                    resultText.color = new Color (0.1f, 0.65f, 0.8f);
                    yesText.SetActive (false);
                    noText.SetActive (false);
                }
                else
                {
                    fillAmountCondition.fillAmount = awarenessPercent;
                    resultText.text = LocalizationManager.Instance.GetText ("LOC_WorldReaction_Vote_Negative").ToUpper();
                    resultText.color = new Color (0.79f, 0.05f, 0.05f);
                    yesText.SetActive (false);
                    noText.SetActive (false);
                }
                regionText.text = LocalizationManager.Instance.GetText ("LOC_UI_Ability_Tab_Abbr_" + wData.affectRegionId);
                resultBgText.text = resultText.text;
                resultBgText.color = resultText.color;
            }
            panelTitleText.text = title;
            // Both popup texts show the remaining countdown turns.
            panelContentText.text = string.Format (LocalizationManager.Instance.GetText ("LOC_WorldReaction_COP_countdown"), wData.countdownTurn);
        }

        private void _UpdateBuildShelterInfo()
        {
            string title = string.Empty;
            string cityName = string.Empty;
            // City names are localised and joined with ", "; a region that cannot be found leaves
            // the list empty.
            Region shelterRegion = WorldManager.Instance.TryGetRegionByRegionId(wData.shelterRegionId);
            if (shelterRegion != null)
            {
                for(int i=0;i<shelterRegion.NewShelterCityList.Count;++i)
                {
                    if(i!=0)
                    {
                        cityName+=", ";
                    }
                    cityName+=LocalizationManager.Instance.GetText("LOC_City_"+shelterRegion.NewShelterCityList[i]);
                }
            }
            title = string.Format(
                LocalizationManager.Instance.GetText("LOC_WorldReaction_GA_Title_Shelter"),
                LocalizationManager.Instance.GetText ("LOC_UI_Ability_Tab_Abbr_" + wData.shelterRegionId),cityName);
            if (!barObj.activeSelf)
            {
                barObj.SetActive (true);
            }
            if (!redBgObj.activeSelf)
            {
                redBgObj.SetActive (true);
            }
            float awarenessPercent = shelterRegion.GetAwarenessPercent;
            float conditionPercent = wData.completeAwareness / 100.0f;
            Vector3 backPos = redBgObj.transform.localPosition;
            backPos.x = startBgX + (endBgX - startBgX) * conditionPercent;
            redBgObj.transform.localPosition = backPos;
            fillAmount.fillAmount = awarenessPercent;
            // Here the comparison is strict, so awareness equal to the condition shows the
            // negative result, unlike the government-action popup.
            if (conditionPercent < awarenessPercent)
            {
                fillAmountCondition.fillAmount = conditionPercent;
                resultText.text = LocalizationManager.Instance.GetText ("LOC_WorldReaction_Vote_Positive").ToUpper();
                resultText.color = new Color (0.1f, 0.65f, 0.8f);
            }
            else
            {
                fillAmountCondition.fillAmount = awarenessPercent;
                resultText.text = LocalizationManager.Instance.GetText ("LOC_WorldReaction_Vote_Negative").ToUpper();
                resultText.color = new Color (0.79f, 0.05f, 0.05f);
            }
            regionText.text = LocalizationManager.Instance.GetText ("LOC_UI_Ability_Tab_Abbr_" + wData.shelterRegionId);
            resultBgText.text = resultText.text;
            resultBgText.color = resultText.color;
            panelTitleText.text = title;
            panelContentText.text = string.Format (LocalizationManager.Instance.GetText ("LOC_WorldReaction_COP_countdown"), wData.countdownTurn);
        }

        public void OnDestroyIcon()
        {
            // Removes the helper point and the click subscriptions made in Initialize. Nulling
            // regionObj lets a later Initialize start fresh.
            if (regionObj != null)
            {
                Destroy (regionObj);
            }
            regionObj = null;
            EventManager.Instance.OnClickEarth -= OnClickEarth;
            EventManager.Instance.OnClickScreen -= OnClickScreen;
        }
    }
}
