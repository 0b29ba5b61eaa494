/*
 * Drives a Unity UI marker that floats over a city and shows which kind of Leo follower, if any,
 * is stationed there, plus a popup opened by clicking the marker that holds a description and a
 * paid button. Each UpdateLeoIcon call reads the follower tables of WorldManager_Scenario4 to
 * settle the follower type and progress fill. It then places and scales the marker relative to the
 * city icon and the camera zoom, recolours it for corrupted or normal followers, and refreshes the
 * popup text while the popup is open. Initialize must run before the first update and subscribes
 * to click events that close the popup; OnDestroyIcon removes those subscriptions. OnClickBride
 * turns a normal follower into its corrupted type and charges dark force points.
 */
using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    public class LeoFollowerIcon : MonoBehaviour
    {
        /// <summary>
        /// Colours applied by _RealizeBackImage: the bad pair for corrupted follower types, the
        /// good pair otherwise; goodTitleColor also tints every fill image in the normal state.
        /// </summary>
        [SerializeField] public Color badTitleColor;
        [SerializeField] public Color goodTitleColor;
        [SerializeField] public Color badDesColor;
        [SerializeField] public Color goodDesColor;
        /// <summary>
        /// Popup content offsets picked in ShowPopup; the y and x values are each chosen from one
        /// pair depending on where the marker sits.
        /// </summary>
        public float downY = -50f;
        public float upY = 143f;
        public float leftX = -243f;
        public float rightX = 243f;
        public GameObject panelContent;
        public Text panelText;
        public Text titleText;
        public Sprite badBgSprite;
        public Sprite goodBgSprite;
        public GameObject panelContainer;
        public GameObject iconContainer;
        /// <summary>
        /// badImages are overlays switched on only for corrupted types; FillImages are recoloured
        /// to tell corrupted and normal states apart.
        /// </summary>
        public List<GameObject> badImages;
        public List<Image> FillImages;
        /// <summary>
        /// Four type-specific icons; for each of the eight matched follower types,
        /// _CheckFollowerState leaves exactly one of them active.
        /// </summary>
        public GameObject CarbonFollower;
        public GameObject AwarenessFollower;
        public GameObject CCSFollower;
        public GameObject SpecialFollower;
        /// <summary>
        /// Progress bars whose fillAmount _CheckFollowerState computes from the stored follower
        /// value and the matching wait field.
        /// </summary>
        public Image AwarenessProgress;
        public Image CcsProgress;
        public Image CarbonProgress;
        public Image SpecialProgress;

        /// <summary>
        /// Paid button in the popup; _UpdatePopupPanel shows it, prices it and enables it, and its
        /// click goes to OnClickBride.
        /// </summary>
        public Button BrideButton;
        public Text BrideText;
        public Text CostText;

        /// <summary>
        /// Dimmed to half alpha when the player cannot afford the current price.
        /// </summary>
        public CanvasGroup CostObj;

        /// <summary>
        /// Set before Initialize; cityIcon supplies position, alpha and visibility, and cityObj
        /// supplies the source id that keys every follower table.
        /// </summary>
        [HideInInspector] public SourceIcon cityIcon = null;
        [HideInInspector] public SourceNode cityObj = null;
        /// <summary>
        /// Denominators for the progress fills: fill = 1 - storedValue / wait, so a zero wait gives
        /// no finite fill. specialFollowerWait also decides when the special popup shows a count.
        /// </summary>
        [HideInInspector] public float specialFollowerWait;
        [HideInInspector] public float awarenessFollowerWait;
        [HideInInspector] public float ccsFollowerWait;
        [HideInInspector] public float carbonFollowerWait;
        /// <summary>
        /// Base costs of the popup button; the amount charged adds brideAddOnMoney times BribeTimes
        /// from the world manager.
        /// </summary>
        [HideInInspector] public int CarbonFollowerPrice;
        [HideInInspector] public int AwarenessFollowerPrice;
        [HideInInspector] public int CCSFollowerPrice;
        [HideInInspector] public int SpecialFollowerPrice;

        /// <summary>
        /// Spawned when the marker disappears; because it stays non-null afterwards, later frames
        /// do not spawn a second effect.
        /// </summary>
        protected GameObject destroyVfx = null;
        protected Image panelBgImage = null;
        /// <summary>
        /// True while the popup should be open; _RealizeIconPosition re-activates the panel from
        /// this flag on each update.
        /// </summary>
        protected bool _IsPopupShowing;
        /// <summary>
        /// Cached follower kind for this city. NONE means not yet found or no longer recorded, and
        /// only NONE triggers a new search of the tables.
        /// </summary>
        protected Leo_Follower_Type _FollowerType;
        /// <summary>
        /// True when Leo currently stays in this city, which halves the shown value and hides the
        /// paid button.
        /// </summary>
        protected bool _IsMeetLeo;
        /// <summary>
        /// True only when this object is active and either the marker container or the popup
        /// container is active.
        /// </summary>
        public bool isVisible { get { return gameObject.activeSelf && (panelContainer.activeSelf || iconContainer.activeSelf); } }

        /// <summary>
        /// Padding added to the summed popup children in SetLayout; it is also reused as the
        /// smallest vertical offset above a city.
        /// </summary>
        private const float panelHeightBuff = 60f;
        public GameObject panelTitle;
        public GameObject panelImage;
        public GameObject panelButton;
        /// <summary>
        /// Gap left between stacked popup children in SetLayout.
        /// </summary>
        private const float localHeightBuff = 10f;
        public float ZOffset = 0.1f;

        /// <summary>
        /// Forwards to UpdateIcon, which does all the refreshing; calling it repeatedly keeps the
        /// marker in step with the city and world state.
        /// </summary>
        public void UpdateLeoIcon()
        {
            this.UpdateIcon();
        }

        /// <summary>
        /// Must run before the first update. It starts with both containers hidden and caches the
        /// background Image whose sprite _RealizeBackImage swaps. OnDestroyIcon undoes the
        /// subscriptions made here.
        /// </summary>
        public virtual void Initialize()
        {
            _IsPopupShowing = false;
            panelContainer.SetActive(false);
            iconContainer.SetActive(false);
            panelBgImage = panelContent.GetComponent<Image>();
            EventManager.Instance.OnClickEarth += OnClickEarth;
            EventManager.Instance.OnClickScreen += OnClickScreen;
        }

        /// <summary>
        /// Closes the popup on any screen click except one on this marker's own hierarchy or on an
        /// object tagged TimeBoard; a click that hit nothing also closes it.
        /// </summary>
        private void OnClickScreen(System.Object sender, ScreenClickEventArgs args)
        {
            if (args.onClickGameObj != null)
            {
                if (args.onClickGameObj.transform.IsChildOf(transform) || args.onClickGameObj.tag == "TimeBoard")
                {
                    return;
                }
            }
            this.HidePopup();
        }

        /// <summary>
        /// Any click on the globe closes the popup.
        /// </summary>
        private void OnClickEarth(System.Object obj, EarthClickEventArgs args)
        {
            this.HidePopup();
        }

        /// <summary>
        /// The state check runs first, and when no follower is present it hides everything and
        /// stops, so position, colours and popup text are refreshed only for a live follower. The
        /// popup text is rebuilt only while the popup is open.
        /// </summary>
        private void UpdateIcon()
        {
            if (!_CheckFollowerState())
                return;
            var iconNeedShow = _RealizeIconPosition();
            _RealizeBackImage();
            if (_IsPopupShowing)
            {
                _UpdatePopupPanel();
            }
        }

        /// <summary>
        /// Returns whether this city has a follower and, as side effects, sets _FollowerType,
        /// _IsMeetLeo, the progress fill and the active type icon. When the follower vanishes it
        /// hides the marker, plays a destroy effect once and closes the popup.
        /// </summary>
        protected virtual bool _CheckFollowerState()
        {
            bool needToShow = false;
            var CurrentWorldManager = WorldManager.Instance as WorldManager_Scenario4;
            // The type is searched only while it is unknown, and only if the city is in the record
            // list.
            if (_FollowerType == Leo_Follower_Type.NONE && CurrentWorldManager.PM_LeoFollower_RecordList.Contains(cityObj.m_sourceId))
            {
                // Tries the first nine numeric values of Leo_Follower_Type in order and keeps the
                // first whose table contains this city's id; if none match, the type stays NONE.
                for (int i = 0; i < 9; i++)
                {
                    Leo_Follower_Type currentType = (Leo_Follower_Type)i;
                    if (CurrentWorldManager.PM_LeoFollower_List[currentType].ContainsKey(cityObj.m_sourceId))
                    {
                        _FollowerType = currentType;
                        break;
                    }
                }
            }
            // Dropping out of the record list clears the type, which sends this call down the hide
            // path below.
            if (!CurrentWorldManager.PM_LeoFollower_RecordList.Contains(cityObj.m_sourceId))
            {
                _FollowerType = Leo_Follower_Type.NONE;
            }
            if (_FollowerType != Leo_Follower_Type.NONE)
            {
                needToShow = true;
            }
            if (needToShow)
            {
                if (CharacterManager.Instance.Leo.StaySourceId == cityObj.m_sourceId)
                {
                    this._IsMeetLeo = true;
                }
                else
                {
                    this._IsMeetLeo = false;
                }
                if (!iconContainer.activeSelf)
                {
                    iconContainer.SetActive(true);
                }
                // Special types get a real fill only when no world reaction is blocking the city's
                // region.
                if (_FollowerType == Leo_Follower_Type.SPECIAL_FOLLOWER || _FollowerType == Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED)
                {
                    bool isFull = false;
                    // The fill is forced to zero if any active reaction of type GOVERNMENT_ACTION
                    // or REGION_REQUIREMENT targets the same region as this city.
                    for (int i = 0; i < WorldManager.Instance.activeReactionList.Count; i++)
                    {
                        switch (WorldManager.Instance.activeReactionList[i].type) {
                            case WorldReactionType.GOVERNMENT_ACTION:
                            case WorldReactionType.REGION_REQUIREMENT:
                                if (WorldManager.Instance.activeReactionList[i].affectRegionId == cityObj.GetBelongRegionId())
                                {
                                    isFull = true;
                                }
                                break;
                        }
                    }
                    if (isFull)
                    {
                        SpecialProgress.fillAmount = 0;
                    }
                    else if (CurrentWorldManager.PM_LeoFollower_List.ContainsKey(_FollowerType) && CurrentWorldManager.PM_LeoFollower_List[_FollowerType].ContainsKey(cityObj.m_sourceId))
                    {
                        // Example: a stored value of 30 with specialFollowerWait 120 gives 1 -
                        // 0.25 = 0.75.
                        SpecialProgress.fillAmount = 1.0f - CurrentWorldManager.PM_LeoFollower_List[_FollowerType][cityObj.m_sourceId] / specialFollowerWait;
                    }
                }
                else
                {
                    // Each non-special type fills its own bar the same way. Both the type key and
                    // the city key are checked first, so a missing entry leaves the previous fill
                    // untouched.
                    switch (_FollowerType)
                    {
                        case Leo_Follower_Type.AWARENESS_FOLLOWER:
                        case Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED:
                            if (CurrentWorldManager.PM_LeoFollower_List.ContainsKey(_FollowerType) && CurrentWorldManager.PM_LeoFollower_List[_FollowerType].ContainsKey(cityObj.m_sourceId))
                            {
                                AwarenessProgress.fillAmount = 1.0f - CurrentWorldManager.PM_LeoFollower_List[_FollowerType][cityObj.m_sourceId] / awarenessFollowerWait;
                            } break;
                        case Leo_Follower_Type.CARBON_FOLLOWER:
                        case Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED:
                            if (CurrentWorldManager.PM_LeoFollower_List.ContainsKey(_FollowerType) && CurrentWorldManager.PM_LeoFollower_List[_FollowerType].ContainsKey(cityObj.m_sourceId))
                            {
                                CarbonProgress.fillAmount = 1.0f - CurrentWorldManager.PM_LeoFollower_List[_FollowerType][cityObj.m_sourceId] / carbonFollowerWait;
                            } break;
                        case Leo_Follower_Type.CCS_FOLLOWER:
                        case Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED:
                            if (CurrentWorldManager.PM_LeoFollower_List.ContainsKey(_FollowerType) && CurrentWorldManager.PM_LeoFollower_List[_FollowerType].ContainsKey(cityObj.m_sourceId))
                            {
                                CcsProgress.fillAmount = 1.0f - CurrentWorldManager.PM_LeoFollower_List[_FollowerType][cityObj.m_sourceId] / ccsFollowerWait;
                            } break;
                    }
                }
                // Normal and corrupted variants share one icon; the corrupted look comes from
                // _RealizeBackImage.
                switch(_FollowerType)
                {
                    case Leo_Follower_Type.AWARENESS_FOLLOWER:
                    case Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED:
                        CCSFollower.SetActive(false);
                        SpecialFollower.SetActive(false);
                        AwarenessFollower.SetActive(true);
                        CarbonFollower.SetActive(false);
                        break;
                    case Leo_Follower_Type.CARBON_FOLLOWER:
                    case Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED:
                        CCSFollower.SetActive(false);
                        SpecialFollower.SetActive(false);
                        AwarenessFollower.SetActive(false);
                        CarbonFollower.SetActive(true);
                        break;
                    case Leo_Follower_Type.CCS_FOLLOWER:
                    case Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED:
                        CCSFollower.SetActive(true);
                        SpecialFollower.SetActive(false);
                        AwarenessFollower.SetActive(false);
                        CarbonFollower.SetActive(false);
                        break;
                    case Leo_Follower_Type.SPECIAL_FOLLOWER:
                    case Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED:
                        CCSFollower.SetActive(false);
                        SpecialFollower.SetActive(true);
                        AwarenessFollower.SetActive(false);
                        CarbonFollower.SetActive(false);
                        break;
                }
            }
            else
            {
                // Hide path: the effect is spawned only on the frame the marker goes from shown to
                // hidden.
                if (iconContainer.activeSelf)
                {
                    iconContainer.SetActive(false);

                    if (destroyVfx == null)
                    {
                        // The pooled effect is attached to the city's source object at its origin
                        // with unit scale, so it moves with the city.
                        destroyVfx = SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.VFX_CITY_DESTROY);
                        destroyVfx.transform.SetParent(cityIcon.source.transform);
                        destroyVfx.transform.localPosition = Vector3.zero;
                        destroyVfx.transform.localScale = Vector3.one;

                        // Points the effect's forward axis at the earth centre, then spins it
                        // about that axis so its up vector lines up with the tangent, which is the
                        // cross product of world up and the surface normal.
                        destroyVfx.transform.LookAt(GameConstConfig.earthcenter);
                        Vector3 surfaceNormal = cityIcon.source.transform.position - GameConstConfig.earthcenter;
                        Vector3 worldUp = Vector3.up;
                        Vector3 tangent = Vector3.Cross(worldUp, surfaceNormal);
                        Vector3 vfxUp = destroyVfx.transform.up;
                        float angle = Vector3.Angle(tangent, vfxUp);
                        // The sign of this triple product picks the turning direction, since
                        // Vector3.Angle alone returns only a non-negative angle.
                        float sign = Vector3.Dot(Vector3.Cross(vfxUp, tangent), surfaceNormal) < 0f ? 1f : -1f;
                        destroyVfx.transform.Rotate(Vector3.forward, angle * sign, Space.Self);
                        destroyVfx.SetActive(true);

                        VFXCityDestroy destory = destroyVfx.GetComponent<VFXCityDestroy>();
                        if (destory != null)
                        {
                            destory.Initialize(cityIcon);
                        }
                        WorldManager.Instance.InitializeObjectPlaySpeed(destroyVfx);
                    }
                }

                HidePopup();
            }

            return needToShow;
        }

        /// <summary>
        /// Switches the marker and popup between the corrupted look and the normal look. Sprite and
        /// text colour writes are guarded by inequality checks so unchanged values are not
        /// reassigned.
        /// </summary>
        protected virtual void _RealizeBackImage()
        {
            switch (_FollowerType)
            {
                case Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED:
                case Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED:
                case Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED:
                case Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED:
                    for (int i = 0; i < badImages.Count; i++)
                    {
                        if (!badImages[i].activeSelf)
                        {
                            badImages[i].SetActive(true);
                        }
                    }
                    for (int i = 0; i < FillImages.Count; i++)
                    {
                        // A fixed light red tint: full red with about 0.76 green and blue.
                        FillImages[i].color = new Color(1f, 0.7647059f, 0.7647059f, 1f);
                    }
                    if (panelBgImage.sprite != badBgSprite)
                    {
                        panelBgImage.sprite = badBgSprite;
                    }
                    if (titleText.color != badTitleColor)
                    {
                        titleText.color = badTitleColor;
                    } 
                    if (panelText.color != badDesColor)
                    {
                        panelText.color = badDesColor;
                    }
                    break;
                default:
                    for (int i = 0; i < badImages.Count; i++)
                    {
                        badImages[i].SetActive(false);
                    }
                    for (int i = 0; i < FillImages.Count; i++)
                    {
                        FillImages[i].color = goodTitleColor;
                    }
                    if (panelBgImage.sprite != goodBgSprite)
                    {
                        panelBgImage.sprite = goodBgSprite;
                    }
                    if (titleText.color != goodTitleColor)
                    {
                        titleText.color = goodTitleColor;
                    }
                    if (panelText.color != goodDesColor)
                    {
                        panelText.color = goodDesColor;
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns false and hides both containers when the city icon itself is hidden. Otherwise
        /// it mirrors the city icon's alpha, scales the marker with camera zoom and places it above
        /// the city.
        /// </summary>
        protected virtual bool _RealizeIconPosition()
        {
            if (!cityIcon.needToShow)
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

            // An alpha below 1 is copied to both canvas groups so the marker fades with the city
            // icon; at 1 or above both are pinned to 1.
            float alpha = cityIcon.IconcontainerCanvasGroup.alpha;
            if (alpha < 1)
            {
                if (!iconContainer.activeSelf)
                {
                    iconContainer.SetActive(true);
                }
                // The popup container is re-shown here while the flag is set, which restores it
                // after the city icon was hidden.
                if (this._IsPopupShowing)
                {
                    if (!panelContainer.activeSelf)
                    {
                        panelContainer.SetActive(true);
                    }
                    panelContainer.GetComponent<CanvasGroup>().alpha = alpha;
                }
                iconContainer.GetComponent<CanvasGroup>().alpha = alpha;
            }
            else
            {
                if (!iconContainer.activeSelf)
                {
                    iconContainer.SetActive(true);
                }
                if (this._IsPopupShowing)
                {
                    if (!panelContainer.activeSelf)
                    {
                        panelContainer.SetActive(true);
                    }
                    panelContainer.GetComponent<CanvasGroup>().alpha = 1f;
                }
                iconContainer.GetComponent<CanvasGroup>().alpha = 1f;
            }

            // Maps the camera field of view to a scale of 1 at MinSize down to 0.5 at MaxSize; a
            // field of view halfway between gives 0.75.
            float ratio = -(CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize) / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) / 2.0f + 1.0f;
            if (_IsPopupShowing)
            {
                // The popup gets the inverse of the marker scale set below, for example 1 / 0.75 ≈
                // 1.33.
                panelContainer.transform.localScale = new Vector3(1.0f / ratio, 1.0f / ratio, 1.0f);
            }
            transform.localScale = new Vector3(ratio, ratio, 1.0f);

            // The vertical offset follows the city's initial health tier (60, 69 or 82), or is 156
            // when the city icon's second button row is visible, and is scaled by the zoom ratio.
            // For example, 82 at ratio 0.75 lifts the marker 61.5.
            Vector3 position = cityIcon.transform.localPosition;
            float offset = 0f;
            if (cityObj.CityInitHealthPoint <= WorldManager.Instance.CityState1)
            {
                offset = panelHeightBuff;
            }
            else if (cityObj.CityInitHealthPoint <= WorldManager.Instance.CityState2)
            {
                offset = 69f;
            }
            else
            {
                offset = 82f;
            }
            if (cityIcon.buttonContainer2.activeSelf)
            {
                offset = 156f;
            }
            position.y += offset * ratio;
            if (transform.localPosition != position)
            {
                transform.localPosition = position;
            }

            return true;
        }

        /// <summary>
        /// Before opening, the shared PopUp_Description panel is shown and the HUD's own
        /// description panel is turned off.
        /// </summary>
        private void ShowPopup()
        {
            UIManager.Instance.ShowPanel(UIPanelType.PopUp_Description, false, false);
            var ingameHUD = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            if (ingameHUD != null)
            {
                ingameHUD.DeactiveDescriptionPanel();
            }

            // The content box goes to the side opposite the marker: a marker above y = 20 gets the
            // panel at downY, otherwise at upY; a marker right of x = 0 gets it at leftX,
            // otherwise at rightX.
            Vector3 position = panelContent.transform.localPosition;
            Vector3 followerPos = transform.localPosition;
            if (followerPos.y > 20)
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

            // The text is filled before the flag is set. _UpdatePopupPanel relays out only when
            // the button visibility changed, so SetLayout is always started here as well.
            _UpdatePopupPanel();
            _IsPopupShowing = true;
            if (!panelContainer.activeSelf)
            {
                panelContainer.SetActive(true);
            }

            StartCoroutine(SetLayout());
        }

        /// <summary>
        /// Waits one frame so the sizes from the newly set text are in place. It then resizes the
        /// content box to fit its stacked children and positions the image and button below the
        /// text.
        /// </summary>
        IEnumerator SetLayout()
        {
            yield return null;
            // Example: a title of 40, text of 120, an image of 80 and an active button of 50, plus
            // 60 of padding, gives a box 350 tall.
            float height = panelTitle.GetComponent<RectTransform>().sizeDelta.y +
                    panelText.GetComponent<RectTransform>().sizeDelta.y +
                    panelImage.GetComponent<RectTransform>().sizeDelta.y;
            if (panelButton.activeSelf)
            {
                height += panelButton.GetComponent<RectTransform>().sizeDelta.y;
            }
            height += panelHeightBuff;
            Vector2 panelSize = panelContent.GetComponent<RectTransform>().sizeDelta;
            panelContent.GetComponent<RectTransform>().sizeDelta = new Vector2(panelSize.x, height);
            Vector2 panelImagePosition = panelImage.transform.localPosition;
            // Each child starts 10 below the bottom of the one above it; the button is positioned
            // even when it is inactive.
            panelImagePosition.y = panelText.transform.localPosition.y - panelText.GetComponent<RectTransform>().sizeDelta.y - localHeightBuff;
            panelImage.transform.localPosition = panelImagePosition;
            Vector2 panelButtonPosition = panelButton.transform.localPosition;
            panelButtonPosition.y = panelImage.transform.localPosition.y - panelImage.GetComponent<RectTransform>().sizeDelta.y - localHeightBuff;
            panelButton.transform.localPosition = panelButtonPosition;
        }

        /// <summary>
        /// Clears the flag before hiding so the next _RealizeIconPosition call does not re-open the
        /// panel.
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
        /// Toggles the popup on the marker's own click.
        /// </summary>
        public void OnClick()
        {
            if (this._IsPopupShowing)
            {
                this.HidePopup();
            }
            else
            {
                this.ShowPopup();
            }
        }

        /// <summary>
        /// Rebuilds the popup text for the current type and decides whether the paid button shows,
        /// what it costs and whether it is affordable. Normal types show the button only when Leo
        /// is not in the city; corrupted types never show it.
        /// </summary>
        protected virtual void _UpdatePopupPanel()
        {
            bool oldBrideShowd = BrideButton.gameObject.activeSelf;
            var WM = WorldManager.Instance as WorldManager_Scenario4;
            // The stored value for this city and type, which fills the count in the localized
            // text.
            float num = WM.PM_LeoFollower_List[_FollowerType][cityObj.m_sourceId];
            bool rumorSlow = AbilityManager.Instance.LearntRumorSlowdownLeo.ContainsKey(cityObj.GetBelongRegionId());
            switch (_FollowerType)
            {
                case Leo_Follower_Type.AWARENESS_FOLLOWER:
                    // With Leo in the city the displayed value is halved and floored, so 7 becomes
                    // 3.
                    if (this._IsMeetLeo)
                    {
                        num = Mathf.Floor(num / 2.0f);
                    }
                    panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_Follower_Awareness_Description"), num);
                    if (!this._IsMeetLeo)
                    {
                        // The price rises with each past purchase: a base of 100 with an add-on of
                        // 50 after 2 purchases costs 200.
                        var num2 = AwarenessFollowerPrice + WM.brideAddOnMoney * WM.BribeTimes;
                        BrideButton.gameObject.SetActive(true);
                        CostText.text = LocalizationManager.Instance.GetText("LOC_DisasterPage_Cost") + num2;
                        // The button is affordable only when dark force points reach the price;
                        // otherwise it stays visible but is disabled and dimmed.
                        if (DarkForceManager.Instance.DarkForcePoints >= num2)
                        {
                            CostObj.alpha = 1.0f;
                            BrideButton.interactable = true;
                            BrideText.color = Color.white;
                        }
                        else
                        {
                            CostObj.alpha = 0.5f;
                            BrideButton.interactable = false;
                            BrideText.color = Color.gray;
                        }
                    }
                    else
                    {
                        BrideButton.gameObject.SetActive(false);
                    }
                    break;
                case Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED:
                    panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_CorruptedFollower_Awareness_Description"), num);
                    BrideButton.gameObject.SetActive(false);
                    break;
                case Leo_Follower_Type.CARBON_FOLLOWER:
                    if (this._IsMeetLeo)
                    {
                        num = Mathf.Floor(num / 2.0f);
                    }
                    panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_Follower_Carbon_Description"), num);
                    if (!this._IsMeetLeo)
                    {
                        var num2 = CarbonFollowerPrice + WM.brideAddOnMoney * WM.BribeTimes;
                        BrideButton.gameObject.SetActive(true);
                        CostText.text = LocalizationManager.Instance.GetText("LOC_DisasterPage_Cost") + num2;
                        if (DarkForceManager.Instance.DarkForcePoints >= num2)
                        {
                            CostObj.alpha = 1.0f;
                            BrideButton.interactable = true;
                            BrideText.color = Color.white;
                        }
                        else
                        {
                            CostObj.alpha = 0.5f;
                            BrideButton.interactable = false;
                            BrideText.color = Color.gray;
                        }
                    }
                    else
                    {
                        BrideButton.gameObject.SetActive(false);
                    }
                    break;
                case Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED:
                    panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_CorruptedFollower_Carbon_Description"), num);
                    BrideButton.gameObject.SetActive(false);
                    break;
                case Leo_Follower_Type.CCS_FOLLOWER:
                    if (this._IsMeetLeo)
                    {
                        num = Mathf.Floor(num / 2.0f);
                    }
                    panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_Follower_CCS_Description"), num);
                    if (!this._IsMeetLeo)
                    {
                        var num2 = CCSFollowerPrice + WM.brideAddOnMoney * WM.BribeTimes;
                        BrideButton.gameObject.SetActive(true);
                        CostText.text = LocalizationManager.Instance.GetText("LOC_DisasterPage_Cost") + num2;
                        if (DarkForceManager.Instance.DarkForcePoints >= num2)
                        {
                            CostObj.alpha = 1.0f;
                            BrideButton.interactable = true;
                            BrideText.color = Color.white;
                        }
                        else
                        {
                            CostObj.alpha = 0.5f;
                            BrideButton.interactable = false;
                            BrideText.color = Color.gray;
                        }
                    }
                    else
                    {
                        BrideButton.gameObject.SetActive(false);
                    }
                    break;
                case Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED:
                    panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_CorruptedFollower_CCS_Description"), num);
                    BrideButton.gameObject.SetActive(false);
                    break;
                case Leo_Follower_Type.SPECIAL_FOLLOWER:
                    if (this._IsMeetLeo)
                    {
                        num = Mathf.Floor(num / 2.0f);
                    }
                    // A value above specialFollowerWait switches to the working text and hides the
                    // button, even when Leo is away.
                    if (num <= specialFollowerWait)
                    {
                        panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_Follower_Special_Description"), num);
                    }
                    else
                    {
                        panelText.text = LocalizationManager.Instance.GetText("LOC_Leo_Follower_Special_Description_Working");
                    }
                    if (num <= specialFollowerWait && !this._IsMeetLeo)
                    {
                        var num2 = SpecialFollowerPrice + WM.brideAddOnMoney * WM.BribeTimes;
                        BrideButton.gameObject.SetActive(true);
                        CostText.text = LocalizationManager.Instance.GetText("LOC_DisasterPage_Cost") + num2;
                        if (DarkForceManager.Instance.DarkForcePoints >= num2)
                        {
                            CostObj.alpha = 1.0f;
                            BrideButton.interactable = true;
                            BrideText.color = Color.white;
                        }
                        else
                        {
                            CostObj.alpha = 0.5f;
                            BrideButton.interactable = false;
                            BrideText.color = Color.gray;
                        }
                    }
                    else
                    {
                        BrideButton.gameObject.SetActive(false);
                    }
                    break;
                case Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED:
                    if (num <= specialFollowerWait)
                    {
                        panelText.text = string.Format(LocalizationManager.Instance.GetText("LOC_Leo_CorruptedFollower_Special_Description"), num);
                    }
                    else
                    {
                        panelText.text = LocalizationManager.Instance.GetText("LOC_Leo_CorruptedFollower_Special_Description_Working");
                    }
                    BrideButton.gameObject.SetActive(false);
                    break;
            }
            // Relays out only when the button appeared or vanished, since that changes the content
            // height.
            if (oldBrideShowd != BrideButton.gameObject.activeSelf)
            {
                StartCoroutine(SetLayout());
            }
        }

        /// <summary>
        /// Undoes the subscriptions from Initialize and drops the city reference, so the icon must
        /// not be updated afterwards.
        /// </summary>
        public virtual void OnDestroyIcon()
        {
            cityObj = null;
            EventManager.Instance.OnClickEarth -= OnClickEarth;
            EventManager.Instance.OnClickScreen -= OnClickScreen;
        }

        /// <summary>
        /// Turns a normal follower into its corrupted type. It swaps the city event, moves the city
        /// from the old table to the corrupted one, charges the price, updates the cached type and
        /// then counts the purchase.
        /// </summary>
        public void OnClickBride()
        {
            var manager = WorldManager.Instance as WorldManager_Scenario4;
            // The event swap casts the follower type, and that value plus one, to CityEventType.
            // It runs before the switch, whatever the current type is.
            manager.RemoveFromCityEvents((CityEventType)_FollowerType, cityObj.m_sourceId);
            manager.AddtoCityEvents((CityEventType)(_FollowerType + 1), cityObj.m_sourceId);
            switch (_FollowerType)
            {
                case Leo_Follower_Type.AWARENESS_FOLLOWER:
                    // Removing the city from the old table first means the table search in
                    // _CheckFollowerState can no longer find it under the old type.
                    manager.PM_LeoFollower_List[_FollowerType].Remove(cityObj.m_sourceId);
                    manager.PM_RecruitFollower(cityObj.m_sourceId, Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED);
                    // Charged using the count from before the increment below, which matches the
                    // price the popup displayed.
                    DarkForceManager.Instance.DecreaseDFP(AwarenessFollowerPrice + manager.brideAddOnMoney * manager.BribeTimes);
                    _FollowerType = Leo_Follower_Type.AWARENESS_FOLLOWER_CORRUPTED;
                    break;
                case Leo_Follower_Type.CARBON_FOLLOWER:
                    manager.PM_LeoFollower_List[_FollowerType].Remove(cityObj.m_sourceId);
                    manager.PM_RecruitFollower(cityObj.m_sourceId, Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED);
                    DarkForceManager.Instance.DecreaseDFP(CarbonFollowerPrice + manager.brideAddOnMoney * manager.BribeTimes);
                    _FollowerType = Leo_Follower_Type.CARBON_FOLLOWER_CORRUPTED;
                    break;
                case Leo_Follower_Type.CCS_FOLLOWER:
                    manager.PM_LeoFollower_List[_FollowerType].Remove(cityObj.m_sourceId);
                    manager.PM_RecruitFollower(cityObj.m_sourceId, Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED);
                    DarkForceManager.Instance.DecreaseDFP(CCSFollowerPrice + manager.brideAddOnMoney * manager.BribeTimes);
                    _FollowerType = Leo_Follower_Type.CCS_FOLLOWER_CORRUPTED;
                    break;
                case Leo_Follower_Type.SPECIAL_FOLLOWER:
                    manager.PM_LeoFollower_List[_FollowerType].Remove(cityObj.m_sourceId);
                    manager.PM_RecruitFollower(cityObj.m_sourceId, Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED);
                    DarkForceManager.Instance.DecreaseDFP(SpecialFollowerPrice + manager.brideAddOnMoney * manager.BribeTimes);
                    _FollowerType = Leo_Follower_Type.SPECIAL_FOLLOWER_CORRUPTED;
                    break;
            }
            // Raised after charging, so the next purchase costs brideAddOnMoney more.
            manager.BribeTimes += 1;
        }
    }
}
