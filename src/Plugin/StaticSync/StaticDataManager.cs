using System;
using System.Collections.Generic;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.Utilities;

namespace Assets.Script.Plugin.StaticSync
{
    /// <summary>
    /// The static tables loaded at start, one dictionary of rows by Id per model type.
    /// </summary>
    public class StaticDataManager : Singleton<StaticDataManager>
    {
        private readonly Dictionary<Type, Dictionary<int, OMFBaseStaticModel>> _tables = new Dictionary<Type, Dictionary<int, OMFBaseStaticModel>>();

        /// <summary>
        /// Stores a table, replacing one already loaded for the type. A null type (a table with
        /// no rows) is ignored.
        /// </summary>
        public void Load(Type config, Dictionary<int, OMFBaseStaticModel> configData)
        {
            if (config == null)
            {
                return;
            }
            _tables[config] = configData;
        }

        /// <summary>
        /// The row with this Id, or null when the table or the row is missing.
        /// </summary>
        public T Get<T>(int id) where T : class
        {
            Dictionary<int, OMFBaseStaticModel> table;
            OMFBaseStaticModel row;
            if (_tables.TryGetValue(typeof(T), out table) && table.TryGetValue(id, out row))
            {
                return row as T;
            }
            return null;
        }

        /// <summary>
        /// The rows that match, in table order; an empty list when none does.
        /// </summary>
        public List<T> Filter<T>(Predicate<T> match) where T : class
        {
            List<T> result = new List<T>();
            Dictionary<int, OMFBaseStaticModel> table;
            if (_tables.TryGetValue(typeof(T), out table))
            {
                foreach (OMFBaseStaticModel row in table.Values)
                {
                    T item = row as T;
                    if (item != null && match(item))
                    {
                        result.Add(item);
                    }
                }
            }
            return result;
        }
    }
}
