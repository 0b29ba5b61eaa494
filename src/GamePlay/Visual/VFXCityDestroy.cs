using Assets.Script.UI;
using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    /// <summary>
    /// The ruin effect over a destroyed city: of its child effects, only the one for the disaster
    /// that destroyed the city is shown.
    /// </summary>
    public class VFXCityDestroy : MonoBehaviour
    {
        /// <summary>
        /// One effect per disaster type, indexed by the type's id; entry 0 serves every type that
        /// has none of its own.
        /// </summary>
        public GameObject[] disasterEffects = new GameObject[0];

        public void Initialize(SourceIcon icon)
        {
            int index = (int)icon.source.FinalDisasterType;
            if (index >= disasterEffects.Length || disasterEffects[index] == null)
            {
                index = 0;
            }
            for (int i = 0; i < disasterEffects.Length; i++)
            {
                if (disasterEffects[i] != null)
                {
                    disasterEffects[i].SetActive(i == index);
                }
            }
        }
    }
}
