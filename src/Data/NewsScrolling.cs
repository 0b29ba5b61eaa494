using System;
using System.Collections.Generic;
using Assets.Script.SaveLoad;
using Assets.Script.Utilities;

namespace Assets.Script.Data
{
    /// <summary>
    /// A ticker line waiting in NewsManager.ScrollNewsList: the NewsHintStatic row with this ID,
    /// filled with the object names. It stays in the list, and in the save, once broadcast.
    /// </summary>
    public class NewsScrolling
    {
        public int ID { get; set; }
        public bool isBroadcasted { get; set; }
        public List<string> objNames { get; set; }

        public NewsScrolling()
        {
            objNames = new List<string>();
        }

        /// <summary>
        /// The object names translated, in a new list.
        /// </summary>
        public List<string> GetObjNameContents()
        {
            return NewsSmall.Translate(objNames);
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data["id"] = ID;
            data["broadcasted"] = isBroadcasted;
            data["names"] = new List<object>(objNames.ToArray());
            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            ID = Convert.ToInt32(data["id"]);
            isBroadcasted = Convert.ToBoolean(data["broadcasted"]);
            objNames = new List<string>();
            List<object> names = data["names"] as List<object>;
            for (int i = 0; names != null && i < names.Count; i++)
            {
                objNames.Add(Convert.ToString(names[i]));
            }
        }
    }
}
