using System;
using Assets.Script.UI;

namespace Assets.Script.Data
{
    /// <summary>
    /// Inspector entry pairing a kind of top-news line with the localization key of its text.
    /// </summary>
    [Serializable]
    public class LocTypeStruct
    {
        public ELocType type;
        public string locId;
    }
}
