/*
 * Schedules follow-on disasters that belong to a sequence: TriggerDisasterSequence hands a
 * disaster to the per-type controller built in _InitDisasterSequence, which can queue delayed
 * entries through InsertInDisasterSequence. Each period OnUpdatePerPeriod counts those entries
 * down, creates the ones whose delay has run out through the controller and removes them.
 * Per-sequence counts and summary data are kept alongside the queue. OnDisasterEnd, subscribed in
 * Initialize, dispatches a sequence-end event with that summary once a sequence has nothing left
 * counted. Initialize must run before any other member because it creates the dictionaries the
 * rest read, and Serialize and Deserialize save and restore the queue, the summaries and the
 * spread effects as lists of key/value maps.
 */
using System;
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.GamePlay.Visual;
using Assets.Script.Skill;
using Assets.Script.Utilities;
using Assets.Script.Plugin;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.SaveLoad;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// 序列化灾害管理器。
    /// </summary>
    public class DisasterSequenceManager : MonoBehaviour
    {
        /// <summary>
        /// Save keys for the three saved collections; T turns each one into its ordinal written as
        /// a string.
        /// </summary>
        private enum SaveLoadItem
        {
            SEQUENCELIST ,

            SEQUENCEDATALIST,

            SPREADVFXLIST
        }
        /// <summary>
        /// Maps a save item to its numeric name, so SEQUENCELIST becomes "0", SEQUENCEDATALIST "1"
        /// and SPREADVFXLIST "2"; reordering the enum changes these keys and older saves would no
        /// longer be read under the same names.
        /// </summary>
        string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        /// <summary>
        /// Builds a map of three lists keyed by T, where each element is a map holding the item's
        /// key under "K" and the item's own serialized map under "V".
        /// </summary>
        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            var rev = new Dictionary<string, object>();

            var list = new List<object>();
            // The two-level queue is flattened here: only the inner key of each entry is written,
            // and the outer group key is not saved.
            foreach (KeyValuePair<int, Dictionary<int, SequenceData>> listKey in _disasterSequenceDataDic)
            {
                foreach (var datakey in listKey.Value)
                {
                    var dict = new Dictionary<string, object>();
                    dict["K"] = datakey.Key;
                    dict["V"] = datakey.Value.Serialize(context);
                    list.Add(dict);
                }
            }
            rev[T(SaveLoadItem.SEQUENCELIST)] = list;

            var list2 = new List<object>();
            foreach (var index in sequenceGeneralDataDic)
            {
                var dict = new Dictionary<string, object>();
                dict["K"] = index.Key;
                dict["V"] = index.Value.Serialize(context);
                list2.Add(dict);
            }
            rev[T(SaveLoadItem.SEQUENCEDATALIST)] = list2;

            var list3 = new List<object>();
            foreach (var index in _spreadVFXDictionary)
            {
                var dict = new Dictionary<string, object>();
                dict["K"] = index.Key;
                dict["V"] = index.Value.Serialize(context);
            }
            rev[T(SaveLoadItem.SPREADVFXLIST)] = list3;

            return rev;
        }

        /// <summary>
        /// Reads the three lists written by Serialize and rebuilds each collection; a list that is
        /// missing or not a List&lt;object&gt; leaves its collection empty, because the as-cast
        /// yields null and the loop condition stops at once.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {

            //_disasterSequenceDataDic
            List<object> initialdata = data[T(SaveLoadItem.SEQUENCELIST)] as List<object>;
            _disasterSequenceDataDic.Clear();
            for (int i = 0; initialdata != null && i < initialdata.Count; ++i)
            {
                var tilerect = initialdata[i] as Dictionary<string, object>;
                int key = Convert.ToInt32(tilerect["K"]);
                var sequence = new SequenceData();
                CWDictionary<string, object> seqDict = new CWDictionary<string, object
                    >(tilerect["V"] as Dictionary<string, object>);
                sequence.Deserialize(context,seqDict);
                // Re-queues through InsertInDisasterSequence, so the saved key becomes the outer
                // group key and a new inner id is drawn; the active count for the entry's sequence
                // id goes up and its summary data is created or updated.
                InsertInDisasterSequence(key , sequence);
 
            }

            //sequenceGeneralDataDic
            List<object> initialdata2 = data[T(SaveLoadItem.SEQUENCEDATALIST)] as List<object>;
            // Cleared after the queue is rebuilt, so the summaries created by the inserts above
            // are replaced by the saved ones, and Add only meets a duplicate key if the saved list
            // repeats one.
            sequenceGeneralDataDic.Clear();
            for (int i = 0; initialdata2 != null && i < initialdata2.Count; ++i)
            {
                var tilerect = initialdata2[i] as Dictionary<string, object>;
                int key = Convert.ToInt32(tilerect["K"]);
                var seqGenData = new DisasterSequenceGeneralData();
                CWDictionary<string, object> seqGenDict = new CWDictionary<string, object
                        >(tilerect["V"] as Dictionary<string, object>);
                seqGenData.Deserialize(context, seqGenDict);
                sequenceGeneralDataDic.Add(key , seqGenData);
            }

            // _spreadVFXDictionary
            List<object> initialdata3 = data[T(SaveLoadItem.SPREADVFXLIST)] as List<object>;
            // Each saved spread effect is rebuilt as a new VFXDisasterSpread and stored under its
            // saved id.
            _spreadVFXDictionary.Clear();
            for (int i = 0; initialdata3 != null && i < initialdata3.Count; ++i)
            {
                var tilerect = initialdata3[i] as Dictionary<string, object>;
                int key = Convert.ToInt32(tilerect["K"]);
                var vfxdata = new VFXDisasterSpread();
                CWDictionary<string, object> vfxDict = new CWDictionary<string, object
                        >(tilerect["V"] as Dictionary<string, object>);
                vfxdata.Deserialize(context, vfxDict);
                _spreadVFXDictionary.Add(key, vfxdata);
            }
        }


     
        [SerializeField]
        private GameObject _disasterSpreadVFXPrefab;

        /// <summary>
        /// Summary data per disaster sequence id; it is created when a sequence's first entry is
        /// queued and removed when OnDisasterEnd finds the sequence finished.
        /// </summary>
        public Dictionary<int, DisasterSequenceGeneralData> sequenceGeneralDataDic;

        private static DisasterSequenceManager _instance;
        /// <summary>
        /// Per-instance counter handed out by GetDisasterSequenceId, kept in the range 0..65534.
        /// </summary>
        private int _disasterSequenceId = 0;
        /// <summary>
        /// Static counter for inner queue keys, shared by every instance; it is reset to 0 once it
        /// reaches 65535, so the keys used run from 0 to 65534.
        /// </summary>
        private static int _sequenceUniqueId = 0;

        /// <summary>
        /// <para>Key(1): unique int for each thread(each call for disaster).</para>
        /// <para>Key(2): _sequenceUniqueId for each sequence disaster.</para>
        /// </summary>
        private Dictionary<int, Dictionary<int, SequenceData>> _disasterSequenceDataDic;

        /// <summary>
        /// One controller component per disaster type, filled by _InitDisasterSequence; a type
        /// without a controller is absent, so indexing with it throws KeyNotFoundException.
        /// </summary>
        private Dictionary<EDisasterType, DisasterSequenceBase> _sequenceControlDictionary;

        /// <summary>
        /// <para>Key: Sequence id.</para>
        /// <para>Value: Count of active sequence.</para>
        /// </summary>
        private Dictionary<int, int> _activeSequenceCountDic;

        /// <summary>
        /// Spread effects keyed by the spreadVFXId carried in SequenceData.
        /// </summary>
        private Dictionary<int, VFXDisasterSpread> _spreadVFXDictionary;

        public bool IsAllowManualIceMelt
        {
            get
            {
                return _isAllowManualIceMelt;
            }
        }
        /// <summary>
        /// Set in the inspector; nothing in this class changes it.
        /// </summary>
        [SerializeField]
        private bool _isAllowManualIceMelt = false;

        public static DisasterSequenceManager Instance
        {
            get
            {
                return _instance;
            }
        }

        /// <summary>
        /// Keeps the first instance as the singleton; a later one destroys only this component, not
        /// its GameObject, and leaves Instance unchanged.
        /// </summary>
        private void Awake()
        {
            if (_instance)
            {
                Destroy(this);
            }
            else
            {
                _instance = this;
            }
        }

        private void OnDestroy()
        {
            // Clears the static reference only when the live instance itself is destroyed.
            if (_instance == this)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// Linear scan over every queued entry in every group; it returns true as soon as one entry
        /// targets blockId and false when the queue is empty.
        /// </summary>
        public bool IsThereSequencedDisasterInBlock(int blockId)
        {
            foreach (var i in _disasterSequenceDataDic)
            {
                foreach (var j in i.Value.Values)
                {
                    if (j.blockId == blockId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Creates the disaster through the controller for its type, then returns the spread effect
        /// tied to this entry to the object pool.
        /// </summary>
        public void CreateSequenceDisaster(EDisasterType type, SequenceData data)
        {
            _sequenceControlDictionary[type].OnCreateSequenceDisaster(data);
            RemoveSpreadVFX(data.spreadVFXId);
        }

        /// <summary>
        /// Creates summary data the first time a sequence id is seen and seeds its initial region
        /// with the entry's block, then folds the entry into that summary.
        /// </summary>
        public void UpdateSequenceGeneralData(SequenceData data)
        {
            if (!sequenceGeneralDataDic.ContainsKey(data.disasterSequenceId))
            {
                sequenceGeneralDataDic.Add(data.disasterSequenceId, new DisasterSequenceGeneralData());
                sequenceGeneralDataDic[data.disasterSequenceId].SetInitialRegionId(data.disasterSequenceId, data.blockId, EDisasterType.HOTAIR);
            }
            sequenceGeneralDataDic[data.disasterSequenceId].UpdateData(data);
        }

        public void RemoveSequenceGeneralData(int disasterSequenceId)
        {
            sequenceGeneralDataDic.Remove(disasterSequenceId);
        }

        /// <summary>
        /// Must run once before any other member: it creates the dictionaries, subscribes
        /// OnDisasterEnd to the event manager, adds the controller components and then clears the
        /// queue state.
        /// </summary>
        public void Initialize()
        {
            sequenceGeneralDataDic = new Dictionary<int, DisasterSequenceGeneralData>();
            _disasterSequenceDataDic = new Dictionary<int, Dictionary<int, SequenceData>>();
            _activeSequenceCountDic = new Dictionary<int, int>();
            _spreadVFXDictionary = new Dictionary<int, VFXDisasterSpread>();
            EventManager.Instance.OnDisasterEnd += OnDisasterEnd;
            _InitDisasterSequence();
            Reset();
        }

        /// <summary>
        /// Clears the queue, the active counts and the spread effects; the summaries in
        /// sequenceGeneralDataDic and the controllers are kept.
        /// </summary>
        public void Reset()
        {
            _disasterSequenceDataDic.Clear();
            _activeSequenceCountDic.Clear();
            _spreadVFXDictionary.Clear();
        }

        /// <summary>
        /// Counts every queued entry down by one round and fires those that reach zero or below;
        /// for example, an entry with leftDelayRound 2 drops to 1 on the first call, then fires and
        /// is removed on the second.
        /// </summary>
        public void OnUpdatePerPeriod()
        {
            Dictionary<int, List<int>> removeList = new Dictionary<int, List<int>>();
            // Enumerates copies of the outer and inner dictionaries, so the stored ones can change
            // while disasters are being created without invalidating the loops.
            Dictionary<int, Dictionary<int, SequenceData>> tempDic = new Dictionary<int, Dictionary<int, SequenceData>>(_disasterSequenceDataDic);
            foreach (var i in tempDic)
            {
                Dictionary<int, SequenceData> tempDic2 = new Dictionary<int, SequenceData>(i.Value);
                foreach (var j in tempDic2)
                {
                    j.Value.leftDelayRound--;
                    if (j.Value.leftDelayRound <= 0)
                    {
                        CreateSequenceDisaster(j.Value.disasterType, j.Value);
                        if (!removeList.ContainsKey(i.Key))
                        {
                            removeList.Add(i.Key, new List<int>());
                        }
                        removeList[i.Key].Add(j.Key);
                    }
                }
            }
            // Removal waits until both loops finish and is grouped by outer key, for the same
            // reason as the copies.
            foreach (var i in removeList)
            {
                for (int j = 0; j < i.Value.Count; j++)
                {
                    RemoveInDisasterSequence(i.Key, i.Value[j]);
                }
            }
        }

        /// <summary>
        /// Adds or replaces the effect stored under id, so the latest effect for an id wins.
        /// </summary>
        public void InsertSpreadVFX(int id, VFXDisasterSpread spreadVFX)
        {
            if (_spreadVFXDictionary.ContainsKey(id))
            {
                _spreadVFXDictionary[id] = spreadVFX;
            }
            else
            {
                _spreadVFXDictionary.Add(id, spreadVFX);
            }
        }

        /// <summary>
        /// Returns the stored effect's GameObject to the pool when id is known; an unknown id is
        /// ignored.
        /// </summary>
        public void RemoveSpreadVFX(int id)
        {
            if (_spreadVFXDictionary.ContainsKey(id))
            {
                SimpleObjectPool.Instance.RecycleObject(_spreadVFXDictionary[id].gameObject);
            }
        }

        public Dictionary<EDisasterType, DisasterSequenceBase> GetSequenceControlDictionary()
        {
            return _sequenceControlDictionary;
        }


        /// <summary>
        /// Hands out the next sequence id: after 65534 is returned the counter holds 65535, so the
        /// next call resets it and returns 0, and ids cycle through 0..65534.
        /// </summary>
        public int GetDisasterSequenceId()
        {
            if (_disasterSequenceId >= 65535)
            {
                _disasterSequenceId = 0;
            }
            return _disasterSequenceId++;
        }

        /// <summary>
        /// Handles every disaster end by lowering the active count for its sequence id and dropping
        /// that entry at zero; for example, a count of 1 goes to 0 and is removed, so the check
        /// below finds the sequence finished.
        /// </summary>
        public void OnDisasterEnd(object obj, DisasterEndEventArgs args)
        {
            var sid = args.disaster.SequenceId;
            if (_activeSequenceCountDic.ContainsKey(sid))
            {
                _activeSequenceCountDic[sid]--;
                if (_activeSequenceCountDic[sid] == 0)
                {
                    _activeSequenceCountDic.Remove(sid);
                }
            }

            //通知 UISequenceController 该序列灾害全部结束
            var seqId = args.disaster.SequenceId;
            // -1 is the id of a disaster that was never given a sequence, as
            // TriggerDisasterSequence shows; otherwise, once the id is no longer counted, the
            // summary is sent and then discarded, or a warning is logged if no summary exists.
            if (seqId != -1 && !_activeSequenceCountDic.ContainsKey(seqId))
            {
                if (!sequenceGeneralDataDic.ContainsKey(seqId))
                {
                    Debug.LogWarning("sequenceGeneralDataDic doesn't contain the key: " + seqId);
                    return;
                }
                DisasterSequenceGeneralData data = sequenceGeneralDataDic[seqId];
                EventManager.Instance.DispatchEvent(new DisasterSequenceEndEventArgs(data));
                RemoveSequenceGeneralData(seqId);
            }
        }

        /// <summary>
        /// Every disaster type qualifies in every game phase here.
        /// </summary>
        public bool IsGamePhaseQualified(EDisasterType disasterType)
        {
            return true;
        }

        /// <param name="affectBlock"> 产生灾难的地块</param>
        /// <param name="disaster"> 灾难类型</param>
        /// <param name="pos"> 灾难产生时候的位置  设定为第一块区域的位置</param>
        public void TriggerDisasterSequence(Block affectBlock, DisasterBase disaster, Vector3 pos)
        {
            // Loads the outside-block and inside-block tables for the disaster's type and the
            // global table for the world's current line, gives the disaster a new sequence id if
            // it still has -1, and then runs the in-block step before the out-block step.
            DisasterSequenceStatic outSequenceData = StaticDataManager.Instance.Get<DisasterSequenceStatic>((int)disaster.type);
            DisasterSequenceInsideBlockStatic inSequenceData = StaticDataManager.Instance.Get<DisasterSequenceInsideBlockStatic>((int)disaster.type);
            GlobalTableStatic globalTable = StaticDataManager.Instance.Get<GlobalTableStatic>(WorldManager.Instance.GlobalTableReadLine);

            if (disaster.SequenceId == -1)
            {
                disaster.SequenceId = GetDisasterSequenceId();
            }

            _sequenceControlDictionary[disaster.type].TriggerDisasterInBlock(inSequenceData, affectBlock, disaster, pos, globalTable, disaster.SpreadDelay, false);
            _sequenceControlDictionary[disaster.type].TriggerDisasterOutBlock(outSequenceData, affectBlock, disaster, globalTable);
        }

        /// <summary>
        /// Queues an entry under the outer key uniqueId with a fresh inner key taken from
        /// _sequenceUniqueId, counts it against its sequence id and updates that sequence's
        /// summary.
        /// </summary>
        public void InsertInDisasterSequence(int uniqueId, SequenceData sequenceData)
        {
            if (!_activeSequenceCountDic.ContainsKey(sequenceData.disasterSequenceId))
            {
                _activeSequenceCountDic.Add(sequenceData.disasterSequenceId, 1);
            }
            _activeSequenceCountDic[sequenceData.disasterSequenceId]++;

            if (!_disasterSequenceDataDic.ContainsKey(uniqueId))
            {
                _disasterSequenceDataDic.Add(uniqueId, new Dictionary<int, SequenceData>());
            }
            _disasterSequenceDataDic[uniqueId].Add(_sequenceUniqueId++, sequenceData);
            if (_sequenceUniqueId >= 65535)
            {
                _sequenceUniqueId = 0;
            }
            UpdateSequenceGeneralData(sequenceData);
        }

        /// <summary>
        /// Removes one queued entry and drops its group once the group is empty, so scans never
        /// meet empty groups; both keys must exist, or the indexer throws KeyNotFoundException.
        /// </summary>
        public void RemoveInDisasterSequence(int uniqueId, int uniqueSequenceId)
        {
            _disasterSequenceDataDic[uniqueId].Remove(uniqueSequenceId);
            if (_disasterSequenceDataDic[uniqueId].Count == 0)
            {
                _disasterSequenceDataDic.Remove(uniqueId);
            }
        }

        /// <summary>
        /// Base rule: secondary disasters always trigger; DisasterSequenceManager_Scenario2
        /// replaces this with a roll based on learnt abilities.
        /// </summary>
        public virtual bool CheckSecondaryDisasterTriggerChance(EDisasterType disasterType)
        {
            return true;
        }

        /// <summary>
        /// Base rule: secondary disasters may always spread within a region; the Scenario2 subclass
        /// requires a learnt ability with a positive spread.
        /// </summary>
        public virtual bool CheckSecondaryDisasterSpreadInRegion(EDisasterType disasterType)
        {
            return true;
        }

        /// <summary>
        /// Walks enum values 1 to 14 and adds one controller component to this GameObject for each
        /// value matched below; a value with no case gets no controller.
        /// </summary>
        private void _InitDisasterSequence()
        {
            _sequenceControlDictionary = new Dictionary<EDisasterType, DisasterSequenceBase>();
            for (int i = 1; i < 15; i++)
            {
                EDisasterType type = (EDisasterType)i;
                DisasterSequenceBase sequence = null;
                switch (type)
                {
                    case EDisasterType.DEBRISFLOW:
                        sequence = gameObject.AddComponent<DisasterSequenceDebrisFlow>();
                        break;
                    case EDisasterType.DROUGHT:
                        sequence = gameObject.AddComponent<DisasterSequenceDrought>();
                        break;
                    case EDisasterType.EXTREMEHOT:
                        sequence = gameObject.AddComponent<DisasterSequenceExtremeHot>();
                        break;
                    case EDisasterType.FAMINE:
                        sequence = gameObject.AddComponent<DisasterSequenceFamine>();
                        break;
                    case EDisasterType.FLOOD:
                        sequence = gameObject.AddComponent<DisasterSequenceFlood>();
                        break;
                    case EDisasterType.HOTAIR:
                        sequence = gameObject.AddComponent<DisasterSequenceHotCyclone>();
                        break;
                    case EDisasterType.HURRICANE:
                        sequence = gameObject.AddComponent<DisasterSequenceHurricane>();
                        break;
                    case EDisasterType.PESTILENCE:
                        sequence = gameObject.AddComponent<DisasterSequencePestilence>();
                        break;
                    case EDisasterType.RIOT:
                        sequence = gameObject.AddComponent<DisasterSequenceRiot>();
                        break;
                    case EDisasterType.SANDSTORM:
                        sequence = gameObject.AddComponent<DisasterSequenceSandstorm>();
                        break;
                    case EDisasterType.SEALEVELRISING:
                        sequence = gameObject.AddComponent<DisasterSequenceSeaLevelRising>();
                        break;
                    case EDisasterType.WAR:
                        sequence = gameObject.AddComponent<DisasterSequenceWar>();
                        break;
                    case EDisasterType.WILDFIRE:
                        sequence = gameObject.AddComponent<DisasterSequenceWildFire>();
                        break;
                    case EDisasterType.TSUNAMI:
                        sequence = gameObject.AddComponent<DisasterSequenceTsunami>();
                        break;
                }
                if (sequence != null)
                {
                    _sequenceControlDictionary.Add(type, sequence);
                }
            }
        }

        /// <summary>
        /// True only for famine, riot, pestilence and war; every other type gives false.
        /// </summary>
        public bool IsCityDisaster(EDisasterType type)
        {
            return type == EDisasterType.FAMINE
                || type == EDisasterType.RIOT
                || type == EDisasterType.PESTILENCE
                || type == EDisasterType.WAR;
        }
    }
}
