using System;
using System.Collections.Generic;
using Assets.Script.SaveLoad;
using Assets.Script.UI;
using Assets.Script.Utilities;

namespace Assets.Script.Data
{
    /// <summary>
    /// One line of the top-news history shown on the info screen: the region it concerns, the
    /// localization keys of the names it shows, its colour band, where the names sit, its text,
    /// which list shows it, and the game date.
    /// </summary>
    public class TopNews
    {
        private enum SaveLoadItem
        {
            REGIONID,
            LOCNAME,
            NEWSTYPE,
            NAMEPOS,
            LOCTYPE,
            NEWSAREA,
            DATE,
        }

        private int _regionId;
        private List<string> _locName;
        private ENewsType _newsType;
        private ENamePosition _namePos;
        private ELocType _locType;
        private ENewsArea _newsArea;
        private DateTime _date;

        /// <summary>
        /// An empty line, filled by Deserialize.
        /// </summary>
        public TopNews()
        {
        }

        public TopNews(int regionId, List<string> locName, ENewsType newsType, ENamePosition namePos, ELocType locType, ENewsArea newsArea, DateTime date)
        {
            _regionId = regionId;
            _locName = locName;
            _newsType = newsType;
            _namePos = namePos;
            _locType = locType;
            _newsArea = newsArea;
            _date = date;
        }

        public int GetRegionId() { return _regionId; }

        /// <summary>
        /// The names' localization keys; null when the line has none.
        /// </summary>
        public List<string> GetLocName() { return _locName; }

        public ENewsType GetNewsType() { return _newsType; }

        public ENamePosition GetNamePos() { return _namePos; }

        public ELocType GetLocType() { return _locType; }

        public ENewsArea GetNewsArea() { return _newsArea; }

        public DateTime GetDateTime() { return _date; }

        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        /// <summary>
        /// Enums are saved as ints and the date as DateTime.ToBinary.
        /// </summary>
        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> data = new Dictionary<string, object>();
            data[T(SaveLoadItem.REGIONID)] = _regionId;
            if (_locName != null)
            {
                data[T(SaveLoadItem.LOCNAME)] = new List<object>(_locName);
            }
            data[T(SaveLoadItem.NEWSTYPE)] = (int)_newsType;
            data[T(SaveLoadItem.NAMEPOS)] = (int)_namePos;
            data[T(SaveLoadItem.LOCTYPE)] = (int)_locType;
            data[T(SaveLoadItem.NEWSAREA)] = (int)_newsArea;
            data[T(SaveLoadItem.DATE)] = _date.ToBinary();
            return data;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            _regionId = Convert.ToInt32(data[T(SaveLoadItem.REGIONID)]);
            List<object> names = data[T(SaveLoadItem.LOCNAME)] as List<object>;
            _locName = null;
            if (names != null)
            {
                _locName = new List<string>();
                for (int i = 0; i < names.Count; i++)
                {
                    _locName.Add(Convert.ToString(names[i]));
                }
            }
            _newsType = (ENewsType)Convert.ToInt32(data[T(SaveLoadItem.NEWSTYPE)]);
            _namePos = (ENamePosition)Convert.ToInt32(data[T(SaveLoadItem.NAMEPOS)]);
            _locType = (ELocType)Convert.ToInt32(data[T(SaveLoadItem.LOCTYPE)]);
            _newsArea = (ENewsArea)Convert.ToInt32(data[T(SaveLoadItem.NEWSAREA)]);
            _date = DateTime.FromBinary(Convert.ToInt64(data[T(SaveLoadItem.DATE)]));
        }
    }
}
