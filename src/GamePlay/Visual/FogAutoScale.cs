/*
 * Drives the "scale" float on this object's material: ScaleFogManually sets it at once, while
 * ScaleFogAutomatically sets a target that Update approaches by 0.001 * timeFactor per frame, only
 * while the game state is GAME_ON. OnInit must run first to fetch the renderer.
 */
using Assets.Script.Manager;
using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    public class FogAutoScale : MonoBehaviour
    {
        private float m_currentScale = 0;

        private float m_targetScale = 0;

        private MeshRenderer m_renderer;

        private void Update()
        {
            if (TimeManager.Instance.GetGameState() == TimeManager.EGameState.GAME_ON)
            {
                // The scale only grows toward the target, and a lower target leaves it unchanged;
                // with timeFactor 1, going from 0 to 0.5 takes 500 frames.
                if (m_currentScale < m_targetScale)
                {
                    m_currentScale += 0.001f * TimeManager.Instance.timeFactor;
                    if (m_currentScale >= m_targetScale)
                    {
                        m_currentScale = m_targetScale;
                    }
                    m_renderer.material.SetFloat("scale", m_currentScale);
                }
            }

        }

        public void OnInit()
        {
            m_currentScale = 0;
            m_targetScale = 0;
            m_renderer = gameObject.GetComponent<MeshRenderer>();
        }

        public void ScaleFogManually(float targetScale)
        {
            m_renderer.material.SetFloat("scale",targetScale);
            m_currentScale = targetScale;
            m_targetScale = targetScale;
        }

        public void ScaleFogAutomatically(float targetScale)
        {
            m_targetScale = targetScale;
        }
    }
}
