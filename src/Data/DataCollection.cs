using System;
using System.Collections.Generic;
using Assets.Script.SaveLoad;

namespace Assets.Script.Data
{
    /// <summary>
    /// One sample of the world chart history, each figure a share of its maximum: living cities,
    /// population, carbon-capture progress, awareness, research, temperature rise, carbon
    /// emission and dark-force points.
    /// </summary>
    public class DataCollection
    {
        public float cityNumbers;
        public float populations;
        public float ccpProgress;
        public float awareness;
        public float research;
        public float tempIncrease;
        public float carbonEmission;
        public float currency;

        /// <summary>
        /// Saves each figure as its difference from the previous sample, which the caller keeps
        /// in tempTable under keys "0".."7" (empty for the first sample).
        /// </summary>
        public Dictionary<string, object> Serialize(SerializationContext context, Dictionary<string, float> tempTable)
        {
            float[] values = _GetValues();
            Dictionary<string, object> data = new Dictionary<string, object>();
            for (int i = 0; i < values.Length; i++)
            {
                string key = i.ToString();
                float previous;
                tempTable.TryGetValue(key, out previous);
                data[key] = values[i] - previous;
            }
            return data;
        }

        /// <summary>
        /// Reads differences written by Serialize and adds them to the previous sample in tempTable.
        /// </summary>
        public void Deserialize(SerializationContext context, Dictionary<string, object> data, Dictionary<string, float> tempTable)
        {
            float[] values = new float[8];
            for (int i = 0; i < values.Length; i++)
            {
                string key = i.ToString();
                float previous;
                tempTable.TryGetValue(key, out previous);
                object delta;
                data.TryGetValue(key, out delta);
                values[i] = previous + Convert.ToSingle(delta);
            }
            cityNumbers = values[0];
            populations = values[1];
            ccpProgress = values[2];
            awareness = values[3];
            research = values[4];
            tempIncrease = values[5];
            carbonEmission = values[6];
            currency = values[7];
        }

        /// <summary>
        /// The figures in the order of the save keys.
        /// </summary>
        private float[] _GetValues()
        {
            return new float[] { cityNumbers, populations, ccpProgress, awareness, research, tempIncrease, carbonEmission, currency };
        }
    }
}
