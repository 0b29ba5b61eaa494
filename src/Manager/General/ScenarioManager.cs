/*
 * Keeps the player's scenario progress in a single MonoBehaviour. It holds the selected scenario
 * and difficulty, play counts per scenario and difficulty, which difficulties have been cleared
 * and paid, and the red-planet currency balance. EnterScenario loads the scene for the current
 * scenario, bumps its play count and saves. OnGameEnd logs analytics and queues a clear in the
 * pending record, and TranslatePrevStar later turns those pending clears into red planets.
 * Initialize runs after Awake has set the instance: it resets, seeds the balance from config, then
 * loads or creates the temp save. Serialize and Deserialize map the state to a string-keyed
 * dictionary for the save system.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;

namespace Assets.Script.Manager.General
{
    public class ScenarioManager : MonoBehaviour, ISerializableData
    {
        /// <summary>
        /// Signature of the callback that the CurrentRedPlanetsNum setter invokes after each
        /// assignment.
        /// </summary>
        public delegate void OnCurrentRPChangedDelegate();

        /// <summary>
        /// Set by the first instance to run Awake; any later instance destroys its own GameObject.
        /// </summary>
        private static ScenarioManager _instance;

        private EScenarioType _currentScenarioType;

        /// <summary>
        /// Outer key is the scenario, inner key the difficulty, value the number of EnterScenario
        /// calls. Reset replaces it with an empty map, and Deserialize merges saved counts into
        /// whatever map is present.
        /// </summary>
        private Dictionary<EScenarioType, Dictionary<GameDifficulty, int>> _playCount_scenario_difficulty;

        private GameDifficulty _difficulty;
        [HideInInspector]
        public DateTime lastRatingTime = DateTime.MinValue;
        [HideInInspector]
        public bool lastRatingResult = false;
        [HideInInspector]
        public DateTime lastNotifyWarningTime = DateTime.MinValue;
        [HideInInspector]
        public bool lastNotifyWarningResult = false;

        /// <summary>
        /// Difficulties whose first-clear reward has already been paid, per scenario. A key with an
        /// empty list means the scenario was unlocked through UnLockScenario but nothing has been
        /// paid for it yet.
        /// </summary>
        private Dictionary<EScenarioType, List<GameDifficulty>> m_ScenarioPassRecord = new Dictionary<EScenarioType, List<GameDifficulty>>();
        /// <summary>
        /// Clears queued by OnGameEnd that TranslatePrevStar has not paid out yet;
        /// TranslatePrevStar empties it after each payout.
        /// </summary>
        private Dictionary<EScenarioType, List<GameDifficulty>> m_PrevPassedScenario = new Dictionary<EScenarioType, List<GameDifficulty>>();
        /// <summary>
        /// Held as an ObscuredInt, which converts implicitly to and from int in the property below.
        /// </summary>
        private ObscuredInt m_CurrentRedPlanetsNum;

        /// <summary>
        /// T turns each member's ordinal into the save key, so "0" is the pass record, "1" the
        /// pending clears, and so on. Reordering or inserting members shifts the keys and makes
        /// existing saves load into the wrong fields.
        /// </summary>
        private enum SaveLoadItem
        {
            SCENARIOPASSRECORD,
            PREVPASSEDSCENARIO,

            CURRENTREDPLANETSNUM,
            CURRENTSCENARIOTYPE,
            ISTUTORIALFINISHED,

            DIFFICULTY,
            PLAYCOUNT_SCENARIO_DIFFICULTY,

            LASTRATINGRESULT,
            LASTRATINGTIME,
            LASTNOTIFYWARNINGRESULT,
            LASTNOTIFYWARNINGTIME,
        }
        [HideInInspector]
        public bool isInitialized = false;

        public static ScenarioManager Instance
        {
            get { return _instance; }
        }

        public Dictionary<EScenarioType, Dictionary<GameDifficulty, int>> PlayCount_scenario_difficulty
        {
            get
            {
                return _playCount_scenario_difficulty;
            }
        }

        public GameDifficulty Difficulty
        {
            get
            {
                return _difficulty;
            }

            set
            {
                _difficulty = value;
            }
        }

        public EScenarioType CurrentScenarioType
        {
            get
            {
                return _currentScenarioType;
            }

            set
            {
                _currentScenarioType = value;
            }
        }

        public bool IsTutorialFinished
        {
            get;
            set;
        }

        public bool IsStartNewGame
        {
            get;
            set;
        }



        /// <summary>
        /// Red-planet balance with side effects on write.
        /// </summary>
        public int CurrentRedPlanetsNum
        {
            get
            {
                return m_CurrentRedPlanetsNum;
            }
            // An analytics event is logged only when the value differs. Storing, saving and
            // invoking OnCurrentRPChanged happen on every assignment, including one with an
            // unchanged value, so even a += 0 triggers a save.
            set
            {
                if (m_CurrentRedPlanetsNum != value)
                {
                    Dictionary<DataTrack.EDataTrackType, object> dic = new Dictionary<DataTrack.EDataTrackType, object>();
                    dic.Add(DataTrack.EDataTrackType.hardCurrencies, value);
                    DataTrack.DataTrackManager.Instance.SetEventLog(DataTrack.EDataTrackType.HardCurrency, dic);
                }

                m_CurrentRedPlanetsNum = value;
                Singleton<SaveLoadManager>.Instance.Save(true);
                OnCurrentRPChanged();
            }
        }

        public Dictionary<EScenarioType, List<GameDifficulty>> PrevPassedScenario
        {
            get { return m_PrevPassedScenario; }
        }

        public Dictionary<EScenarioType, List<GameDifficulty>> ScenarioPassRecord
        {
            get { return m_ScenarioPassRecord; }
        }

        public bool IsInScenario
        {
            get; private set;
        }

        public OnCurrentRPChangedDelegate OnCurrentRPChanged;

        /// <summary>
        /// Singleton guard: the first instance keeps itself in _instance, and duplicates created
        /// later are destroyed.
        /// </summary>
        private void Awake()
        {
            if (_instance)
                GameObject.Destroy(this.gameObject);
            else
                _instance = this;
        }
        
        void Start()
        {

        }

        void Update()
        {

        }

        /// <summary>
        /// Order matters here. Reset clears tracking state first, then the balance takes its
        /// default from the "rp" config value. The temp save is loaded when one exists and created
        /// otherwise. Deserialize replaces that default only when its data has a red-planet entry.
        /// </summary>
        public void Initialize()
        {
            Reset();

            m_CurrentRedPlanetsNum = Convert.ToInt32(Singleton<GlobalValueConfig>.Instance.GetValue("rp"));

            if (Singleton<SaveLoadManager>.Instance.IsSaveExist(serializeTempData : true))
            {
                Singleton<SaveLoadManager>.Instance.Load(serializeTempData : true);
            }
            else
            {
                Singleton<SaveLoadManager>.Instance.New(serializeTempData : true);
            }

            isInitialized = true;
        }

        /// <summary>
        /// Clears only the rating and warning fields, the current scenario, the play counts and
        /// IsInScenario. The pass records, red-planet balance, difficulty and tutorial flag are
        /// left as they are.
        /// </summary>
        public void Reset()
        {
            lastRatingTime = DateTime.MinValue;
            lastRatingResult = false;
            lastNotifyWarningTime = DateTime.MinValue;
            lastNotifyWarningResult = false;

            _currentScenarioType = EScenarioType.NONE;
            _playCount_scenario_difficulty = new Dictionary<EScenarioType, Dictionary<GameDifficulty, int>>();

            IsInScenario = false;

            
        }

        /// <summary>
        /// IsInScenario is set before the scene load is requested. A scenario type with no case,
        /// such as NONE, loads no scene, but its play count is still incremented and saved.
        /// </summary>
        public void EnterScenario()
        {
            IsInScenario = true;

            switch (_currentScenarioType)
            {
                case EScenarioType.TUTORIAL:
                    SceneManager.Instance.LoadScene(ESceneType.TUTORIAL);
                    break;
                case EScenarioType.SCENARIO1:
                    SceneManager.Instance.LoadScene(ESceneType.SCENARIO1);
                    break;
                case EScenarioType.SCENARIO2:
                    SceneManager.Instance.LoadScene(ESceneType.SCENARIO2);
                    break;
                case EScenarioType.SCENARIO3:
                    SceneManager.Instance.LoadScene(ESceneType.SCENARIO3);
                    break;
                case EScenarioType.SCENARIO5:
                    SceneManager.Instance.LoadScene(ESceneType.SCENARIO5);
                    break;
                case EScenarioType.SCENARIO4:
                    SceneManager.Instance.LoadScene(ESceneType.SCENARIO4);
                    break;
                case EScenarioType.SCENARIO6:
                    SceneManager.Instance.LoadScene(ESceneType.SCENARIO6);
                    break;
                case EScenarioType.SCENARIO7:
                    SceneManager.Instance.LoadScene(ESceneType.SCENARIO7);
                    break;
                default:
                    break;
            }

            // Example: the first entry into SCENARIO2 on some difficulty creates its inner map
            // with a count of 1, and a second entry on that difficulty raises it to 2. A different
            // difficulty of the same scenario gets its own entry starting at 1.
            if (_playCount_scenario_difficulty.ContainsKey(_currentScenarioType))
            {
                if (_playCount_scenario_difficulty[_currentScenarioType].ContainsKey(_difficulty))
                {
                    _playCount_scenario_difficulty[_currentScenarioType][_difficulty] += 1;
                }
                else
                {
                    _playCount_scenario_difficulty[_currentScenarioType].Add(_difficulty, 1);
                }

            }
            else
            {
                _playCount_scenario_difficulty.Add(_currentScenarioType, new Dictionary<GameDifficulty, int>());

                _playCount_scenario_difficulty[_currentScenarioType].Add(_difficulty, 1);
            }

            SkillMapManager.Instance.RefreshCommonAffection();

            // Saves the temp data so that the incremented count survives even if the scene never
            // returns.
            Singleton<SaveLoadManager>.Instance.Save(serializeTempData : true);
        }

        /// <summary>
        /// Clears IsInScenario and returns to the title scene; it records no result, which is left
        /// to OnGameEnd.
        /// </summary>
        public void ExitScenario()
        {
            IsInScenario = false;
            SceneManager.Instance.LoadScene(ESceneType.TITLE_SCREEN);
        }

        /// <summary>
        /// Records the end of a run: two analytics events, then an optional pending clear. Nothing
        /// is saved here, so the queued clear persists only on a later save.
        /// </summary>
        public void OnGameEnd(bool bWin)
        {
            // The event type is 1900 plus the scenario's enum value; for example, a scenario with
            // value 3 logs under type 1903.
            DataTrack.EDataTrackType eType = (DataTrack.EDataTrackType)(1900 + (int)Instance.CurrentScenarioType);

            Dictionary<DataTrack.EDataTrackType, object> dic = new Dictionary<DataTrack.EDataTrackType, object>();
            dic.Add(DataTrack.EDataTrackType.ScenarioDifficulty, Instance.Difficulty.ToString());
            dic.Add(DataTrack.EDataTrackType.ScenarioEvent, "Complete");

            DataTrack.DataTrackManager.Instance.SetEventLog(eType, dic);


            dic = new Dictionary<DataTrack.EDataTrackType, object>();
            dic.Add(DataTrack.EDataTrackType.ScenarioDifficulty, Instance.Difficulty.ToString());
            dic.Add(DataTrack.EDataTrackType.ScenarioEvent, (bWin ? "Win" : "Lose"));

            DataTrack.DataTrackManager.Instance.SetEventLog(eType, dic);

            // A win counts as a clear, and so does any ending of the scenario whose enum value is
            // 0, win or lose. If that scenario and difficulty are already queued, the method
            // returns early, so repeated wins before a payout are paid only once.
            if (bWin || CurrentScenarioType == 0)
            {
                if (m_PrevPassedScenario.ContainsKey(CurrentScenarioType) && m_PrevPassedScenario[CurrentScenarioType].Contains(Difficulty))
                    return;
                else
                {
                    if (!m_PrevPassedScenario.ContainsKey(CurrentScenarioType))
                        m_PrevPassedScenario.Add(CurrentScenarioType, new List<GameDifficulty>());

                    m_PrevPassedScenario[CurrentScenarioType].Add(Difficulty);
                }
            }
        }

        /// <summary>
        /// Marks a scenario as available by giving it an empty pass list. The save happens only
        /// when the entry is new; calling it again for an unlocked scenario does nothing.
        /// </summary>
        public void UnLockScenario(EScenarioType eScenarioType)
        {
            if (m_ScenarioPassRecord.ContainsKey(eScenarioType))
                return;

            m_ScenarioPassRecord.Add(eScenarioType, new List<GameDifficulty>());

            Singleton<SaveLoadManager>.Instance.Save(serializeTempData: true);
        }

        /// <summary>
        /// Pays out every queued clear. Each difficulty's enum value minus one indexes the reward
        /// arrays from ScenarioRedPlanetConfig, looked up by the scenario's enum value. A
        /// difficulty already in the pass record earns the repeat amount; otherwise it is added to
        /// the record and earns the first-clear amount.
        /// </summary>
        public void TranslatePrevStar()
        {
            int sum = 0;

            foreach (var r in m_PrevPassedScenario)
            {
                var scenarioData = Singleton<ScenarioRedPlanetConfig>.Instance.GetItem((int)r.Key);

                foreach (var difficulty in r.Value)
                {
                    int index = (int)difficulty - 1;

                    // Example: pending {S: [1, 2]} and pass record {S: [1]} give Repeat[0] +
                    // Earn[1], and the pass record becomes [1, 2].
                    if (m_ScenarioPassRecord.ContainsKey(r.Key) && m_ScenarioPassRecord[r.Key].Contains(difficulty))
                    {
                        sum += scenarioData.Repeat_Earn_Red_Planet_Number[index];
                    }
                    else
                    {
                        if (!m_ScenarioPassRecord.ContainsKey(r.Key))
                            m_ScenarioPassRecord.Add(r.Key, new List<GameDifficulty>());

                        m_ScenarioPassRecord[r.Key].Add(difficulty);

                        sum += scenarioData.Earn_Red_Planet_Number[index];
                    }
                }
            }

            // The queue is emptied before the balance changes, so the save made by the
            // CurrentRedPlanetsNum setter already stores the cleared queue together with the new
            // pass record.
            m_PrevPassedScenario.Clear();
            
            // Goes through the property, so it logs, saves and notifies even when sum is 0.
            CurrentRedPlanetsNum += sum;
            
            Dictionary<DataTrack.EDataTrackType, object> dic = new Dictionary<DataTrack.EDataTrackType, object>();
            dic.Add(DataTrack.EDataTrackType.scenarioCurrencyGain, sum);
            DataTrack.DataTrackManager.Instance.SetEventLog(DataTrack.EDataTrackType.ScenarioCurrency, dic);
        }

        /// <summary>
        /// Returns the live list held by the pass record, not a copy, so changes made by callers
        /// affect the record. Returns null for a scenario that was never unlocked or cleared.
        /// </summary>
        public List<GameDifficulty> GetPassDifficulty(EScenarioType type)
        {
            if (!m_ScenarioPassRecord.ContainsKey(type))
                return null;

            return m_ScenarioPassRecord[type];
        }

        /// <summary>
        /// Converts an item to its save key, the enum ordinal as a decimal string.
        /// </summary>
        string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        /// <summary>
        /// Both pass maps are written as a map from the scenario's enum value, as a string, to a
        /// list of difficulty ints. Play counts become a list of {"K": scenario, "V": list of {"K":
        /// difficulty, "V": count}} entries. Difficulty is stored as a short, and times as
        /// DateTime.ToBinary longs.
        /// </summary>
        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            Dictionary<string, object> scenarioPassRecord = new Dictionary<string, object>();
            foreach (var r in m_ScenarioPassRecord)
            {
                List<object> GameList = new List<object>();
                foreach (var difficulty in r.Value)
                {
                    GameList.Add(Convert.ToInt32(difficulty));
                }

                scenarioPassRecord.Add(Convert.ToInt32(r.Key).ToString(), GameList);
            }

            Dictionary<string, object> prevPassedScenario = new Dictionary<string, object>();
            foreach (var r in m_PrevPassedScenario)
            {
                List<object> GameList = new List<object>();
                foreach (var difficulty in r.Value)
                {
                    GameList.Add(Convert.ToInt32(difficulty));
                }
                prevPassedScenario.Add(Convert.ToInt32(r.Key).ToString(), GameList);
            }

            data.Add(T(SaveLoadItem.SCENARIOPASSRECORD), scenarioPassRecord);
            data.Add(T(SaveLoadItem.PREVPASSEDSCENARIO), prevPassedScenario);

            // The ObscuredInt is stored as the field itself, not converted to int first;
            // Deserialize reads it back through Convert.ToInt32.
            data.Add(T(SaveLoadItem.CURRENTREDPLANETSNUM), m_CurrentRedPlanetsNum);
            data[T(SaveLoadItem.CURRENTSCENARIOTYPE)] = (int)_currentScenarioType;
            data[T(SaveLoadItem.ISTUTORIALFINISHED)] = IsTutorialFinished;

            data[T(SaveLoadItem.DIFFICULTY)] = (short)_difficulty;

            List<object> livePlayCount_scenario_difficulty = new List<object>();
            foreach (var r in _playCount_scenario_difficulty)
            {
                Dictionary<string, object> liveplayCount_scenario_difficulty = new Dictionary<string, object>();
                List<object> livediff_playcount = new List<object>();

                foreach (var diff_playcount in r.Value)
                {
                    Dictionary<string, object> livediff_playcount_item = new Dictionary<string, object>();
                    livediff_playcount_item.Add("K", (int)diff_playcount.Key);
                    livediff_playcount_item.Add("V", diff_playcount.Value);

                    livediff_playcount.Add(livediff_playcount_item);
                }

                liveplayCount_scenario_difficulty.Add("K", (int)r.Key);
                liveplayCount_scenario_difficulty.Add("V", livediff_playcount);

                livePlayCount_scenario_difficulty.Add(liveplayCount_scenario_difficulty);
            }

            data[T(SaveLoadItem.PLAYCOUNT_SCENARIO_DIFFICULTY)] = livePlayCount_scenario_difficulty;

            data[T(SaveLoadItem.LASTRATINGRESULT)] = lastRatingResult;
            data[T(SaveLoadItem.LASTRATINGTIME)] = lastRatingTime.ToBinary();

            data[T(SaveLoadItem.LASTNOTIFYWARNINGRESULT)] = lastNotifyWarningResult;
            data[T(SaveLoadItem.LASTNOTIFYWARNINGTIME)] = lastNotifyWarningTime.ToBinary();

            return data;
        }

        /// <summary>
        /// Both pass maps are rebuilt from scratch, so missing or malformed entries leave them
        /// empty. Play counts are merged into the existing map: saved counts overwrite matching
        /// difficulties, and other entries stay unless Reset ran first. Numbers are read through
        /// Convert, so any numeric type the loader produces is accepted.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            m_ScenarioPassRecord = new Dictionary<EScenarioType, List<GameDifficulty>>();

            if (data.ContainsKey(T(SaveLoadItem.SCENARIOPASSRECORD)))
            {
                Dictionary<string, object> scenarioPassRecord = data[T(SaveLoadItem.SCENARIOPASSRECORD)] as Dictionary<string, object>;
                if (scenarioPassRecord != null)
                {
                    foreach (var kvPair in scenarioPassRecord)
                    {
                        EScenarioType eScenarioType = (EScenarioType)Convert.ToInt32(kvPair.Key);
                        List<GameDifficulty> passDifficultyList = new List<GameDifficulty>();
                        List<object> records = kvPair.Value as List<object>;
                        for (int i1 = 0; records != null && i1 < records.Count; i1++)
                        {
                            passDifficultyList.Add((GameDifficulty)(Convert.ToInt32(records[i1])));
                        }
                        m_ScenarioPassRecord.Add(eScenarioType, passDifficultyList);
                    }
                }

            }

            m_PrevPassedScenario = new Dictionary<EScenarioType, List<GameDifficulty>>();

            if (data.ContainsKey(T(SaveLoadItem.PREVPASSEDSCENARIO)))
            {
                Dictionary<string, object> prevPassedScenario = data[T(SaveLoadItem.PREVPASSEDSCENARIO)] as Dictionary<string, object>;
                if (prevPassedScenario != null)
                {
                    foreach (var kvPair in prevPassedScenario)
                    {
                        EScenarioType eScenarioType = (EScenarioType)Convert.ToInt32(kvPair.Key);
                        List<GameDifficulty> passDifficultyList = new List<GameDifficulty>();
                        List<object> records = kvPair.Value as List<object>;
                        for (int i1 = 0; records != null && i1 < records.Count; i1++)
                        {
                            passDifficultyList.Add((GameDifficulty)(Convert.ToInt32(records[i1])));
                        }
                        m_PrevPassedScenario.Add(eScenarioType, passDifficultyList);
                    }
                }
            }

            if (data.ContainsKey(T(SaveLoadItem.CURRENTREDPLANETSNUM)))
            {
                m_CurrentRedPlanetsNum = Convert.ToInt32(data[T(SaveLoadItem.CURRENTREDPLANETSNUM)]);
            }

            // Unlike the entries above, scenario type, tutorial flag, difficulty and play counts
            // are read without a ContainsKey check.
            _currentScenarioType = (EScenarioType)(Convert.ToInt32(data[T(SaveLoadItem.CURRENTSCENARIOTYPE)]));
            IsTutorialFinished = Convert.ToBoolean(data[T(SaveLoadItem.ISTUTORIALFINISHED)]);

            _difficulty = (GameDifficulty)(Convert.ToInt16(data[T(SaveLoadItem.DIFFICULTY)]));

            List<object> livePlayCount_scenario_difficulty = data[T(SaveLoadItem.PLAYCOUNT_SCENARIO_DIFFICULTY)] as List<object>;
            for (int i = 0; livePlayCount_scenario_difficulty != null && i < livePlayCount_scenario_difficulty.Count; ++i)
            {
                Dictionary<string, object> liveplayCount_scenario_difficulty = livePlayCount_scenario_difficulty[i] as Dictionary<string, object>;
                EScenarioType eScenarioType = (EScenarioType)Convert.ToInt32(liveplayCount_scenario_difficulty["K"]);
                if (!_playCount_scenario_difficulty.ContainsKey(eScenarioType))
                    _playCount_scenario_difficulty.Add(eScenarioType, new Dictionary<GameDifficulty, int>());

                List<object> livediff_playcount = liveplayCount_scenario_difficulty["V"] as List<object>;

                for (int j = 0; livediff_playcount != null && j < livediff_playcount.Count; ++j)
                {
                    Dictionary<string, object> livediff_playcount_item = livediff_playcount[j] as Dictionary<string, object>;
                    GameDifficulty eDifficulty = (GameDifficulty)Convert.ToInt32(livediff_playcount_item["K"]);
                    if (_playCount_scenario_difficulty[eScenarioType].ContainsKey(eDifficulty))
                    {
                        _playCount_scenario_difficulty[eScenarioType][eDifficulty] = Convert.ToInt32(livediff_playcount_item["V"]);
                    }
                    else
                    {
                        _playCount_scenario_difficulty[eScenarioType].Add(eDifficulty,
                        Convert.ToInt32(livediff_playcount_item["V"]));
                    }
                }
            }

            // When IsJustPassAppUpdate returns true, the rating and warning fields keep whatever
            // values they already had instead of the saved ones. The warning pair is read only
            // when its time key exists; its presence stands for both the time and the result.
            if (!Singleton<DynamicUpdater>.Instance.IsJustPassAppUpdate())
            {
                lastRatingTime = DateTime.FromBinary((long)Convert.ToInt64(data[T(SaveLoadItem.LASTRATINGTIME)]));
                lastRatingResult = Convert.ToBoolean(data[T(SaveLoadItem.LASTRATINGRESULT)]);
                if (data.ContainsKey(T(SaveLoadItem.LASTNOTIFYWARNINGTIME)))
                {
                    lastNotifyWarningTime = DateTime.FromBinary((long)Convert.ToInt64(data[T(SaveLoadItem.LASTNOTIFYWARNINGTIME)]));
                    lastNotifyWarningResult = Convert.ToBoolean(data[T(SaveLoadItem.LASTNOTIFYWARNINGRESULT)]);
                }
            }
        }
    }
}
