using System.Collections.Generic;
using Assets.Script.Manager;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// The small news brief at the top left: a title, a line of text and a picture in the red
    /// (style 0) or blue (style 1) frame. It closes itself once maxLastTime periods have passed
    /// since it was shown, so setting maxLastTime to 0 closes it at once.
    /// </summary>
    public class Panel_NewsSmall : UIPanelBase
    {
        public Text titleText;
        public Text contentText;
        public Image newsImage;
        public List<Sprite> newsSprites;
        public GameObject RedPanel;
        public GameObject BluePanel;

        /// <summary>
        /// Game period (TimeManager.gameTime) at which the brief was shown.
        /// </summary>
        [HideInInspector]
        public int showGameTime;
        /// <summary>
        /// Periods the brief stays shown.
        /// </summary>
        [HideInInspector]
        public int maxLastTime;

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.InGame_NewsSmall;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }

        public override void OnShowPanel()
        {
            SoundManager.PlaySFX("hud_ingame_popup_small");
        }

        public override void OnHidePanel()
        {
        }

        /// <summary>
        /// Fills the brief and starts its lifetime; minInterval is the shortest gap NewsManager
        /// keeps between two briefs, so the brief is kept at least that long.
        /// </summary>
        public void SetLayout(string title, string content, int imageIndex, float lifetime, int minInterval, int panelStyle)
        {
            titleText.text = title;
            contentText.text = content;
            if (imageIndex >= 0 && imageIndex < newsSprites.Count)
            {
                newsImage.sprite = newsSprites[imageIndex];
            }
            RedPanel.SetActive(panelStyle == 0);
            BluePanel.SetActive(panelStyle != 0);
            showGameTime = TimeManager.Instance.gameTime;
            maxLastTime = Mathf.Max(Mathf.CeilToInt(lifetime), minInterval);
        }

        private void Update()
        {
            if (TimeManager.Instance.gameTime - showGameTime >= maxLastTime)
            {
                UIManager.Instance.ShowPanel(GetPanelType(), false);
            }
        }
    }
}
