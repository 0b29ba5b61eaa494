using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// The ability map's learn button: a button that also holds its label, its cost and the
    /// dark-force icon beside the cost, which the map recolours with the button's state.
    /// </summary>
    public class UIActiveButton : Button
    {
        public Text Text;
        public Text CostText;
        public Image DarkForceIcon;
    }
}
