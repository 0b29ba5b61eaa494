using System.Collections.Generic;
using Assets.Script.Data;

namespace Assets.Script.UI
{
    /// <summary>
    /// A big news popup waiting in NewsManager.PanelNewsList. An empty title means the texts come
    /// from the NewsHintStatic row with this ID; otherwise title and content are shown as given.
    /// </summary>
    public class NewsPopup
    {
        public int ID { get; set; }
        public string title { get; set; }
        public string content { get; set; }
        public int imgIndex { get; set; }
        public int hostExpression { get; set; }
        public int panelStyle { get; set; }
        public SequencePriorityType priorityType { get; set; }
        /// <summary>
        /// A MUST_SHOW item is shown by the priority pass and chains after the open popup.
        /// </summary>
        public bool mustHave
        {
            get { return priorityType == SequencePriorityType.MUST_SHOW; }
        }
        public TutorialType tutorialType { get; set; }
        /// <summary>
        /// World reaction code(s) the news starts, ';'-separated; "0" for none.
        /// </summary>
        public string affectWorldType { get; set; }
        /// <summary>
        /// Periods to wait before it may show, then periods it stays queued.
        /// </summary>
        public int delayTime { get; set; }
        public int lastTime { get; set; }
        /// <summary>
        /// Text keys filled into the {0}..{2} of title and content.
        /// </summary>
        public List<string> objNames { get; set; }

        public NewsPopup()
        {
            title = string.Empty;
            content = string.Empty;
            affectWorldType = "0";
            objNames = new List<string>();
        }

        /// <summary>
        /// The object names translated, in a new list.
        /// </summary>
        public List<string> GetObjNameContents()
        {
            return NewsSmall.Translate(objNames);
        }
    }
}
