using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Skill;
using Assets.Script.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    public class SourceIcon : MonoBehaviour
    {
        public SourceNode source { get; private set; }

        //stretch start panel
        public GameObject cityLine0, cityLine1, cityLine2, cityLine3;
        public Image iconBack, icon, damageImage;
        public GameObject copObj;
        public Image copBar, labImage;
        public GameObject buttonContainer, buttonContainer2, iconContainer, copContainer,cityContainer;
        public Text cityNameText;
        public float downY = -50, upY = 143, leftX = -243, rightX = 243;
        public float cityDownY = -50, cityUpY = 143, cityLeftX = -243, cityRightX = 243;
        public SpriteRenderer SourceSprite;
        public SpriteRenderer SourceImage;
        public float panelScale = 0.8f;
        public List<Sprite> newSourceIconImg;
        public bool IsShow = false;
        [HideInInspector]
        public GameObject SourceObj;

        public Animator populationAnim;
        public Text populationText;
        public List<GameObject> populationIcons;

        private int showPopupGameTime = -1;
        public GameObject DestroyVFX
        {
            get { return _destroyVfx; }
        }

        private GameObject _destroyVfx = null;
        private int _lastUpdateGameTime = -1;
        private float _destroyFadeTime = 2.0f;

        private CanvasGroup canvasGroup;

        public CanvasGroup IconcontainerCanvasGroup { get; private set; }

        private float lastCameraFov = 0;

        private float startSize = 1.0f;
        private float startAlpha = 1.0f;

        //可视化坐标
        private Vector3 sourceObjPoint = new Vector3();
        //发射源-地球中心
        private Vector3 vectorEarthToSource = new Vector3();

        private float shelterStartSize = 1.0f;
        private float shelterStartAlpha = 1.0f;

        private const float HP_BG_NORMAL_A = 0.85f;
        private const float HP_GREEN_NORMAL_A = 0.85f;

        private WorldReactionData wData;
        private RectTransform iconRect;
        private RectTransform iconBackRect;
        private RectTransform damageImageRect;

        private Sprite currentUsedImage;
        private bool _IsCopShow = false;
        private bool _IsCityShow = false;
        private bool _showStartButton = false, _isShowDisasterButton = false;
        private Animator copCompleteAnim;

        public float ZOffset = 0.1f;
        public float AnimateStartDeLay = 0.5f;
        public float TextAnimationSpeed = 2.0f;

        private RectTransform _iconRectTransform;
        private RectTransform _buttonRectTransform;
        private RectTransform _button2RectTransform;

        [HideInInspector]
        public Bounds bounds;

        private float _initAlpha;

        public bool isVisible
        {
            get
            {
                return this.gameObject.activeSelf && (buttonContainer.activeSelf || iconContainer.activeSelf || buttonContainer2.activeSelf);
            }
        }


        public RectTransform rectTransform
        {
            get
            {
                if (_button2RectTransform == null)
                {
                    _button2RectTransform = buttonContainer2.GetComponent<RectTransform>();
                }

                if (_buttonRectTransform == null)
                {
                    _buttonRectTransform = buttonContainer.GetComponent<RectTransform>();
                }

                if (_iconRectTransform == null)
                {
                    _iconRectTransform = iconContainer.GetComponent<RectTransform>();
                }

                RectTransform rectTransform = null;

                if (iconContainer.activeSelf)
                {
                    rectTransform = _iconRectTransform;
                }
                else if (buttonContainer.activeSelf)
                {
                    rectTransform = _buttonRectTransform;
                }
                else if (buttonContainer2.activeSelf)
                {
                    rectTransform = _button2RectTransform;
                }

                return rectTransform;
            }
        }

        public bool IsShowDisasterButton { get { return _isShowDisasterButton; } }
        public bool IsForceChangeAlpha { get; private set; }

        public ParticleSystem labVfx;

        public void UpdateSourceIcon()
        {
            UpdateIcon();
        }

        /// <summary>
        /// This must run after SourceObj is assigned. Both positions are fixed here, so the city is
        /// assumed never to move relative to the earth centre. The anchor point is pulled ZOffset
        /// outward from the city along the earth-centre direction.
        /// </summary>
        public void Initialize()
        {
            sourceObjPoint = SourceObj.transform.position - (CameraControl.Instance.EarthCenterPosition - SourceObj.transform.position).normalized * ZOffset;
            vectorEarthToSource = SourceObj.transform.position - CameraControl.Instance.EarthCenterPosition;
            this.IsForceChangeAlpha = false;

            _showStartButton = false;
            _isShowDisasterButton = false;
            _IsCopShow = false;
            _IsCityShow = false;

            labImage.gameObject.SetActive(false);
            SourceSprite.gameObject.SetActive(false);
            buttonContainer.SetActive(false);
            buttonContainer2.SetActive(false);
            copContainer.SetActive(false);
            cityContainer.SetActive(false);
            copObj.SetActive(false);
            damageImage.gameObject.SetActive(false);

            source = SourceObj.GetComponent<SourceNode>();
            cityNameText.text = LocalizationManager.Instance.GetText("LOC_City_" + source.m_sourceId);

            //Temp: Hide Source things on Earth
            if (SourceObj.gameObject.GetComponent<MeshRenderer>().enabled == true)
            {
                SourceObj.gameObject.GetComponent<MeshRenderer>().enabled = false;
            }
            _lastUpdateGameTime = -1;


            //设置遮罩
            if (_shelterObj != null)
            {
                _shelterVfx = _shelterObj.transform.FindChild("shelterVfx").gameObject;
                _shelterIconObj = _shelterObj.transform.FindChild("shelterImg").gameObject;
                _shelterCountDownImage = _shelterObj.transform.FindChild("shelterImg/Foreground").GetComponent<Image>();
            }

            canvasGroup = this.GetComponent<CanvasGroup>();
            this.IconcontainerCanvasGroup = iconContainer.GetComponent<CanvasGroup>();

            // The icon is restored from the saved shelter state. A countdown in progress has
            // priority over a finished shelter, and destroyed cities do not get a shelter shown.
            if (source.ShelterCountDown > 0)
            {
                StartBuildShelter();
            }
            else if (source.IsShelterBuilt && !source.GetIsDestroyed())
            {
                CompletBuildShelter();
            }

            copCompleteAnim = copObj.GetComponent<Animator>();
            iconRect = this.icon.GetComponent<RectTransform>();
            iconBackRect = this.iconBack.GetComponent<RectTransform>();
            damageImageRect = this.damageImage.GetComponent<RectTransform>();

            // The handlers are created from method groups, so the -= in OnDestroyIcon removes
            // them; delegates built from the same method and target compare equal.
            EventManager.Instance.OnClickEarth += new EventHandler<EarthClickEventArgs>(OnClickEarth);
            EventManager.Instance.OnClickScreen += new EventHandler<ScreenClickEventArgs>(OnClickScreen);
        }

        protected void OnClickScreen(object sender, ScreenClickEventArgs args)
        {
            if (args.onClickGameObj != null)
            {
                // Clicks on this icon's own children, or on the TimeBoard, keep the popups open.
                // Any other click closes them.
                if (args.onClickGameObj.transform.IsChildOf(this.transform) || args.onClickGameObj.tag == "TimeBoard")
                {
                    return;
                }
            }

            HideCopPopup();
            HideCityPopup();
        }

        protected void OnClickEarth(object obj, EarthClickEventArgs args)
        {
            HideCopPopup();
            HideCityPopup();
        }

        /// <summary>
        /// This only records the current game time. Nothing else depends on it in this class.
        /// </summary>
        private void _UpdatePerPeriod()
        {
            if (_lastUpdateGameTime == TimeManager.Instance.gameTime) return;
            _lastUpdateGameTime = TimeManager.Instance.gameTime;
        }

        /// <summary>
        /// 更新COP信息
        /// </summary>
        private void _UpdateCopPanelInform()
        {
            // The COP bar fills as the countdown falls. For example, with 3 of 10 turns left it is
            // 1 - 3/10 = 0.7. A maxCountdown of 0 would divide by zero.
            copBar.fillAmount = 1 - (float)wData.countdownTurn / (float)wData.maxCountdown;
        }

        public void OnClickCOP()
        {
            if (canvasGroup.alpha == 0)
            {
                return;
            }

            if (WorldManager.Instance.IsSequenceStart && !WorldManager.Instance.CanClickWorldReaction)
            {
                return;
            }

            if (_IsCopShow)
            {
                HideCopPopup();
            }
            else
            {
                ShowCopPopup();
            }
        }

        private void ShowCopPopup()
        {
            UIManager.Instance.ShowPanel(UIPanelType.PopUp_Description);

            Panel_InGameHUD panelInGame = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            if (panelInGame != null)
            {
                panelInGame.DeactiveDescriptionPanel();
            }

            Vector3 n = copContainer.transform.localPosition;
            Vector3 position = this.transform.localPosition;
            // The popup flips to whichever side of the icon has more room. Icons above y = 20 open
            // it downward, and icons right of centre open it to the left.
            if (position.y > 20)
            {
                n.y = downY;
            }
            else
            {
                n.y = upY;
            }

            if (this.transform.localPosition.x > 0)
            {
                n.x = leftX;
            }
            else
            {
                n.x = rightX;
            }

            copContainer.transform.localPosition = n;

            _IsCopShow = true;
            if (!copContainer.activeSelf)
            {
                copContainer.SetActive(true);
            }
        }

        public void HideCopPopup()
        {
            _IsCopShow = false;
            if (copContainer.activeSelf)
            {
                copContainer.SetActive(false);
            }
        }

        private void ShowCityPopup()
        {
            UIManager.Instance.ShowPanel(UIPanelType.PopUp_Description);
            (UIManager.Instance.GetPanel(UIPanelType.PopUp_Description) as Panel_Description).ShowRegion(source.GetBelongRegionId());

            Panel_InGameHUD panelInGame = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            if (panelInGame != null)
            {
                panelInGame.DeactiveDescriptionPanel();
            }

            Vector3 n = cityContainer.transform.localPosition;
            // index encodes the popup quadrant, 2 for upward plus 1 for left. It picks which of
            // the four connector lines is shown, so the line always points back to the icon.
            int index = 0;

            Vector3 position = this.transform.localPosition;
            if (position.y > 20)
            {
                n.y = cityDownY;
            }
            else
            {
                n.y = cityUpY;
                index += 2;
            }

            if (this.transform.localPosition.x > 0)
            {
                n.x = cityLeftX;
                index++;
            }
            else
            {
                n.x = cityRightX;
            }

            cityLine0.SetActive(false);
            cityLine1.SetActive(false);
            cityLine2.SetActive(false);
            cityLine3.SetActive(false);

            switch (index)
            {
                case 0:
                    cityLine0.SetActive(true);
                    break;
                case 1:
                    cityLine1.SetActive(true);
                    break;
                case 2:
                    cityLine2.SetActive(true);
                    break;
                case 3:
                    cityLine3.SetActive(true);
                    break;
            }

            cityContainer.transform.localPosition = n;

            _IsCityShow = true;
            if (!cityContainer.activeSelf)
            {
                cityContainer.SetActive(true);
            }
        }

        public void HideCityPopup()
        {
            _IsCityShow = false;
            if (cityContainer.activeSelf)
            {
                cityContainer.SetActive(false);
            }
        }

        public bool IsIconCanvasVisible()
        {
            return (canvasGroup != null && canvasGroup.alpha > 0);
        }

        public void OnFadeForDestroyVFX(bool isFadeOut)
        {
            Animator animator = this.GetComponent<Animator>();

            if (isFadeOut)
            {
                StartCoroutine(_DestroyFadeOut());
            }
            else
            {
                StartCoroutine(_DestroyFadeIn());
            }
        }

        private IEnumerator _DestroyFadeOut()
        {
            this.IsForceChangeAlpha = true;
            // The current alpha is saved for _DestroyFadeIn to restore. IsForceChangeAlpha blocks
            // OnShowHideSourceIconCanvas until the fade-in finishes.
            this._initAlpha = canvasGroup.alpha;

            float timer = 0;
            float ratio;

            while (timer < _destroyFadeTime)
            {
                timer += TimeManager.Instance.deltaTime;
                // Clamped at 0 so the last frame cannot make alpha negative when timer goes past
                // _destroyFadeTime.
                ratio = ((1 - (float)timer / _destroyFadeTime) < 0) ? 0 : ((float)1 - (float)timer / _destroyFadeTime);
                this.canvasGroup.alpha = _initAlpha * ratio;

                yield return null;
            }

            this.canvasGroup.alpha = 0;
        }
    
        private IEnumerator _DestroyFadeIn()
        {
            this.damageImage.gameObject.SetActive(false);

            float timer = 0;
            float ratio;

            while (timer < _destroyFadeTime)
            {
                timer += TimeManager.Instance.deltaTime;
                ratio = (((float)timer / _destroyFadeTime) < 0) ? 0 : ((float)timer / _destroyFadeTime);
                this.canvasGroup.alpha = _initAlpha * ratio;

                yield return null;
            }

            // Alpha is set exactly to the starting value, since the loop's last step may stop
            // short of or overshoot ratio 1.
            this.canvasGroup.alpha = _initAlpha;

            this.IsForceChangeAlpha = false;
        }

        public void OnShowHideSourceIconCanvas(bool isShow)
        {
            // While the destroy fade owns the alpha, outside show and hide requests are ignored.
            if (IsForceChangeAlpha)
            {
                return;
            }

            if (canvasGroup != null)
            {
                canvasGroup.alpha = (isShow) ? 1 : 0;
            }

            if (!isShow && source.CO2EffectBehaviour.CO2VFX != null)
            {
                source.CO2EffectBehaviour.CO2VFX.UpdateCloudVFXAlpha(0);
            }
        }

        public void OnSwitchSourceIconCanvasBlock(bool isTurnOn)
        {
            if (canvasGroup != null)
            {
                canvasGroup.blocksRaycasts = isTurnOn;
                canvasGroup.interactable = isTurnOn;
            }

        }

        public void OnCreateCityDestroyVFX()
        {
            SoundManager.PlaySFXOnCap("item_city_destroy", "Disasters");

            if (_destroyVfx == null)
            {
                _destroyVfx = Assets.Script.Utilities.SimpleObjectPool.Instance.SpawnObject(EPoolObjectType.VFX_CITY_DESTROY);
                _destroyVfx.transform.SetParent(source.transform);
                _destroyVfx.transform.localPosition = Vector3.zero;
                _destroyVfx.transform.localScale = Vector3.one;
                _destroyVfx.transform.LookAt(GameConstConfig.earthcenter);

                var currentVFXDir = source.transform.position - GameConstConfig.earthcenter;
                var currentVFXDirX = Vector3.up;
                var currentVFXDirY = Vector3.Cross(currentVFXDirX, currentVFXDir);

                var vfxTransform = _destroyVfx.transform;
                var currentDir = vfxTransform.up;
                var cuVFXDirY = Vector3.Cross(currentDir, currentVFXDirY);

                var angle = Vector3.Angle(currentVFXDirY, currentDir);

                var path = Vector3.Dot(cuVFXDirY, currentVFXDir) < 0 ? 1 : -1;

                vfxTransform.Rotate(Vector3.forward, angle * path, Space.Self); 

                _destroyVfx.SetActive(true);

                VFXCityDestroy vfx = _destroyVfx.GetComponent<VFXCityDestroy>();
                if (vfx != null) vfx.Initialize(this);

                WorldManager.Instance.InitializeObjectPlaySpeed(_destroyVfx);
            }
        }

        public void PlayPopUpAnim(int increaseNumber)
        {
            if (increaseNumber <= 0)
            {
                return;
            }

            showPopupGameTime = TimeManager.Instance.gameTime;
            populationText.text = "+";
            populationText.gameObject.SetActive(true);

            // If PopulationIconValue is an int this is integer division, and CeilToInt then does
            // nothing. For example, 25/10 shows 2 icons, not 3. Counts above populationIcons.Count
            // are capped by the list.
            int showIconCount = Mathf.CeilToInt(increaseNumber / WorldManager.Instance.GlobalTable.PopulationIconValue);
            for (int i = 0; i < populationIcons.Count; i++)
            {
                if (i < showIconCount)
                {
                    populationIcons[i].SetActive(true);
                }
                else
                {
                    populationIcons[i].SetActive(false);
                }
            }
        }

        private void OnPlayPopUpAnim()
        {
            showPopupGameTime = -1;

            if (!source.GetIsDestroyed())
            {
                populationAnim.gameObject.SetActive(true);
                populationAnim.SetBool("Play", true);
            }
        }

        public void ShowStartButton()
        {
            _showStartButton = true;
            buttonContainer.SetActive(true);
            iconContainer.SetActive(false);
        }

        public void HideStartButton()
        {
            _showStartButton = false;
            buttonContainer.SetActive(false);
        }

        public void OnClickStartButton()
        {
        }

        public void ShowDisasterButton()
        {
            // When wars trigger automatically, the riot starts at once and the button is never
            // shown.
            if (DisasterManager.Instance.IsAutoTriggerWar())
            {
                source.GenerateRiot();
                return;
            }
            _isShowDisasterButton = true;
            buttonContainer2.SetActive(true);

            string text = string.Empty;
            // The cost is shown in red and the button disabled when dark force points cannot pay
            // it.
            if (DarkForceManager.Instance.DarkForcePoints < DisasterManager.Instance.GetWarTriggerCost())
            {
                text = "#ff0000ff";
                buttonContainer2.GetComponentInChildren<Button>().interactable = false;
            }
            else
            {
                text = "#ffffffff";
                buttonContainer2.GetComponentInChildren<Button>().interactable = true;
            }

            buttonContainer2.transform.Find("costText").GetComponent<Text>().text = LocalizationManager.Instance.GetText("LOC_DisasterPage_Cost")
                + " <color=\"" + text + "\">" + DisasterManager.Instance.GetWarTriggerCost() + "</color>";
        }

        public void HideDisasterButton()
        {
            _isShowDisasterButton = false;
            buttonContainer2.SetActive(false);
        }

        public void OnUpdateDisasterButtonInf()
        {
            string text = string.Empty;
            if (DarkForceManager.Instance.DarkForcePoints < DisasterManager.Instance.GetWarTriggerCost())
            {
                text = "#ff0000ff";
                buttonContainer2.GetComponentInChildren<Button>().interactable = false;
            }
            else
            {
                text = "#ffffffff";
                buttonContainer2.GetComponentInChildren<Button>().interactable = true;
            }

            buttonContainer2.transform.Find("costText").GetComponent<Text>().text = LocalizationManager.Instance.GetText("LOC_DisasterPage_Cost")
                + " <color=\"" + text + "\">" + DisasterManager.Instance.GetWarTriggerCost() + "</color>";
        }

        /// <summary>
        /// 处理触发战争的逻辑
        /// </summary>
        public void OnClickDisasterButton()
        {
            if (canvasGroup.alpha == 0)
            {
                return;
            }

            if (WorldManager.Instance.IsSequenceStart)
            {
                return;
            }

            int regionId = source.GetBelongRegionId();
            Region region = WorldManager.Instance.TryGetRegionByRegionId(regionId);

            Panel_SourceBillboard panel = UIManager.Instance.GetPanel(UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard;
            if (region != null && panel != null)
            {
                // One click starts riots in every city of the same region whose disaster button is
                // showing, and hides each button whose riot started. Every node in the region must
                // have an icon in the billboard's dictionary.
                foreach (SourceNode node in region.sourceNodeDictionary.Values)
                {
                    SourceIcon sourceIcon = panel.GetSourceIconDic[node.m_sourceId];

                    if (sourceIcon.IsShowDisasterButton)
                    {
                        if (node.GenerateRiot())
                        {
                            //更新UI：
                            sourceIcon.HideDisasterButton();
                        }
                    }
                }
            }

            // The cost is charged once per click, not per city, and is waived in enhanced conflict
            // mode. The manual riot counter goes up even when nothing was charged.
            if (DarkForceManager.Instance.DarkForcePoints >= DisasterManager.Instance.GetWarTriggerCost()
                || GameSettings.Instance.IsEnhanceHumanConflict)
            {
                if (!GameSettings.Instance.IsEnhanceHumanConflict)
                {
                    DarkForceManager.Instance.DecreaseDFP(DisasterManager.Instance.GetWarTriggerCost());
                }
            }
            DisasterManager.Instance.ManualTriggerRiotCount += 1;
        }

        public void OnClickSourceIcon()
        {
            if (canvasGroup.alpha == 0)
            {
                return;
            }

            if (WorldManager.Instance.IsSequenceStart)
            {
                return;
            }

            if (_IsCityShow)
            {
                HideCityPopup();
            }
            else
            {
                ShowCityPopup();
            }
        }

        [SerializeField]
        private GameObject _shelterObj;
        private GameObject _shelterIconObj;
        private Image _shelterCountDownImage;
        [SerializeField]
        private Animation _shelterOpen;
        private GameObject _shelterVfx = null;

        public GameObject shelterVfx
        {
            get { return _shelterVfx; }
        }

        public GameObject shelterObj
        {
            get { return _shelterObj; }
        }

        public RectTransform hp_bg, hp;
        public Image hp_value_green;
        public Image hp_value_damage;

        private bool bIsPrecastDamage = false; // 是否有灾害预计生效在该城市
        private int nPrecastDamageValue = 0; // 灾害预计对应数值
        public Color preCastShinningStart = (Color.red) * 0.5f;
        public Color preCastShinningEnd = Color.red;
        public float preCastShinningSpeed = 4f;

        public void PrecastDamage(int precastDamageValue)
        {
            bIsPrecastDamage = true;
            hp_value_damage.gameObject.SetActive(true);
            nPrecastDamageValue = precastDamageValue;
        }

        public void ExitPrecastDamage()
        {
            bIsPrecastDamage = false;
            hp_value_damage.gameObject.SetActive(false);
        }

        public void UpdateShelterVFX(int countDown)
        {
            if (_shelterObj != null)
            {
                if (countDown > 0)
                {
                    // Progress is the share of the build time already used. For example, 2 of 5
                    // turns left gives 1 - 2/5 = 0.6.
                    _shelterCountDownImage.fillAmount = 1 - ((float)source.ShelterCountDown / WorldManager.Instance.GlobalTable.ShelterBuildTime);
                }
                else
                {
                    CompletBuildShelter();
                }
            }
        }

        public void StartBuildShelter()
        {
            _shelterObj.SetActive(true);
            _shelterIconObj.SetActive(true);
            _shelterVfx.SetActive(false);
            _shelterCountDownImage.fillAmount = 1 - ((float)source.ShelterCountDown / WorldManager.Instance.GlobalTable.ShelterBuildTime);
        }

        public void CompletBuildShelter()
        {
            // Marks the city's shelter as built, then plays the open animation followed by the
            // idle loop.
            source.IsShelterBuilt = true;
            _shelterObj.SetActive(true);
            _shelterVfx.SetActive(true);
            _shelterOpen.enabled = true;
            _shelterOpen.PlayQueued("anim_shelter_open");
            _shelterOpen.PlayQueued("anim_shelter_idel");

            WorldManager.Instance.AddtoCityEvents(CityEventType.SHELTER, source.m_sourceId);
        }

        public void StopBuildShelter()
        {
            _shelterOpen.enabled = false;
            _shelterObj.SetActive(false);
            WorldManager.Instance.RemoveFromCityEvents(CityEventType.SHELTER, source.m_sourceId);
        }

        /// <summary>
        /// 控制图标逻辑
        /// 先根据摄像机状态确定图标的位置和alpha
        /// 再根据点击事件刷新底板图标
        /// 最后根据情况刷新基本信息/COP信息
        /// </summary>
        private Vector3 vectorEarthToCamera = new Vector3();
        private void UpdateIcon()
        {
            //dirty check              
            if (vectorEarthToCamera != CameraControl.Instance.vectorEarthToCamera ||
                lastCameraFov != CameraControl.Instance.targetCamera.fieldOfView || needToShow == false ||
                CameraControl.Instance.IsInCameraShake)
            {
                vectorEarthToCamera = CameraControl.Instance.vectorEarthToCamera;
                lastCameraFov = CameraControl.Instance.targetCamera.fieldOfView;
                needToShow = _RealizeIconPosition();
            }

            // The lab particle effect tracks the icon's scale and alpha by hand, since a
            // ParticleSystem is not faded by the CanvasGroup.
            if (this.labImage.gameObject.activeSelf)
            {
                if (needToShow)
                {
                    //check (a bit ugly but do the work)
                    if (!labVfx.gameObject.activeSelf)
                    {
                        labVfx.gameObject.SetActive(true);
                    }
                    labVfx.startSize = this.transform.localScale.x * startSize;
                    var color = labVfx.startColor;
                    color.a = this.IconcontainerCanvasGroup.alpha * startAlpha;
                    labVfx.startColor = color;
                }
                else
                {
                    labVfx.gameObject.SetActive(false);
                }
            }

            // When hidden, the population animation is reset and its CanvasGroup alpha is restored
            // to 1. Later, an alpha of 0 is read as the animation having finished, so a stale 0
            // would cancel the next popup at once.
            if (needToShow == false)
            {
                if (populationAnim.gameObject.activeSelf)
                {
                    populationAnim.SetBool("Play", false);
                    populationAnim.gameObject.SetActive(false);
                    populationAnim.gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;
                }
                return;
            }

            _RealizeIconSize();
            _UpdateCopInform();

            if (!_showStartButton)
            {
                _RealizeBackImage();
            }
            // Show disaster button 
            bool showButtonCondition = DisasterManager.Instance.CheckVulnerableHPForWar(source.m_sourceId) && !source.RiotGenerated;
            // 判断当前阶段是否符合灾难
            showButtonCondition &= DisasterSequenceManager.Instance.IsGamePhaseQualified(EDisasterType.RIOT);
            // With human conflict enabled, the button appears for a living, uninfluenced city. In
            // enhanced mode the click is simulated right away, and if war auto-triggers the riot
            // fires and the button hides.
            if (GameSettings.Instance.IsEnableHumanConflict)
            {
                if (showButtonCondition)
                {
                    if (!source.GetIsDestroyed() && !source.HumanConflictInfluenced && !_isShowDisasterButton)
                    {
                        ShowDisasterButton();
                        // 自动独立引发冲突
                        if (GameSettings.Instance.IsEnhanceHumanConflict)
                        {
                            OnClickDisasterButton();
                        }
                    }

                    // 显示挑起冲突按钮
                    if (_isShowDisasterButton)
                    {
                        if (source.GetIsDestroyed() || source.HumanConflictInfluenced)
                        {
                            HideDisasterButton();
                        }
                        else if (DisasterManager.Instance.IsAutoTriggerWar())
                        {
                            source.GenerateRiot();
                            HideDisasterButton();
                        }
                        else
                        {
                            OnUpdateDisasterButtonInf();
                        }
                    }
                }
                else
                {
                    if (_isShowDisasterButton)
                    {
                        HideDisasterButton();
                    }
                }
            }
            else
            {
                if (showButtonCondition)
                {
                    if (_isShowDisasterButton)
                    {
                        HideDisasterButton();
                    }
                }
            }

            // The population popup animation starts 1 to 5 game-time units after PlayPopUpAnim is
            // called. If that window is missed, showPopupGameTime stays set and the animation
            // never starts.
            if (showPopupGameTime != -1)
            {
                if (TimeManager.Instance.gameTime - showPopupGameTime >= 1 &&
              TimeManager.Instance.gameTime - showPopupGameTime <= 5)
                {
                    OnPlayPopUpAnim();
                }
            }

            // Alpha 0 on the animator's CanvasGroup marks the end of the animation, so the object
            // is turned off and alpha reset for reuse. Going back to "EmptyState" while still
            // visible restarts playback.
            if (populationAnim.gameObject.activeSelf)
            {
                if (populationAnim.gameObject.GetComponent<CanvasGroup>().alpha == 0)
                {
                    populationAnim.SetBool("Play", false);
                    populationAnim.gameObject.SetActive(false);
                    populationAnim.gameObject.GetComponent<CanvasGroup>().alpha = 1.0f;
                }
                else if (populationAnim.GetCurrentAnimatorStateInfo(0).IsName("EmptyState"))
                {
                    populationAnim.SetBool("Play", true);
                }
            }

            // The projected-damage bar pulses between the start and end colours, and |sin| keeps
            // the blend factor within 0..1.
            if (bIsPrecastDamage) // 预计灾害亮度闪烁
            {
                var f = Mathf.Abs(Mathf.Sin(Time.timeSinceLevelLoad * preCastShinningSpeed));
                var val = (preCastShinningEnd - preCastShinningStart) * f;
                hp_value_damage.color = preCastShinningStart + val;
            }
        }

        private void _UpdateCopInform()
        {
            bool condition = false;

            if (wData != null && !WorldManager.Instance.activeReactionList.Contains(wData))
            {
                if (copCompleteAnim != null)
                {
                    if (wData.result == WorldReactionData.ResultType.SUCCESS)
                    {
                        copCompleteAnim.SetTrigger("success");
                    }
                    else
                    {
                        copCompleteAnim.SetTrigger("fail");
                    }
                }

                StartCoroutine(HideCopIconContainer());
                wData = null;
            }

            if (wData != null)
            {
                condition = true;
                _UpdateCopPanelInform();
            }
            else if (wData == null && WorldManager.Instance.activeReactionList.Count > 0)
            {
                for (int i = 0; i < WorldManager.Instance.activeReactionList.Count; i++)
                {
                    WorldReactionData wr = WorldManager.Instance.activeReactionList[i];
                    if (wr.type == WorldReactionType.COP_VOTE || wr.type == WorldReactionType.COP_SCENARIO3)
                    {
                        if (wr.holdCityId == source.m_sourceId)
                        {
                            wData = wr;
                            condition = true;
                            _UpdateCopPanelInform();
                        }
                    }
                }
            }

            if (condition && copObj.activeSelf != condition)
            {
                copObj.SetActive(condition);
            }

            if (!condition)
            {
                HideCopPopup();
            }
        }

        private IEnumerator HideCopIconContainer()
        {
            yield return new WaitForSeconds(2.5f);
            copObj.SetActive(false);
        }


        /// <summary>
        /// Picks the icon sprite and HP bar from the city's state. The health band type (0 danger,
        /// 1 caution, 2 safe) comes from CityInitHealthPoint compared with CityState1 and
        /// CityState2. Destroyed cities use sprite 9 and hide the HP bar.
        /// </summary>
        private void _RealizeBackImage()
        {
            int type = 0;
            float originalValueY = 0;
            float originalSizeDetaY = 1;
            float value = source.CityInitHealthPoint;//根据当前生命值替换图片  

            if (value <= WorldManager.Instance.CityState1) // 危险
            {
                type = 0;
                originalValueY = 0.44f;
                originalSizeDetaY = 0.97f;
            }
            else if (value <= WorldManager.Instance.CityState2) // 注意
            {
                type = 1;
                originalValueY = 0.38f;
                originalSizeDetaY = 0.98f;
            }
            else // 安全
            {
                type = 2;
                originalValueY = 0.35f;
                originalSizeDetaY = 0.98f;
            }


            if (!source.GetIsDestroyed())
            {
                if (WorldManager.Instance.PM_GetLeoLabList().Contains(source.m_sourceId))
                {
                    if (!labImage.gameObject.activeSelf)
                    {
                        labImage.gameObject.SetActive(true);
                    }
                }
                else
                {
                    labImage.gameObject.SetActive(false);
                }

                if (!iconContainer.activeSelf)
                {
                    iconContainer.SetActive(true);
                }

                float sourcePollutedValue = source.GetCityPollutionPercent();
                // The pollution percent is overwritten with 0, so only the first sprite of each
                // band is ever picked.
                sourcePollutedValue = 0;

                // 根据污染判断使用底图  修改底图为7类icon
                if (sourcePollutedValue < WorldManager.Instance.threshold_YellowCityIcon)
                {
                    // newSourceIconImg is laid out as three pollution variants per band at indices
                    // type*3..type*3+2, the destroyed sprite at 9, and band backgrounds at
                    // 10+type. The list needs at least 13 entries.
                    currentUsedImage = newSourceIconImg[0 + type * 3];
                }
                else if (sourcePollutedValue < WorldManager.Instance.threshold_RedCityIcon)
                {
                    currentUsedImage = newSourceIconImg[1 + type * 3];
                }
                else
                {
                    currentUsedImage = newSourceIconImg[2 + type * 3];
                }

                // Sprites and sizes are swapped only when the sprite changes. The band background
                // is therefore refreshed only together with the foreground sprite.
                if (this.icon.sprite != currentUsedImage)
                {
                    this.icon.sprite = currentUsedImage;
                    this.iconBack.sprite = newSourceIconImg[10 + type];
                    iconRect.sizeDelta = new Vector2(currentUsedImage.rect.width, currentUsedImage.rect.height);
                    iconBackRect.sizeDelta = new Vector2(currentUsedImage.rect.width, currentUsedImage.rect.height);
                }

                float realValue = 0f;
                Color originalHpBgColor = hp_bg.GetComponent<Image>().color;
                Color originalHpValueGreenColor = hp_value_green.color;
                if (bIsPrecastDamage == false)
                {
                    // The fill is current HP divided by CityInitHealthPoint. For example, 60 of 80
                    // gives 0.75, and the damage bar sits under it at that full value.
                    realValue = (float)source.CityHealthPoint / value;
                    hp_bg.GetComponent<Image>().color = new Color(originalHpBgColor.r, originalHpBgColor.g, originalHpBgColor.b, HP_BG_NORMAL_A);
                    hp_value_green.color = new Color(originalHpValueGreenColor.r, originalHpValueGreenColor.g, originalHpValueGreenColor.b, HP_GREEN_NORMAL_A);
                    hp_value_damage.fillAmount = realValue;
                }
                else
                {
                    // While damage is projected, the green fill shows HP after the damage, for
                    // example (60-20)/80 = 0.5. The pulsing damage bar keeps its last value, so
                    // the gap shows how much will be lost. A value of 0 would divide by zero.
                    realValue = ((float)source.CityHealthPoint - nPrecastDamageValue) / value;
                    hp_bg.GetComponent<Image>().color = new Color(originalHpBgColor.r, originalHpBgColor.g, originalHpBgColor.b, 1);
                    hp_value_green.color = new Color(originalHpValueGreenColor.r, originalHpValueGreenColor.g, originalHpValueGreenColor.b, 1);
                }

                {
                    var realWidth = currentUsedImage.rect.width;           
                    var realHeight = currentUsedImage.rect.height;
                    // The HP bar rises 13 units per band above a base of 25, for example 51 for
                    // type 2.
                    hp.anchoredPosition = new Vector2(hp.anchoredPosition.x, type * 13 + 25);
                    // Make bottom HP bar responsively small 
                    hp_bg.sizeDelta = new Vector2(realWidth * 0.88f, hp_bg.rect.height);
                 
                    // Slightly shrinken the image
                    hp_value_green.GetComponent<RectTransform>().sizeDelta = new Vector2(realWidth * 0.75f, hp_value_green.GetComponent<RectTransform>().sizeDelta.y);
                    hp_value_damage.GetComponent<RectTransform>().sizeDelta = hp_value_green.GetComponent<RectTransform>().sizeDelta;

                    if (realValue != hp_value_green.fillAmount)
                    {
                        hp_value_green.fillAmount = realValue;
                    }
                }
            }
            else
            {
                labImage.gameObject.SetActive(false);
                if (!iconContainer.activeSelf)
                {
                    iconContainer.SetActive(true);
                }

                currentUsedImage = newSourceIconImg[9];

                if (this.icon.sprite != currentUsedImage)
                {
                    this.icon.sprite = currentUsedImage;
                    this.iconBack.sprite = currentUsedImage;
                    iconRect.sizeDelta = new Vector2(currentUsedImage.rect.width, currentUsedImage.rect.height);
                    iconBackRect.sizeDelta = new Vector2(currentUsedImage.rect.width, currentUsedImage.rect.height);
                }

                if (icon.fillAmount != 1f)
                {
                    icon.fillAmount = 1;
                }

                hp.gameObject.SetActive(false);
            }

            // The damage overlay shows only during the game-time unit in which a disaster last hit
            // the city, and never when that time is 0.
            if (source.LastDamageByDisasterTime == TimeManager.Instance.gameTime && source.LastDamageByDisasterTime > 0)
            {
                if (!damageImage.gameObject.activeSelf)
                {
                    damageImage.gameObject.SetActive(true);
                }

                if (this.damageImage.sprite != currentUsedImage)
                {
                    this.damageImage.sprite = currentUsedImage;
                    damageImageRect.sizeDelta = new Vector2(currentUsedImage.rect.width, currentUsedImage.rect.height);
                }
            }
            else if (damageImage.gameObject.activeSelf)
            {
                damageImage.gameObject.SetActive(false);
            }
        }

        private void _RealizeIconSize()
        {
            // Icon scale falls linearly from 1 at MinSize FOV to 0.5 at MaxSize. When the start
            // button is shown it falls only to 0.8, because the divisor is 5 instead of 2.
            float scale = -(CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize) / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) / 2 + 1;

            if (_showStartButton)
            {
                scale = -(CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize) / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) / 5 + 1;
            }

            //[1.31f~1.9761]
            Vector3 scaleVector = new Vector3(scale, scale, 1);
            if (scaleVector != this.transform.localScale)
            {
                this.transform.localScale = scaleVector;
            }

            if (_IsCopShow)
            {
                // The COP panel's scale is divided by the icon scale, so the panel stays at
                // panelScale on screen whatever the zoom.
                copContainer.transform.localScale = new Vector3(panelScale / scale, panelScale / scale, 1);
            }
        }

        /// <summary>
        /// Reports 0 whenever the icon container is fully transparent, even if the last computed
        /// fade value was higher.
        /// </summary>
        public float IconAlpha
        {
            get
            {
                if (this.IconcontainerCanvasGroup.alpha == 0) return 0;
                return _iconAlpha;
            }
            private set
            {
                _iconAlpha = value;
            }
        }

        /// <summary>
        /// Decides whether the icon is shown this frame and places it. It returns false when the
        /// city is farther than the cutoff angle from the camera direction, or when its screen
        /// point is outside the margins. It sets IconAlpha to 0 in both cases. Otherwise it sets
        /// the fade alphas and moves the icon over the city, then returns true.
        /// </summary>
        private bool _RealizeIconPosition()
        {
            float angle = Vector3.Angle(vectorEarthToCamera, vectorEarthToSource);

            //根据相机当前的FOV计算判定线
            float rule = 80f + 2f - (CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize) / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) * 15;

            if (angle > rule)
            {
                IconAlpha = 0;
                return false;
            }

            //计算出poiont，这是一个可视化坐标
            Vector2 screenPoint = (Vector2)CameraControl.Instance.targetCamera.WorldToScreenPoint(sourceObjPoint);

            float boundOffset = 10f;

            // There is no upper bound on y, only left, right and bottom margins, so icons above
            // the top edge still count as shown.
            if (screenPoint.x > Screen.width + 40 || screenPoint.x < -40 || screenPoint.y < -60)
            {
                IconAlpha = 0;
                return false;
            }

            // displayIndex is how many degrees the city lies inside the cutoff, and it goes
            // negative only in the early-return cases, which never reach this line.
            displayIndex = rule - angle;
            // Within boundOffset (10 degrees) of the cutoff, alpha ramps linearly from 0 at the
            // cutoff to 1 ten degrees inside. For example, with rule 82 and angle 77, alpha is
            // (82-77)/10 = 0.5.
            if (angle > rule - boundOffset)
            {
                IconAlpha = (rule - angle) / boundOffset; //这是点差
                if (_showStartButton || _isShowDisasterButton)
                {
                    // Both button containers get the same alpha whenever either flag is set, so an
                    // inactive one is just assigned a value it never shows.
                    buttonContainer.GetComponent<CanvasGroup>().alpha = IconAlpha;
                    buttonContainer2.GetComponent<CanvasGroup>().alpha = IconAlpha;
                }

                this.IconcontainerCanvasGroup.alpha = IconAlpha;
                if (_IsCopShow)
                {
                    copContainer.GetComponent<CanvasGroup>().alpha = IconAlpha;
                }

                if (_IsCityShow)
                {
                    cityContainer.GetComponent<CanvasGroup>().alpha = IconAlpha;
                }

                // The city's CO2 cloud effect fades with the icon, but only while its bubble cloud
                // is on.
                if (source.CO2EffectBehaviour.CO2VFX != null && source.CO2EffectBehaviour.CO2VFX.IsBubbleCloudOn)
                {
                    source.CO2EffectBehaviour.CO2VFX.UpdateCloudVFXAlpha(IconAlpha);
                }
            }
            else
            {
                IconAlpha = 1;
                if (_showStartButton || _isShowDisasterButton)
                {
                    buttonContainer.GetComponent<CanvasGroup>().alpha = IconAlpha;
                    buttonContainer2.GetComponent<CanvasGroup>().alpha = IconAlpha;

                }

                this.IconcontainerCanvasGroup.alpha = IconAlpha;
                if (_IsCopShow)
                {
                    copContainer.GetComponent<CanvasGroup>().alpha = IconAlpha;
                }

                if (_IsCityShow)
                {
                    cityContainer.GetComponent<CanvasGroup>().alpha = IconAlpha;
                }

                if (source.CO2EffectBehaviour.CO2VFX != null && source.CO2EffectBehaviour.CO2VFX.IsBubbleCloudOn)
                {
                    source.CO2EffectBehaviour.CO2VFX.UpdateCloudVFXAlpha(IconAlpha);
                }
            }

            Vector3 position = new Vector3();
            // Converts the camera's screen point into a world position on the parent canvas plane
            // as seen by the UI camera.
            RectTransformUtility.ScreenPointToWorldPointInRectangle(this.transform.parent.GetComponent<RectTransform>(), screenPoint, UIManager.Instance.UICamera, out position);
            if (this.transform.position != position)
            {
                this.transform.position = position;
            }
            // The local position and the UI camera will make icon wayyy out of Screen 
            // adjust back to the right position
            Vector3 camPos = CameraControl.Instance.uiCamera.transform.localPosition;
            this.transform.position = position + camPos;
            return true;
        }

        public bool needToShow = false;
        private float _iconAlpha;
        public float displayIndex = 0;


        public void OnDestroyIcon()
        {
            wData = null;

            // These objects are destroyed immediately, so anything that reads the icon's
            // rectTransform or isVisible after this point has no button container to use.
            if (this.SourceSprite.gameObject != null)
            {
                GameObject.DestroyImmediate(this.SourceSprite.gameObject);
            }

            if (this.buttonContainer.gameObject != null)
            {
                GameObject.DestroyImmediate(this.buttonContainer.gameObject);
            }

            EventManager.Instance.OnClickEarth -= new EventHandler<EarthClickEventArgs>(OnClickEarth);
            EventManager.Instance.OnClickScreen -= new EventHandler<ScreenClickEventArgs>(OnClickScreen);
        }
    }
}
