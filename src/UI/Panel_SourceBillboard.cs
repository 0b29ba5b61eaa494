/*
 * Keeps a world-space canvas of map icons in step with world data: one source icon per source
 * node, a government and a requirement icon per region, one icon per harbor and one per leo.
 * OnShowPanel builds these from WorldManager and CharacterManager when the collections are empty,
 * and only re-initializes them otherwise. Update then refreshes every icon each frame, shows or
 * hides it, and moves it between container objects. An icon with an open button or panel sits
 * under ButtonContainer; otherwise it returns to its home container. The shared _IsIconHide flag
 * stops that per-frame pass between HideSourceIcon and ShowSourceIcon or the next OnShowPanel. The
 * disaster select and unselect calls pause and resume the game and toggle interaction, and
 * OnDestroyPanel empties the collections so that a later OnShowPanel rebuilds them.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.UI;
using Object = UnityEngine.Object;

namespace Assets.Script.UI
{
    /// <summary>
    /// 这是世界页面的source小icon的显示面板
    /// 其中需要进行各种投影
    /// </summary>
    public class Panel_SourceBillboard : UIPanelBase
    {

        /// <summary>
        /// prefab
        /// </summary>
        public LeoIcon LeoIconPrefab;
        /// <summary>
        /// OnShowPanel and CreateNewLeoIcon instantiate these prefabs once per entity: once per
        /// leo, once per region for government and requirement, once per source node and once per
        /// harbor entry.
        /// </summary>
        public HarborIcon HarborIconPrefab;
        public SourceIcon SourceIconPrefab;
        public GovernmentIcon GovernmentIconPrefab;
        public RequirementIcon RequirementIconPrefab;

        //Icon Containers
        public GameObject RegionContainer;
        /// <summary>
        /// Update reparents icons between these parents. Source icons go under SourceContainer, leo
        /// icons under LeoContainer, and government and requirement icons under RegionContainer,
        /// unless their button or panel container is active; then they go under ButtonContainer.
        /// Harbor icons stay under HaborContainer.
        /// </summary>
        public GameObject SourceContainer;
        public GameObject HaborContainer;
        public GameObject LeoContainer;
        public GameObject ButtonContainer;
        public GameObject CO2VFXContainer;
        public GameObject BlockIndicatorContainer;

        private RequirementIcon requirementIcon;

        //Icon dictionaries
        protected bool _IsIconHide = false;
        /// <summary>
        /// This dictionary is keyed by the source's m_sourceId. If it is empty, OnShowPanel builds
        /// every region, source and requirement icon from scratch.
        /// </summary>
        protected Dictionary<int, SourceIcon> _SourceIconDictionary = new Dictionary<int, SourceIcon>();
        /// <summary>
        /// Keyed by regionId. It is filled in the same OnShowPanel pass as the source icons.
        /// </summary>
        protected Dictionary<int, GovernmentIcon> _governmentIconDic = new Dictionary<int, GovernmentIcon>();
        protected Dictionary<int, RequirementIcon> _requirementIconDic = new Dictionary<int, RequirementIcon>();
        /// <summary>
        /// Filled in CharacterManager.Instance.LeoList order, then appended to by CreateNewLeoIcon.
        /// </summary>
        protected List<LeoIcon> leoIcons = new List<LeoIcon>();
        /// <summary>
        /// Keyed by harbor Id. Update looks each key up in WorldManager.Instance.harborDatas, so
        /// every key must still exist there.
        /// </summary>
        protected Dictionary<int, HarborIcon> harborIcons = new Dictionary<int, HarborIcon>();

        /// <summary>
        /// Cleared and refilled every frame with the visible source icons whose bounds overlap at
        /// least one other visible icon.
        /// </summary>
        private List<SourceIcon> _sortedIcons = new List<SourceIcon>(37);

        //dispaly sorted icon
        private SourceIconComparer _sourceIconComparer = new SourceIconComparer();
        /// <summary>
        /// Source icons that still have needToShow set after this frame's pass, each with freshly
        /// computed bounds.
        /// </summary>
        private List<SourceIcon> _visibleIcons = new List<SourceIcon>(37);

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.InGame_SourceBillboard;
        }

        //get the time type of this panel
        public override UITimeType GetTimeType()
        {
            return UITimeType.Normal;
        }

        private void FixedUpdate()
        {
        }

        /// <summary>
        /// Runs the projection pass first and then fills _sortedIcons from the overlap test. The
        /// sorting step needs the bounds that the projection pass writes.
        /// </summary>
        private void Update()
        {
        #region projection
                // Until OnShowPanel has built the source icons, this return also skips the harbor,
                // leo and region icon updates below.
                if (_SourceIconDictionary == null || _SourceIconDictionary.Count == 0)
                {
                    return;
                }

                // While hidden, icons stay as HideSourceIcon left them. Running the pass here
                // would turn canvases back on.
                if (_IsIconHide)
                {
                    return;
                }

                // Both lists are rebuilt from scratch so they never hold icons from an earlier
                // frame.
                _visibleIcons.Clear();
                _sortedIcons.Clear();

                //pre update and get visible list
                foreach (SourceIcon sourceIcon in _SourceIconDictionary.Values)
                {
                    // Refreshes the icon first, so the needToShow flag and the container states
                    // read below match this frame.
                    sourceIcon.UpdateSourceIcon();

                    //*** different from non-game version
                    if (!WorldManager.Instance.StartRegionChoosed && WorldManager.Instance.GetCurrentSelectRegion() != sourceIcon.source.BelongedRegion.regionId)
                    {
                        //close the irrelevant region
                        sourceIcon.SourceSprite.gameObject.SetActive(false);
                        // Before a start region is chosen, only sources in the currently selected
                        // region stay shown. Clearing the flag makes the else branch below hide
                        // the canvas.
                        sourceIcon.needToShow = false;
                    }

                    //the game has no city condition, so here need to set this flag to false
                    if (sourceIcon.needToShow &&
                        !sourceIcon.buttonContainer2.activeSelf &&
                        !sourceIcon.buttonContainer.activeSelf &&
                        !sourceIcon.iconContainer.activeSelf)
                    {
                        // An icon with none of its three containers active has nothing to draw, so
                        // it is treated as not shown.
                        sourceIcon.needToShow = false;
                    }

                    // The canvas turns on only if WorldManager also allows this source. If it
                    // doesn't, the icon stays hidden but still goes into _visibleIcons below.
                    if (sourceIcon.needToShow && !sourceIcon.IsIconCanvasVisible())
                    {
                        if (WorldManager.Instance.ShouldDisplaySourceIcon(sourceIcon.source.m_sourceId))
                        {
                            sourceIcon.OnShowHideSourceIconCanvas(true);
                        }
                    }
                    else if (!sourceIcon.needToShow && sourceIcon.IsIconCanvasVisible())
                    {
                        // Hides only when state changes, so a hidden icon is not toggled again
                        // each frame.
                        sourceIcon.OnShowHideSourceIconCanvas(false);
                    }

                    if (sourceIcon.needToShow)
                    {
                        var rectTransform = sourceIcon.rectTransform;
                        // Bounds are taken relative to this panel's transform, so every icon is in
                        // the same space for the overlap test.
                        sourceIcon.bounds = RectTransformUtility.CalculateRelativeRectTransformBounds(transform, rectTransform);
                        _visibleIcons.Add(sourceIcon);
                    }

                    //if the sequence start, the icon is movable
                    if (WorldManager.Instance.IsSequenceStart)
                    {

                    }
                    else
                    {
                        // Reparenting only happens while the sequence has not started. An active
                        // icon with its button, cop or city container open moves under
                        // ButtonContainer, and continue skips the fallback below. Example: an
                        // active icon with only cityContainer open ends under ButtonContainer.
                        if (sourceIcon.gameObject.activeSelf)
                        {
                            if (sourceIcon.buttonContainer.activeSelf || sourceIcon.copContainer.activeSelf || sourceIcon.cityContainer.activeSelf)
                            {
                                if (sourceIcon.transform.parent != ButtonContainer.transform)
                                {
                                    sourceIcon.transform.SetParent(ButtonContainer.transform);
                                }

                                continue;
                            }
                        }


                        // Inactive icons, and active ones with nothing open, go back to
                        // SourceContainer.
                        if (sourceIcon.transform.parent != SourceContainer.transform)
                        {
                            sourceIcon.transform.SetParent(SourceContainer.transform);
                        }
                    }
                }

                //pre update harborIcon
                foreach (HarborIcon harborIcon in harborIcons.Values)
                {
                    // The icon's id indexes the world's harbor data. For an inactive harbor the
                    // icon is forced off without calling UpdateHarborIcon.
                    if (WorldManager.Instance.harborDatas[harborIcon.id].IsActive)
                    {
                        harborIcon.UpdateHarborIcon();
                        // SetActive is called only when the active state differs from what
                        // UpdateHarborIcon decided.
                        if (!harborIcon.gameObject.activeSelf && harborIcon.needToShow)
                        {
                            harborIcon.gameObject.SetActive(true);
                        }
                        else if (harborIcon.gameObject.activeSelf && !harborIcon.needToShow)
                        {
                            harborIcon.gameObject.SetActive(false);
                        }
                    }
                    else
                    {
                        if (harborIcon.gameObject.activeSelf)
                            harborIcon.gameObject.SetActive(false);
                    }
                }

                foreach (LeoIcon leoIcon in leoIcons)
                {
                    // Same pattern as the source icons: refresh first, then park the icon under
                    // ButtonContainer while its panel is open, else under LeoContainer.
                    leoIcon.UpdateLeoIcon();
                    if (leoIcon.gameObject.activeSelf && leoIcon.panelContainer.activeSelf)
                    {
                        if (leoIcon.transform.parent != ButtonContainer.transform)
                        {
                            leoIcon.transform.SetParent(ButtonContainer.transform);
                        }
                    }
                    else if (leoIcon.transform.parent != LeoContainer.transform)
                    {
                        leoIcon.transform.SetParent(LeoContainer.transform);
                    }
                }

                // The region-level icons are refreshed last. The method is virtual, so a subclass
                // can replace this step.
                _UpdateWorldRequirementIcon();
                #endregion //projection
#region sorting
                //start sorting all of the visible lines
                for (int i = 0; i < _visibleIcons.Count; i++)
                {
                    // Pairwise check. An icon is added once, on its first overlap, because of the
                    // break. Example: if A and B overlap and C overlaps neither, the list becomes
                    // A, B.
                    SourceIcon lhsIcon = _visibleIcons[i];
                    for (int j = 0; j < _visibleIcons.Count; j++)
                    {
                        SourceIcon rhsIcon = _visibleIcons[j];
                        if (lhsIcon == rhsIcon)
                            continue;

                        if (rhsIcon.bounds.Intersects(lhsIcon.bounds))
                        {
                            _sortedIcons.Add(lhsIcon);
                            break;
                        }
                    }
                }
#endregion //sorting
        }

        /// <summary>
        /// Refreshes each government and each requirement icon, then reparents it the same way as
        /// leo icons: under ButtonContainer while the icon is active and its panelContainer is
        /// open, otherwise under RegionContainer.
        /// </summary>
        protected virtual void _UpdateWorldRequirementIcon()
        {
            foreach (GovernmentIcon icon in _governmentIconDic.Values)
            {
                icon.UpdateGAIcon();
                if (icon.gameObject.activeSelf && icon.panelContainer.activeSelf)
                {
                    if (icon.transform.parent != ButtonContainer.transform)
                    {
                        icon.transform.SetParent(ButtonContainer.transform);
                    }
                }
                else if (icon.transform.parent != RegionContainer.transform)
                {
                    icon.transform.SetParent(RegionContainer.transform);
                }
    }
            foreach (RequirementIcon icon in _requirementIconDic.Values)
            {
                icon.UpdateRRIcon();
        if (icon.gameObject.activeSelf && icon.panelContainer.activeSelf)
                {
                    if (icon.transform.parent != ButtonContainer.transform)
                    {
                        icon.transform.SetParent(ButtonContainer.transform);
            }
                }
                else if (icon.transform.parent != RegionContainer.transform)
                {
                    icon.transform.SetParent(RegionContainer.transform);
                }
            }
        }

        public override void OnShowPanel()
        {
            // The icons render through the earth UI camera, so this is set on every show.
            GetComponent<Canvas>().worldCamera = CameraControl.Instance.earthUICamera;

            //set time type for specifical panel
            switch (GetTimeType())
            {
                // With this class's Normal time type no case matches and the game state is left
                // alone. A subclass returning another type gets the matching state.
                case UITimeType.StopGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);
                    break;

                case UITimeType.StartGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_START);
                    break;

                case UITimeType.EndGame:
                    TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_END);
                    break;
            }

            //setup leo icons
            if (leoIcons.Count == 0)
            {
                // Only runs while the list is empty, so showing the panel again does not duplicate
                // leo icons.
                for (int i = 0; i < CharacterManager.Instance.LeoList.Count; i++)
                {
                    LeoIcon newLeoIcon = Instantiate(LeoIconPrefab);
                    newLeoIcon.transform.SetParent(LeoContainer.transform);
                    newLeoIcon.LeoObj = CharacterManager.Instance.LeoList[i];
                    newLeoIcon.billBoard = this;
                    newLeoIcon.Initialize();
                    leoIcons.Add(newLeoIcon);
                }
            }

            //setup the source icons
            if (_SourceIconDictionary == null || _SourceIconDictionary.Count == 0)
            {
                // All three dictionaries are cleared together because they are rebuilt together.
                // Leftover region entries would make the Add calls below throw on a duplicate key.
                _SourceIconDictionary.Clear();
                _governmentIconDic.Clear();
                _requirementIconDic.Clear();
                foreach (Region region in WorldManager.Instance.GetRegionDictionary().Values)
                {
                    // One government icon per region, keyed by regionId. A repeated regionId would
                    // throw in Dictionary.Add.
                    GovernmentIcon governmentIcon = Instantiate(GovernmentIconPrefab);
                    governmentIcon.transform.SetParent(RegionContainer.transform);
                    governmentIcon.regionId = region.regionId;
                    governmentIcon.regionObj = null;
                    governmentIcon.Initialize();
                    governmentIcon.gameObject.name = "Government_" + governmentIcon.regionId + "_Icon";
                    _governmentIconDic.Add(region.regionId, governmentIcon);

                    // The matching requirement icon for the same region, parented and named the
                    // same way.
                    RequirementIcon requirementIcon = Instantiate(RequirementIconPrefab);
                    requirementIcon.regionId = region.regionId;
                    requirementIcon.transform.SetParent(RegionContainer.transform);
                    requirementIcon.regionObj = null;
                    requirementIcon.Initialize();
                    requirementIcon.gameObject.name = "Requirement_" + requirementIcon.regionId + "_Icon";
                    _requirementIconDic.Add(region.regionId, requirementIcon);

                    foreach (SourceNode source in region.sourceNodeDictionary.Values)
                    {
                        // One source icon per source node. Because the key is m_sourceId, the same
                        // id in two regions would throw.
                        SourceIcon newSourceIcon = Instantiate(SourceIconPrefab);
                        newSourceIcon.transform.SetParent(SourceContainer.transform);
                        newSourceIcon.SourceObj = source.gameObject;
                        newSourceIcon.gameObject.name = "City_" + source.m_sourceId + "_Icon";
                        _SourceIconDictionary.Add(source.m_sourceId, newSourceIcon);

                        //***为了让迷你图标相机方便摆放，需要反方向插上迷你图标的SourceSprite物件
                        newSourceIcon.SourceSprite.transform.SetParent(newSourceIcon.SourceObj.transform);
                        // The SourceSprite now lives under the source object, not under the icon.
                        // It is placed ZOffset along that object's local Y and then turned to face
                        // the earth center.
                        newSourceIcon.SourceSprite.transform.localPosition = new Vector3(0, newSourceIcon.ZOffset, 0);

                        //***添加朝向地心的观察
                        newSourceIcon.SourceSprite.transform.LookAt(CameraControl.Instance.EarthCenterPosition);
                        // Initialize runs after SourceObj is set and the sprite is placed.
                        newSourceIcon.Initialize();
                    }
                }
            }
            else
            {
                // When the icons already exist, they are only re-initialized and keep their
                // GameObjects.
                foreach (KeyValuePair<int, SourceIcon> item in _SourceIconDictionary)
                {
                    item.Value.Initialize();
                }
            }
            // On both paths, each source canvas starts in the state WorldManager reports for it.
            foreach (SourceIcon icon in _SourceIconDictionary.Values)
            {
                var isDisplay = WorldManager.Instance.ShouldDisplaySourceIcon(icon.source.m_sourceId);
                icon.OnShowHideSourceIconCanvas(isDisplay);
            }

            // Harbor icons are built once from harborDatas. Each one is initialized with the
            // harbor's id and object, and the id is what Update uses to look the harbor up.
            if (harborIcons == null || harborIcons.Count == 0)
            {
                harborIcons = new Dictionary<int, HarborIcon>();
                //setup the harbor icons
                foreach (var harbor in WorldManager.Instance.harborDatas.Values)
                {
                    HarborIcon newHarborIcon = Instantiate(HarborIconPrefab);
                    newHarborIcon.transform.SetParent(HaborContainer.transform);
                    newHarborIcon.Initialize(harbor.Id, harbor.HarborObj);
                    harborIcons.Add(harbor.Id, newHarborIcon);
                }
            }

            // Clearing the flag lets Update resume its per-frame pass.
            _IsIconHide = false;
        }

        /// <summary>
        /// Sets the flag first, so Update will not turn canvases back on. Each SourceSprite is
        /// hidden separately because it sits under the source object, not under the icon.
        /// </summary>
        public void HideSourceIcon()
        {
            _IsIconHide = true;

            //hide the source icon and its visual effect
            foreach (var icon in _SourceIconDictionary.Values)
            {
                icon.gameObject.SetActive(false);
                icon.SourceSprite.gameObject.SetActive(false);
            }

            foreach (var icon in harborIcons.Values)
            {
                icon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Activates every source, sprite and harbor icon whatever its needToShow. The next Update
        /// then applies the per-icon rules again.
        /// </summary>
        public void ShowSourceIcon()
        {
            _IsIconHide = false;

            foreach (var icon in _SourceIconDictionary.Values)
            {
                icon.gameObject.SetActive(true);
                icon.SourceSprite.gameObject.SetActive(true);
            }

            foreach (var icon in harborIcons.Values)
            {
                icon.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// A null region is ignored. A source id with no icon logs a warning and is skipped. Only
        /// the icon GameObject is toggled, not its SourceSprite.
        /// </summary>
        public void ShowHideIconInRegion(Region region, bool isShow)
        {
            if (region == null)
            {
                return;
            }

            foreach (SourceNode sourceData in region.sourceNodeDictionary.Values)
            {
                SourceIcon icon = null;

                bool wasKeyFound = _SourceIconDictionary.TryGetValue(sourceData.m_sourceId, out icon);
                if (!wasKeyFound)
                {
                    Debug.LogWarning("Invalid source id: " + sourceData.m_sourceId);
                    continue;
                }

                icon.gameObject.SetActive(isShow);
            }
        }

        /// <summary>
        /// Pauses the game and makes the source buttons non-interactive. Icons stop taking
        /// raycasts, and ButtonContainer is hidden, which also hides every icon currently
        /// reparented under it. Leo icons drop to half alpha, region icons are disabled and link
        /// lines are hidden.
        /// </summary>
        public void OnDisasterSelect()
        {
            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_PAUSE);
            foreach (SourceIcon icon in _SourceIconDictionary.Values)
            {
                icon.buttonContainer.GetComponent<CanvasGroup>().interactable = false;
                icon.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
            ButtonContainer.gameObject.SetActive(false);

            foreach (LeoIcon icon in leoIcons)
            {
                icon.GetComponent<CanvasGroup>().alpha = 0.5f;
                icon.GetComponent<CanvasGroup>().blocksRaycasts = false;
            }
            
            _SetWorldRequiremtnIcon(false);
            WorldManager.Instance.HideLinkLines();
        }

        /// <summary>
        /// Sets interactable on the CanvasGroup of every government and requirement icon.
        /// </summary>
        protected virtual void _SetWorldRequiremtnIcon(bool value)
        {
            foreach (GovernmentIcon icon in _governmentIconDic.Values)
            {
                icon.GetComponent<CanvasGroup>().interactable = value;
            }
            foreach (RequirementIcon icon in _requirementIconDic.Values)
            {
                icon.GetComponent<CanvasGroup>().interactable = value;
            }
        }

        /// <summary>
        /// Reverses OnDisasterSelect, but sets GAME_ON rather than restoring any earlier state. It
        /// also shows the current Leo.
        /// </summary>
        public void OnDisasterUnselect()
        {
            TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            foreach (SourceIcon icon in _SourceIconDictionary.Values)
            {
                icon.buttonContainer.GetComponent<CanvasGroup>().interactable = true;
                icon.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            ButtonContainer.gameObject.SetActive(true);

            foreach (LeoIcon icon in leoIcons)
            {
                icon.GetComponent<CanvasGroup>().alpha = 1;
                icon.GetComponent<CanvasGroup>().blocksRaycasts = true;
            }
            
            _SetWorldRequiremtnIcon(true);
            CharacterManager.Instance.Leo.Show();
        }

        /// <summary>
        /// These getters return the live dictionaries, so a caller's changes affect what Update and
        /// the destroy methods iterate.
        /// </summary>
        public Dictionary<int, GovernmentIcon> GetGovernmentIconDic
        {
            get { return _governmentIconDic; }
        }

        public Dictionary<int, RequirementIcon> GetRequirementIconDic
        {
            get { return _requirementIconDic; }
        }

        public Dictionary<int, SourceIcon> GetSourceIconDic
        {
            get { return _SourceIconDictionary; }
        }

        /// <summary>
        /// Indexes the dictionary directly, so an unknown id throws KeyNotFoundException, unlike
        /// the TryGetValue lookup in ShowHideIconInRegion.
        /// </summary>
        public SourceIcon GetSourceIcon(int sourceId)
        {
            return _SourceIconDictionary[sourceId];
        }

        //當面板開啟過後再關閉
        public override void OnHidePanel()
        {
            // Only StopGame panels pause on show, so only they resume here. With Normal nothing
            // happens.
            if (GetTimeType() == UITimeType.StopGame)
            {
                TimeManager.Instance.SetGameState(TimeManager.EGameState.GAME_ON);
            }
        }

        //游戏结束时
        public override void OnDestroyPanel()
        {
            // Each source icon gets OnDestroyIcon before its GameObject is destroyed immediately.
            if (_SourceIconDictionary.Count > 0)
            {
                foreach (SourceIcon icon in _SourceIconDictionary.Values)
                {
                    icon.OnDestroyIcon();
                    DestroyImmediate(icon.gameObject);
                }
            }

            // Leo icons get OnDestroyIcon and the list is emptied, so OnShowPanel creates new ones
            // next time.
            foreach (LeoIcon icon in leoIcons)
            {
                icon.OnDestroyIcon();
            }
            leoIcons.Clear();

            // Harbor and source collections are cleared after destruction so the next OnShowPanel
            // rebuilds them.
            _DestroyWorldRequirementIcon();
            foreach (var harbor in harborIcons.Values)
            {
                DestroyImmediate(harbor.gameObject);
            }

            harborIcons.Clear();
            _SourceIconDictionary.Clear();
        }

        /// <summary>
        /// Calls OnDestroyIcon on every government and requirement icon. Their dictionaries stay
        /// filled until OnShowPanel clears them before rebuilding.
        /// </summary>
        protected virtual void _DestroyWorldRequirementIcon()
        {
            foreach (GovernmentIcon icon in _governmentIconDic.Values)
            {
                icon.OnDestroyIcon();
            }
            foreach (RequirementIcon icon in _requirementIconDic.Values)
            {
                icon.OnDestroyIcon();
            }
        }

        public Dictionary<int, HarborIcon> GetHarborIconDictionary()
        {
            return this.harborIcons;
        }

        /// <summary>
        /// On game end, source icons whose shelterVfx is active keep their shelter, population and
        /// damage visuals. All others have them hidden. All leo and region icons are deactivated.
        /// </summary>
        public virtual void HideIconsForGameEnd()
        {
            foreach (SourceIcon icon in _SourceIconDictionary.Values)
            {
                if (!icon.shelterVfx.activeSelf)
                {
                    icon.shelterObj.SetActive(false);
                    icon.populationAnim.gameObject.SetActive(false);
                    icon.transform.FindChild("damageVfxContainer").gameObject.SetActive(false);
                }
            }
            foreach (LeoIcon icon in leoIcons)
            {
                icon.gameObject.SetActive(false);
            }
            foreach (GovernmentIcon icon in _governmentIconDic.Values)
            {
                icon.gameObject.SetActive(false);
            }
            foreach (RequirementIcon icon in _requirementIconDic.Values)
            {
                icon.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Asks every leo, government and requirement icon to close its popup. Source and harbor
        /// icons are not touched.
        /// </summary>
        public virtual void HideBillboardPopupPanels()
        {
            foreach (LeoIcon icon in leoIcons)
            {
                icon.HidePopup();
            }
            foreach (GovernmentIcon icon in _governmentIconDic.Values)
            {
                icon.HidePopup();
            }
            foreach (RequirementIcon icon in _requirementIconDic.Values)
            {
                icon.HidePopup();
            }
        }

        /// <summary>
        /// Adds a leo icon after the panel is built, with the same setup OnShowPanel uses. It is
        /// appended to leoIcons, so Update picks it up on the next frame.
        /// </summary>
        public void CreateNewLeoIcon(CharacterLeo newLeo)
        {
            LeoIcon newLeoIcon = Instantiate(LeoIconPrefab);
            newLeoIcon.transform.SetParent(LeoContainer.transform);
            newLeoIcon.LeoObj = newLeo;
            newLeoIcon.billBoard = this;
            newLeoIcon.Initialize();
            leoIcons.Add(newLeoIcon);
        }

        /// <summary>
        /// Comparer used to sort icons by display index.
        /// </summary>
        private class SourceIconComparer : IComparer<SourceIcon>
        {
            /// <summary>
            /// Orders ascending by displayIndex. For example, 2 against 5 gives a negative result,
            /// so the icon with index 2 sorts first.
            /// </summary>
            public int Compare(SourceIcon x, SourceIcon y)
            {
                return x.displayIndex.CompareTo(y.displayIndex);
            }
        }
    }
}
