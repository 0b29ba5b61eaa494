// Stand-in for DataTrack (the analytics service): records the events it is given in a public
// list; nothing is sent anywhere.
using System.Collections.Generic;

namespace DataTrack
{
    /// <summary>Event names and event fields of the analytics.</summary>
    public enum EDataTrackType
    {
        Result, Facebook, DebugFacebook, FacebookLogin, FacebookAction, FacebookLogout, FacebookShare,
        hardCurrencies, HardCurrency, Help, ScenarioDifficulty, ScenarioEvent, scenarioCurrencyGain,
        ScenarioCurrency, MainMenu, scenarioId, difficulty, LoadGame, Graphic_Option, scenarioCurrencySpent,
        Tutorial_Step_ID, gameTurnNumber, tutorial, Shop, Purchase_Unlock_Slot, EmpowerSystem, NewGame
    }

    /// <summary>One recorded analytics event, or one debug log line when Message is set.</summary>
    public class DataTrackEvent
    {
        public EDataTrackType Type;
        public Dictionary<string, object> Values = new Dictionary<string, object>();
        public string Message;

        public override string ToString()
        {
            List<string> parts = new List<string>();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                parts.Add(pair.Key + "=" + pair.Value);
            }
            return Message != null ? Type + ": " + Message : Type + " {" + string.Join(", ", parts) + "}";
        }
    }

    /// <summary>The analytics client.</summary>
    public class DataTrackManager
    {
        private static DataTrackManager _instance;

        /// <summary>Every event and log line given so far, oldest first.</summary>
        public readonly List<DataTrackEvent> Events = new List<DataTrackEvent>();

        public static DataTrackManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new DataTrackManager();
                }
                return _instance;
            }
        }

        public void SetEventLog(EDataTrackType eventType, Dictionary<EDataTrackType, object> values)
        {
            DataTrackEvent record = new DataTrackEvent { Type = eventType };
            foreach (KeyValuePair<EDataTrackType, object> pair in values)
            {
                record.Values[pair.Key.ToString()] = pair.Value;
            }
            Events.Add(record);
        }

        public void SetEventLog(EDataTrackType eventType, Dictionary<string, object> values)
        {
            Events.Add(new DataTrackEvent { Type = eventType, Values = new Dictionary<string, object>(values) });
        }

        public void SendLogToDataTrack(string message, EDataTrackType logType)
        {
            Events.Add(new DataTrackEvent { Type = logType, Message = message });
        }
    }
}
