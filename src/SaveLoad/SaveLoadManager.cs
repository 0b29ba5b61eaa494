/*
 * Save asks each section for its values, recursively writes the combined tree into an in-memory
 * JSON buffer with _WriteValue, and only then writes that buffer to disk in one call. Load parses
 * the file, turns the JSON back into plain objects with _ReadValue, and hands each section its own
 * part. The section list is rebuilt from the live manager singletons on every call, so only
 * managers that exist at that moment are saved or loaded. One SerializationContext is shared by
 * all sections of a single save or load.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Utilities;
using Assets.Script.UI;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.SaveLoad
{
    /// <summary>
    /// Writes and reads the two saves, JSON files under Application.persistentDataPath:
    /// the profile (serializeTempData true: ScenarioManager, SkillMapManager and the sound mute
    /// switches) and the game in progress (serializeTempData false: the scenario scene's managers).
    /// Each save is one object with a section per manager, holding what its Serialize gave.
    /// Read back, objects are Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, whole
    /// numbers long, other numbers double, so Deserialize converts with Convert.ToXxx.
    /// </summary>
    public class SaveLoadManager : Singleton<SaveLoadManager>
    {
        private const string PROFILE_FILE = "profile.json";
        private const string GAME_FILE = "game.json";

        /// <summary>
        /// One manager's part of a save.
        /// </summary>
        private class Section
        {
            /// <summary>
            /// The JSON property name of this section. Sections added by _AddSection use the
            /// manager's runtime type name, so renaming such a class means older saves no longer
            /// match and Load skips their data.
            /// </summary>
            public string Key;
            public Func<SerializationContext, Dictionary<string, object>> Save;
            public Action<SerializationContext, CWDictionary<string, object>> Load;

            public Section(string key, Func<SerializationContext, Dictionary<string, object>> save, Action<SerializationContext, CWDictionary<string, object>> load)
            {
                Key = key;
                Save = save;
                Load = load;
            }
        }

        #region Public Methods
        /// <summary>
        /// Whether a game in progress is saved.
        /// </summary>
        public bool IsSaveExist()
        {
            return IsSaveExist(false);
        }

        public bool IsSaveExist(bool serializeTempData)
        {
            return File.Exists(_GetPath(serializeTempData));
        }

        /// <summary>
        /// Starts the save afresh from the managers' current (reset) state.
        /// </summary>
        public void New(bool serializeTempData)
        {
            // File.Delete does not throw when the file is absent, so New also works on a first
            // run.
            Delete(serializeTempData);
            Save(serializeTempData);
        }

        /// <summary>
        /// Saves the game in progress.
        /// </summary>
        public void Save()
        {
            Save(false);
        }

        public void Save(bool serializeTempData)
        {
            SerializationContext context = new SerializationContext();
            Dictionary<string, object> data = new Dictionary<string, object>();
            foreach (Section section in _GetSections(serializeTempData))
            {
                // If two sections share a key, only the one saved last is kept.
                data[section.Key] = section.Save(context);
            }

            // The whole tree is serialized in memory before the file is touched. If a manager's
            // Serialize or _WriteValue throws, the previous save file stays as it was.
            using (MemoryStream stream = new MemoryStream())
            {
                using (Utf8JsonWriter writer = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true }))
                {
                    // The writer must be disposed, which flushes it, before stream.ToArray. That
                    // is why the inner using block closes first.
                    _WriteValue(writer, data);
                }
                File.WriteAllBytes(_GetPath(serializeTempData), stream.ToArray());
            }
        }

        /// <summary>
        /// Hands each manager its section of the save; a missing save or section loads nothing.
        /// </summary>
        public void Load(bool serializeTempData)
        {
            string path = _GetPath(serializeTempData);
            if (!File.Exists(path))
            {
                return;
            }

            Dictionary<string, object> data;
            // JsonDocument's elements become unusable once it is disposed, so the whole tree is
            // copied into plain objects inside this block.
            using (JsonDocument document = JsonDocument.Parse(File.ReadAllBytes(path)))
            {
                // The root is expected to be an object, which is what Save writes.
                data = _ReadValue(document.RootElement) as Dictionary<string, object>;
            }

            SerializationContext context = new SerializationContext();
            foreach (Section section in _GetSections(serializeTempData))
            {
                object sectionData;
                // A section that is missing or is not an object is skipped, so that manager keeps
                // its current state.
                if (data.TryGetValue(section.Key, out sectionData) && sectionData is Dictionary<string, object>)
                {
                    section.Load(context, new CWDictionary<string, object>((Dictionary<string, object>)sectionData));
                }
            }
        }

        public void Delete(bool serializeTempData)
        {
            File.Delete(_GetPath(serializeTempData));
        }
        #endregion

        #region Private Methods
        private string _GetPath(bool serializeTempData)
        {
            return Path.Combine(Application.persistentDataPath, serializeTempData ? PROFILE_FILE : GAME_FILE);
        }

        /// <summary>
        /// The profile's managers, or the scenario scene's: every ISerializableData manager that
        /// GameManager made, then the character, news and disaster-sequence managers.
        /// </summary>
        private List<Section> _GetSections(bool serializeTempData)
        {
            List<Section> sections = new List<Section>();
            if (serializeTempData)
            {
                _AddSection(sections, ScenarioManager.Instance);
                _AddSection(sections, SkillMapManager.Instance);
                _AddSection(sections, SoundManager.Instance);
                return sections;
            }

            // Outside the scenario scene these managers are absent. A Save made then writes a game
            // file without their sections.
            if (GameManager.instance != null)
            {
                foreach (MonoBehaviour manager in GameManager.instance.Managers)
                {
                    // A manager that is not ISerializableData becomes null here and _AddSection
                    // drops it.
                    _AddSection(sections, manager as ISerializableData);
                }
            }
            if (CharacterManager.Instance != null)
            {
                // These three have fixed keys. Their Serialize and Deserialize are bound to the
                // instance that exists when the list is built.
                sections.Add(new Section("CharacterManager", CharacterManager.Instance.Serialize, CharacterManager.Instance.Deserialize));
            }
            if (NewsManager.Instance != null)
            {
                sections.Add(new Section("NewsManager", NewsManager.Instance.Serialize, NewsManager.Instance.Deserialize));
            }
            if (DisasterSequenceManager.Instance != null)
            {
                sections.Add(new Section("DisasterSequenceManager", DisasterSequenceManager.Instance.Serialize, DisasterSequenceManager.Instance.Deserialize));
            }
            return sections;
        }

        private void _AddSection(List<Section> sections, ISerializableData manager)
        {
            if (manager != null)
            {
                sections.Add(new Section(manager.GetType().Name, manager.Serialize, manager.Deserialize));
            }
        }

        /// <summary>
        /// Writes strings, booleans, numbers (enums and ObscuredInt as their integer value),
        /// dictionaries (keys as text, enum keys as their integer value) and lists. A number that is
        /// not finite is written as text, which Convert.ToSingle/ToDouble read back.
        /// </summary>
        private static void _WriteValue(Utf8JsonWriter writer, object value)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            // Dictionaries are checked before IEnumerable because they are enumerable too and
            // would otherwise be written as arrays.
            IDictionary dictionary = value as IDictionary;
            if (dictionary != null)
            {
                writer.WriteStartObject();
                foreach (DictionaryEntry entry in dictionary)
                {
                    // Keys come back as strings, so Deserialize code must parse enum or numeric
                    // keys itself. For example, an enum key with value 2 is written and read as
                    // "2".
                    writer.WritePropertyName(_ToText(entry.Key));
                    _WriteValue(writer, entry.Value);
                }
                writer.WriteEndObject();
                return;
            }
            // A string is IEnumerable of char, so it is excluded here. Otherwise it would be
            // written as an array of single characters.
            if (!(value is string) && value is IEnumerable)
            {
                writer.WriteStartArray();
                foreach (object item in (IEnumerable)value)
                {
                    _WriteValue(writer, item);
                }
                writer.WriteEndArray();
                return;
            }
            // An enum reports its underlying type code, such as Int32, so it lands in the integer
            // cases. A value that is not IConvertible reports Object and falls to the default
            // case.
            switch (Convert.GetTypeCode(value))
            {
                case TypeCode.Boolean:
                    writer.WriteBooleanValue((bool)value);
                    break;
                case TypeCode.SByte:
                case TypeCode.Byte:
                case TypeCode.Int16:
                case TypeCode.UInt16:
                case TypeCode.Int32:
                case TypeCode.UInt32:
                case TypeCode.Int64:
                    writer.WriteNumberValue(Convert.ToInt64(value));
                    break;
                case TypeCode.UInt64:
                    // A UInt64 is kept apart because values above long.MaxValue would overflow
                    // Convert.ToInt64. When read back, such a value fails TryGetInt64 and returns
                    // as a double.
                    writer.WriteNumberValue(Convert.ToUInt64(value));
                    break;
                case TypeCode.Single:
                case TypeCode.Double:
                // A decimal goes through double and keeps only about 15 to 17 significant digits.
                case TypeCode.Decimal:
                    double number = Convert.ToDouble(value);
                    // Utf8JsonWriter refuses NaN and infinities as numbers, so they are written as
                    // invariant-culture text instead.
                    if (double.IsNaN(number) || double.IsInfinity(number))
                    {
                        writer.WriteStringValue(number.ToString(CultureInfo.InvariantCulture));
                    }
                    else if (value is float)
                    {
                        // Writing the float directly keeps its short form. For example, 0.1f is
                        // written as 0.1, while converted to double it would be
                        // 0.10000000149011612.
                        writer.WriteNumberValue((float)value);
                    }
                    else
                    {
                        writer.WriteNumberValue(number);
                    }
                    break;
                default:
                    // Chars, DateTimes and any other non-numeric value are written as
                    // invariant-culture text.
                    writer.WriteStringValue(_ToText(value));
                    break;
            }
        }

        private static string _ToText(object value)
        {
            if (value is Enum)
            {
                return Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static object _ReadValue(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    Dictionary<string, object> dictionary = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        // If a property name appears twice, the last value wins.
                        dictionary[property.Name] = _ReadValue(property.Value);
                    }
                    return dictionary;
                case JsonValueKind.Array:
                    List<object> list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(_ReadValue(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long whole;
                    // Numbers with a fraction or exponent fail TryGetInt64. A float field holding
                    // 2f is written as 2 and comes back as long 2, which is why loaders use
                    // Convert.ToSingle rather than a cast.
                    if (element.TryGetInt64(out whole))
                    {
                        return whole;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    // JSON null, and any other kind, becomes null.
                    return null;
            }
        }
        #endregion
    }
}
