using Assets.Script.Manager;
using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    /// <summary>
    /// The CO2 bubble cloud of a city: it appears holding disaster points, which the player gets
    /// by collecting the cloud.
    /// </summary>
    public class CO2EffectBehaviour : MonoBehaviour
    {
        public CO2BubbleVFX CO2VFX;

        /// <summary>
        /// Shows the cloud with token more disaster points in it (made from
        /// WorldManager.CO2VFXPrefab the first time).
        /// </summary>
        public void OnUpdateBubbleCloud(int token)
        {
            SourceNode source = GetComponent<SourceNode>();
            if (token <= 0 || source.GetIsDestroyed())
                return;
            if (CO2VFX == null)
            {
                GameObject prefab = WorldManager.Instance.CO2VFXPrefab;
                GameObject cloud = prefab != null ? Instantiate(prefab) : new GameObject("CO2VFX");
                cloud.transform.SetParent(transform, false);
                CO2VFX = cloud.GetComponent<CO2BubbleVFX>();
                if (CO2VFX == null)
                    CO2VFX = cloud.AddComponent<CO2BubbleVFX>();
            }
            CO2VFX.ShowBubble(source.m_sourceId, token);
        }
    }
}
