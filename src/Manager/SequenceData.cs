/*
 * Holds one waiting follow-on disaster and turns it to and from a save dictionary. Serialize
 * writes every field under the number of its SaveLoadItem as a string key, and Deserialize reads
 * the same keys back. Positions are stored as three-number lists through VectorToList and
 * ListToVector. The constructors chain, each longer one calling the one before it and then setting
 * its extra fields, so the shorter ones leave the later fields at their defaults.
 */
using System;
using System.Collections.Generic;
using Assets.Script.SaveLoad;
using Assets.Script.Skill;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// A follow-on disaster waiting in a chain: what it is, where it goes, how many periods are
    /// left before it appears, and the spread figures it will carry.
    /// </summary>
    public class SequenceData
    {
        /// <summary>
        /// Items take their numbers from their order, DISASTERTYPE 0 up to SPREADVFXID 13, and
        /// those numbers are the save keys, so inserting or reordering items makes existing saves
        /// be read into the wrong fields.
        /// </summary>
        private enum SaveLoadItem
        {
            DISASTERTYPE,
            LEFTDELAYROUND,
            STARTPOSITION,
            ENDPOSITION,
            DESTPOSITIONLIST,
            DISASTERWEIGHT,
            SPREADREDUCE,
            SEQUENCEID,
            UNIQUEID,
            BLOCKID,
            SPREADRANGE,
            SCALEINCREASE,
            DAMAGEINCREASE,
            SPREADVFXID
        }

        /// <summary>
        /// Turns an item into its key string, for example SPREADRANGE becomes "10".
        /// </summary>
        string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        public EDisasterType disasterType;
        public int leftDelayRound;
        public Vector3 startPosition;
        public Vector3 endPosition;
        /// <summary>
        /// Track of a travelling disaster; null for the others.
        /// </summary>
        public List<Vector3> destPositionList;
        /// <summary>
        /// Landscape weight times a random factor; the heaviest candidate wins.
        /// </summary>
        public float disasterWeight;
        public float spreadReduce;
        public int disasterSequenceId;
        public int disasterUniqueId;
        public int blockId;
        public int spreadRange;
        /// <summary>
        /// Both factors stay 1 unless the twelve- or thirteen-argument constructors set them.
        /// </summary>
        public float scaleIncreaseOnSpread = 1f;
        public float damageIncreaseOnSpread = 1f;
        /// <summary>
        /// Instance id of the spread effect showing the way; 0 for none.
        /// </summary>
        public int spreadVFXId;

        /// <summary>
        /// Leaves every field at its default until Deserialize or the caller fills it: no track,
        /// factors 1 and effect id 0.
        /// </summary>
        public SequenceData()
        {
        }

        public SequenceData(EDisasterType disasterType, int leftDelayRound, Vector3 startPosition, Vector3 endPosition, float disasterWeight,
            int disasterSequenceId, int disasterUniqueId, int blockId, float spreadReduce, int spreadRange)
        {
            this.disasterType = disasterType;
            this.leftDelayRound = leftDelayRound;
            this.startPosition = startPosition;
            this.endPosition = endPosition;
            this.disasterWeight = disasterWeight;
            this.disasterSequenceId = disasterSequenceId;
            this.disasterUniqueId = disasterUniqueId;
            this.blockId = blockId;
            this.spreadReduce = spreadReduce;
            this.spreadRange = spreadRange;
        }

        /// <summary>
        /// A travelling disaster passes its start as the end position too, and its track list is
        /// kept by reference, so later changes to that list show here.
        /// </summary>
        public SequenceData(EDisasterType disasterType, int leftDelayRound, Vector3 startPosition, List<Vector3> destPositionList, float disasterWeight,
            int disasterSequenceId, int disasterUniqueId, int blockId, float spreadReduce, int spreadRange)
            : this(disasterType, leftDelayRound, startPosition, startPosition, disasterWeight, disasterSequenceId, disasterUniqueId, blockId, spreadReduce, spreadRange)
        {
            this.destPositionList = destPositionList;
        }

        public SequenceData(EDisasterType disasterType, int leftDelayRound, Vector3 startPosition, Vector3 endPosition, float disasterWeight,
            int disasterSequenceId, int disasterUniqueId, int blockId, float spreadReduce, int spreadRange, float scaleIncreaseOnSpread, float damageIncreaseOnSpread)
            : this(disasterType, leftDelayRound, startPosition, endPosition, disasterWeight, disasterSequenceId, disasterUniqueId, blockId, spreadReduce, spreadRange)
        {
            this.scaleIncreaseOnSpread = scaleIncreaseOnSpread;
            this.damageIncreaseOnSpread = damageIncreaseOnSpread;
        }

        public SequenceData(EDisasterType disasterType, int leftDelayRound, Vector3 startPosition, Vector3 endPosition, float disasterWeight,
            int disasterSequenceId, int disasterUniqueId, int blockId, float spreadReduce, int spreadRange, float scaleIncreaseOnSpread, float damageIncreaseOnSpread, int spreadVFXId)
            : this(disasterType, leftDelayRound, startPosition, endPosition, disasterWeight, disasterSequenceId, disasterUniqueId, blockId, spreadReduce, spreadRange, scaleIncreaseOnSpread, damageIncreaseOnSpread)
        {
            this.spreadVFXId = spreadVFXId;
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            var rev = new Dictionary<string, object>();
            rev[T(SaveLoadItem.DISASTERTYPE)] = (int)disasterType;
            rev[T(SaveLoadItem.LEFTDELAYROUND)] = leftDelayRound;
            rev[T(SaveLoadItem.STARTPOSITION)] = VectorToList(startPosition);
            rev[T(SaveLoadItem.ENDPOSITION)] = VectorToList(endPosition);
            // The track key is written only when there is a track, so a saved entry may lack it.
            if (destPositionList != null)
            {
                rev[T(SaveLoadItem.DESTPOSITIONLIST)] = destPositionList.ConvertAll(VectorToList);
            }
            rev[T(SaveLoadItem.DISASTERWEIGHT)] = disasterWeight;
            rev[T(SaveLoadItem.SPREADREDUCE)] = spreadReduce;
            rev[T(SaveLoadItem.SEQUENCEID)] = disasterSequenceId;
            rev[T(SaveLoadItem.UNIQUEID)] = disasterUniqueId;
            rev[T(SaveLoadItem.BLOCKID)] = blockId;
            rev[T(SaveLoadItem.SPREADRANGE)] = spreadRange;
            rev[T(SaveLoadItem.SCALEINCREASE)] = scaleIncreaseOnSpread;
            rev[T(SaveLoadItem.DAMAGEINCREASE)] = damageIncreaseOnSpread;
            rev[T(SaveLoadItem.SPREADVFXID)] = spreadVFXId;
            return rev;
        }

        /// <summary>
        /// Reads what Serialize wrote; the track stays null when none was saved.
        /// </summary>
        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            // Convert is used instead of a plain cast because the number read back may be boxed as
            // another numeric type, such as long, which a direct unboxing cast to int would
            // reject.
            disasterType = (EDisasterType)Convert.ToInt32(data[T(SaveLoadItem.DISASTERTYPE)]);
            leftDelayRound = Convert.ToInt32(data[T(SaveLoadItem.LEFTDELAYROUND)]);
            startPosition = ListToVector(data[T(SaveLoadItem.STARTPOSITION)]);
            endPosition = ListToVector(data[T(SaveLoadItem.ENDPOSITION)]);
            // The as cast gives null for any value that is not a List<object>, and that null keeps
            // destPositionList null instead of an empty track.
            List<object> dest = data[T(SaveLoadItem.DESTPOSITIONLIST)] as List<object>;
            destPositionList = dest == null ? null : dest.ConvertAll(ListToVector);
            // Floats may come back as double; Convert.ToSingle narrows them.
            disasterWeight = Convert.ToSingle(data[T(SaveLoadItem.DISASTERWEIGHT)]);
            spreadReduce = Convert.ToSingle(data[T(SaveLoadItem.SPREADREDUCE)]);
            disasterSequenceId = Convert.ToInt32(data[T(SaveLoadItem.SEQUENCEID)]);
            disasterUniqueId = Convert.ToInt32(data[T(SaveLoadItem.UNIQUEID)]);
            blockId = Convert.ToInt32(data[T(SaveLoadItem.BLOCKID)]);
            spreadRange = Convert.ToInt32(data[T(SaveLoadItem.SPREADRANGE)]);
            scaleIncreaseOnSpread = Convert.ToSingle(data[T(SaveLoadItem.SCALEINCREASE)]);
            damageIncreaseOnSpread = Convert.ToSingle(data[T(SaveLoadItem.DAMAGEINCREASE)]);
            spreadVFXId = Convert.ToInt32(data[T(SaveLoadItem.SPREADVFXID)]);
        }

        /// <summary>
        /// A position as the list [x, y, z] that saves hold.
        /// </summary>
        public static List<object> VectorToList(Vector3 v)
        {
            // The components are boxed floats, so the list holds objects that any save writer can
            // store.
            return new List<object>() { v.x, v.y, v.z };
        }

        public static Vector3 ListToVector(object value)
        {
            // The value must be a List<object> with at least three numeric entries, or the cast or
            // indexing throws; for example [1.5, 0, -2] becomes (1.5, 0, -2).
            List<object> list = (List<object>)value;
            return new Vector3(Convert.ToSingle(list[0]), Convert.ToSingle(list[1]), Convert.ToSingle(list[2]));
        }
    }
}
