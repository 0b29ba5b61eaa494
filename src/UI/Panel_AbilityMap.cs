/*
 * Drives a pannable ability map: players browse ability icons by region tab, select one to preview
 * its effect on a set of bars, and learn or unlearn it with the active button. Initialize builds
 * icons, lines, arrows and tab markers under MainPanel once. OnShowPanel then rebuilds a
 * per-region awareness cache, applies the default unlocks, opens the tab of the selected region
 * and pauses the game. Selections and activations flow through _UpdateActiveButton, which fills
 * the bars from that cache and from AbilityManager data. OnHidePanel resumes time and may turn the
 * camera toward the region of the most recent learn. A running iTween on MainPanel blocks input
 * until it finishes.
 */
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Manager;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Assets.Script.Utilities;
using Assets.Script.Cameras;
using Assets.Script.Localization;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Models;

namespace Assets.Script.UI
{
    public class Panel_AbilityMap : UIPanelBase
    {
        #region Variables

        /// <summary>
        /// A Icon Prefab
        /// </summary>
        public AbilityIcon PrefabIcon;

        /// <summary>
        /// A Line prefab
        /// </summary>
        public AbilityLine PrefabLine;

        /// <summary>
        /// A vfx container
        /// </summary>
        public GameObject VfxContainer;

        /// <summary>
        /// The default ability id.
        /// </summary>
        public int defaultAbilityId = 107;

        /// <summary>
        /// background of the table
        /// </summary>
        public GameObject abilityTableBg;

        /// <summary>
        /// The X offset in dragging.
        /// </summary>
        public float X_offset = 20;

        /// <summary>
        /// The Y offset in dragging.
        /// </summary>
        public float Y_offset = 20;

        /// <summary>
        /// The tab center points.
        /// </summary>
        public List<GameObject> tab_center_points;

        /// <summary>
        /// The CenterObj.
        /// </summary>
        public GameObject centerObj;

        /// <summary>
        /// The icon parent node.
        /// </summary>
        public GameObject IconNode;

        /// <summary>
        /// The table positions.
        /// </summary>
        public List<Transform> IconTrans;

        /// <summary>
        /// Transforms for the tree arrows; Initialize moves each under MainPanel, hides it and
        /// keeps its AbilityArrow in _arrowList for refreshes.
        /// </summary>
        public List<Transform> ArrowTrans;
        public Material GreyMaterial;

        /// <summary>
        /// Shown when the selected ability is affected by a world reaction modifier on price,
        /// carbon or profit.
        /// </summary>
        public GameObject NerfWarningText;
        /// <summary>
        /// Shared message line whose text is set per case in _UpdateActiveButton: already invested,
        /// not unlocked, or banned.
        /// </summary>
        public GameObject MediaWarningText;

        /// <summary>
        /// Hidden by _UpdateBuffDebuffWarning on each tab change whenever it is active.
        /// </summary>
        public GameObject buffDebuffWarningObj;
        public Text buffDebuffWarningText;

        /// <summary>
        /// Shown beside the not-unlocked message and hidden in the other cases of
        /// _UpdateActiveButton.
        /// </summary>
        public GameObject requirementHintText;

        /// <summary>
        /// The active button.
        /// </summary>
        public Button ActiveButton;

        /// <summary>
        /// The first selected.
        /// </summary>
        public Image FirstSelected;
        /// <summary>
        /// The second selected.
        /// </summary>
        public Image SecondSelected;
        /// <summary>
        /// The third selected.
        /// </summary>
        public Image ThirdSelected;
        /// <summary>
        /// The fourth selected.
        /// </summary>
        public Image FourthSelected;
        /// <summary>
        /// The fifth selected.
        /// </summary>
        public Image FifthSelected;
        /// <summary>
        /// The sixth selected.
        /// </summary>
        public Image SixthSelected;

        /// <summary>
        /// The main panel.
        /// </summary>
        public GameObject MainPanel;

        /// <summary>
        ///  The Continent image to show for rumor Ability
        /// </summary>
        public Image ContinentImg;

        /// <summary>
        /// The export continent image to show for export Ability
        /// </summary>
        public Image ExportContinentImg;

        /// <summary>
        /// The panel positions.
        /// </summary>
        [SerializeField]
        private List<Vector3> PanelPositions;

        /// <summary>
        /// The continent sprites.
        /// </summary>
        [SerializeField]
        protected List<Sprite> ContinentSprites;

        /// <summary>
        /// The title text.
        /// </summary>
        public Text TitleText;
        /// <summary>
        /// The description text.
        /// </summary>
        public Text DescriptionText;
        /// <summary>
        /// The description text 2.
        /// </summary>
        public Text DescriptionText2;

        /// <summary>
        /// The DFP text.
        /// </summary>
        public Text DFPText;

        /// <summary>
        /// The button text first.
        /// </summary>
        public Text ButtonText_First;
        /// <summary>
        /// The button text second.
        /// </summary>
        public Text ButtonText_Second;
        /// <summary>
        /// The button text third.
        /// </summary>
        public Text ButtonText_Third;
        /// <summary>
        /// The button text fourth.
        /// </summary>
        public Text ButtonText_Fourth;
        /// <summary>
        /// The button text fifth.
        /// </summary>
        public Text ButtonText_Fifth;
        /// <summary>
        /// The button text sixth.
        /// </summary>
        public Text ButtonText_Sixth;

        /// <summary>
        /// if show the Leo or not.
        /// </summary>
        [HideInInspector]
        public bool CanShowLeo;

        /// <summary>
        /// if show the Awareness or not.
        /// </summary>
        [HideInInspector]
        public bool CanShowAwareness;

        /// <summary>
        /// Backgrounds grouped by bar index: this one shows for bars 0 or 1, the next for bars 2 to
        /// 4, the last for bars 5 to 7, as set in _ShowBarByIndex.
        /// </summary>
        protected GameObject BarBackground_0_2;
        protected GameObject BarBackground_3_4;
        protected GameObject BarBackground_5_7;

        /// <summary>
        /// Always holds maxBarCount entries, one per "Bar_1".."Bar_8" path, with null where a bar
        /// is missing, so a bar index maps to a list position.
        /// </summary>
        [HideInInspector]
        public List<Transform> BarTransList;
        /// <summary>
        /// Current-value fill images per bar; entries are added only for bars that exist, so the
        /// index matches BarTransList only while every earlier bar is present.
        /// </summary>
        protected List<Image> BarValueList;
        /// <summary>
        /// Preview fill images per bar: the value the bar would reach if the selected ability were
        /// learnt, or 0 when it already is.
        /// </summary>
        protected List<Image> BarPValueList;
        /// <summary>
        /// Countdown overlays per bar; a null placeholder is added when a bar has no overlay,
        /// keeping these three lists aligned with each other.
        /// </summary>
        protected List<Transform> BarAwarenessGrayTransList;
        protected List<Image> BarAwarenessGrayIconList;
        protected List<Image> BarAwarenessGrayFillAmountList;

        /// <summary>
        /// Nerf markers on the profit bar (bar 0) and carbon bar (bar 1), shown when the current
        /// world reaction modifies that stat for the selected ability.
        /// </summary>
        GameObject nerf_bar_1;
        GameObject nerf_bar_2;
        /// <summary>
        /// Marker on the active button shown when the ability's current cost exceeds its original
        /// cost.
        /// </summary>
        protected GameObject nerf_price;

        /// <summary>
        /// Icons keyed by ability ID; Initialize fills it once, and selection, refresh and lookup
        /// all iterate it.
        /// </summary>
        protected Dictionary<int, AbilityIcon> _viewDic = new Dictionary<int, AbilityIcon>();
        /// <summary>
        /// One line per icon, keyed by the same ability ID and placed at the icon's position behind
        /// other children.
        /// </summary>
        protected Dictionary<int, AbilityLine> _LineDic = new Dictionary<int, AbilityLine>();
        protected List<AbilityArrow> _arrowList = new List<AbilityArrow>();
        /// <summary>
        /// Region IDs of abilities learnt while the panel is open, unique and in first-seen order;
        /// OnHidePanel uses the last entry.
        /// </summary>
        private List<int> _lastLearnAbilityBelongRegionList = new List<int>();
        /// <summary>
        /// Current tab number, 1 to 6 when chosen; PanelPositions is indexed with currentIndex - 1.
        /// </summary>
        protected int currentIndex = -1; // -1 -> not chosen yet.

        // <Region ID, Current Awareness Value>
        // Only for UI display
        protected Dictionary<int, float> regionAwarenessDic = new Dictionary<int, float>();

        /// <summary>
        /// Number of "Bar_N" slots looked up under the bar container and iterated by _HideAllBars.
        /// </summary>
        protected int maxBarCount = 8;

        /// <summary>
        /// True only while OnShowPanel selects the opening tab, so OnClickTab skips its tab sound
        /// during that time.
        /// </summary>
        bool firstEnterPanel = false;

        /// <summary>
        /// The position of main panel when dragging starts
        /// </summary>
        protected Vector3 panelStartPosition;

        /// <summary>
        /// The vector of mouse when dragging starts
        /// </summary>
        private Vector3 mouseStartPosition;

        /// <summary>
        /// Maps an ability ID, parsed from the "text" label of each child of IconNode, to that
        /// child's transform, which gives the icon's position and scale.
        /// </summary>
        [HideInInspector]
        public Dictionary<int, Transform> iconTransDic = new Dictionary<int, Transform>();

        /// <summary>
        /// Colour for tab labels that are not selected; the selected label is set to white instead.
        /// </summary>
        [SerializeField]
        public Color deselectColor;
        [SerializeField]
        public Color normalColor;

        /// <summary>
        /// Shows the localized name of the current tab.
        /// </summary>
        public Text PageNameText;

        #endregion

        #region Properties

        /// <summary>
        /// Read-only view of the list of regions touched by learns while the panel was open.
        /// </summary>
        public List<int> LastLearnAbilityBelongRegionList
        {
            get { return _lastLearnAbilityBelongRegionList; }
        }

        #endregion

        #region Primary Methods

        /// <summary>
        /// Currently selected icon or null; most display methods branch on null to show the empty
        /// state.
        /// </summary>
        protected AbilityIcon _selectedIcon;

        /// <summary>
        /// Tab center markers in tab order, so list index i belongs to tab i + 1 during drag
        /// checks.
        /// </summary>
        protected List<GameObject> tab_center_list;

        /// <summary>
        /// Drag bounds for MainPanel's local position, taken from the extremes of PanelPositions
        /// widened by X_offset and Y_offset.
        /// </summary>
        private float minLocalX;
        private float maxLocalX;
        private float minLocalY;
        private float maxLocalY;

        /// <summary>
        /// Markers and condition fill on bar 2 (awareness), reset and filled by
        /// UpdateWorldReactionMark.
        /// </summary>
        private GameObject worldReactionMark;
        private GameObject copMark;
        private Image wCondtion;

        /// <summary>
        /// The same markers on bar 3 (rumor awareness).
        /// </summary>
        private GameObject worldReactionMark_rumor;
        private GameObject copMark_rumor;
        private Image wCondtion_rumor;

        /// <summary>
        /// Flag values at the last check; _PlayAnimation compares the live flags with these to
        /// detect a change from false to true.
        /// </summary>
        private bool originalShowLeo;
        private bool originalShowAwareness;

        /// <summary>
        /// Ability IDs that are learnt, if not yet learnt, each time the panel is shown, before any
        /// player input.
        /// </summary>
        [SerializeField]
        protected List<int> initUnlockAbilityList;
        /// <summary>
        /// Debug control that OnShowPanel hides whenever it is assigned.
        /// </summary>
        public GameObject DebugActiveAll;

        // 负责控制解锁技能界面特殊Ability的动画
        private void Update()
        {
            // Icon animation containers are moved under VfxContainer in Initialize, so copying
            // MainPanel's local position here every frame keeps those effects on top of their
            // icons while the panel is dragged or tweened.
            if (VfxContainer.transform.localPosition != MainPanel.transform.localPosition)
            {
                VfxContainer.transform.localPosition = MainPanel.transform.localPosition;
            }
        }

        private void FixedUpdate()
        {
            // Popup replay is checked at a fixed rate rather than every rendered frame.
            _PlayAnimation();
        }

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.InGame_Ability;
        }

        /// <summary>
        /// StopGame makes OnShowPanel pause the game and OnHidePanel resume it.
        /// </summary>
        public override UITimeType GetTimeType()
        {
            return UITimeType.StopGame;
        }

        public override void OnShowPanel()
        {
            // The cache holds research awareness plus potential awareness per region, or 0 for
            // destroyed regions; for example 30 research plus 12 potential gives 42.
            firstEnterPanel = true;

            //cache
            regionAwarenessDic.Clear();
            var itR = WorldManager.Instance.GetRegionDictionary().GetEnumerator();
            while (itR.MoveNext())
            {
                var pair = itR.Current;

                float awareness = pair.Value.GetRegionResearchAwarenessPoints();
                if (pair.Value.GetRegionDestroyed())
                    awareness = 0;
                else
                    awareness += pair.Value.PotentialAwareness;

                regionAwarenessDic.Add(pair.Key, awareness);
            }

            // The -1 and 1 assignments are overwritten before use; only ChooseIndex's result
            // decides the opening tab.
            int temp = -1;
            //init.
            _Reset();

            // Called before the tab is chosen and again after it, so the flags are fresh both
            // during tab selection and for the following FixedUpdate popup check.
            _UpdateShowIconLimitation();

            temp = 1;

            //跳转到打开的region
            temp = ChooseIndex();
            // ChooseIndex returns a region ID, used directly as a tab number: region 3 snaps the
            // panel to PanelPositions[2] and opens tab 3. A result of 0 matches no case, leaving
            // the tab unchanged.
            if (temp != -1)
            {
                switch (temp)
                {
                    case 1:
                        MainPanel.transform.localPosition = PanelPositions[0];
                        OnChooseTab(1, true);
                        break;
                    case 2:
                        MainPanel.transform.localPosition = PanelPositions[1];
                        OnChooseTab(2, true);
                        break;
                    case 3:
                        MainPanel.transform.localPosition = PanelPositions[2];
                        OnChooseTab(3, true);
                        break;
                    case 4:
                        MainPanel.transform.localPosition = PanelPositions[3];
                        OnChooseTab(4, true);
                        break;
                    case 5:
                        MainPanel.transform.localPosition = PanelPositions[4];
                        OnChooseTab(5, true);
                        break;
                    case 6:
                        MainPanel.transform.localPosition = PanelPositions[5];
                        OnChooseTab(6, true);
                        break;
                }
            }

            firstEnterPanel = false;
            _UpdateShowIconLimitation();
            _RefreshAllDisplay();
            _UpdateActiveButton();

            // Cleared after _Reset, so regions recorded by the default unlock pass are dropped and
            // only abilities activated while the panel is open steer the camera on hide.
            _lastLearnAbilityBelongRegionList.Clear();

            //是否关闭时间
            switch (GetTimeType())
            {
                case UITimeType.StopGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);
                    break;
                case UITimeType.StartGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_START);
                    break;
                case UITimeType.EndGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_END);
                    break;
                default:
                    break;
            }
            if (null != DebugActiveAll)
            {
                DebugActiveAll.SetActive(false);
            }
        }

        public override void OnHidePanel()
        {
            // Snapshotting the flags here keeps _PlayAnimation idle until the next show changes
            // them, so a popup plays once per transition.
            originalShowLeo = CanShowLeo;
            originalShowAwareness = CanShowAwareness;

            if (GetTimeType() == UITimeType.StopGame)
            {
                // Time resumes only if no other open panel still needs the game stopped.
                if (!UIManager.Instance.NeedStopTime()) TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            }

            // Uses the region of the last distinct region recorded; for learns in regions 2, 4 and
            // then 2 again the list is [2, 4] and the camera considers region 4.
            if (_lastLearnAbilityBelongRegionList.Count > 0)
            {
                var region = WorldManager.Instance.GetRegionDictionary()[_lastLearnAbilityBelongRegionList[_lastLearnAbilityBelongRegionList.Count - 1]];

                Vector3 lastLinkPointWorldPos = region.linkPointObject.transform.position;
                Vector2 lastLinkPointScreenPos = CameraControl.Instance.targetCamera.WorldToScreenPoint(lastLinkPointWorldPos);

                Vector3 logPos = (region.linkPointObject.transform.position - CameraControl.Instance.EarthCenterPosition);
                Vector3 initPositionDir = (CameraControl.Instance.cameraContainer.transform.position - CameraControl.Instance.EarthCenterPosition);
                float factDelta = Vector3.Angle(initPositionDir, logPos);
                // The allowed angle narrows as the field of view grows: at MinSize it is 82
                // degrees and at MaxSize 67, and the check below uses 60 percent of that, so about
                // 49.2 to 40.2 degrees.
                float validDelta = 82f - (CameraControl.Instance.targetCamera.fieldOfView - CameraControl.Instance.MinSize) / (CameraControl.Instance.MaxSize - CameraControl.Instance.MinSize) * 15f;

                // The camera refocuses when the link point is too far round the globe from the
                // camera direction, or its screen point lies more than 40 pixels past the left or
                // right edge or 60 pixels below the bottom.
                if (factDelta > validDelta * 0.6f || lastLinkPointScreenPos.x > Screen.width + 40f || lastLinkPointScreenPos.x < -40f || lastLinkPointScreenPos.y < -60f)
                {
                    CameraControl.Instance.SetCameraLookEarthPosition(region.linkPointObject.transform.position, CameraControl.Instance.targetCamera.fieldOfView);
                }
                WorldManager.Instance.SetCurrentSelectRegion(region.regionId);
                WorldManager.Instance.WaitRoundForCalcUpLimitTemperature = true;
            }
        }

        /// <summary>
        /// Records the start positions of panel and mouse; OnPanelBgOnDrag works from this
        /// snapshot, not from frame-to-frame deltas.
        /// </summary>
        protected virtual void OnPanelBgOnBeginDrag(PointerEventData data)
        {
            panelStartPosition = MainPanel.transform.localPosition;
            mouseStartPosition = Input.mousePosition;
        }

        protected virtual void OnPanelBgOnDrag(PointerEventData data)
        {
            // The panel moves by the total mouse offset since the drag began and is clamped to the
            // bounds from Initialize, e.g. a start x of -300 plus 500 with maxLocalX 320 becomes
            // 320.
            Vector3 drawPos = panelStartPosition + (Input.mousePosition - mouseStartPosition);
            if (drawPos.x < minLocalX) drawPos.x = minLocalX;
            if (drawPos.x > maxLocalX) drawPos.x = maxLocalX;
            if (drawPos.y < minLocalY) drawPos.y = minLocalY;
            if (drawPos.y > maxLocalY) drawPos.y = maxLocalY;

            MainPanel.transform.localPosition = drawPos;

            // Any tab marker other than the current one whose screen point falls inside
            // centerObj's rectangle becomes the current tab, without a tween, so the page text and
            // bars follow the drag.
            for (int i = 0; i < tab_center_list.Count; i++)
            {
                if (i == currentIndex - 1)
                    continue;
                if (RectTransformUtility.RectangleContainsScreenPoint(centerObj.GetComponent<RectTransform>(), UIManager.Instance.UICamera.WorldToScreenPoint(tab_center_list[i].transform.position), UIManager.Instance.UICamera))
                {
                    OnChooseTab(i + 1, false);
                }
            }
        }

        protected virtual void OnPanelBgOnEndDrag(PointerEventData data)
        {
            // Tweens the panel from wherever the drag left it to the current tab's stored
            // position.
            OnChooseTab(currentIndex, true);
        }

        /// <summary>
        /// Raises the click close button event.
        /// </summary>
        public void OnClickClose()
        {
            // The close sound plays even when the call is ignored because a tween is running.
            SoundManager.PlaySFX("ui_close");
            if (IsAnimPlaying())
            {
                return;
            }

            UIManager.Instance.ShowPanel(GetPanelType(), false, false);
        }

        /// <summary>
        /// Raises the click tab event.
        /// </summary>
        /// <param name="tabId">Tab Id.</param>
        public virtual void OnClickTab(int tabId)
        {
            if (IsAnimPlaying())
            {
                return;
            }

            // firstEnterPanel keeps this silent while OnShowPanel is still choosing the opening
            // tab.
            if (!firstEnterPanel)
            {
                SoundManager.PlaySFX("ui_tab");
            }

            OnChooseTab(tabId);
        }

        /// <summary>
        /// Triggered when a Tab has been Clicked By player
        /// </summary>
        /// <param name="tabId"></param>
        public void OnChooseTab(int tabId, bool PlayAnimation = true)
        {
            //destroy animation.
            if (MainPanel.GetComponent<iTween>() != null)
            {
                // Removing a running tween lets the next move start from the current position; it
                // also clears the IsAnimPlaying input guard.
                Destroy(MainPanel.GetComponent<iTween>());
            }

            currentIndex = tabId;
            _SetPageDefaultDisplay(PlayAnimation);
        }

        protected virtual void _InitDefaultUnlockAbility()
        {
            // For each default ID the ability is learnt if needed, its region is recorded when it
            // has an icon, and the cached awareness is adjusted as in ActiveAbility.
            for (int i = 0; i < initUnlockAbilityList.Count; i++)
            {
                int abilityId = initUnlockAbilityList[i];
                LearntAbility learntAbility = AbilityManager.Instance.AbilityDictionary[abilityId];

                if (!_HasLearnt(abilityId))
                {
                    AbilityManager.Instance.GenerateAbility(abilityId, false);
                }

                if (_viewDic.ContainsKey(abilityId))
                {
                    _InsertLastLearnAbilityByRegionId(abilityId);
                }

                //简化版的技能显示
                switch (learntAbility.skillType)
                {
                    case SkillType.PRODUCT:
                        // Awareness is added only when the region has no awareness-prevent entry
                        // or its remaining turns are 0 or less; for example cache 20 plus
                        // awarenessTotal 15 gives 35.
                        if (!AbilityManager.Instance.LearntAwarenessPreventRise.ContainsKey(learntAbility.belongRegionId) || AbilityManager.Instance.LearntAwarenessPreventRise[learntAbility.belongRegionId].stopAwarenessTurn <= 0)
                        {
                            regionAwarenessDic[learntAbility.belongRegionId] += learntAbility.awarenessTotal;
                        }
                        break;
                    // Import/export abilities change awareness in the importing region, not the
                    // region the ability belongs to.
                    case SkillType.IMPORT_EXPORT:
                        if (!AbilityManager.Instance.LearntAwarenessPreventRise.ContainsKey(learntAbility.ImportRegionId) || AbilityManager.Instance.LearntAwarenessPreventRise[learntAbility.ImportRegionId].stopAwarenessTurn <= 0)
                        {
                            regionAwarenessDic[learntAbility.ImportRegionId] += learntAbility.awarenessTotal;
                        }
                        break;
                    case SkillType.RUMOR_AWARENESS:
                        // Rumor abilities always lower awareness by the absolute total, floored at
                        // 0: cache 30 with awarenessTotal -50 becomes 0.
                        regionAwarenessDic[learntAbility.belongRegionId] -= Mathf.Abs(learntAbility.awarenessTotal);
                        if (regionAwarenessDic[learntAbility.belongRegionId] < 0) regionAwarenessDic[learntAbility.belongRegionId] = 0;
                        break;
                }
            }

            // Redrawing is skipped when the list is empty, since nothing changed.
            if (initUnlockAbilityList.Count > 0)
            {
                _RefreshAllDisplay();
                _UpdateActiveButton();
            }
        }

        /// <summary>
        /// Runs every ability not yet learnt through ActiveAbility, one after another, with the
        /// same sound, cache and redraw work each time.
        /// </summary>
        public void Debug_OnClickActiveAll()
        {
            foreach (var elt in AbilityManager.Instance.AbilityDictionary)
            {
                var iAbilityId = elt.Key;
                if (AbilityManager.Instance.LearntAbilities.Contains(iAbilityId))
                {
                    continue;
                }

                ActiveAbility(iAbilityId);
            }
        }

        /// <summary>
        /// Active интерфейс click
        /// </summary>
        public virtual void OnClickActiveButton()
        {
            // The learn sound plays before the tween guard, so it is heard even if the click is
            // ignored.
            SoundManager.PlaySFX("ui_ingame_learn");
            if (IsAnimPlaying())
            {
                return;
            }

            ActiveAbility(this._selectedIcon.ID);
        }

        /// <summary>
        /// Toggles the ability: learns it if not learnt, otherwise unlearns it. The icon plays its
        /// learn animation and its region is recorded, then the cached awareness is adjusted by
        /// skill type and the map and button are redrawn.
        /// </summary>
        void ActiveAbility(int nAbilityId)
        {
            LearntAbility learntAbility = AbilityManager.Instance.AbilityDictionary[nAbilityId];

            InternalSoundManager.Instance.AddSkill(learntAbility.ID);
            if (!_HasLearnt(nAbilityId))
            {
                AbilityManager.Instance.GenerateAbility(nAbilityId, true);
            }
            else
            {
                AbilityManager.Instance.DegenerateAbility(nAbilityId);
            }

            if (_viewDic.ContainsKey(nAbilityId))
            {
                _viewDic[nAbilityId].PlayAbilityLearnAnim();
                _InsertLastLearnAbilityByRegionId(nAbilityId);
            }

            //简化版的技能显示
            switch (learntAbility.skillType)
            {
                case SkillType.PRODUCT:
                    // The same rule as the default unlock pass, but using WorldManager's countdown
                    // check: no increase while the region's awareness-prevent countdown runs.
                    if (!WorldManager.Instance.IsInAwarenessPreventCountDown(learntAbility.belongRegionId))
                    {
                        regionAwarenessDic[learntAbility.belongRegionId] += learntAbility.awarenessTotal;
                    }
                    break;
                case SkillType.IMPORT_EXPORT:
                    if (!WorldManager.Instance.IsInAwarenessPreventCountDown(learntAbility.ImportRegionId))
                    {
                        regionAwarenessDic[learntAbility.ImportRegionId] += learntAbility.awarenessTotal;
                    }
                    break;
                case SkillType.RUMOR_AWARENESS:
                    regionAwarenessDic[learntAbility.belongRegionId] -= Mathf.Abs(learntAbility.awarenessTotal);
                    if (regionAwarenessDic[learntAbility.belongRegionId] < 0) regionAwarenessDic[learntAbility.belongRegionId] = 0;
                    break;

                // Starting the countdown here is what later blocks awareness increases for this
                // region in the PRODUCT and IMPORT_EXPORT cases above.
                case SkillType.AWARENESS_PREVENT_RISE:
                    WorldManager.Instance.CountDownAwarenessPrevent(learntAbility.belongRegionId);
                    EventManager.Instance.DispatchEvent(new AwarenessCountDownBeginEventArgs(learntAbility.belongRegionId));
                    break;
                case SkillType.AWARENESS_PREVENT_DISASTER:
                    break;
                case SkillType.AWARENESS_REDUCE:
                    break;
            }

            // Icons, lines and arrows are redrawn before the button so they show the new learnt
            // state.
            _RefreshAllDisplay();
            _UpdateActiveButton();
        }



        /// <summary>
        /// Triggered when an ability icon has been clicked
        /// </summary>
        /// <param name="abilityIcon"></param>
        public virtual void OnSelectAbility(AbilityIcon abilityIcon)
        {
            if (IsAnimPlaying())
            {
                return;
            }

            // The selection sound plays only when the panel is settled at the current tab's
            // position (within 0.01), not while it sits at a dragged offset.
            Vector3 deltaPos = currentIndex > 0 ? MainPanel.transform.localPosition - PanelPositions[currentIndex - 1] : Vector3.zero;
            if (deltaPos.magnitude < 0.01f)
            {
                SoundManager.PlaySFX("ui_ingame_skill");
            }

            // Deselecting first clears every selection frame and passes through the empty state,
            // so only one icon stays highlighted.
            _DeselectAllAbilities();
            abilityIcon.SelectedImg.gameObject.SetActive(true);

            _selectedIcon = abilityIcon;

            _UpdateActiveButton();

            // All three texts come from the AbilityUIStatic row with the icon's ID, run through
            // localization.
            TitleText.text = LocalizationManager.Instance.GetText(Singleton<StaticDataManager>.GetInstance().Get<AbilityUIStatic>(_selectedIcon.ID).LocName);
            DescriptionText.text = LocalizationManager.Instance.GetText(Singleton<StaticDataManager>.GetInstance().Get<AbilityUIStatic>(_selectedIcon.ID).LocExplain);
            DescriptionText2.text = LocalizationManager.Instance.GetText(Singleton<StaticDataManager>.GetInstance().Get<AbilityUIStatic>(_selectedIcon.ID).LocDescription);
        }

        /// <summary>
        /// Triggered When Ability icon has been clicked by Tutorials.
        /// </summary>
        /// <returns>The selected ability icon.</returns>
        /// <param name="abilityId">Ability identifier.</param>
        public AbilityIcon OnGetAbilityIcon(int abilityId)
        {
            // Scans the icon values for a matching ID; returns null if no icon was created for it.
            AbilityIcon icon = null;

            foreach (var data in _viewDic.Values)
            {
                if (data.ID == abilityId)
                {
                    icon = data;
                    break;
                }
            }

            return icon;
        }

        /// <summary>
        /// Triggered When Ability has been Selected By Tutorials.
        /// </summary>
        /// <returns>The selected ability.</returns>
        /// <param name="abilityId">Ability id.</param>
        public AbilityIcon OnSelectAbility(int abilityId)
        {
            // Unlike the icon overload, this one always plays the sound and returns null while a
            // tween runs; abilityId must have an icon in _viewDic.
            SoundManager.PlaySFX("ui_ingame_skill");
            if (IsAnimPlaying())
            {
                return null;
            }

            AbilityIcon icon = null;

            foreach (var data in _viewDic.Values)
            {
                if (data.ID == abilityId)
                {
                    icon = data;
                    break;
                }
            }

            _DeselectAllAbilities();
            icon.SelectedImg.gameObject.SetActive(true);

            _selectedIcon = icon;

            _UpdateActiveButton();

            TitleText.text = LocalizationManager.Instance.GetText(Singleton<StaticDataManager>.GetInstance().Get<AbilityUIStatic>(_selectedIcon.ID).LocName);
            DescriptionText.text = LocalizationManager.Instance.GetText(Singleton<StaticDataManager>.GetInstance().Get<AbilityUIStatic>(_selectedIcon.ID).LocExplain);
            DescriptionText2.text = LocalizationManager.Instance.GetText(Singleton<StaticDataManager>.GetInstance().Get<AbilityUIStatic>(_selectedIcon.ID).LocDescription);

            return _selectedIcon;
        }

        /// <summary>
        /// 选择打开region的技能界面
        /// </summary>
        protected virtual int ChooseIndex()
        {
            // 0 means no region is selected; OnShowPanel then opens no tab.
            int result = 0;//do nothing

            // Also marks that the ability map has been opened at least once.
            if (!WorldManager.Instance.hasOpenedAbility)
            {
                WorldManager.Instance.hasOpenedAbility = true;
            }
            if (WorldManager.Instance.GetCurrentSelectRegion() != -1)
            {
                result = WorldManager.Instance.GetCurrentSelectRegion();
            }
            return result;
        }

        /// <summary>
        /// 固定帧率控制解锁界面动画
        /// </summary>
        private void _PlayAnimation()
        {
            // Nothing to do until a flag changes; the flags are stored again at the end, so each
            // change is handled once.
            if (CanShowLeo == originalShowLeo && CanShowAwareness == originalShowAwareness)
            {
                return;
            }
            foreach (var ability in _viewDic.Values)
            {
                // Toggling the Animation component off and on before any replay resets its state.
                ability.ShowPopup.enabled = false;
                ability.ShowPopup.enabled = true;
                // Leo rumor icons replay their popup only when CanShowLeo has just become true;
                // icons with alpha 0 or a popup already playing are skipped.
                if (CanShowLeo && CanShowLeo != originalShowLeo)
                {
                    if (AbilityManager.Instance.AbilityDictionary[ability.ID].skillType == SkillType.RUMOR_LEO || AbilityManager.Instance.AbilityDictionary[ability.ID].skillType == SkillType.RUMOR_SLOWDOWN_LEO)
                    {
                        if (ability.iconImg.GetComponent<CanvasGroup>().alpha == 0 || ability.ShowPopup.isPlaying)
                        {
                            continue;
                        }
                        // After Play, every clip is rewound to time 0 so the popup starts from its
                        // first frame.
                        ability.ShowPopup.Play();
                        foreach (AnimationState clip in ability.ShowPopup)
                        {
                            clip.time = 0.0f;
                        }
                    }
                }
                // Rumor awareness icons replay when CanShowAwareness has just become true, with
                // the same skip rules.
                if (CanShowAwareness && CanShowAwareness != originalShowAwareness && AbilityManager.Instance.AbilityDictionary[ability.ID].skillType == SkillType.RUMOR_AWARENESS)
                {
                    if (ability.iconImg.GetComponent<CanvasGroup>().alpha == 0 || ability.ShowPopup.isPlaying)
                    {
                        continue;
                    }
                    ability.ShowPopup.Play();
                    foreach (AnimationState clip in ability.ShowPopup)
                    {
                        clip.time = 0.0f;
                    }
                }
            }
            originalShowLeo = CanShowLeo;
            originalShowAwareness = CanShowAwareness;
        }

        private void _UpdateShowIconLimitation()
        {
            // Leo rumor popups stay hidden while Leo's remaining moving time still equals its full
            // limit.
            if (CharacterManager.Instance.Leo.MovingTimeLeft == CharacterManager.Instance.LeoMovingLimit)
            {
                CanShowLeo = false;
            }
            else
            {
                CanShowLeo = true;
            }
            // Awareness rumor popups are hidden only when all three hold: medial skill not
            // unlocked at start, CCS tutorial not yet run, and the global InitialBioccs value 0.
            if (!WorldManager.Instance.IsMedialSkillUnlockAtBegin() && !SequenceManager.Instance.IsCcsTutorialHappened && Singleton<StaticDataManager>.Instance.Get<GlobalTableStatic>(WorldManager.Instance.GlobalTableReadLine).InitialBioccs == 0)
            {
                CanShowAwareness = false;
            }
            else
            {
                CanShowAwareness = true;
            }
        }

        public override void Initialize()
        {
            // The background, arrows, tab markers, icons and lines are all moved under MainPanel
            // so one position change pans the whole map.
            abilityTableBg.transform.SetParent(MainPanel.transform);
            abilityTableBg.transform.localPosition = abilityTableBg.transform.localPosition;
            abilityTableBg.transform.localScale = abilityTableBg.transform.localScale;
            abilityTableBg.SetActive(true);

            tab_center_list = new List<GameObject>();

            //计算最小滑动范围
            minLocalX = maxLocalX = minLocalY = maxLocalY = 0;
            foreach (var item in PanelPositions)
            {
                if (minLocalX == 0 || item.x < minLocalX) minLocalX = item.x;
                if (maxLocalX == 0 || item.x > maxLocalX) maxLocalX = item.x;
                if (minLocalY == 0 || item.y < minLocalY) minLocalY = item.y;
                if (maxLocalY == 0 || item.y > maxLocalY) maxLocalY = item.y;
            }
            minLocalX -= X_offset;
            maxLocalX += X_offset;
            minLocalY -= Y_offset;
            maxLocalY += Y_offset;

            iconTransDic.Clear();

            if (ArrowTrans != null)
            {
                foreach (var item in ArrowTrans)
                {
                    item.SetParent(MainPanel.transform);
                    item.localPosition = item.localPosition;
                    item.localScale = item.localScale;
                    item.gameObject.SetActive(false);
                    _arrowList.Add(item.transform.GetComponent<AbilityArrow>());
                }
            }

            // Only children with a "text" label holding an integer register a position; empty or
            // non-numeric labels are skipped, and a repeated ID makes Dictionary.Add throw.
            int childCount = IconNode.transform.childCount;
            for (int i = 0; i < childCount; ++i)
            {
                Transform child = IconNode.transform.GetChild(i).FindChild("text");
                if (child != null)
                {
                    Text text = child.GetComponent<Text>();
                    if (text.text != string.Empty)
                    {
                        int iconId = -1;
                        if (int.TryParse(text.text, out iconId))
                        {
                            iconTransDic.Add(iconId, IconNode.transform.GetChild(i));
                        }
                    }
                }
            }
            //挂tab
            for (int i = 0; i < tab_center_points.Count; i++)
            {
                tab_center_points[i].transform.SetParent(MainPanel.transform);
                tab_center_points[i].transform.localPosition = tab_center_points[i].transform.localPosition;
                tab_center_points[i].transform.localScale = tab_center_points[i].transform.localScale;
                tab_center_points[i].SetActive(false);
                tab_center_list.Add(tab_center_points[i]);
            }

            // Every ability with a registered position gets an icon and a line; abilities without
            // one get a logged warning and no icon, so they never reach _viewDic or _LineDic.
            foreach (var item in AbilityManager.Instance.AbilityDictionary.Values)
            {
                Transform t = null;
                if (iconTransDic.ContainsKey(item.ID))
                {
                    t = iconTransDic[item.ID];

                    AbilityIcon icon = UnityEngine.Object.Instantiate(PrefabIcon);
                    icon.name = "AbilityIcon_" + item.ID;
                    icon.ID = item.ID;
                    icon.transform.SetParent(MainPanel.transform);
                    icon.transform.localPosition = t.localPosition;
                    icon.transform.localScale = t.localScale;

                    // Drag handlers on each icon let a drag that starts on an icon pan the map
                    // just like the background.
                    InputListener.Get(icon.gameObject).onBeginDrag += OnPanelBgOnBeginDrag;
                    InputListener.Get(icon.gameObject).onDrag += OnPanelBgOnDrag;
                    InputListener.Get(icon.gameObject).onEndDrag += OnPanelBgOnEndDrag;

                    AbilityLine Line = UnityEngine.Object.Instantiate(PrefabLine);
                    Line.ID = item.ID;
                    Line.transform.SetParent(MainPanel.transform);
                    Line.transform.localPosition = t.localPosition;
                    Line.transform.localScale = Vector3.one;
                    // Sibling index 0 draws the line first under MainPanel, so it sits behind the
                    // icons.
                    Line.transform.SetSiblingIndex(0);

                    // The icon's animation container moves to VfxContainer, which Update keeps
                    // aligned with MainPanel.
                    icon.AnimationContainer.transform.SetParent(VfxContainer.transform);
                    icon.Parent = this;
                    Line.Parent = this;
                    Line.Initialize();

                    _viewDic.Add(icon.ID, icon);
                    _LineDic.Add(Line.ID, Line);
                }
                else
                {
                    int posIndex = 0;
                    posIndex = Singleton<StaticDataManager>.GetInstance().Get<AbilityUIStatic>(item.ID).UiPosition;
                    t = IconTrans[posIndex];
                    Debug.LogWarningFormat("---this might cause something wrong with Transform Analyzing---ability id = {0}", item.ID);
                }
            }


            Transform redBg = transform.FindChild("RightContainer/BarContainer/img_bg_red");
            if (null != redBg)
                BarBackground_0_2 = redBg.gameObject;

            Transform blueBg = transform.FindChild("RightContainer/BarContainer/img_bg_blue");
            if (null != blueBg)
                BarBackground_3_4 = blueBg.gameObject;

            Transform blueBg2 = transform.FindChild("RightContainer/BarContainer/img_bg_blue2");
            if (null != blueBg2)
                BarBackground_5_7 = blueBg2.gameObject;

            BarTransList = new List<Transform>();
            BarValueList = new List<Image>();
            BarPValueList = new List<Image>();
            BarAwarenessGrayTransList = new List<Transform>();
            BarAwarenessGrayIconList = new List<Image>();
            BarAwarenessGrayFillAmountList = new List<Image>();

            // Bars are found as "Bar_1" to "Bar_8", stored at indexes 0 to 7.
            for (int i = 0; i < this.maxBarCount; ++i)
            {
                BarTransList.Add(transform.FindChild(string.Concat("RightContainer/BarContainer/Bar_", (i + 1).ToString())));
                if (BarTransList[i] != null)
                {
                    BarValueList.Add(BarTransList[i].FindChild("barValue").GetComponent<Image>());
                    BarPValueList.Add(BarTransList[i].FindChild("barPValue").GetComponent<Image>());

                    Transform awarenessGrayTrans = BarTransList[i].FindChild("prgsbar_stop_awa_gray");
                    BarAwarenessGrayTransList.Add(awarenessGrayTrans);
                    if (awarenessGrayTrans != null)
                    {
                        BarAwarenessGrayFillAmountList.Add(awarenessGrayTrans.FindChild("barValue").GetComponent<Image>());
                        BarAwarenessGrayIconList.Add(awarenessGrayTrans.FindChild("ico_awa_gray").GetComponent<Image>());
                    }
                    else
                    {
                        BarAwarenessGrayFillAmountList.Add(null);
                        BarAwarenessGrayIconList.Add(null);
                    }
                }
            }

            // These lookups assume bars 0 to 3 exist and each has the named child.
            nerf_bar_1 = BarTransList[0].FindChild("nerfObj").gameObject;
            nerf_bar_2 = BarTransList[1].FindChild("nerfObj").gameObject;
            nerf_price = ActiveButton.transform.FindChild("nerfObj").gameObject;

            worldReactionMark = BarTransList[2].FindChild("WdReaction").gameObject;
            copMark = BarTransList[2].FindChild("COP").gameObject;
            wCondtion = BarTransList[2].FindChild("barValueCondition").GetComponent<Image>();

            worldReactionMark_rumor = BarTransList[3].FindChild("WdReaction").gameObject;
            copMark_rumor = BarTransList[3].FindChild("COP").gameObject;
            wCondtion_rumor = BarTransList[3].FindChild("barValueCondition").GetComponent<Image>();
        }

        private void _Reset()
        {
            // Default unlocks run before the drag handlers are attached to the background.
            _InitDefaultUnlockAbility();
            InputListener.Get(abilityTableBg).onBeginDrag += OnPanelBgOnBeginDrag;
            InputListener.Get(abilityTableBg).onDrag += OnPanelBgOnDrag;
            InputListener.Get(abilityTableBg).onEndDrag += OnPanelBgOnEndDrag;
        }

        protected virtual void InitialButtonState()
        {
            // Clears every tab highlight so _SetPageDefaultDisplay can highlight just the current
            // one.
            FirstSelected.gameObject.SetActive(false);
            SecondSelected.gameObject.SetActive(false);
            ThirdSelected.gameObject.SetActive(false);
            FourthSelected.gameObject.SetActive(false);
            FifthSelected.gameObject.SetActive(false);
            SixthSelected.gameObject.SetActive(false);

            ButtonText_First.color = deselectColor;
            ButtonText_Second.color = deselectColor;
            ButtonText_Third.color = deselectColor;
            ButtonText_Fourth.color = deselectColor;
            ButtonText_Fifth.color = deselectColor;
            ButtonText_Sixth.color = deselectColor;

            ButtonText_First.GetComponent<Shadow>().enabled = false;
            ButtonText_Second.GetComponent<Shadow>().enabled = false;
            ButtonText_Third.GetComponent<Shadow>().enabled = false;
            ButtonText_Fourth.GetComponent<Shadow>().enabled = false;
            ButtonText_Fifth.GetComponent<Shadow>().enabled = false;
            ButtonText_Sixth.GetComponent<Shadow>().enabled = false;
        }

        protected virtual void _SetPageDefaultInfo()
        {
            // Keys are built from the tab number, so tab 3 reads "LOC_Ability_Tab_Explain_3",
            // "LOC_Ability_Tab_Description_3" and "LOC_UI_Ability_Tab_3".
            TitleText.text = LocalizationManager.Instance.GetText("LOC_Ability_Tab_Explain_" + currentIndex);
            DescriptionText.text = LocalizationManager.Instance.GetText("LOC_Ability_Tab_Description_" + currentIndex);
            PageNameText.text = LocalizationManager.Instance.GetText("LOC_UI_Ability_Tab_" + currentIndex);
            DescriptionText2.text = string.Empty;
        }

        private void _SetPageDefaultDisplay(bool PlayAnimation = true)
        {
            // Clearing the selection first means the page opens in its empty state, with no active
            // button and no bars.
            _DeselectAllAbilities();
            _SetPageDefaultInfo();

            //Reset buttons
            InitialButtonState();
            //Change Button Display
            switch (currentIndex)
            {
                case 1:
                    FirstSelected.gameObject.SetActive(true);
                    ButtonText_First.color = Color.white;
                    ButtonText_First.GetComponent<Shadow>().enabled = true;
                    break;
                case 2:
                    SecondSelected.gameObject.SetActive(true);
                    ButtonText_Second.color = Color.white;
                    ButtonText_Second.GetComponent<Shadow>().enabled = true;
                    break;
                case 3:
                    ThirdSelected.gameObject.SetActive(true);
                    ButtonText_Third.color = Color.white;
                    ButtonText_Third.GetComponent<Shadow>().enabled = true;
                    break;
                case 4:
                    FourthSelected.gameObject.SetActive(true);
                    ButtonText_Fourth.color = Color.white;
                    ButtonText_Fourth.GetComponent<Shadow>().enabled = true;
                    break;
                case 5:
                    FifthSelected.gameObject.SetActive(true);
                    ButtonText_Fifth.color = Color.white;
                    ButtonText_Fifth.GetComponent<Shadow>().enabled = true;
                    break;
                case 6:
                    SixthSelected.gameObject.SetActive(true);
                    ButtonText_Sixth.color = Color.white;
                    ButtonText_Sixth.GetComponent<Shadow>().enabled = true;
                    break;
                default:
                    break;
            }

            //需要动画
            if (PlayAnimation && MainPanel.transform.localPosition != PanelPositions[currentIndex - 1])
            {
                iTween.MoveTo(MainPanel, iTween.Hash(
                    "position", PanelPositions[currentIndex - 1],
                    "isLocal", true,
                    "speed", 3000f,
                    "easetype", iTween.EaseType.linear,
                    "looptype", iTween.LoopType.none));
            }

            //Show icons
            ContinentImg.gameObject.SetActive(false);
            ExportContinentImg.gameObject.SetActive(false);
            _UpdateBuffDebuffWarning(currentIndex);
            _ShowPageBars(currentIndex);
        }

        /// <summary>
        /// The region argument is not read; the warning object is simply hidden when active.
        /// </summary>
        private void _UpdateBuffDebuffWarning(int regionId)
        {
            if (buffDebuffWarningObj.activeSelf)
            {
                buffDebuffWarningObj.SetActive(false);
            }
        }

        /// <summary>
        /// True while an iTween component is on MainPanel; close, tab, select and activate calls
        /// are ignored then.
        /// </summary>
        public bool IsAnimPlaying()
        {
            if (MainPanel.GetComponent<iTween>() != null)
            {
                return true;
            }

            return false;
        }

        protected bool _HasLearnt(int abilityId)
        {
            return AbilityManager.Instance.LearntAbilities.Contains(abilityId);
        }

        protected virtual void _ShowPageBars(int regionId)
        {
            // With nothing selected every bar is hidden.
            if (null == _selectedIcon)
            {
                _ShowBarByIndex(null);
                return;
            }

            float destructPoint = 0f;
            float profitPoint = 0f;

            // Carbon and profit add the region's product and import/export UI totals; a profit of
            // 40 with AbilityMenuBarMax 200 fills bar 0 to 0.2.
            if (AbilityManager.Instance.LearntProductAbilities.ContainsKey(regionId))
            {
                destructPoint = AbilityManager.Instance.LearntProductAbilities[regionId].UICarbonShow;
                profitPoint = AbilityManager.Instance.LearntProductAbilities[regionId].UIProfitShow;
            }
            if (AbilityManager.Instance.LearntImpExpAbilities.ContainsKey(regionId))
            {
                destructPoint += AbilityManager.Instance.LearntImpExpAbilities[regionId].UICarbonShow;
                profitPoint += AbilityManager.Instance.LearntImpExpAbilities[regionId].UIProfitShow;
            }

            //Show bar
            List<int> barIndexList = new List<int>();
            barIndexList.Add(0); barIndexList.Add(1); barIndexList.Add(2);
            _ShowBarByIndex(barIndexList);

            BarValueList[0].fillAmount = profitPoint / WorldManager.Instance.AbilityMenuBarMax;
            BarValueList[1].fillAmount = destructPoint / WorldManager.Instance.AbilityMenuBarMax;
            BarValueList[2].fillAmount = regionAwarenessDic[regionId] / WorldManager.Instance.MaxRegionAwareness;

            BarPValueList[0].fillAmount = 0;
            BarPValueList[1].fillAmount = 0;
            BarPValueList[2].fillAmount = 0;

            UpdateWorldReactionMark(regionId);
        }

        protected virtual void UpdateWorldReactionMark(int regionId)
        {
            Region region = WorldManager.Instance.GetRegionDictionary()[regionId];
            if (region.GetRegionDestroyed())
            {
                worldReactionMark.SetActive(false);
                copMark.SetActive(false);
                worldReactionMark_rumor.SetActive(false);
                copMark_rumor.SetActive(false);
                wCondtion.fillAmount = 0;
                wCondtion_rumor.fillAmount = 0;
                return;
            }

            worldReactionMark.SetActive(false);
            copMark.SetActive(false);
            worldReactionMark_rumor.SetActive(false);
            copMark_rumor.SetActive(false);
            wCondtion.fillAmount = 0;
            wCondtion_rumor.fillAmount = 0;

            // Each active reaction sets the condition fills to completeAwareness / 100, capped by
            // the awareness fill; 60 becomes 0.6, or 0.45 if the bar is at 0.45.
            for (int i = 0; i < WorldManager.Instance.activeReactionList.Count; i++)
            {
                WorldReactionData reactionData = WorldManager.Instance.activeReactionList[i];
                float reactionAwareness = (float)reactionData.completeAwareness / 100;
                float awarenessRumor = (float)reactionData.completeAwareness / 100;
                if (reactionAwareness > BarValueList[2].fillAmount)
                {
                    reactionAwareness = BarValueList[2].fillAmount;//if try active skill that awareness > worldreaction require, then clamp it
                }
                if (awarenessRumor > BarValueList[3].fillAmount)
                {
                    awarenessRumor = BarValueList[3].fillAmount;//if try active skill that awareness > worldreaction require, then clamp it
                }

                // COP votes apply to every region, government actions only to their affected
                // region; a later matching reaction overwrites an earlier one.
                switch (reactionData.type)
                {
                    case WorldReactionType.COP_VOTE:
                        {
                            wCondtion.fillAmount = reactionAwareness;
                            wCondtion_rumor.fillAmount = awarenessRumor;
                        }
                        break;
                    case WorldReactionType.GOVERNMENT_ACTION:
                        if (regionId != reactionData.affectRegionId)
                            continue;

                        wCondtion.fillAmount = reactionAwareness;
                        wCondtion_rumor.fillAmount = awarenessRumor;
                        break;
                }
            }
        }

        /// <summary>
        /// Returns 0 when nothing is selected, otherwise the selected icon's ID.
        /// </summary>
        public int SelectedAbilityId()
        {
            if (null == _selectedIcon)
            {
                return 0;
            }

            return _selectedIcon.ID;
        }

        protected virtual void _UpdateActiveButton()
        {
            //No Selection Yet.
            if (null == _selectedIcon)
            {
                ActiveButton.gameObject.SetActive(false);
                MediaWarningText.SetActive(false);
                NerfWarningText.SetActive(false);
                requirementHintText.SetActive(false);

                _ShowPageBars(currentIndex);
                return;
            }

            //Judge If Can UnlockSkill
            bool canInvest = false;

            LearntAbility learntAbility = AbilityManager.Instance.AbilityDictionary[_selectedIcon.ID];
            AbilityCollectionStatic _abilityStatic = Singleton<StaticDataManager>.Instance.Get<AbilityCollectionStatic>(_selectedIcon.ID);
            Region region = WorldManager.Instance.GetRegionDictionary()[learntAbility.belongRegionId];

            float oldDestructPoint = 0, oldAwareness = 0, oldProfitPoint = 0;

            // The continent sprite for the importing region is at ContinentSprites[ImportRegionId
            // - 1], so region 2 uses index 1.
            if (learntAbility.skillType == SkillType.IMPORT_EXPORT)
            {
                ExportContinentImg.gameObject.SetActive(true);
                Sprite sprite = ContinentSprites[learntAbility.ImportRegionId - 1];
                ExportContinentImg.sprite = sprite;
            }
            else
            {
                ExportContinentImg.gameObject.SetActive(false);
            }
            //确定进出口技能的数值变化
            if (learntAbility.skillType == SkillType.IMPORT_EXPORT)
            {
                if (AbilityManager.Instance.LearntProductAbilities.ContainsKey(learntAbility.ImportRegionId))
                {
                    oldDestructPoint = AbilityManager.Instance.LearntProductAbilities[learntAbility.ImportRegionId].UICarbonShow;
                    oldProfitPoint = AbilityManager.Instance.LearntProductAbilities[learntAbility.ImportRegionId].UIProfitShow;
                }
                if (AbilityManager.Instance.LearntImpExpAbilities.ContainsKey(learntAbility.ImportRegionId))
                {
                    oldDestructPoint += AbilityManager.Instance.LearntImpExpAbilities[learntAbility.ImportRegionId].UICarbonShow;
                    oldProfitPoint += AbilityManager.Instance.LearntImpExpAbilities[learntAbility.ImportRegionId].UIProfitShow;
                }
                oldAwareness = regionAwarenessDic[learntAbility.ImportRegionId] / WorldManager.Instance.MaxRegionAwareness;
            }
            else
            {
                if (AbilityManager.Instance.LearntProductAbilities.ContainsKey(learntAbility.belongRegionId))
                {
                    oldDestructPoint = AbilityManager.Instance.LearntProductAbilities[learntAbility.belongRegionId].UICarbonShow;
                    oldProfitPoint = AbilityManager.Instance.LearntProductAbilities[learntAbility.belongRegionId].UIProfitShow;
                }
                if (AbilityManager.Instance.LearntImpExpAbilities.ContainsKey(learntAbility.belongRegionId))
                {
                    oldDestructPoint += AbilityManager.Instance.LearntImpExpAbilities[learntAbility.belongRegionId].UICarbonShow;
                    oldProfitPoint += AbilityManager.Instance.LearntImpExpAbilities[learntAbility.belongRegionId].UIProfitShow;
                }
                oldAwareness = regionAwarenessDic[learntAbility.belongRegionId] / WorldManager.Instance.MaxRegionAwareness;
            }


            //Show bar
            switch (learntAbility.skillType)
            {
                // Bar indexes by skill type: 0 to 2 profit, carbon and awareness; 3 rumor
                // awareness; 4 Leo; 5 awareness prevent rise; 6 prevent disaster; 7 awareness
                // reduce.
                case SkillType.AWARENESS_PREVENT_RISE:
                    {
                        const int targetBarIndex = 5;
                        List<int> barIndexList = new List<int>();
                        barIndexList.Add(targetBarIndex);
                        _ShowBarByIndex(barIndexList);

                        BarValueList[targetBarIndex].fillAmount = oldAwareness;
                        BarPValueList[targetBarIndex].fillAmount = 0;
                        BarAwarenessGrayFillAmountList[targetBarIndex].fillAmount = oldAwareness;

                        // Unlearnt shows the countdown overlay replaying its animation from the
                        // start; learnt shows the live countdown fraction only while the region is
                        // still counting down.
                        if (!_HasLearnt(_selectedIcon.ID))
                        {
                            BarAwarenessGrayTransList[targetBarIndex].gameObject.SetActive(true);
                            BarAwarenessGrayTransList[targetBarIndex].GetComponent<CanvasGroup>().alpha = 1;
                            BarAwarenessGrayTransList[targetBarIndex].GetComponent<Animator>().enabled = true;
                            BarAwarenessGrayTransList[targetBarIndex].GetComponent<Animator>().Play(0, -1, 0);

                            BarAwarenessGrayIconList[targetBarIndex].fillAmount = 1;
                            BarAwarenessGrayFillAmountList[targetBarIndex].fillAmount = 0;
                        }
                        else
                        {
                            if (WorldManager.Instance.IsInAwarenessPreventCountDown(learntAbility.belongRegionId)) // 如果已经学习则显示倒计时条
                            {
                                BarAwarenessGrayTransList[targetBarIndex].gameObject.SetActive(true);
                                BarAwarenessGrayTransList[targetBarIndex].GetComponent<CanvasGroup>().alpha = 1;
                                BarAwarenessGrayTransList[targetBarIndex].GetComponent<Animator>().enabled = false;

                                BarAwarenessGrayIconList[targetBarIndex].fillAmount = WorldManager.Instance.GetCountDownPercentForAwareness(learntAbility.belongRegionId);
                                BarAwarenessGrayFillAmountList[targetBarIndex].fillAmount = 0;
                            }
                            else
                            {
                                BarAwarenessGrayTransList[targetBarIndex].gameObject.SetActive(false);
                            }
                        }
                    }
                    break;
                case SkillType.AWARENESS_PREVENT_DISASTER:
                    {
                        const int targetBarIndex = 6;
                        List<int> barIndexList = new List<int>();
                        barIndexList.Add(targetBarIndex);
                        _ShowBarByIndex(barIndexList);

                        float reducePercentOld = 0;
                        if (AbilityManager.Instance.LearntAwarenessPreventDisaster.ContainsKey(learntAbility.belongRegionId))
                        {
                            reducePercentOld = AbilityManager.Instance.LearntAwarenessPreventDisaster[learntAbility.belongRegionId].disasterAwarenessReduce;
                        }

                        // The preview fill shows the current share and the value fill the share
                        // after learning: reduce 0.2 plus ReduceDisasterAwareness 0.1 gives 0.8
                        // and 0.7.
                        if (!_HasLearnt(_selectedIcon.ID))
                        {
                            BarPValueList[targetBarIndex].fillAmount = 1f - reducePercentOld;
                            reducePercentOld += _abilityStatic.ReduceDisasterAwareness;
                        }
                        else
                        {
                            BarPValueList[targetBarIndex].fillAmount = 0;
                        }
                        BarValueList[targetBarIndex].fillAmount = 1f - reducePercentOld;
                    }
                    break;
                case SkillType.AWARENESS_REDUCE:
                    {
                        const int targetBarIndex = 7;
                        List<int> barIndexList = new List<int>();
                        barIndexList.Add(targetBarIndex);
                        _ShowBarByIndex(barIndexList);

                        float reducePercentOld = 0;
                        if (AbilityManager.Instance.LearntAwarenessReduce.ContainsKey(learntAbility.belongRegionId))
                        {
                            reducePercentOld = AbilityManager.Instance.LearntAwarenessReduce[learntAbility.belongRegionId].researchAwarenessReduce;
                        }

                        // Same preview scheme using ResearchReduce: reduce 0.3 plus 0.1 gives a
                        // preview fill of 0.7 and a value fill of 0.6.
                        if (!_HasLearnt(_selectedIcon.ID))
                        {
                            BarPValueList[targetBarIndex].fillAmount = 1f - reducePercentOld;
                            reducePercentOld += _abilityStatic.ResearchReduce;
                        }
                        else
                        {
                            BarPValueList[targetBarIndex].fillAmount = 0;
                        }
                        BarValueList[targetBarIndex].fillAmount = 1f - reducePercentOld;
                    }
                    break;

                case SkillType.PRODUCT:
                    {
                        List<int> barIndexList = new List<int>();
                        barIndexList.Add(0); barIndexList.Add(1); barIndexList.Add(2);
                        _ShowBarByIndex(barIndexList);

                        BarValueList[0].fillAmount = oldProfitPoint / WorldManager.Instance.AbilityMenuBarMax;
                        BarValueList[1].fillAmount = oldDestructPoint / WorldManager.Instance.AbilityMenuBarMax;
                        BarValueList[2].fillAmount = oldAwareness;

                        // The nerf markers show when the current world reaction has a profit or
                        // carbon modifier for this ability.
                        if (WorldManager.Instance.currentWorldReaction.abilityProfitModifierDic.ContainsKey(_selectedIcon.ID))
                        {
                            nerf_bar_1.SetActive(true);
                        }
                        else
                        {
                            nerf_bar_1.SetActive(false);
                        }

                        if (WorldManager.Instance.currentWorldReaction.abilityCarbonModifierDic.ContainsKey(_selectedIcon.ID))
                        {
                            nerf_bar_2.SetActive(true);
                        }
                        else
                        {
                            nerf_bar_2.SetActive(false);
                        }

                        // The preview adds the ability's static amounts to the current fills: 0.2
                        // profit plus ProfitShow 20 over bar max 200 gives 0.3.
                        if (!_HasLearnt(_selectedIcon.ID))
                        {
                            BarPValueList[0].fillAmount = BarValueList[0].fillAmount + _abilityStatic.ProfitShow / WorldManager.Instance.AbilityMenuBarMax;
                            BarPValueList[1].fillAmount = BarValueList[1].fillAmount + _abilityStatic.CarbonShow / WorldManager.Instance.AbilityMenuBarMax;
                            BarPValueList[2].fillAmount = BarValueList[2].fillAmount + _abilityStatic.AwarenessTotal / WorldManager.Instance.MaxRegionAwareness;
                        }
                        else
                        {
                            BarPValueList[0].fillAmount = 0;
                            BarPValueList[1].fillAmount = 0;
                            BarPValueList[2].fillAmount = 0;
                        }

                        // While the owning region's awareness-prevent countdown runs, the gray
                        // overlay on bar 2 shows the countdown fraction.
                        if (WorldManager.Instance.IsInAwarenessPreventCountDown(learntAbility.belongRegionId))
                        {
                            _DisplayGrayAwarnessBar(true, 2, learntAbility.belongRegionId, 0f);
                        }
                        else
                        {
                            _DisplayGrayAwarnessBar(false, 2);
                        }
                        UpdateWorldReactionMark(learntAbility.belongRegionId);
                    }
                    break;
                case SkillType.IMPORT_EXPORT:
                    {
                        List<int> barIndexList = new List<int>();
                        barIndexList.Add(0); barIndexList.Add(1); barIndexList.Add(2);
                        _ShowBarByIndex(barIndexList);

                        BarValueList[0].fillAmount = oldProfitPoint / WorldManager.Instance.AbilityMenuBarMax;
                        BarValueList[1].fillAmount = oldDestructPoint / WorldManager.Instance.AbilityMenuBarMax;
                        BarValueList[2].fillAmount = oldAwareness;

                        if (WorldManager.Instance.currentWorldReaction.abilityProfitModifierDic.ContainsKey(_selectedIcon.ID))
                        {
                            nerf_bar_1.SetActive(true);
                        }
                        else
                        {
                            nerf_bar_1.SetActive(false);
                        }

                        if (WorldManager.Instance.currentWorldReaction.abilityCarbonModifierDic.ContainsKey(_selectedIcon.ID))
                        {
                            nerf_bar_2.SetActive(true);
                        }
                        else
                        {
                            nerf_bar_2.SetActive(false);
                        }

                        if (!_HasLearnt(_selectedIcon.ID))
                        {
                            BarPValueList[0].fillAmount = BarValueList[0].fillAmount + _abilityStatic.ProfitShow / WorldManager.Instance.AbilityMenuBarMax;
                            BarPValueList[1].fillAmount = BarValueList[1].fillAmount + _abilityStatic.CarbonShow / WorldManager.Instance.AbilityMenuBarMax;
                            BarPValueList[2].fillAmount = BarValueList[2].fillAmount + _abilityStatic.AwarenessTotal / WorldManager.Instance.MaxRegionAwareness;
                        }
                        else
                        {
                            BarPValueList[0].fillAmount = 0;
                            BarPValueList[1].fillAmount = 0;
                            BarPValueList[2].fillAmount = 0;
                        }

                        // Countdown and world reaction marks follow the importing region, matching
                        // where the awareness change lands.
                        if (WorldManager.Instance.IsInAwarenessPreventCountDown(learntAbility.ImportRegionId))
                        {
                            _DisplayGrayAwarnessBar(true, 2, learntAbility.ImportRegionId, 0f);
                        }
                        else
                        {
                            _DisplayGrayAwarnessBar(false, 2);
                        }
                        UpdateWorldReactionMark(learntAbility.ImportRegionId);
                    }
                    break;
                case SkillType.RUMOR_AWARENESS:
                    {
                        List<int> barIndexList = new List<int>();
                        barIndexList.Add(3);
                        _ShowBarByIndex(barIndexList);

                        // Destroyed regions show empty rumor bars. Otherwise, unlearnt puts
                        // current awareness in the preview and the reduced value in the main fill:
                        // cache 60, total -15, max 100 gives 0.6 and 0.45.
                        if (region.GetRegionDestroyed())
                        {
                            BarPValueList[3].fillAmount = 0f;
                            BarValueList[3].fillAmount = 0;
                        }
                        else
                        {
                            if (!_HasLearnt(_selectedIcon.ID))
                            {
                                BarPValueList[3].fillAmount = oldAwareness;
                                BarValueList[3].fillAmount = (regionAwarenessDic[learntAbility.belongRegionId] - Mathf.Abs(learntAbility.awarenessTotal)) / WorldManager.Instance.MaxRegionAwareness;
                            }
                            else
                            {
                                BarPValueList[3].fillAmount = 0;
                                BarValueList[3].fillAmount = oldAwareness;
                            }
                        }
                        if (WorldManager.Instance.IsInAwarenessPreventCountDown(learntAbility.belongRegionId))
                        {
                            _DisplayGrayAwarnessBar(true, 3, learntAbility.belongRegionId, 0f);
                        }
                        else
                        {
                            _DisplayGrayAwarnessBar(false, 3);
                        }
                        UpdateWorldReactionMark(learntAbility.belongRegionId);
                    }
                    break;
                case SkillType.RUMOR_LEO:
                    {
                        const int targetBarIndex = 4;
                        List<int> barIndexList = new List<int>();
                        barIndexList.Add(targetBarIndex);
                        _ShowBarByIndex(barIndexList);

                        #region leoDeductionOld

                        float leoDeductionOld = 0;
                        if (AbilityManager.Instance.LearntRumorLeoAbilities.ContainsKey(region.regionId))
                        {
                            leoDeductionOld = AbilityManager.Instance.LearntRumorLeoAbilities[region.regionId].leoReduce;
                        }

                        GlobalTableStatic globalSta = Singleton<StaticDataManager>.Instance.Get<GlobalTableStatic>(WorldManager.Instance.GlobalTableReadLine);

                        float currentDarkProfit = 0f;
                        float currentDarkAwareness = 0f;

                        // Phase 0 gives no Leo effect. Phases 1 to 3 scale that phase's carbon and
                        // awareness values by the speed modifier and subtract the reduction
                        // already learnt in this region.
                        switch (WorldManager.Instance.PM_LeoCurrentPhase)
                        {
                            case 0:
                                currentDarkProfit = 0;
                                currentDarkAwareness = 0;
                                break;
                            case 1:
                                currentDarkProfit = globalSta.LeoDecreaseCarbonP1 * WorldManager.Instance.PM_LeoSpeedNewsModifier - leoDeductionOld * globalSta.LeoCarbonUiShow;
                                currentDarkAwareness = globalSta.LeoIncreaseResearchAwarenessP1 * WorldManager.Instance.PM_LeoSpeedNewsModifier - leoDeductionOld * globalSta.LeoAwarenessUiShow;
                                break;
                            case 2:
                                currentDarkProfit = globalSta.LeoDecreaseCarbonP2 * WorldManager.Instance.PM_LeoSpeedNewsModifier - leoDeductionOld * globalSta.LeoCarbonUiShow;
                                currentDarkAwareness = globalSta.LeoIncreaseResearchAwarenessP2 * WorldManager.Instance.PM_LeoSpeedNewsModifier - leoDeductionOld * globalSta.LeoAwarenessUiShow;
                                break;
                            case 3:
                                currentDarkProfit = globalSta.LeoDecreaseCarbonP3 * WorldManager.Instance.PM_LeoSpeedNewsModifier - leoDeductionOld * globalSta.LeoCarbonUiShow;
                                currentDarkAwareness = globalSta.LeoIncreaseResearchAwarenessP3 * WorldManager.Instance.PM_LeoSpeedNewsModifier - leoDeductionOld * globalSta.LeoAwarenessUiShow;
                                break;
                        }
                        // The Leo share averages awareness and carbon against their UI scales: 10
                        // over 20 and 5 over 10 each give 0.5, so 0.5; learning subtracts this
                        // ability's leoReduce from it.
                        float leoPercentOld = (currentDarkAwareness / globalSta.LeoAwarenessUiShow + currentDarkProfit / globalSta.LeoCarbonUiShow) / 2f;
                        #endregion

                        if (!_HasLearnt(_selectedIcon.ID))
                        {
                            BarPValueList[targetBarIndex].fillAmount = leoPercentOld;
                            BarValueList[targetBarIndex].fillAmount = leoPercentOld - learntAbility.leoReduce;
                        }
                        else
                        {
                            BarPValueList[targetBarIndex].fillAmount = 0;
                            BarValueList[targetBarIndex].fillAmount = leoPercentOld;
                        }

                        if (WorldManager.Instance.IsInAwarenessPreventCountDown(region.regionId))
                        {
                            _DisplayGrayAwarnessBar(true, 4, region.regionId);
                        }
                        else
                        {
                            _DisplayGrayAwarnessBar(false, 4);
                        }

                    }
                    break;
                case SkillType.RUMOR_SLOWDOWN_LEO:
                    _ShowBarByIndex(null);
                    break;
            }

            //Show Active Button
            if (!_HasLearnt(_selectedIcon.ID))
            {
                canInvest = AbilityManager.Instance.CanGenerate(_selectedIcon.ID);
            }
            else
            {
                canInvest = AbilityManager.Instance.CanDegenerate(_selectedIcon.ID);
            }

            ActiveButton.interactable = canInvest;

            UIActiveButton btnActiveUIRef = ActiveButton as UIActiveButton;
            if (canInvest)
            {
                btnActiveUIRef.CostText.color = Color.white;
                btnActiveUIRef.Text.color = Color.white;
                btnActiveUIRef.DarkForceIcon.color = Color.white;
            }
            else
            {
                btnActiveUIRef.CostText.color = new Color(256, 0, 0, 0.5f);
                btnActiveUIRef.Text.color = Color.grey;
                btnActiveUIRef.DarkForceIcon.color = Color.grey;
            }
            if (!_HasLearnt(_selectedIcon.ID))
            {
                btnActiveUIRef.Text.text = LocalizationManager.Instance.GetText("LOC_UI_Ability_Btn_Learn");
            }

            // The cost is shown as its absolute value, so a cost of -50 displays as 50.
            int cost = AbilityManager.Instance.GetCost(_selectedIcon.ID);
            btnActiveUIRef.CostText.text = Mathf.Abs(cost).ToString();

            ActiveButton.gameObject.SetActive(true);

            // Checked in order: already learnt, not unlocked, owning region destroyed, banned,
            // then the normal case with optional nerf warnings. Only the normal case leaves the
            // button visible.
            if (_HasLearnt(_selectedIcon.ID))
            {
                NerfWarningText.SetActive(false);
                ActiveButton.gameObject.SetActive(false);
                requirementHintText.SetActive(false);
                MediaWarningText.SetActive(true);
                MediaWarningText.GetComponent<Text>().text = LocalizationManager.Instance.GetText("LOC_UI_Ability_Already_Invested");
            }
            else if (!AbilityManager.Instance.UnlockedAbilities.Contains(_selectedIcon.ID))
            {
                NerfWarningText.SetActive(false);
                ActiveButton.gameObject.SetActive(false);
                requirementHintText.SetActive(true);
                MediaWarningText.SetActive(true);
                MediaWarningText.GetComponent<Text>().text = LocalizationManager.Instance.GetText("LOC_WorldReaction_RR_News_Investment_NotUnlock");
            }
            else if (AbilityManager.Instance.UnlockedAbilities.Contains(_selectedIcon.ID) && WorldManager.Instance.GetRegionDictionary()[_abilityStatic.BelongRegion].GetRegionDestroyed())
            {
                NerfWarningText.SetActive(false);
                ActiveButton.gameObject.SetActive(false);
                requirementHintText.SetActive(false);
                MediaWarningText.SetActive(false);
            }
            else if (learntAbility.IsBan)
            {
                NerfWarningText.SetActive(false);
                ActiveButton.gameObject.SetActive(false);
                requirementHintText.SetActive(false);
                MediaWarningText.SetActive(true);
                MediaWarningText.GetComponent<Text>().text = LocalizationManager.Instance.GetText("LOC_WorldReaction_Invest_Ban");
            }
            else
            {
                if (WorldManager.Instance.currentWorldReaction.requireAbilities.Contains(_selectedIcon.ID))
                {
                    requirementHintText.SetActive(true);
                }
                requirementHintText.SetActive(false);
                if (WorldManager.Instance.currentWorldReaction.abilityPriceModifierDic.ContainsKey(_selectedIcon.ID) ||
                    WorldManager.Instance.currentWorldReaction.abilityCarbonModifierDic.ContainsKey(_selectedIcon.ID) ||
                    WorldManager.Instance.currentWorldReaction.abilityProfitModifierDic.ContainsKey(_selectedIcon.ID))
                {
                    NerfWarningText.SetActive(true);

                    // modify UI control of world reaction debuff
                    int originalAbilityCost = AbilityManager.Instance.GetOriginalCost(_selectedIcon.ID);
                    // The price nerf marker shows when the current cost exceeds the original, e.g.
                    // 120 against 100.
                    if (originalAbilityCost < cost)
                    {
                        nerf_price.SetActive(true);
                    }
                    else
                    {
                        nerf_price.SetActive(false);
                    }
                }
                else
                {
                    NerfWarningText.SetActive(false);
                    nerf_price.SetActive(false);
                }
                MediaWarningText.SetActive(false);
            }
        }

        /// <summary>
        /// Clears flashing and selection frames on every icon, then redraws the empty state through
        /// _UpdateActiveButton.
        /// </summary>
        private void _DeselectAllAbilities()
        {
            foreach (var abilityIcon in _viewDic.Values)
            {
                abilityIcon.SetFlashAbilityIcon(0);
                abilityIcon.SelectedImg.gameObject.SetActive(false);
            }

            _selectedIcon = null;

            _UpdateActiveButton();
        }

        /// <summary>
        /// Missing or out-of-range overlays are ignored; when shown, the fill uses the given
        /// awareness and the icon shows the region's countdown fraction.
        /// </summary>
        protected void _DisplayGrayAwarnessBar(bool isShow, int barIndex, int regionId = 0, float awareness = 0f)
        {
            if (BarAwarenessGrayTransList.Count > barIndex && BarAwarenessGrayTransList[barIndex] != null)
            {
                if (isShow)
                {
                    BarAwarenessGrayFillAmountList[barIndex].fillAmount = awareness;
                    BarAwarenessGrayIconList[barIndex].fillAmount = WorldManager.Instance.GetCountDownPercentForAwareness(regionId);
                }
                BarAwarenessGrayTransList[barIndex].gameObject.SetActive(isShow);
            }
        }

        /// <summary>
        /// Hides all bars and backgrounds, then shows the listed bars and their backgrounds; a null
        /// or empty list leaves everything hidden.
        /// </summary>
        protected void _ShowBarByIndex(List<int> indexList)
        {
            _HideAllBars();
            _HideAllBarBackground();

            if (indexList != null && indexList.Count > 0)
            {
                for (int i = 0; i < indexList.Count; i++)
                {
                    if (BarTransList.Count > indexList[i] && BarTransList[indexList[i]] != null)
                    {
                        BarTransList[indexList[i]].gameObject.SetActive(true);
                    }
                }
                if (indexList.Contains(0) || indexList.Contains(1))
                {
                    BarBackground_0_2.SetActive(true);
                }
                if (indexList.Contains(2) || indexList.Contains(3) || indexList.Contains(4))
                {
                    BarBackground_3_4.SetActive(true);
                }
                if (indexList.Contains(5) || indexList.Contains(6) || indexList.Contains(7))
                {
                    BarBackground_5_7.SetActive(true);
                }
            }
        }

        protected void _HideAllBars()
        {
            for (int i = 0; i < maxBarCount; ++i)
            {
                if (BarTransList[i] != null)
                {
                    BarTransList[i].gameObject.SetActive(false);
                }
            }
        }

        protected void _HideAllBarBackground()
        {
            if (BarBackground_0_2 != null)
                BarBackground_0_2.SetActive(false);

            if (BarBackground_3_4 != null)
                BarBackground_3_4.SetActive(false);

            if (BarBackground_5_7 != null)
                BarBackground_5_7.SetActive(false);
        }

        /// <summary>
        /// Redraws icons, arrows and lines from the learnt state, then shows the current dark force
        /// points.
        /// </summary>
        protected virtual void _RefreshAllDisplay()
        {
            _RefreshIconDisplay();
            _RefreshArrowDisplay();
            _RefreshLineDisplay();

            DFPText.text = DarkForceManager.Instance.DarkForcePoints.ToString();
        }

        protected virtual void _RefreshIconDisplay()
        {
            foreach (var iconData in _viewDic.Values)
            {
                iconData.RefreshDisplay();
            }
        }

        protected void _RefreshLineDisplay()
        {
            foreach (var lineData in _LineDic.Values)
            {
                lineData.RefreshDisplay();
            }
        }

        protected void _RefreshArrowDisplay()
        {
            foreach (var arrowData in _arrowList)
            {
                arrowData.RefreshDisplay();
            }
        }


        /// <summary>
        /// 存储最近解锁的技能所属的地区(不会有重复)
        /// </summary>
        /// <param name="iconId"></param>
        protected virtual void _InsertLastLearnAbilityByRegionId(int iconId)
        {
            int belongId = AbilityManager.Instance.AbilityDictionary[iconId].belongRegionId;
            if (!_lastLearnAbilityBelongRegionList.Contains(belongId))
            {
                _lastLearnAbilityBelongRegionList.Add(belongId);
            }
        }
        #endregion
    }
}
