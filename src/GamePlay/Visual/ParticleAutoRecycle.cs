/*
 * Returns this object to the SimpleObjectPool once every ParticleSystem on it and its children has
 * stopped, or destroys it when no pool exists. The systems are gathered once in Start and checked
 * in each Update.
 */
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    public class ParticleAutoRecycle : MonoBehaviour
    {
        ParticleSystem[] particles;

        void Start()
        {
            particles = GetComponentsInChildren<ParticleSystem>();
        }

        void Update()
        {
            if (particles == null)
            {
                return;
            }
            bool allStoped = true;

            // The loop stops at the first system still running; an empty array counts as all
            // stopped, so an object with no systems is recycled on its first Update.
            for (int i = 0; i < particles.Length; i++)
            {
                allStoped &= particles[i].isStopped;
                if (!allStoped)
                    break;
            }


            if (allStoped)
            {
                //recycle
                if (SimpleObjectPool.Instance != null)
                {
                    SimpleObjectPool.Instance.RecycleObject(gameObject);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
    }
}
