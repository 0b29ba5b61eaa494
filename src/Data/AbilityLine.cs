using System.Collections.Generic;
using Assets.Script.Manager;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.Data
{
    /// <summary>
    /// The links on the ability map from an ability to the abilities it requires (up to three,
    /// from AbilityUIStatic); a link lights up once both ends are learnt.
    /// </summary>
    public class AbilityLine : MonoBehaviour
    {
        public int ID;
        public Panel_AbilityMap Parent;

        /// <summary>
        /// Hidden template of one link segment, cloned per required ability.
        /// </summary>
        public Image segmentSample;
        public float thickness = 6f;
        public Color litColor = Color.white;
        public Color dimColor = Color.grey;

        private readonly List<KeyValuePair<int, Image>> _segments = new List<KeyValuePair<int, Image>>();

        /// <summary>
        /// Draws a segment from this ability's place on the map to each required ability placed on
        /// the map.
        /// </summary>
        public void Initialize()
        {
            AbilityUIStatic uiStatic = Singleton<StaticDataManager>.Instance.Get<AbilityUIStatic>(ID);
            if (uiStatic == null)
            {
                return;
            }
            int[] required = { uiStatic.PreRequestAbilityId01, uiStatic.PreRequestAbilityId02, uiStatic.PreRequestAbilityId03 };
            foreach (int requiredId in required)
            {
                Transform target;
                if (requiredId <= 0 || !Parent.iconTransDic.TryGetValue(requiredId, out target))
                {
                    continue;
                }
                Vector3 delta = target.localPosition - transform.localPosition;
                Image segment = Instantiate(segmentSample, transform);
                segment.name = "Line_" + requiredId;
                segment.gameObject.SetActive(true);
                segment.rectTransform.localPosition = delta / 2f;
                segment.rectTransform.sizeDelta = new Vector2(delta.magnitude, thickness);
                segment.rectTransform.localRotation = Quaternion.Euler(0f, 0f, (float)System.Math.Atan2(delta.y, delta.x) * Mathf.Rad2Deg);
                _segments.Add(new KeyValuePair<int, Image>(requiredId, segment));
            }
        }

        public void RefreshDisplay()
        {
            bool learnt = AbilityManager.Instance.LearntAbilities.Contains(ID);
            foreach (KeyValuePair<int, Image> segment in _segments)
            {
                segment.Value.color = learnt && AbilityManager.Instance.LearntAbilities.Contains(segment.Key) ? litColor : dimColor;
            }
        }
    }
}
