/*
 * Animates the "meltScale" value of a block's ice material during a disaster. Initialize finds the
 * Block and its material and resets state. InitMeltState computes a target scale and a speed from
 * static data, and Update advances the scale until it reaches the target. Serialize and
 * Deserialize save and restore the four progress fields, so a melt can resume after loading.
 */
using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using Assets.Script.Skill;
using Assets.Script.Utilities;
using UnityEngine;

namespace Assets.Script.GamePlay.Visual
{
    public class IceMelting : MonoBehaviour
    {
        private Block m_block;

        private Material m_iceMaterial;

        private float m_targetScale;

        private float m_scaleSpeed;

        private float m_tempScale;

        private bool m_isMelting;

        void Start()
        {
        }
        
        void Update()
        {
            if (m_isMelting)
            {
                _UpdateIceScale();
            }
        }

        public void Initialize()
        {
            // Initialize must run before Reset, InitMeltState or Deserialize, which use m_block
            // and m_iceMaterial.
            m_block = GetComponent<Block>();
            if (m_block)
            {
                var meshRenderer = m_block.GetComponent<MeshRenderer>();
                m_iceMaterial = meshRenderer.material;
            }
            else
            {
                Debug.LogErrorFormat("Can't find the block component!");
            }

            Reset();
        }

        public void Reset()
        {
            var staticData = StaticDataManager.Instance.Get<BlockListStatic>(m_block.blockId);
            // Only blocks whose static data has ice get the material value set to zero; the
            // progress fields are cleared in every case.
            if(staticData.Ice > 0)
            {
                var render = m_block.GetComponent<MeshRenderer>();
                if(render != null)
                {
                    var mat = render.material;
                    if(mat != null)
                    {
                        mat.SetFloat("meltScale", 0);
                    }
                }
            }
            m_targetScale = 0;
            m_scaleSpeed = 0;
            m_tempScale = 0;
            m_isMelting = false;
        }

        public void InitMeltState(DisasterBase disaster)
        {
            if (m_iceMaterial != null)
            {
                // Rows must match both the disaster's type and the current game phase; only the
                // first match is used.
                List<BlockLandscapeChangeStatic> details =
                    StaticDataManager.Instance.Filter<BlockLandscapeChangeStatic>(obj =>
                        obj.DisasterId == (int) disaster.type && obj.GameStage == (int) WorldManager.Instance.CurrentGamePhase);

                if (details.Count > 0)
                {
                    var staticData = StaticDataManager.Instance.Get<BlockListStatic>(m_block.blockId);
                    // Each melt starts from 0, whatever progress came before.
                    float currentScale = 0;
                    // The target is the ice change divided by the block's ice, clamped to [0, 1],
                    // and the speed reaches it over disaster.lifeTime. A change of 40 on a block
                    // with ice 20 gives 2, clamped to 1, and a lifeTime of 10 gives a speed of
                    // 0.1.
                    float rate = Mathf.Abs(details[0].Ice)/staticData.Ice;

                    m_targetScale = Mathf.Clamp(rate + currentScale, 0, 1);
                    m_scaleSpeed = Mathf.Abs( m_targetScale- currentScale) / disaster.lifeTime;
                    m_tempScale = currentScale;
                    m_isMelting = true;
                }
                else
                {
                    Debug.LogErrorFormat("Can't find the landscape change table!");
                }
            }
        }

        private void _UpdateIceScale()
        {
            if (m_iceMaterial != null)
            {
                m_tempScale += m_scaleSpeed*TimeManager.Instance.deltaTime;

                // The last step is clamped to the target, and melting stops.
                if (m_tempScale >= m_targetScale)
                {
                    m_tempScale = m_targetScale;
                    m_isMelting = false;
                }
                m_iceMaterial.SetFloat("meltScale", m_tempScale);
            }
        }

        private enum SaveLoadItem
        {
            TARGETSCALE,

            SCALEDSPEED,

            TEMPSCALE,

            ISMELTING,
        };

        /// <summary>
        /// Keys are the enum values as strings, "0" to "3", so reordering SaveLoadItem changes the
        /// keys in saved data.
        /// </summary>
        private string T(SaveLoadItem item)
        {
            return ((int)item).ToString();
        }

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            Dictionary<string, object> ret = new Dictionary<string, object>();

            ret[T(SaveLoadItem.TARGETSCALE)] = m_targetScale;
            ret[T(SaveLoadItem.SCALEDSPEED)] = m_scaleSpeed;
            ret[T(SaveLoadItem.TEMPSCALE)] = m_tempScale;
            ret[T(SaveLoadItem.ISMELTING)] = m_isMelting;

            return ret;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            m_targetScale = System.Convert.ToSingle(data[T(SaveLoadItem.TARGETSCALE)]);
            m_scaleSpeed = System.Convert.ToSingle(data[T(SaveLoadItem.SCALEDSPEED)]);
            m_tempScale = System.Convert.ToSingle(data[T(SaveLoadItem.TEMPSCALE)]);
            m_isMelting = System.Convert.ToBoolean(data[T(SaveLoadItem.ISMELTING)]);

            // A finished melt is written to the material right away, because Update will not step
            // it again; an unfinished one resumes from the saved m_tempScale.
            if (!m_isMelting)
            {
                m_iceMaterial.SetFloat("meltScale", m_targetScale);
                m_tempScale = m_targetScale;
            }
        }
    }
}
