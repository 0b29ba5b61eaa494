// Stand-in for UnityEngine.UI.Image (Unity engine): keeps its sprite and fill amount.

namespace UnityEngine.UI
{
    /// <summary>Shows a sprite, optionally filled in part.</summary>
    public class Image : MaskableGraphic
    {
        private float _fillAmount = 1f;

        public Sprite sprite { get; set; }

        /// <summary>Share of the image shown, kept between 0 and 1.</summary>
        public float fillAmount
        {
            get { return _fillAmount; }
            set { _fillAmount = value < 0f ? 0f : (value > 1f ? 1f : value); }
        }
    }
}
