using System;
using System.Collections.Generic;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Data
{
    /// <summary>
    /// The income and awareness that a learnt ability pays its region, spread over periods: each
    /// period pays up to the per-turn amount until the total is paid.
    /// </summary>
    public class CurrencyAwarenessData
    {
        /// <summary>
        /// The ability that pays.
        /// </summary>
        public int id;

        private float _profitOneTurn;
        private float _profitLeft;
        private float _awarenessOneTurn;
        private float _awarenessLeft;

        public CurrencyAwarenessData(int id, float profitOneTurn, float profitTotal, float awarenessOneTurn, float awarenessTotal)
        {
            this.id = id;
            _profitOneTurn = profitOneTurn;
            _profitLeft = profitTotal;
            _awarenessOneTurn = awarenessOneTurn;
            _awarenessLeft = awarenessTotal;
        }

        /// <summary>
        /// Takes back what Serialize saved.
        /// </summary>
        public CurrencyAwarenessData(CWDictionary<string, object> data)
            : this(Convert.ToInt32(data["id"]), Convert.ToSingle(data["profitOneTurn"]), Convert.ToSingle(data["profitLeft"]),
                Convert.ToSingle(data["awarenessOneTurn"]), Convert.ToSingle(data["awarenessLeft"]))
        {
        }

        /// <summary>
        /// What is left to pay, for the save.
        /// </summary>
        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["id"] = id;
            data["profitOneTurn"] = _profitOneTurn;
            data["profitLeft"] = _profitLeft;
            data["awarenessOneTurn"] = _awarenessOneTurn;
            data["awarenessLeft"] = _awarenessLeft;
            return data;
        }

        /// <summary>
        /// This period's profit, taken from what is left to pay.
        /// </summary>
        public float UpdateProfit()
        {
            return _TakeStep(_profitOneTurn, ref _profitLeft);
        }

        /// <summary>
        /// This period's awareness, taken from what is left to pay.
        /// </summary>
        public float UpdateAwareness()
        {
            return _TakeStep(_awarenessOneTurn, ref _awarenessLeft);
        }

        /// <summary>
        /// True once both totals are paid.
        /// </summary>
        public bool IsFinishedChange()
        {
            return _profitLeft == 0f && _awarenessLeft == 0f;
        }

        /// <summary>
        /// The per-turn amount, or all that is left when that is smaller or no per-turn amount
        /// is set.
        /// </summary>
        private static float _TakeStep(float oneTurn, ref float left)
        {
            float step = Mathf.Abs(oneTurn);
            if (step == 0f || Mathf.Abs(left) <= step)
            {
                step = left;
            }
            else if (left < 0f)
            {
                step = -step;
            }
            left -= step;
            return step;
        }
    }
}
