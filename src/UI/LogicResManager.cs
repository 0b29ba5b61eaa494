/*
 * Keeps three tables per resource type: current amount, maximum, and the ceiling a maximum may be
 * raised to. Reset fills all three from StartAmount, StartMax and Limit. FillCurToFull,
 * ChangeCurResource and IncreaseMaxResource apply the whole batch first and then raise one event,
 * so listeners read final values. Saving writes only current and maximum, keyed by enum number.
 * The ceiling comes from Reset alone, so Reset has to run before Deserialize for every type to
 * have an entry.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.UI
{
    /// <summary>
    /// The survivor's resources in scenario 6 (fuel, food, water): the current amount of each,
    /// its maximum, and the limit the maximum can grow to. Every change is announced with its
    /// reason.
    /// </summary>
    public class LogicResManager : MonoBehaviour, ISerializableData
    {
        /// <summary>
        /// The number of each item is its save key.
        /// </summary>
        private enum SaveLoadItem
        {
            CURRENT = 0,
            MAX,
        }

        private static LogicResManager _instance;

        public static LogicResManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// Copied to every resource type by Reset. With these defaults each resource starts at 60
        /// of 100, and items can lift a maximum by at most 50, up to 150.
        /// </summary>
        public float StartAmount = 60f;
        public float StartMax = 100f;
        public float Limit = 150f;

        /// <summary>
        /// Both events carry only the reason, not which types changed, so listeners read the values
        /// back through the getters.
        /// </summary>
        public event Action<ResourceChangeArgs> OnCurResourceChanged;
        public event Action<ResourceChangeArgs> OnMaxResourceChanged;

        /// <summary>
        /// The getters and change methods index these tables directly, so a type with no entry
        /// throws KeyNotFoundException.
        /// </summary>
        private readonly Dictionary<ELogicResType, float> _cur = new Dictionary<ELogicResType, float>();
        private readonly Dictionary<ELogicResType, float> _max = new Dictionary<ELogicResType, float>();
        private readonly Dictionary<ELogicResType, float> _limit = new Dictionary<ELogicResType, float>();

        /// <summary>
        /// The highest each maximum can reach.
        /// </summary>
        public Dictionary<ELogicResType, float> ResourceLimit
        {
            get { return _limit; }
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
        }

        public void Initialize()
        {
            Reset();
        }

        public void Reset()
        {
            // Every enum value gets an entry here, which is what lets the other methods index the
            // tables without checks.
            foreach (ELogicResType type in Enum.GetValues(typeof(ELogicResType)))
            {
                _cur[type] = StartAmount;
                _max[type] = StartMax;
                _limit[type] = Limit;
            }
        }

        public float GetCurResourceValue(ELogicResType type)
        {
            return _cur[type];
        }

        public float GetMaxResourceValue(ELogicResType type)
        {
            return _max[type];
        }

        public bool IsResourceFullByType(ELogicResType type)
        {
            // Equal counts as full: an amount of 100 against a maximum of 100 returns true.
            return _cur[type] >= _max[type];
        }

        /// <summary>
        /// Fills the given resources up to their maximum.
        /// </summary>
        public void FillCurToFull(HashSet<ELogicResType> types, EResChangeReason reason)
        {
            foreach (ELogicResType type in types)
            {
                _cur[type] = _max[type];
            }
            // Raised once for the whole set, even when the set is empty.
            _Raise(OnCurResourceChanged, reason);
        }

        /// <summary>
        /// Adds the amounts (negative ones take away), each kept between 0 and its maximum.
        /// </summary>
        public void ChangeCurResource(Dictionary<ELogicResType, int> changes, EResChangeReason reason)
        {
            foreach (KeyValuePair<ELogicResType, int> change in changes)
            {
                // A surplus or shortfall is dropped. With a maximum of 100, 95 + 20 gives 100 and
                // 10 - 30 gives 0.
                _cur[change.Key] = Mathf.Clamp(_cur[change.Key] + change.Value, 0f, _max[change.Key]);
            }
            _Raise(OnCurResourceChanged, reason);
        }

        /// <summary>
        /// Raises a maximum, no higher than its limit.
        /// </summary>
        public void IncreaseMaxResource(ELogicResType type, float value)
        {
            // With the defaults, 100 + 30 gives 130, and another 30 gives 150 rather than 160. The
            // current amount is left unchanged.
            _max[type] = Mathf.Min(_max[type] + value, _limit[type]);
            _Raise(OnMaxResourceChanged, EResChangeReason.none);
        }

        private static void _Raise(Action<ResourceChangeArgs> handler, EResChangeReason reason)
        {
            if (handler != null)
            {
                // A fresh ResourceChangeArgs is made for each call; nothing happens when no
                // listener is attached.
                handler(new ResourceChangeArgs(reason));
            }
        }

        #region Save and load
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[T(SaveLoadItem.CURRENT)] = _ToSave(_cur);
            data[T(SaveLoadItem.MAX)] = _ToSave(_max);
            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            // Maximum is read before the current amount. Neither is clamped against the other or
            // the limit, so saved values are taken as they stand.
            _FromSave(data[T(SaveLoadItem.MAX)], _max);
            _FromSave(data[T(SaveLoadItem.CURRENT)], _cur);
        }

        private static Dictionary<string, object> _ToSave(Dictionary<ELogicResType, float> values)
        {
            Dictionary<string, object> saved = new Dictionary<string, object>();
            foreach (KeyValuePair<ELogicResType, float> value in values)
            {
                // Keys become the enum number as text, so the type numbered 1 is saved under "1".
                saved[((int)value.Key).ToString()] = value.Value;
            }
            return saved;
        }

        private static void _FromSave(object saved, Dictionary<ELogicResType, float> values)
        {
            // An entry that is not a string-keyed dictionary leaves the table as Reset or an
            // earlier load left it.
            Dictionary<string, object> dic = saved as Dictionary<string, object>;
            if (dic == null)
            {
                return;
            }
            foreach (KeyValuePair<string, object> value in dic)
            {
                // The cast does not check the enum range, so any parsable key is stored.
                values[(ELogicResType)Convert.ToInt32(value.Key)] = Convert.ToSingle(value.Value);
            }
        }
        #endregion
    }
}
