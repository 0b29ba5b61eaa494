using Assets.Script.Manager;
using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    /// <summary>
    /// The smoke and fog of a city: pauses and resumes its particle emission, and shows or hides
    /// its fog layers (a destroyed city's stay hidden).
    /// </summary>
    public class PollutionBehaviour : MonoBehaviour
    {
        public void PauseAllEmitPollution()
        {
            foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
                particle.Stop();
        }

        public void ResumeAllEmitPollution()
        {
            if (GetComponent<SourceNode>().GetIsDestroyed())
                return;
            foreach (ParticleSystem particle in GetComponentsInChildren<ParticleSystem>(true))
                particle.Play();
        }

        public void ShowHideAllPollution(bool isShow)
        {
            SourceNode source = GetComponent<SourceNode>();
            foreach (Transform fog in source.fogTransDictionary)
                fog.gameObject.SetActive(isShow && !source.GetIsDestroyed());
        }
    }
}
