/*
 * Drives the game clock for one play session: a single instance advances in-game time in periods,
 * switches between normal, accelerated and paused rates, and saves or restores its counters. Each
 * frame OnUpdate calls IsNewPeriodBegins, which adds up real seconds while the state is GAME_ON
 * and reports a new period once they reach UpdateInterval divided by the time factor.
 * OnUpdateDataPerPeriod then advances the turn and the date and passes the period to the world,
 * disaster, region, character and win-check managers in a fixed order. TimePlay, TimePause and
 * TimeAccelerate set the speed state and go through SetGameState, which derives the time factor
 * and raises state and speed change events.
 */
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.UI;
using Assets.Script.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// 游戏时间管理类，主要处理时间刷新、计时模型暂停与加速等功能。
    /// </summary>
    public class TimeManager : MonoBehaviour, ISerializableData
    {
        /// <summary>
        /// 游戏速率状态（正常速度 / 加速 / 暂停）
        /// </summary>
        public enum EGameSpeedState
        {
            NORMAL, //正常速度
            ACCELERATE, //加速
            PAUSE, //暂停
        }

        /// <summary>
        /// 游戏时间状态（开始 / 结束 / 人工暂停 / 游戏中 / 逻辑性暂停）
        /// </summary>
        public enum EGameState
        {
            /// <summary>
            /// Initial value before Reset runs; OnUpdate returns at once while the state is NONE.
            /// </summary>
            NONE = -1,
            GAME_START, //开始
            GAME_END, //结束
            GAME_PAUSE, //人工暂停
            GAME_ON, //游戏中
            LOGIC_PAUSE, //逻辑性暂停
            
            NUM,
        }

        /// <summary>
        /// Each member's ordinal becomes its save key string ("0" to "4") through T, so reordering
        /// or inserting members changes which stored value each field reads back from older saves.
        /// </summary>
        private enum SaveLoadItem
        {
            GAMETIME = 0,
            GAMEBEGINTIME,
            PASSTURNS,
            STARTTIMEOFTHISROUND,
            PLAYEDTIMEOFTHISROUND,
        }


        private static TimeManager _instance;
        public static TimeManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// 时间刷新单位，1秒为单位（与[timefactor]无关）
        /// </summary>
        public float UpdateInterval = 2f;

        /// <summary>
        /// 游戏内实时时间（12回合 = 1年）
        /// </summary>
        public DateTime GameBeginTime;
        /// <summary>
        /// Moved forward once per period through AddTime, by one month here and by one day in
        /// TimeManager_Scenario6; GameBeginTime keeps its Reset or loaded value, so the gap between
        /// the two gives gameTotalDays.
        /// </summary>
        public DateTime GameTime;
        /// <summary>
        /// Real seconds added up while GAME_ON; Reset, OnUpdateDataFirstTime and any frame in which
        /// WorldManager reports a started sequence set it back to 0.
        /// </summary>
        private float _saveDeltaTime;

        /// <summary>
        /// 1回合流逝时间的显示时间（秒）
        /// </summary>
        public float OneRoundTime = 7f;

        /// <summary>
        /// 真实流逝时间
        /// </summary>
        private float _deltaTime;

        /// <summary>
        /// 虚拟时间流逝时间（配合<see cref="timeFactor"/>变量）
        /// </summary>
        private float _deltaDay;

        private float SaveTimeInterval = 20f;

        private bool _isManuallyPaused = false;
        private float _timeFactor = 1f;
        /// <summary>
        /// Starting at NONE keeps OnUpdate inert until Reset sets GAME_START.
        /// </summary>
        private EGameState _currentGameState = EGameState.NONE;
        private EGameSpeedState _gameSpeedState = EGameSpeedState.PAUSE;
        /// <summary>
        /// Speed state from the previous TimePlay, TimePause or TimeAccelerate call; it is written
        /// only after SetGameState returns, so SetGameState can detect a change of speed alone
        /// (NORMAL to ACCELERATE while already GAME_ON) and recompute the factor.
        /// </summary>
        private EGameSpeedState _lastGameSpeedState = EGameSpeedState.PAUSE;

        /// <summary>
        /// Used only while accelerating, with isDebugForceTimeFactor true and a value larger than
        /// the current factor; otherwise acceleration uses 2.
        /// </summary>
        public float DebugTimeFactor = 1f;
        public bool isDebugForceTimeFactor = false;
        public bool isNeedAutoSave = true;

        /// <summary>
        /// 这一局游戏流程开始的时候的真实时间
        /// </summary>
        private string _startTimeOfThisRound = string.Empty;
        /// <summary>
        /// 这局游戏已经进行的时长，单位是分钟
        /// </summary>
        private double _playedMinutesOfThisRound = 0;

        public bool IsManullyPaused
        {
            get
            {
                return _isManuallyPaused;
            }
        }

        /// <summary>
        /// 这一局游戏流程开始的时候的真实时间
        /// </summary>
        public string StartTimeofThisRound
        {
            get { return _startTimeOfThisRound; }
        }

        /// <summary>
        /// 这局游戏已经进行的时长，单位是分钟
        /// </summary>
        public double PlayedMinutesOfThisRound
        {
            get { return _playedMinutesOfThisRound; }
        }

        private int _passTurns;
        /// <summary>
        /// 经历回合数。
        /// 建议替换[gameTime]，（用int记录2个月，会造成<see cref="WorldManager"/>对天灾时间的判定错误）
        /// </summary>
        public int PassTurns
        {
            get { return _passTurns; }
        }

        /// <summary>
        /// 经历回合数。（与<see cref="PassTurns"/>等效）
        /// </summary>
        public int gameTime
        {
            get { return _passTurns; }
        }

        /// <summary>
        /// 总经历天数。
        /// </summary>
        public int gameTotalDays
        {
            // The int cast truncates TimeSpan.TotalDays toward zero, so a gap of 45.9 days reads
            // as 45.
            get { return (int)(GameTime - GameBeginTime).TotalDays; }
        }

        /// <summary>
        /// 会影响游戏内推进时间流逝度的变量。
        /// </summary>
        public float timeFactor
        {
            get
            {
                return _timeFactor;
            }
            set
            {
                _timeFactor = value;
            }
        }

        /// <summary>
        /// Returns the virtual advance for the current frame that IsNewPeriodBegins computes, not
        /// real seconds; it is 0 whenever the state is not GAME_ON.
        /// </summary>
        public float deltaTime
        {
            get
            {
                return _deltaDay;
            }
        }

        public void Initialize()
        {
            Reset();
        }

        /// <summary>
        /// 重置所有参数。
        /// </summary>
        public void Reset()
        {
            // Both dates start at the same wall-clock moment, so gameTotalDays is 0 right after
            // Reset.
            GameTime = DateTime.Now;
            GameBeginTime = DateTime.Now;
            _passTurns = 0;

            // GAME_START gets past OnUpdate's early return, but IsNewPeriodBegins produces no
            // periods until the state becomes GAME_ON.
            _currentGameState = EGameState.GAME_START;
            _gameSpeedState = EGameSpeedState.PAUSE;
            _lastGameSpeedState = EGameSpeedState.PAUSE;
            _deltaTime = 0f;
            _saveDeltaTime = 0f;
            _deltaDay = 0f;

            _timeFactor = 1;
            _isManuallyPaused = false;

            DebugTimeFactor = 1f;
            isDebugForceTimeFactor = false;

            // The as-cast yields null when the returned panel is not a Panel_InGameHUD, and the
            // button reset is then skipped.
            Panel_InGameHUD inGamePanel = UIManager.Instance.GetPanel(UIPanelType.InGame_HUD) as Panel_InGameHUD;
            if (inGamePanel != null)
            {
                inGamePanel.ResetTimeButtonVisualState();
            }

            // Kept as the culture-formatted text of DateTime.Now and saved as text; this class
            // never parses it back.
            _startTimeOfThisRound = DateTime.Now.ToString();
            _playedMinutesOfThisRound = 0;
        }

        /// <summary>
        /// The requested state applies only after a start region has been chosen and while no
        /// manual pause is set; otherwise GAME_PAUSE is forced, so a caller that wants to resume
        /// must clear _isManuallyPaused first, as TimePlay and TimeAccelerate do.
        /// </summary>
        public void SetGameState(EGameState gameState)
        {
            EGameState prevState = _currentGameState;

            if (WorldManager.Instance.StartRegionChoosed == true)
            {
                if (_isManuallyPaused == true)
                {
                    _currentGameState = EGameState.GAME_PAUSE;
                }
                else
                {
                    _currentGameState = gameState;
                }
            }
            else
            {
                _currentGameState = EGameState.GAME_PAUSE;
            }

            if (prevState != _currentGameState)
            {
                // The event is raised only on a real transition, so repeating the same state sends
                // nothing.
                EventManager.Instance.DispatchEvent(new GameStateChangeEventArgs(prevState, _currentGameState));
            }

            // The factor is recomputed on a state change or when the speed state differs from the
            // last recorded one; GAME_START, GAME_END and NONE have no case and leave _timeFactor
            // unchanged.
            if (prevState != _currentGameState || _lastGameSpeedState != _gameSpeedState)
            {
                float prevFactor = 0f;
                float currFactor = 0f;

                switch (_currentGameState)
                {
                    case EGameState.GAME_ON:

                        SoundManager.UnPause();

                        if (_gameSpeedState == EGameSpeedState.NORMAL)
                        {
                            currFactor = 1f;
                            prevFactor = _timeFactor;
                        }
                        else if (_gameSpeedState == EGameSpeedState.ACCELERATE)
                        {
                            // The comparison is against the current factor: from a pause (factor
                            // 0) with DebugTimeFactor 5 and the flag set, the result is 5, but if
                            // the current factor is already 5 or more, 2 is chosen.
                            if (DebugTimeFactor > _timeFactor && isDebugForceTimeFactor == true)
                            {
                                currFactor = DebugTimeFactor;
                            }
                            else
                            {
                                currFactor = 2f;
                            }
                            prevFactor = _timeFactor;
                        }
                        else
                        {
                            // Reached when GAME_ON is set while the speed state is still PAUSE, as
                            // it is after Reset; the rate falls back to 1.
                            currFactor = 1f;
                            prevFactor = _timeFactor;
                        }

                        _timeFactor = currFactor;
                        SetGameSpeed(prevFactor, currFactor);

                        break;
                    case EGameState.GAME_PAUSE:
                        SoundManager.Pause();

                        // A factor of 0 makes GetTimeUpdateInterval return infinity, so no period
                        // can end while paused.
                        currFactor = 0f;
                        prevFactor = _timeFactor;

                        _timeFactor = currFactor;
                        SetGameSpeed(prevFactor, currFactor);

                        break;
                    case EGameState.LOGIC_PAUSE:
                        // The factor stays 1, but IsNewPeriodBegins advances only in GAME_ON, so
                        // no periods pass; leaving a logic pause for GAME_ON at normal speed then
                        // raises no speed event, because both factors are 1.
                        currFactor = 1f;
                        prevFactor = _timeFactor;

                        _timeFactor = currFactor;
                        SetGameSpeed(prevFactor, currFactor);

                        break;
                }
            }
        }

        public EGameState GetGameState()
        {
            return _currentGameState;
        }

        public bool IsLogicPause()
        {
            return _currentGameState == EGameState.LOGIC_PAUSE;
        }

        public void SetGameSpeed(float previousFactor, float currentFactor)
        {
            // A speed event is sent only when the factor actually changes, for example 1 to 2 on
            // acceleration, and not for 1 to 1.
            if (previousFactor != currentFactor)
            {
                EventManager.Instance.DispatchEvent(new GameSpeedChangeEventArgs(previousFactor, currentFactor));
            }
        }

        public float GetTimeUpdateInterval()
        {
            // With UpdateInterval 2, a factor of 1 gives a 2-second period and a factor of 2 gives
            // 1 second; a factor of 0 means no period ever ends.
            if (_timeFactor == 0f)
            {
                return float.PositiveInfinity;
            }

            return UpdateInterval / _timeFactor;
        }

        /// <summary>
        /// 游戏中的时间延续着这个函数不断地刷新
        /// </summary>
        public void OnUpdate()
        {
            // This runs before the state check, so played minutes keep growing while paused,
            // before a game starts and after it ends; a 0.5 s frame adds about 0.0083 minutes.
            _playedMinutesOfThisRound += Time.deltaTime / 60f;

            if (_currentGameState == EGameState.NONE || _currentGameState == EGameState.GAME_END)
            {
                return;
            }

            // The periodic update runs before the characters' frame update, so on a period
            // boundary the characters see the updated world data.
            if (IsNewPeriodBegins() == true)
            {
                OnUpdateDataPerPeriod();
            }

            if (GetGameState() == EGameState.GAME_ON)
            {
                // Characters are given the virtual per-frame advance (deltaTime), scaled by the
                // time factor, not Time.deltaTime.
                CharacterManager.Instance.OnUpdate(deltaTime);
            }

            if (ScenarioManager.Instance.CurrentScenarioType == EScenarioType.SCENARIO6)
            {
                //handling the last survivor
                var lastSurvivorDisplayHandler = Singleton<LastSurvivorDisplayQueue>.Instance;
                lastSurvivorDisplayHandler.Update();
            }
        }

        /// <summary>
        /// 加速
        /// </summary>
        public void TimeAccelerate()
        {
            // The manual pause flag must be cleared before SetGameState, or that call would force
            // GAME_PAUSE.
            _isManuallyPaused = false;
            _gameSpeedState = EGameSpeedState.ACCELERATE;
            SetGameState(EGameState.GAME_ON);

            // Written after SetGameState so that call could compare the old and new speed states.
            _lastGameSpeedState = _gameSpeedState;

            if (DisasterManager.Instance.IsUIDisasterButtonActive())
            {
                DisasterManager.Instance.ShutDownUIDisasterButton();
            }

            if (null != TravelManager.Instance)
            {
                // Only these two travel states trigger the travel button when acceleration starts.
                if (TravelManager.Instance.CurrentTravelState == ETravelState.eToTravel ||
                    TravelManager.Instance.CurrentTravelState == ETravelState.eToTavelConsidering)
                {
                    TravelManager.Instance.OnClickTravelButton();
                }
            }
        }

        /// <summary>
        /// 暂停
        /// </summary>
        public void TimePause()
        {
            // The flag keeps any later SetGameState(GAME_ON) call held at GAME_PAUSE until
            // TimePlay or TimeAccelerate clears it.
            _isManuallyPaused = true;
            _gameSpeedState = EGameSpeedState.PAUSE;
            SetGameState(EGameState.GAME_PAUSE);

            _lastGameSpeedState = _gameSpeedState;
        }

        /// <summary>
        /// 重置为正常流速
        /// </summary>
        public void TimePlay()
        {
            _isManuallyPaused = false;
            _gameSpeedState = EGameSpeedState.NORMAL;
            SetGameState(EGameState.GAME_ON);

            _lastGameSpeedState = _gameSpeedState;

            if (DisasterManager.Instance.IsUIDisasterButtonActive())
            {
                DisasterManager.Instance.ShutDownUIDisasterButton();
            }
        }

        private void Awake()
        {
            // A second TimeManager destroys its whole GameObject, so only the first instance stays
            // reachable through Instance.
            if (_instance)
            {
                Destroy(this.gameObject);
            }
            else
            {
                _instance = this;
            }
        }

        private void OnDestroy()
        {
            // Only the live instance clears the static reference, so destroying a duplicate does
            // not null it.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// 检查是否“新的回合开始”，设置_deltaDay（虚拟时间）
        /// </summary>
        /// <returns></returns>
        private bool IsNewPeriodBegins()
        {
            // Outside GAME_ON the virtual advance is set to 0 and the real-time counters do not
            // grow, so pauses never build up time toward a period.
            if (_currentGameState != EGameState.GAME_ON)
            {
                _deltaDay = 0f;
                return false;
            }

            bool isNewPeriodBegins = false;
            // Example: a 0.5 s frame with UpdateInterval 2 and factor 2 gives a virtual advance of
            // 0.5.
            _deltaDay = Time.deltaTime / UpdateInterval * timeFactor;
            _deltaTime += Time.deltaTime;
            _saveDeltaTime += Time.deltaTime;

            if (WorldManager.Instance.IsSequenceStart)
            {
                _saveDeltaTime = 0;
            }

            // The counter is set to 0 rather than reduced by the interval, so the overshoot of the
            // frame that crosses the boundary is dropped and at most one period fires per frame.
            if (_deltaTime >= GetTimeUpdateInterval())
            {
                _deltaTime = 0f;
                isNewPeriodBegins = true;
            }

            return isNewPeriodBegins;
        }

        /// <summary>
        /// 游戏一开始的时候初始化所有地区的时间
        /// </summary>
        public void OnUpdateDataFirstTime()
        {
            // Clears the real-time counters and runs a period with firstTime true, so every system
            // is initialised without counting a turn or moving the date.
            _deltaTime = 0;
            _saveDeltaTime = 0;

            OnUpdateDataPerPeriod(true);
        }
        
        /// <summary>
        /// Called once per counted period; subclasses change how far GameTime moves per turn.
        /// </summary>
        protected virtual void AddTime()
        {
            GameTime = GameTime.AddMonths(1);
        }

        /// <summary>
        /// 周期性更新数据
        /// 1.<see cref="DisasterSequenceManager"/> 天灾预兆处理。
        /// 2.<see cref="DisasterManager"/> 天灾效果引擎（这东西墙头草）
        /// 3.<see cref="WorldManager"/> 世界数值更新（污染、有机物......）
        /// </summary>
        /// <param name="firstTime"></param>
        private void OnUpdateDataPerPeriod(bool firstTime = false)
        {
            // The first-time pass skips both the turn counter and the date step, so passTurns
            // counts only real periods.
            if (firstTime == false)
            {
                _passTurns++;

                // AddMonths throws ArgumentOutOfRangeException past DateTime.MaxValue, so the date
                // stops moving about one month before that limit while turns keep counting.
                if (GameTime <= System.DateTime.MaxValue.AddMonths(-1))
                {
                    AddTime();
                }
            }

            // 每到刷新，根据 人口规则参数 更新人口。
            if (gameTime > 0 && gameTime % WorldManager.Instance.PopulationGrowthInterval == 0)
            {
                WorldManager.Instance.PopulationGrowthTimes += 1;
                WorldManager.Instance.OnUpdateHUDWorldPopulation();
            }

            //对天灾序列进行更新
            DisasterSequenceManager.Instance.OnUpdatePerPeriod();

            //对活动中的天灾进行更新
            DisasterManager.Instance.OnUpdate();

            //更新世界数据（污染、有机物）
            WorldManager.Instance.OnUpdatePerPeriod();

            //检查每块地区 => 更新区域生长值
            Dictionary<int, Region>.Enumerator enumerator = WorldManager.Instance.GetRegionDictionary().GetEnumerator();
            // Each region's periodic update runs after the world-wide update, so regions read this
            // period's world values.
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, Region> pair = enumerator.Current;
                pair.Value.OnUpdatePerPeriod();
            }

            //更新月报时间
            WorldManager.Instance.GetMonth += 1;

            // 更新注入角色的生长行为
            CharacterManager.Instance.OnUpdatePerPeriod();
            // 每个区域检查点数等是否超出
            DisasterManager.Instance.disasterPointManager.OnUpdatePerPeriod();
            DarkForceManager.Instance.OnUpdatePerPeriod();

            //检测胜负、将结果记入WinLoseManager.Instance.IsWin或IsLose中
            WinLoseManager.Instance.CheckGameResult();
            //检测【目标】是否达成（触发任务流程）
            SequenceManager.Instance.OnUpdatePerPeriod();

            // Boundary effects and the atmosphere are refreshed last, from the state all earlier
            // updates have left.
            OnUpdateVisualEffect();
        }

        /// <summary>
        /// 处理泛光 & 中心绿光
        /// </summary>
        private void OnUpdateVisualEffect()
        {
            Dictionary<int, Region>.Enumerator enumerator = WorldManager.Instance.GetRegionDictionary().GetEnumerator();
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, Region> pair = enumerator.Current;
                pair.Value.UpdateBoundaryVisualEffects();
            }

            WorldManager.Instance.CheckAtmosphereHalo();
            WorldManager.Instance.CalcUpLimitTemperatureByPollution();
        }

        /// <summary>
        /// Turns an item into its ordinal string, e.g. PASSTURNS becomes "2".
        /// </summary>
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();

            // DateTime.ToBinary stores the ticks together with the DateTime kind as one long,
            // which FromBinary restores.
            data[T(SaveLoadItem.GAMETIME)] = GameTime.ToBinary();
            data[T(SaveLoadItem.GAMEBEGINTIME)] = GameBeginTime.ToBinary();
            data[T(SaveLoadItem.PASSTURNS)] = _passTurns;
            data[T(SaveLoadItem.STARTTIMEOFTHISROUND)] = _startTimeOfThisRound;
            data[T(SaveLoadItem.PLAYEDTIMEOFTHISROUND)] = _playedMinutesOfThisRound;
            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            // Convert is used because the stored numbers may come back as a different numeric type
            // from the one written.
            GameTime = DateTime.FromBinary(Convert.ToInt64(data[T(SaveLoadItem.GAMETIME)]));
            GameBeginTime = DateTime.FromBinary(Convert.ToInt64(data[T(SaveLoadItem.GAMEBEGINTIME)]));
            _passTurns = Convert.ToInt32(data[T(SaveLoadItem.PASSTURNS)]);
            // The as-cast leaves null if the stored value is not a string.
            _startTimeOfThisRound = data[T(SaveLoadItem.STARTTIMEOFTHISROUND)] as string;
            _playedMinutesOfThisRound = Convert.ToDouble(data[T(SaveLoadItem.PLAYEDTIMEOFTHISROUND)]);
        }
    }
}

/// <summary>
/// The same clock, but each period moves GameTime by one day instead of one month; the MaxValue
/// guard in the base class still checks a one-month margin.
/// </summary>
public class TimeManager_Scenario6 : Assets.Script.Manager.TimeManager
{
    protected override void AddTime()
    {
        GameTime = GameTime.AddDays(1.0d);
    }
}
