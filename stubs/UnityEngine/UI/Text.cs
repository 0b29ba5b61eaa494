// Stand-in for UnityEngine.UI.Text (Unity engine): keeps its string, size and alignment.
namespace UnityEngine.UI
{
    /// <summary>A UI label.</summary>
    public class Text : MaskableGraphic
    {
        private string _text = string.Empty;
        private int _fontSize = 14;

        public string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public int fontSize
        {
            get { return _fontSize; }
            set { _fontSize = value; }
        }

        public TextAnchor alignment { get; set; }
    }
}
