/*
 * Narrows the world manager to its unlocked regions. World health sums only unlocked regions,
 * source icons show only for them, and clicks on locked regions are cut short. Until a start
 * region is chosen, clicking a region shows a localized hint, a confirm button and fog around it.
 * The population growth count ignores assignment, the medial skill starts locked, and the
 * first-skill coin step does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Script.Plugin.Utilities;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Models;
using Assets.Script.UI;
using Assets.Script.Data;
using Assets.Script.Cameras;
using Assets.Script.Localization;
using Assets.Script.Utilities;


namespace Assets.Script.Manager
{
    public class WorldManager_Tutorial : WorldManager
    {
        public GameObject lockAnimPrefab;
        /// <summary>
        /// Maps a region id to its lock object. _OnAutoDestroyLockObj drops an entry, and Reset
        /// clears the dictionary before the base reset.
        /// </summary>
        public Dictionary<int, GameObject> lockObjectDictionary;
        /// <summary>
        /// City ids whose bubble cloud PopupBubbleOnPhaseChange refreshes, passing
        /// phaseChangeBubbleToken to each.
        /// </summary>
        public List<int> phaseChangeBubbleCityList;
        public int phaseChangeBubbleToken;

        #region override
        /// <summary>
        /// The setter discards every assignment, so the value always comes from
        /// _PopulationGrowthTimes.
        /// </summary>
        public override int PopulationGrowthTimes
        {
            get { return _PopulationGrowthTimes; }
            set{}
        }

        /// <summary>
        /// Creates the lock dictionary here; Reset clears it, so Initialize must run before Reset.
        /// </summary>
        public override void Initialize()
        {
            lockObjectDictionary = new Dictionary<int, GameObject>();            
            base.Initialize();
        }

        public override void Reset()
        {
            lockObjectDictionary.Clear();            
            base.Reset();
        }

        /// <summary>
        /// Sums health over unlocked regions only, truncating each value to int before adding; for
        /// example, 10.7 and 5.9 give 15.
        /// </summary>
        public override int GetWorldHealthPoint()
        {
            int totalHp = 0;
            foreach (Region r in m_regionDictionary.Values)
            {
                if (unlockRegions.Contains(r.regionId))
                    totalHp += (int)r.RegionHealthPoint;
            }            
            return totalHp;
        }

        public override bool IsMedialSkillUnlockAtBegin()
        {
            return false;
        }

        /// <summary>
        /// A source whose region is locked keeps its icon hidden.
        /// </summary>
        public override bool ShouldDisplaySourceIcon(int sourceId)
        {
            bool shouldDisplay = true;
            int regionId = GetSourceNode(sourceId).GetBelongRegionId();
            if (!unlockRegions.Contains(regionId))
                shouldDisplay = false;
            return shouldDisplay;
        }

        
        /// <summary>
        /// The click event is broadcast before any check, so listeners also see clicks on locked
        /// regions that return early below. An index of -1 means no region and passes the lock
        /// check.
        /// </summary>
        public override void SetCurrentSelectRegion(int index)
        {
            EventManager.Instance.DispatchEvent(new ClickOnWorldEventArgs(index));

            RaycastHit hit;
            Ray ray = CameraControl.Instance.targetCamera.ScreenPointToRay (Input.mousePosition);
            // A mask with only the MapRegion layer, so the raycast hits region meshes only.
            LayerMask layerMask = (1 << UnityEngine.LayerMask.NameToLayer ("MapRegion")); //区域
            if (index != -1 && unlockRegions != null)
            {
                if (!unlockRegions.Contains(index))
                    return;
            } 

            if (!StartRegionChoosed)
            {
                if (index != -1)
                {
                    // Keys are built by appending the index: index 3 gives
                    // "LOC_Region_Capital_003", while the D2 keys below pad to two digits, giving
                    // "_03".
                    string capitalName = "LOC_Region_Capital_00" + index;      //巨型城市名字
                    string hintChoose = "LOC_UI_Region_FirstHint_00" + index;   //选择地区后显示的文字
                    string confirmButtonName = "LOC_Tutorial_ConfirmButton_StartRegion";   //被选中地区的确认按钮 
                    //设置文本
                    string cityName = LocalizationManager.Instance.GetText(capitalName);    
                    string addielex = LocalizationManager.Instance.GetText(hintChoose);
                    string confirmButtonText = LocalizationManager.Instance.GetText(confirmButtonName);
                    string speedLabel = LocalizationManager.Instance.GetText("LOC_UI_Currency_Retrieving_Speed_Title") + LocalizationManager.Instance.GetText("LOC_UI_Currency_Retrieving_Speed_" + index.ToString("D2"));
                    string carbonLimitLabel = LocalizationManager.Instance.GetText("LOC_UI_Carbon_Emission_Limitation_Title") + LocalizationManager.Instance.GetText("LOC_UI_Carbon_Emission_Limitation_" + index.ToString("D2"));
                    string lable = speedLabel + "\n" + carbonLimitLabel;
                    //根据星球上的科技点获取顶部的光环
                    float aureoleFirstFrameLenght, aureoleFirstRotateSpeed, aureoleSecondRotateSpeed;
                    aureoleFirstFrameLenght = aureoleFirstRotateSpeed = aureoleSecondRotateSpeed = 0f;
                    m_regionDictionary[index].GetFirstSkillPercentage(ref aureoleFirstFrameLenght, ref aureoleFirstRotateSpeed, ref aureoleSecondRotateSpeed);

                    RegionTableStatic regionTableStatic = Singleton<StaticDataManager>.Instance.Get<RegionTableStatic>(index);
                    string carbon = LocalizationManager.Instance.GetText(regionTableStatic.LocCarbonoverview);
                    string awareness = LocalizationManager.Instance.GetText(regionTableStatic.LocAwarenessoverview);
                    string profit = LocalizationManager.Instance.GetText(regionTableStatic.LocProfitoverview);

                    // The hint and start button appear only when the mouse ray hits a MapRegion
                    // collider, and both are placed at the hit point.
                    if (Physics.Raycast (ray, out hit, Mathf.Infinity, layerMask))
                    {
                        Panel_InGameHUD startRegionHintPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;;
                        startRegionHintPanel.startRegionObj.gameObject.SetActive(true);
                        startRegionHintPanel.SetStartRegionInfo(hit.point, cityName, addielex, carbon, awareness, profit, aureoleFirstFrameLenght, aureoleFirstRotateSpeed, aureoleSecondRotateSpeed, lable, confirmButtonText);

                        Panel_StartRegionButton startButton = UIManager.Instance.ShowPanel(UIPanelType.Start_Region, true) as Panel_StartRegionButton;
                        startButton.SetPosition (hit.point);

                        _ShowFogForStartRegion(index);
                    }
                }
                else 
                {
                    // Clicking empty space (-1) before a start region is chosen hides the hint,
                    // the start button and the fog.
                    Panel_InGameHUD hudPanel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
                    if(hudPanel != null)
                    {
                        hudPanel.startRegionObj.gameObject.SetActive(false);
                    }
                    UIManager.Instance.ShowPanel (UIPanelType.Start_Region, false);
                    _ShowHideFogMask (false);
                }
            }

            // Repeating the current selection stops here, so the boundary effects and the HUD
            // update only when the selection changes.
            if (WorldManager._currentSelectRegion == index)
                return;
            else
            {
                //update boundary visual effects
                _UpdateBoundaryVisualEffects(index);

                WorldManager._currentSelectRegion = index;
                if ((UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD) != null)
                {
                    (UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD).DisplayRegionInform(index);
                }
            }
        }

        private void _OnAutoDestroyLockObj(int regionId)
        {
            if(lockObjectDictionary.ContainsKey(regionId))
                lockObjectDictionary.Remove(regionId);
        }
        
        public override void DealWithCoinForFirstSkill(int regionId)
        {
        }

        public override void ManuallyCreateBubble(int cityId, int token)
        {
            base.ManuallyCreateBubble(cityId, token);
        }

        /// <summary>
        /// Does nothing unless the current phase equals targetPhase.
        /// </summary>
        public void PopupBubbleOnPhaseChange(GamePhase targetPhase)
        {
            if(CurrentGamePhase == targetPhase)
                for(int i = 0; i < phaseChangeBubbleCityList.Count; i++)
                {
                    int cityId = phaseChangeBubbleCityList[i];
                    SourceNode currNode = GetSourceNode(cityId);
                    currNode.CO2EffectBehaviour.OnUpdateBubbleCloud(phaseChangeBubbleToken);
                }
        }
        #endregion
    }
}
