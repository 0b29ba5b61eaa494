/*
 * Runs the primary Leo character, any extra Leo copies and a Player slot under one static
 * Instance. Initialize builds Leo from its prefab under the earth object, and Reset, OnUpdate,
 * ShowLeo, HideLeo, Serialize and Deserialize all read Leo, so Initialize must run first. The show
 * and goto methods place a character on a sphere around the earth center and spend its moves. They
 * also post city events, news and game events through WorldManager, NewsList and EventManager. The
 * world temperature picks a Leo phase, and the phase picks the travel and learning intervals.
 * Saving writes each list under a key built from SaveLoadItem.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Cameras;
using Assets.Script.Data;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.UI;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Manager
{
    public class CharacterManager : MonoBehaviour
    {
        /// <summary>
        /// Save keys are each member's integer value as a string (LEOLIST is "0", LEO is "3"), so
        /// reordering or inserting members changes the keys and older saves no longer match.
        /// </summary>
        private enum SaveLoadItem
        {
            LEOLIST,
            PLAYERTRAVELEDREGION,
            LEOHINTLIST,
            LEO
        }

        /// <summary>
        /// Instantiated by _InitilizeLeo, and again for each extra Leo restored in Deserialize.
        /// </summary>
        public CharacterLeo LeoPrefab;
        public CharacterPlayer PlayerPrefab;
        [HideInInspector]
        public CharacterLeo Leo;
        [HideInInspector]
        public CharacterPlayer Player;
        private BaseCharacter _SelectedCharacter;
        private static CharacterManager _instance;
        private int _leoKillTime;
        private int _labBuildTime;

        public float characterMoveSpeed = 90f;

        [HideInInspector]
        public List<CharacterLeo> LeoList = new List<CharacterLeo>();
        /// <summary>
        /// ShowLeo compares Leo.MovingTimeLeft with this value; when they are equal, an appearance
        /// costs one move.
        /// </summary>
        public int LeoMovingLimit = 3;
        public int evilMovingLimit = 3;
        public int LeoTravelMeetPlayerInterval = 5;

        /// <summary>
        /// LeoLearningInterval picks one of these per phase; phase0 gets 1 instead.
        /// </summary>
        public float LeoLearnInterval1 = 40f;
        public float LeoLearnInterval2 = 20;
        public float LeoLearnInterval3 = 10;
        /// <summary>
        /// LeoTravelInterval picks one of these per phase, in the same way as the learning
        /// intervals.
        /// </summary>
        public float LeoTravelInterval1 = 9999;
        public float LeoTravelInterval2 = 20;
        public float LeoTravelInterval3 = 10;

        /// <summary>
        /// Lower bounds of phases 1 to 3. The world temperature must be strictly above a bound to
        /// reach its phase.
        /// </summary>
        public float LeoPhase1Temp = 16f;
        public float LeoPhase2Temp = 17f;
        public float LeoPhase3Temp = 19f;


        /// <summary>
        /// Serialize and Deserialize write and read both lists. Reset swaps in new empty lists
        /// rather than clearing these ones.
        /// </summary>
        public List<int> PlayerTraveledRegion = new List<int>();
        public List<string> LeoHintList = new List<string>();
        [HideInInspector]
        public int LeoTravelTime = -1;

        public BaseCharacter SelectedCharacter
        {
            get
            {
                return this._SelectedCharacter;
            }
            set
            {
                this._SelectedCharacter = value;
            }
        }

        public static CharacterManager Instance
        {
            get
            {
                return CharacterManager._instance;
            }
        }

        public int LeoKillTime { get { return _leoKillTime; } }

        public int LabBuildTime { get { return _labBuildTime; } }

        private void Awake()
        {
            // A second manager destroys itself and does not register. The existing instance stays.
            if(_instance != null)
            {
                // Only this component is removed; its game object stays.
                Destroy(this);
                return;
            }
            _instance = this;

        }
        /// <summary>
        /// Only the registered manager clears Instance when it is destroyed.
        /// </summary>
        private void OnDestroy()
        {
            if (_instance == this)
                _instance = null;
        }

        // Initialize Leo
        public void Initialize()
        {
            // Leo stays null until this runs.
            _InitilizeLeo();
        }

        /// <summary>
        /// Keeps the primary Leo and drops the extras. The two lists are replaced by new objects,
        /// so anything still holding the old lists keeps their old contents.
        /// </summary>
        public void Reset()
        {
            _ResetLeo();
            PlayerTraveledRegion = new List<int>();
            LeoHintList = new List<string>();
        }

        public void OnUpdatePerPeriod()
        {
            // Only counts the rebirth timer down while Leo is hidden; an active Leo gets nothing
            // here.
            _UpdateLeo();
        }

        public void OnUpdate(float deltaTime)
        {
            // A hidden Leo (ActiveState 0) is not ticked. ShowLeo sets ActiveState to 2, which is
            // ticked.
            if(Leo.ActiveState > 0)
            {
                Leo.OnUpdate(deltaTime);
            }
        }

        #region Initialize Characters
        private void _InitilizeLeo()
        {
            // Cleared first so that the new instance becomes the only entry, at index 0.
            LeoList.Clear();
            if (Leo != null)
            {
                Destroy(Leo);
            }
            Leo = Instantiate(LeoPrefab);
            Leo.transform.SetParent(WorldManager.Instance.m_planetEarth);
            Leo.Initialize();
            LeoList.Add(Leo);
        }
        private void _InitilizePlayer()
        {
            if (Player != null)
            {
                Destroy(Player);
            }
            Player = Instantiate(PlayerPrefab);
            Player.transform.SetParent(WorldManager.Instance.m_planetEarth);
            Player.Initialize();
        }
#endregion


        #region Reset Characters
        /// <summary>
        /// Resets the primary Leo in place and destroys the game object of every other entry,
        /// leaving exactly one entry.
        /// </summary>
        private void _ResetLeo()
        {
            Leo.Reset();
            foreach(CharacterLeo other in LeoList)
            {
                if(other != Leo)
                    Destroy(other.gameObject);
            }
            LeoList.Clear();
            LeoList.Add(Leo);
        }
        private void _ResetPlayer()
        {
            Player.Reset();
        }
#endregion

        #region Update Characters
        private void _UpdateLeo()
        {
            // Example: a ReBirthTimeCount of 3 takes three periods to reach 0 and then stays
            // there; it never goes negative here.
            if(Leo.ActiveState == 0)
            {
                if (Leo.ReBirthTimeCount > 0)
                    Leo.ReBirthTimeCount--;
                return;
            }
        }

        private void _UpdatePlayer()
        {
            if (Player.ActiveState == 0)
                return;
        }
        #endregion

        #region leo phase

        /// <summary>
        /// True once the temperature is above LeoPhase1Temp.
        /// </summary>
        public bool LeoShouldActive
        {
            get { return LeoCurrentPhase != LeoPhase.phase0; }
        }

        public LeoPhase LeoCurrentPhase
        {
            get
            {
                // Checked from the highest bound down. With the default bounds 16, 17 and 19, a
                // temperature of 17.5 gives phase2, 20 gives phase3, and exactly 16 gives phase0.
                if (WorldManager.Instance.WorldTemperature > LeoPhase3Temp)
                    return LeoPhase.phase3;

                if (WorldManager.Instance.WorldTemperature > LeoPhase2Temp)
                    return LeoPhase.phase2;

                if (WorldManager.Instance.WorldTemperature > LeoPhase1Temp)
                    return LeoPhase.phase1;

                return LeoPhase.phase0;
            }
        }

        public float LeoTravelInterval
        {
            get
            {
                // Phase0 matches no case and keeps this 1. Example: a temperature of 20 gives
                // phase3, and so LeoTravelInterval3, which is 10 by default.
                var result = 1f;

                switch (LeoCurrentPhase)
                {
                    case LeoPhase.phase1:
                        result = LeoTravelInterval1;
                        break;
                    case LeoPhase.phase2:
                        result = LeoTravelInterval2;
                        break;
                    case LeoPhase.phase3:
                        result = LeoTravelInterval3;
                        break;
                }

                return result;
            }
        }

        public float LeoLearningInterval
        {
            get
            {
                // Phase0 falls back to 1 in the same way; phase1 returns 40 with the default
                // values.
                var result = 1f;

                switch (LeoCurrentPhase)
                {
                    case LeoPhase.phase1:
                        result = LeoLearnInterval1;
                        break;
                    case LeoPhase.phase2:
                        result = LeoLearnInterval2;
                        break;
                    case LeoPhase.phase3:
                        result = LeoLearnInterval3;
                        break;
                }

                return result;
            }
        }


        #endregion


		#region Hide/Show Leo And Player

        public void HideLeo()
        {
            // No sound plays once the game has ended.
            if(TimeManager.Instance.GetGameState() != TimeManager.EGameState.GAME_END)
                SoundManager.PlaySFXOnCap("item_leo_destroy", "Disasters");

            // Must run before StaySourceId is cleared below, because that field names the city
            // whose LAB event is removed.
            if(WorldManager.Instance.PM_LeoActionMode == 3)
                WorldManager.Instance.RemoveFromCityEvents(CityEventType.LAB, Leo.StaySourceId);

            // Read through LeoKillTime. Only this overload counts a kill.
            _leoKillTime++;
            Leo.ActiveState = 0;
            Leo.StaySourceId = -1;
            Leo.Hide();
        }

        public void HideLeo(int index)
        {
            // An index at or past the end is ignored. This overload plays no sound, changes no
            // city event and does not count a kill.
            if (LeoList.Count <= index)
            {
                return;
            }
            CharacterLeo character = LeoList[index];
            character.ActiveState = 0;
            character.StaySourceId = -1;
            character.Hide();
        }

        public void ShowLeo(int sourceId)
        {
            Vector3 v = Vector3.zero;
            // The city's static row is loaded into regionCityTableDic on first use, so later
            // lookups for the same id reuse it.
            if (!WorldManager.Instance.regionCityTableDic.ContainsKey(sourceId))
            {
                WorldManager.Instance.regionCityTableDic.Add(sourceId, StaticDataManager.GetInstance().Get<RegionCityStatic>(sourceId));
            }
            int region = WorldManager.Instance.regionCityTableDic[sourceId].BelongRegion;
            SourceNode node = WorldManager.Instance.GetRegionDictionary()[region].sourceNodeDictionary[sourceId];
            v = node.transform.position;
            Vector3 sourceVec = (CameraControl.Instance.EarthCenterPosition - v);
            if (sourceVec.magnitude != Leo.DistanceFromEarthCenter)
            {
                // Projects the node onto the sphere of radius DistanceFromEarthCenter around the
                // earth center, keeping its direction. Example: with the center at the origin, a
                // node at (0,0,5) and a distance of 6, the result is (0,0,6).
                v = CameraControl.Instance.EarthCenterPosition - (CameraControl.Instance.EarthCenterPosition - v).normalized * Leo.DistanceFromEarthCenter;
            }
            Leo.transform.position = v;
            Leo.Reset();
            Leo.TargetPosition = v;
            Leo.RealizePosition();

            // ActiveState 2 lets OnUpdate tick Leo again.
            Leo.ActiveState = 2;
            Leo.SetPreStayId(node.m_sourceId);
            LeoTravelTime = TimeManager.Instance.gameTime;
            Leo.currentState = LeoState.NOT_WORK;
            Leo.Show();

            EventManager.Instance.DispatchEvent(new LeoAppearEventArgs(node.m_sourceId));

            // With the default limit of 3, an appearance with all 3 moves left leaves 2; with
            // fewer moves left, nothing is spent.
            if (Leo.MovingTimeLeft == LeoMovingLimit)
                Leo.MovingTimeLeft -= 1;

            AddNewsToHistory();

            WorldManager.Instance.AddtoCityEvents(CityEventType.LEO, sourceId);

            NewsList.Instance.AddNewsListItem(NewsListType.LEO, sourceId);
        }

        protected virtual void AddNewsToHistory()
        {
            // Appearance news always comes first. Modes 1 to 4 then add one action item, and any
            // other mode adds none; modes 2 and 4 share the awareness item here.
            AddLeoAppToTopNews();

            switch (WorldManager.Instance.PM_LeoActionMode)
            {
                case 1:
                    AddLeoActionToTopNews(ELocType.LEO_CLEANING_CARBON);
                    break;
                case 2:
                case 4:
                    AddLeoActionToTopNews(ELocType.LEO_RISING_AWARENESS);
                    break;
                case 3:
                    AddLeoActionToTopNews(ELocType.LEO_BUILDING_LAB);
                    break;
            }
        }

        protected virtual void AddLeoDisapToTopNews()
        {
            int regionID = Leo.GetStayRegionId();
            string stateStr = "LOC_City_" + Leo.StaySourceId.ToString();
            List<string> strs = new List<string>();
            strs.Add(stateStr);
            WorldManager.Instance.AddToTopNewsList(regionID, strs, ENewsType.D, ENamePosition.NONE, ELocType.FOUNDATION_DISAPPEAR, ENewsArea.WORLD, TimeManager.Instance.GameTime);
        }

        protected virtual void AddLeoAppToTopNews()
        {
            int regionID = Leo.GetStayRegionId();
            // The news text key is the city id appended to "LOC_City_", so a StaySourceId of 12
            // gives "LOC_City_12".
            string stateStr = "LOC_City_" + Leo.StaySourceId.ToString();
            List<string> strs = new List<string>();
            strs.Add(stateStr);
            // Appearance news is type B, world-wide and has no name position. Action news is
            // region-wide, with the name placed behind.
            WorldManager.Instance.AddToTopNewsList(regionID, strs, ENewsType.B, ENamePosition.NONE, ELocType.FOUNDATION_APPEAR, ENewsArea.WORLD, TimeManager.Instance.GameTime);
        }

        protected virtual void AddLeoActionToTopNews(ELocType type)
        {
            int regionID = Leo.GetStayRegionId();
            string stateStr = "LOC_City_" + Leo.StaySourceId.ToString();
            List<string> strs = new List<string>();
            strs.Add(stateStr);
            WorldManager.Instance.AddToTopNewsList(regionID, strs, ENewsType.B, ENamePosition.BEHIND, type, ENewsArea.REGION, TimeManager.Instance.GameTime);
        }

        public void ShowPlayer(int sourceId)
        {
            Vector3 v = Vector3.zero;
            if (!WorldManager.Instance.regionCityTableDic.ContainsKey(sourceId))
            {
                WorldManager.Instance.regionCityTableDic.Add(sourceId, StaticDataManager.GetInstance().Get<RegionCityStatic>(sourceId));
            }
            int region = WorldManager.Instance.regionCityTableDic[sourceId].BelongRegion;
            Region r = WorldManager.Instance.GetRegionDictionary()[region];
            v = r.linkPointObject.transform.position;
            Vector3 sourceVec = (CameraControl.Instance.EarthCenterPosition - v);
            if (sourceVec.magnitude != Player.DistanceFromEarthCenter)
            {
                v = CameraControl.Instance.EarthCenterPosition - (CameraControl.Instance.EarthCenterPosition - v).normalized * Player.DistanceFromEarthCenter;
            }

        }
        #endregion

        #region Select to Goto

        public void SelectCharacterGoto(int regionId)
        {
            // SelectedCharacter must be set, because it is dereferenced here; it is cleared at the
            // end.
            if (SelectedCharacter.MovingTimeLeft <= 0)
                return;
            int id = -1;
            Vector3 v = Vector3.zero;
            Region r = WorldManager.Instance.GetRegionDictionary()[regionId];
            // Takes only the first node that the region's dictionary enumerates for the city id,
            // while the position comes from the region's link point, not from that node. An empty
            // region leaves id at -1, and the method returns below with the selection kept.
            foreach (SourceNode node in r.sourceNodeDictionary.Values)
            {
                id = node.m_sourceId;
                v = r.linkPointObject.transform.position;
                Vector3 sourceVec = (CameraControl.Instance.EarthCenterPosition - v);
                if (sourceVec.magnitude != SelectedCharacter.DistanceFromEarthCenter)
                {
                    v = CameraControl.Instance.EarthCenterPosition - (CameraControl.Instance.EarthCenterPosition - v).normalized * SelectedCharacter.DistanceFromEarthCenter;
                }
                break;
            }
            if (id == -1)
                return;

            // Choosing the city the character already stays at spends no move, but the selection
            // is still cleared.
            if (SelectedCharacter.StaySourceId != id)
            {
                SelectedCharacter.SetPreStayId(id);
                SelectedCharacter.TargetPosition = v;
                SelectedCharacter.RealizePosition();
                SelectedCharacter.MovingTimeLeft -= 1;
                if (SelectedCharacter == Leo)
                {
                    LeoTravelTime = TimeManager.Instance.gameTime;
                }
            }
            SelectedCharacter = null;
        }

        public void SelectLeoGoto(int cityId)
        {
            // The LEO event is removed from the old city before moving. If the move is refused (no
            // moves left or cityId -1), nothing is changed.
            if (Leo.MovingTimeLeft <= 0 || cityId == -1)
                return;
            WorldManager.Instance.RemoveFromCityEvents(CityEventType.LEO, Leo.StaySourceId);

            // If Leo already stays at cityId, no move is spent, but the events and news below are
            // still posted.
            SelectCharacterGoto(Leo, cityId);

            // Repeats the action part of AddNewsToHistory without the appearance item and without
            // calling that virtual method, so an override of it does not change these items.
            switch (WorldManager.Instance.PM_LeoActionMode)
            {
                case 1:
                    AddLeoActionToTopNews(ELocType.LEO_CLEANING_CARBON);
                    break;
                case 2:
                case 4:
                    AddLeoActionToTopNews(ELocType.LEO_RISING_AWARENESS);
                    break;
                case 3:
                    AddLeoActionToTopNews(ELocType.LEO_BUILDING_LAB);
                    break;
            }

            // Each accepted goto in mode 3 adds a LAB event at the new city and counts one more
            // lab build, read through LabBuildTime.
            if (WorldManager.Instance.PM_LeoActionMode == 3)
            {
                WorldManager.Instance.AddtoCityEvents(CityEventType.LAB, cityId);
                _labBuildTime++;
            }

            WorldManager.Instance.AddtoCityEvents(CityEventType.LEO, cityId);
        }

        public void SelectCharacterGoto(BaseCharacter character,int cityId)
        {
            if (character.MovingTimeLeft <= 0)
                return;

            if (cityId == -1)
                return;

            Vector3 v = Vector3.zero;
            SourceNode node = WorldManager.Instance.GetSourceNode(cityId);
            v = node.transform.position;
            Vector3 sourceVec = (CameraControl.Instance.EarthCenterPosition - v);
            if (sourceVec.magnitude != character.DistanceFromEarthCenter)
            {
                v = CameraControl.Instance.EarthCenterPosition - (CameraControl.Instance.EarthCenterPosition - v).normalized * character.DistanceFromEarthCenter;
            }
            // For the same city, no move is spent, no travel time is stored and no travel event is
            // sent.
            if (character.StaySourceId != cityId)
            {
                character.SetPreStayId(cityId);
                character.TargetPosition = v;
                character.RealizePosition();
                character.MovingTimeLeft -= 1;
                if (character == Leo)
                {
                    LeoTravelTime = TimeManager.Instance.gameTime;
                    EventManager.Instance.DispatchEvent(new LeoTravelEventArgs(cityId));
                }
            }
        }
        #endregion


        #region Save-Load
        private string T(CharacterManager.SaveLoadItem item)
        {
            // Example: SaveLoadItem.LEOHINTLIST gives "2".
            return ((int)item).ToString();
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> res = new Dictionary<string, object>();

            List<object> characterList = new List<object>();
            // Every entry is written here, the primary Leo included; the primary is also written
            // on its own under LEO.
            for (int i = 0; i < LeoList.Count; i++)
            {
                characterList.Add(LeoList[i].Serialize(context));

            }
            res[T(SaveLoadItem.LEOLIST)] = characterList;

            // The lists are stored by reference, so later changes to them show up in the result
            // until it is written out.
            res[T(SaveLoadItem.PLAYERTRAVELEDREGION)] = PlayerTraveledRegion;
            res[T(SaveLoadItem.LEOHINTLIST)] = LeoHintList;
            res[T(SaveLoadItem.LEO)] = Leo.Serialize(context);
            return res;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            PlayerTraveledRegion.Clear();
            // A value that is not a List<object> gives null through "as", which skips the loop and
            // leaves the list empty.
            List<object> data_PlayerTraveledRegion = data[T(SaveLoadItem.PLAYERTRAVELEDREGION)] as List<object>;
            for (int i = 0; data_PlayerTraveledRegion != null && i < data_PlayerTraveledRegion.Count; i++)
            {
                // Convert.ToInt32 accepts any convertible number, so a loaded value of another
                // numeric type still becomes an int.
                PlayerTraveledRegion.Add(Convert.ToInt32(data_PlayerTraveledRegion[i]));
            }

            LeoHintList.Clear();
            List<object> data_LeoHintList = data[T(SaveLoadItem.LEOHINTLIST)] as List<object>;
            for (int i = 0; data_LeoHintList != null && i < data_LeoHintList.Count; i++)
            {
                LeoHintList.Add(Convert.ToString(data_LeoHintList[i]));
            }

            List<object> data_LeoList = data[T(SaveLoadItem.LEOLIST)] as List<object>;

            LeoList.Clear();
            // Entry 0 is refilled with the primary Leo, which is restored from its own LEO entry
            // at the end.
            LeoList.Add(Leo);
            // Starts at 1 because saved entry 0 is the primary Leo. Each later entry gets a new
            // instance, built the same way as in _InitilizeLeo.
            for (int i = 1; data_LeoList != null && i < data_LeoList.Count; i++)
            {
                CharacterLeo newLeo = Instantiate(LeoPrefab);
                newLeo.transform.SetParent(WorldManager.Instance.m_planetEarth);
                newLeo.Initialize();
                CWDictionary<string, object> data_Leo = new CWDictionary<string, object>(data_LeoList[i] as Dictionary<string, object>);
                newLeo.Deserialize(context, data_Leo);
                LeoList.Add(newLeo);
            }

            CWDictionary<string, object> data_leo = new CWDictionary<string, object>(data[T(SaveLoadItem.LEO)] as Dictionary<string, object>);

            Leo.Deserialize(context, data_leo);
        }
        #endregion
    }
}
