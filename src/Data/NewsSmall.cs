using System.Collections.Generic;
using Assets.Script.Localization;

namespace Assets.Script.Data
{
    /// <summary>
    /// A small news brief waiting in NewsManager.SmallNewsList. An empty title means the texts
    /// come from the NewsHintStatic row with this ID.
    /// </summary>
    public class NewsSmall
    {
        public int ID { get; set; }
        public string title { get; set; }
        public string content { get; set; }
        public int imgIndex { get; set; }
        public int panelStyle { get; set; }
        public bool mustHave { get; set; }
        public int delayTime { get; set; }
        public int lastTime { get; set; }
        public List<string> objNames { get; set; }

        public NewsSmall()
        {
            title = string.Empty;
            content = string.Empty;
            objNames = new List<string>();
        }

        /// <summary>
        /// The object names translated, in a new list.
        /// </summary>
        public List<string> GetObjNameContents()
        {
            return Translate(objNames);
        }

        /// <summary>
        /// Each text key looked up in the current language; an empty name stays empty.
        /// </summary>
        internal static List<string> Translate(List<string> names)
        {
            List<string> result = new List<string>();
            if (names == null)
            {
                return result;
            }
            for (int i = 0; i < names.Count; i++)
            {
                result.Add(string.IsNullOrEmpty(names[i]) ? string.Empty : LocalizationManager.Instance.GetText(names[i]));
            }
            return result;
        }
    }
}
