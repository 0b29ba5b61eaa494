using System;
using System.Collections.Generic;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// Keeps which tutorial steps already happened, and each period moves the queued news and
    /// hints on and checks the current objective.
    /// </summary>
    public class SequenceManager : MonoBehaviour, ISerializableData
    {
        /// <summary>
        /// The number of each item is its save key.
        /// </summary>
        private enum SaveLoadItem
        {
            ISCCSTUTORIALHAPPENED = 0,
            ISDISASTERBUTTONSHOW,
        }

        private static SequenceManager _instance;

        public static SequenceManager Instance
        {
            get { return _instance; }
        }

        /// <summary>
        /// The carbon capture research has been introduced; research may start from zero.
        /// </summary>
        public bool IsCcsTutorialHappened { get; set; }

        /// <summary>
        /// The disaster button has been introduced and is shown.
        /// </summary>
        public bool IsDisasterButtonShow { get; set; }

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
            IsCcsTutorialHappened = false;
            IsDisasterButtonShow = false;
        }

        /// <summary>
        /// Shows the news items whose time has come and counts their timers down, then checks
        /// the current objective where there are objectives.
        /// </summary>
        public void OnUpdatePerPeriod()
        {
            if (NewsManager.Instance != null)
            {
                NewsManager.Instance.OnUpdatePerPeriod();
            }
            if (ObjectiveManager.Instance != null)
            {
                ObjectiveManager.Instance.CheckObjective();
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
            data[T(SaveLoadItem.ISCCSTUTORIALHAPPENED)] = IsCcsTutorialHappened;
            data[T(SaveLoadItem.ISDISASTERBUTTONSHOW)] = IsDisasterButtonShow;
            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            IsCcsTutorialHappened = Convert.ToBoolean(data[T(SaveLoadItem.ISCCSTUTORIALHAPPENED)]);
            IsDisasterButtonShow = Convert.ToBoolean(data[T(SaveLoadItem.ISDISASTERBUTTONSHOW)]);
        }
        #endregion
    }
}
