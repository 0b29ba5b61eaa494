using System;
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.UI;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// The survivor's journey in scenario 6. After the start region the player clicks the block
    /// of that region where the survivor is born. Later the travel button opens a choice: a
    /// click on a land block proposes it, a second click on it travels there for fuel and water
    /// (double for another region), and the button again cancels.
    /// </summary>
    public class TravelManager : MonoBehaviour, ISerializableData
    {
        /// <summary>
        /// The number of each item is its save key.
        /// </summary>
        private enum SaveLoadItem
        {
            ISSELECTINGBORNBLOCK = 0,
            CURRENTBLOCKID,
            CURRENTREGIONID,
            EXPLORE,
        }

        private static TravelManager _instance;

        public static TravelManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Costs of a trip inside the region; a trip to another region costs twice as much.
        /// </summary>
        public int FuelCost = 10;
        public int WaterCost = 5;

        private bool _isSelectingBornBlock;
        private Block _targetBlock;
        private DateTime _shownDate;

        public ETravelState CurrentTravelState { get; private set; }

        /// <summary>
        /// Block and region the survivor is in; 0 before the birth.
        /// </summary>
        public int CurrentBlockId { get; private set; }
        public int CurrentRegionId { get; private set; }

        /// <summary>
        /// The journey's date, which is the game's daily clock.
        /// </summary>
        public DateTime TravelDate
        {
            get { return TimeManager.Instance.GameTime; }
        }

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
            if (EventManager.Instance != null)
            {
                EventManager.Instance.OnClickEarth -= _OnClickEarth;
            }
        }

        /// <summary>
        /// Keeps the scenario 6 HUD's date on the daily clock.
        /// </summary>
        private void Update()
        {
            Panel_Hud_Scenario6 hud = _Hud();
            if (hud != null && hud.gameObject.activeSelf && TimeManager.Instance != null && _shownDate != TravelDate)
            {
                _shownDate = TravelDate;
                hud.UpdateTime();
            }
        }

        /// <summary>
        /// Listens to clicks on the Earth. Needs EventManager.
        /// </summary>
        public void Initialize()
        {
            EventManager.Instance.OnClickEarth -= _OnClickEarth;
            EventManager.Instance.OnClickEarth += _OnClickEarth;
            Reset();
        }

        public void Reset()
        {
            _isSelectingBornBlock = false;
            _targetBlock = null;
            CurrentBlockId = 0;
            CurrentRegionId = 0;
            CurrentTravelState = ETravelState.NONE;
            Singleton<ExploreManager>.Instance.Reset();
        }

        /// <summary>
        /// Waits for the click on the block of the start region where the survivor is born.
        /// </summary>
        public void EnterSelectBornBlockMode()
        {
            _isSelectingBornBlock = true;
            _SetState(ETravelState.eToTravel);
        }

        /// <summary>
        /// Opens the travel choice, or closes an open one. Does nothing before the birth.
        /// </summary>
        public void OnClickTravelButton()
        {
            if (_isSelectingBornBlock)
            {
                return;
            }
            _targetBlock = null;
            _SetState(CurrentTravelState == ETravelState.NONE ? ETravelState.eToTravel : ETravelState.NONE);
        }

        private void _OnClickEarth(object sender, EarthClickEventArgs args)
        {
            if (CurrentTravelState == ETravelState.NONE || args.region == null)
            {
                return;
            }
            Block block = args.block;
            if (_isSelectingBornBlock)
            {
                if (block.regionId == WorldManager.Instance.StartRegionId)
                {
                    _isSelectingBornBlock = false;
                    _MoveTo(block);
                    _SetState(ETravelState.NONE);
                }
            }
            else if (CurrentTravelState == ETravelState.eToTavelConsidering && block == _targetBlock)
            {
                _Travel(block);
            }
            else
            {
                _targetBlock = block;
                _SetState(ETravelState.eToTavelConsidering);
            }
        }

        /// <summary>
        /// Travels when the fuel and water suffice (fuel costs are cut by the held items); the
        /// costs are shown on the HUD.
        /// </summary>
        private void _Travel(Block block)
        {
            int factor = block.regionId == CurrentRegionId ? 1 : 2;
            int fuel = Mathf.FloorToInt(FuelCost * factor * InventoryManager.Instance.ReduceModifier[ELogicResType.eStart]);
            int water = WaterCost * factor;
            LogicResManager resources = LogicResManager.Instance;
            if (fuel > resources.GetCurResourceValue(ELogicResType.eStart) || water > resources.GetCurResourceValue(ELogicResType.Jeep))
            {
                return;
            }
            Dictionary<ELogicResType, int> changes = new Dictionary<ELogicResType, int>();
            changes[ELogicResType.eStart] = -fuel;
            changes[ELogicResType.Jeep] = -water;
            _MoveTo(block);
            _SetState(ETravelState.NONE);
            resources.ChangeCurResource(changes, EResChangeReason.travelReward);
            Panel_Hud_Scenario6 hud = _Hud();
            if (hud != null)
            {
                hud.DisplayResChangeEffect(changes, null);
            }
        }

        private void _MoveTo(Block block)
        {
            CurrentBlockId = block.blockId;
            CurrentRegionId = block.regionId;
            _targetBlock = null;
        }

        /// <summary>
        /// The explore button works only while no travel choice is open and the survivor is born.
        /// </summary>
        private void _SetState(ETravelState state)
        {
            CurrentTravelState = state;
            Panel_Hud_Scenario6 hud = _Hud();
            if (hud != null)
            {
                hud.EnableExploreButton(state == ETravelState.NONE && CurrentRegionId > 0);
            }
        }

        private static Panel_Hud_Scenario6 _Hud()
        {
            return UIManager.Instance == null ? null : UIManager.Instance.GetPanel(UIPanelType.Hud_Scenario6) as Panel_Hud_Scenario6;
        }

        #region Save and load
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[T(SaveLoadItem.ISSELECTINGBORNBLOCK)] = _isSelectingBornBlock;
            data[T(SaveLoadItem.CURRENTBLOCKID)] = CurrentBlockId;
            data[T(SaveLoadItem.CURRENTREGIONID)] = CurrentRegionId;
            data[T(SaveLoadItem.EXPLORE)] = Singleton<ExploreManager>.Instance.Serialize(context);
            return data;
        }

        /// <summary>
        /// A travel choice open at saving is closed; a pending birth is asked for again.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            CurrentBlockId = Convert.ToInt32(data[T(SaveLoadItem.CURRENTBLOCKID)]);
            CurrentRegionId = Convert.ToInt32(data[T(SaveLoadItem.CURRENTREGIONID)]);
            _isSelectingBornBlock = Convert.ToBoolean(data[T(SaveLoadItem.ISSELECTINGBORNBLOCK)]);
            _SetState(_isSelectingBornBlock ? ETravelState.eToTravel : ETravelState.NONE);
            Singleton<ExploreManager>.Instance.Deserialize(context, new CWDictionary<string, object>(data[T(SaveLoadItem.EXPLORE)] as Dictionary<string, object>));
        }
        #endregion
    }
}
