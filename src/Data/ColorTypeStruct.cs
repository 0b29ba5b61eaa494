using System;

namespace Assets.Script.Data
{
    /// <summary>
    /// Inspector entry pairing a top-news colour band with its colour.
    /// </summary>
    [Serializable]
    public class ColorTypeStruct
    {
        public ENewsType type;
        public string color;
    }
}
