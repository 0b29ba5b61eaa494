using System.Collections.Generic;
using Assets.Script.Utilities;

namespace Assets.Script.SaveLoad
{
    /// <summary>
    /// Something whose state goes into a save: Serialize gives plain values, lists and
    /// dictionaries keyed by strings; Deserialize reads the same shape back.
    /// </summary>
    public interface ISerializableData
    {
        Dictionary<string, object> Serialize(SerializationContext context);

        void Deserialize(SerializationContext context, CWDictionary<string, object> data);
    }
}
