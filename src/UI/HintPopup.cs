using System.Collections.Generic;
using Assets.Script.Data;

namespace Assets.Script.UI
{
    /// <summary>
    /// A hint popup waiting in NewsManager.PanelHintList; its texts come from the NewsHintStatic
    /// row with this ID.
    /// </summary>
    public class HintPopup
    {
        public int ID { get; set; }
        public bool mustHave { get; set; }
        public TutorialType tutorialType { get; set; }
        /// <summary>
        /// World reaction code(s) the hint starts, ';'-separated; "0" for none.
        /// </summary>
        public string affectWorldType { get; set; }
        public int delayTime { get; set; }
        public int lastTime { get; set; }
        public List<string> objNames { get; set; }

        public HintPopup()
        {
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
