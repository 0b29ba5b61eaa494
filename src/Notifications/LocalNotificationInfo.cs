/*
 * Holds one scheduled local notification: its id, message, fire time and repeat unit. It converts
 * these to and from a string-keyed dictionary for save and load. Serialize turns the time into a
 * long and the unit into a short, and Deserialize reverses both. Properties are set only in the
 * constructor or by Deserialize.
 */
using Assets.Script.Localization;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;
using System;
using System.Collections.Generic;

namespace Assets.Script.Notifications
{
    public class LocalNotificationInfo
    {
        /// <summary>
        /// Keys are these members' ordinal numbers as text, so reordering or inserting members
        /// changes the saved keys and breaks loading older data.
        /// </summary>
        private enum SaveLoadItem
        {
            UID,
            MSG,
            FIREDATETIME,
            UNIT,
        }

        public LocalNotificationInfo(long uid, string msg, DateTime fireDateTime, RepeatUnit unit)
        {
            UID = uid;
            Msg = msg;
            FireDateTime = fireDateTime;
            Unit = unit;
        }

        public long UID
        {
            get;
            private set;
        }

        public string Msg
        {
            get;
            private set;
        }

        public DateTime FireDateTime
        {
            get;
            private set;
        }

        public RepeatUnit Unit
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return string.Format("Raise Notification {0} on {1} every {2}", Msg, FireDateTime.ToString(), Unit);
        }

        #region Save And Load

        /// <summary>
        /// For example, SaveLoadItem.FIREDATETIME becomes "2".
        /// </summary>
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[T(SaveLoadItem.UID)] = UID;
            data[T(SaveLoadItem.MSG)] = Msg;
            // ToBinary also keeps the DateTime Kind (local or UTC), which DateTime.FromBinary in
            // Deserialize restores.
            data[T(SaveLoadItem.FIREDATETIME)] = FireDateTime.ToBinary();
            // The enum value is stored as a short and cast back in Deserialize, so RepeatUnit
            // values must fit in a short.
            data[T(SaveLoadItem.UNIT)] = Convert.ToInt16(Unit);
            return data;
        }

        /// <summary>
        /// Overwrites all four properties from the dictionary, converting each stored object back
        /// to its property type.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            UID = Convert.ToInt64(data[T(SaveLoadItem.UID)]);
            Msg = data[T(SaveLoadItem.MSG)].ToString();
            FireDateTime = DateTime.FromBinary(Convert.ToInt64(data[T(SaveLoadItem.FIREDATETIME)]));
            Unit = (RepeatUnit)Convert.ToInt16(data[T(SaveLoadItem.UNIT)]);
        }

        #endregion
    }
}
