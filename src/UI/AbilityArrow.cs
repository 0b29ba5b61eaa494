using Assets.Script.Manager;
using UnityEngine;

namespace Assets.Script.UI
{
    /// <summary>
    /// An arrow on the ability map showing a trade flow between regions; it shows while its
    /// ability is learnt.
    /// </summary>
    public class AbilityArrow : MonoBehaviour
    {
        public int abilityId;

        public void RefreshDisplay()
        {
            bool show = AbilityManager.Instance.LearntAbilities.Contains(abilityId);
            if (gameObject.activeSelf != show)
            {
                gameObject.SetActive(show);
            }
        }
    }
}
