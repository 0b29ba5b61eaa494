using System;
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// Second page of the info screen: the world history chart. Each of the eight series
    /// (surviving cities, population, carbon capture, awareness, research, temperature, carbon
    /// emission, dark-force points) has a button that shows or hides its line and a label with
    /// its latest share; the player's choice is kept across games.
    /// </summary>
    public class Panel_SubInfo2 : MonoBehaviour
    {
        private const string CLICKED_ITEMS_KEY = "InfoChartItems";

        private static readonly Func<DataCollection, float>[] Series =
        {
            d => d.cityNumbers, d => d.populations, d => d.ccpProgress, d => d.awareness,
            d => d.research, d => d.tempIncrease, d => d.carbonEmission, d => d.currency,
        };

        /// <summary>
        /// Per series, in the order above: its button, its latest-value label, the mark lit
        /// while its line is shown, and the line's colour.
        /// </summary>
        public List<Button> itemButtons;
        public List<Text> itemValueTexts;
        public List<GameObject> itemSelectedMarks;
        public List<Color> itemColors;

        /// <summary>
        /// The chart: samples are drawn as dots from the left (oldest) to the right edge, a share
        /// of 0 at the bottom and 1 at the top.
        /// </summary>
        public RectTransform chartArea;
        public Image pointSample;
        public int maxPointsPerLine = 60;

        private readonly List<bool> _shown = new List<bool>();
        private readonly List<Image> _points = new List<Image>();

        /// <summary>
        /// First entry: reads the saved choice (all lines shown by default) and connects the
        /// buttons.
        /// </summary>
        public void Init()
        {
            string saved = PlayerPrefs.GetString(CLICKED_ITEMS_KEY, string.Empty);
            _shown.Clear();
            for (int i = 0; i < Series.Length; i++)
            {
                _shown.Add(i >= saved.Length || saved[i] == '1');
                int index = i;
                itemButtons[i].onClick.AddListener(() => OnClickItem(index));
            }
        }

        /// <summary>
        /// Redraws the labels and the chart from WorldManager's history.
        /// </summary>
        public void Initialize()
        {
            foreach (Image point in _points)
            {
                Destroy(point.gameObject);
            }
            _points.Clear();
            List<DataCollection> samples = new List<DataCollection>(WorldManager.Instance.WorldDataDic.Values);
            for (int i = 0; i < Series.Length; i++)
            {
                itemSelectedMarks[i].SetActive(_shown[i]);
                itemValueTexts[i].text = samples.Count == 0 ? "-" : Mathf.RoundToInt(_Share(Series[i](samples[samples.Count - 1])) * 100f) + "%";
                if (_shown[i])
                {
                    _DrawLine(samples, i);
                }
            }
        }

        /// <summary>
        /// Shows or hides a series' line.
        /// </summary>
        public void OnClickItem(int index)
        {
            _shown[index] = !_shown[index];
            Initialize();
        }

        /// <summary>
        /// Keeps which lines are shown for the next time the info screen opens.
        /// </summary>
        public void SaveClickedItems()
        {
            string flags = string.Empty;
            foreach (bool shown in _shown)
            {
                flags += shown ? "1" : "0";
            }
            PlayerPrefs.SetString(CLICKED_ITEMS_KEY, flags);
        }

        private void _DrawLine(List<DataCollection> samples, int series)
        {
            int count = Mathf.Min(samples.Count, maxPointsPerLine);
            Vector2 size = chartArea.sizeDelta;
            for (int p = 0; p < count; p++)
            {
                int sample = count == 1 ? samples.Count - 1 : p * (samples.Count - 1) / (count - 1);
                Image point = Instantiate(pointSample, chartArea);
                point.gameObject.SetActive(true);
                point.color = itemColors[series];
                point.rectTransform.anchoredPosition = new Vector2(count == 1 ? size.x : size.x * p / (count - 1), size.y * _Share(Series[series](samples[sample])));
                _points.Add(point);
            }
        }

        /// <summary>
        /// A sample as a 0..1 share; a missing value (no cities at all) counts as 0.
        /// </summary>
        private static float _Share(float value)
        {
            return float.IsNaN(value) ? 0f : Mathf.Clamp01(value);
        }
    }
}
