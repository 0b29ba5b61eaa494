/*
 * Builds a summary of one disaster chain. SetInitialRegionId records where and with what the chain
 * began, and each UpdateData call counts one queued disaster by type and notes its region once.
 * Serialize and Deserialize turn the data into a string-keyed dictionary and back. A region id is
 * always a block id divided by 1000 with integer division.
 */
using System;
using System.Collections.Generic;
using Assets.Script.SaveLoad;
using Assets.Script.Skill;
using Assets.Script.Utilities;

namespace Assets.Script.Manager
{
    /// <summary>
    /// Summary of one disaster chain, sent with DisasterSequenceEndEventArgs when the chain ends:
    /// where and with what it began, how many disasters of each type it queued and the regions
    /// they went to.
    /// </summary>
    public class DisasterSequenceGeneralData
    {
        /// <summary>
        /// Each item's number, written as text, is its key in the save dictionary, so reordering or
        /// inserting items changes the keys that Deserialize looks up.
        /// </summary>
        private enum SaveLoadItem
        {
            SEQUENCEID,
            INITIALREGIONID,
            INITIALBLOCKID,
            INITIALTYPE,
            DISASTERCOUNTS,
            AFFECTEDREGIONS
        }

        /// <summary>
        /// Gives the item's number as a string; for example, AFFECTEDREGIONS gives "5".
        /// </summary>
        string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        /// <summary>
        /// Stays -1 until SetInitialRegionId is called.
        /// </summary>
        public int sequenceId = -1;
        public int initialRegionId;
        public int initialBlockId;
        public EDisasterType initialDisasterType;
        /// <summary>
        /// Disasters queued in the chain, per type.
        /// </summary>
        public Dictionary<EDisasterType, int> disasterCountDic = new Dictionary<EDisasterType, int>();
        /// <summary>
        /// Holds each region id once, in the order the chain first reached it.
        /// </summary>
        public List<int> affectedRegionIds = new List<int>();

        /// <summary>
        /// Records the chain's start; the region is the block id's leading digit (block 2005 is
        /// in region 2).
        /// </summary>
        public void SetInitialRegionId(int disasterSequenceId, int blockId, EDisasterType disasterType)
        {
            sequenceId = disasterSequenceId;
            initialBlockId = blockId;
            initialRegionId = blockId / 1000;
            initialDisasterType = disasterType;
        }

        public void UpdateData(SequenceData data)
        {
            int count;
            // For a type not seen yet, TryGetValue leaves count at 0, so the first disaster of
            // that type stores 1.
            disasterCountDic.TryGetValue(data.disasterType, out count);
            disasterCountDic[data.disasterType] = count + 1;
            // Block 3012 gives region 3.
            int regionId = data.blockId / 1000;
            if (!affectedRegionIds.Contains(regionId))
            {
                affectedRegionIds.Add(regionId);
            }
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            var rev = new Dictionary<string, object>();
            rev[T(SaveLoadItem.SEQUENCEID)] = sequenceId;
            rev[T(SaveLoadItem.INITIALREGIONID)] = initialRegionId;
            rev[T(SaveLoadItem.INITIALBLOCKID)] = initialBlockId;
            // The enum is stored as its number.
            rev[T(SaveLoadItem.INITIALTYPE)] = (int)initialDisasterType;
            var counts = new Dictionary<string, object>();
            foreach (var pair in disasterCountDic)
            {
                // Type keys become number strings because the save keys are strings; a count of 2
                // for type 4 is stored as "4" → 2.
                counts[((int)pair.Key).ToString()] = pair.Value;
            }
            rev[T(SaveLoadItem.DISASTERCOUNTS)] = counts;
            // A copy, so later UpdateData calls do not change the returned data.
            rev[T(SaveLoadItem.AFFECTEDREGIONS)] = new List<int>(affectedRegionIds);
            return rev;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            // Convert.ToInt32 accepts whichever numeric type the loader produced, such as long or
            // double.
            sequenceId = Convert.ToInt32(data[T(SaveLoadItem.SEQUENCEID)]);
            initialRegionId = Convert.ToInt32(data[T(SaveLoadItem.INITIALREGIONID)]);
            initialBlockId = Convert.ToInt32(data[T(SaveLoadItem.INITIALBLOCKID)]);
            initialDisasterType = (EDisasterType)Convert.ToInt32(data[T(SaveLoadItem.INITIALTYPE)]);
            // Cleared first, so loaded counts replace the current ones rather than adding to them.
            disasterCountDic.Clear();
            // If the stored value is not a Dictionary<string, object>, as gives null and the
            // counts stay empty.
            var counts = data[T(SaveLoadItem.DISASTERCOUNTS)] as Dictionary<string, object>;
            if (counts != null)
            {
                foreach (var pair in counts)
                {
                    disasterCountDic[(EDisasterType)Convert.ToInt32(pair.Key)] = Convert.ToInt32(pair.Value);
                }
            }
            affectedRegionIds.Clear();
            // Only a List<object> is read here; any other stored value leaves the list empty.
            var regions = data[T(SaveLoadItem.AFFECTEDREGIONS)] as List<object>;
            if (regions != null)
            {
                // Each element goes through Convert.ToInt32.
                affectedRegionIds.AddRange(regions.ConvertAll(Convert.ToInt32));
            }
        }
    }
}
