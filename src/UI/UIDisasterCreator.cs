using System.Collections.Generic;
using Assets.Script.Data;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.Skill;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// The HUD's disaster button, charged by the disaster tokens of CO2 bubbles. Pressing it when
    /// full (or during a scripted tutorial step) chooses the disaster to cast (activeType): the
    /// game pauses, the precast crosshair and its spread preview appear, and the next click on a
    /// block (or Release, at the block under the crosshair) casts the disaster there and spends
    /// the tokens. Setting activeType back to NONE, from here or from outside, closes the preview.
    /// After a cast the button is off for Disatser_Cooldown periods, less the equipped powers'
    /// cooldown reduction (SkillMapManager.GetCoolDownTime).
    /// </summary>
    public class UIDisasterCreator : MonoBehaviour
    {
        /// <summary>
        /// The disaster the button casts: the hot cyclone.
        /// </summary>
        public EDisasterType castType = EDisasterType.HOTAIR;
        /// <summary>
        /// Shown only while a disaster is chosen (the release button, the cancel hint).
        /// </summary>
        public GameObject castingElements;
        /// <summary>
        /// Decorations of the button that a tutorial step may hide.
        /// </summary>
        public List<GameObject> visualElements;
        /// <summary>
        /// Tokens gathered against the tokens a cast needs.
        /// </summary>
        public Text tokenText;
        public Button disasterButton;

        private EDisasterType _activeType = EDisasterType.NONE;
        private DisasterPrecastEffect _precastEffect;

        public EDisasterType activeType
        {
            get { return _activeType; }
            set
            {
                if (value == _activeType)
                {
                    return;
                }
                bool wasActive = _activeType != EDisasterType.NONE;
                _activeType = value;
                if (value == EDisasterType.NONE)
                {
                    _ClosePrecast();
                }
                else if (!wasActive)
                {
                    _OpenPrecast();
                }
            }
        }

        private void OnEnable()
        {
            if (EventManager.Instance != null)
            {
                EventManager.Instance.OnClickEarth += OnClickEarth;
            }
        }

        private void OnDisable()
        {
            if (EventManager.Instance != null)
            {
                EventManager.Instance.OnClickEarth -= OnClickEarth;
            }
            activeType = EDisasterType.NONE;
        }

        /// <summary>
        /// Chooses the disaster, or drops the choice when one is chosen. Locked while a tutorial
        /// step forbids it.
        /// </summary>
        public void OnClickDisasterButton()
        {
            if (WorldManager.Instance.FobitDisasterButtonForTutorial)
            {
                return;
            }
            if (_activeType == EDisasterType.NONE && !_IsCharged() && !WorldManager.Instance.IsSequenceStart)
            {
                SoundManager.PlaySFX("ui_click_cancel");
                return;
            }
            SoundManager.PlaySFX("ui_general_click");
            activeType = _activeType == EDisasterType.NONE ? castType : EDisasterType.NONE;
        }

        /// <summary>
        /// Casts at the block under the precast crosshair.
        /// </summary>
        public void Release()
        {
            if (_activeType == EDisasterType.NONE || _precastEffect == null || _precastEffect.m_EarthCamera == null)
            {
                return;
            }
            RaycastHit hit;
            if (Physics.Raycast(_precastEffect.m_EarthCamera.ViewportPointToRay(DisasterPrecastEffect.s_ray_viewPos), out hit))
            {
                Block block = hit.collider.GetComponent<Block>();
                if (block != null)
                {
                    _Cast(block);
                }
            }
        }

        public void ShowHideVisualSomeElements(bool show)
        {
            foreach (GameObject element in visualElements)
            {
                element.SetActive(show);
            }
        }

        private void Update()
        {
            DisasterPointManager points = DisasterManager.Instance.disasterPointManager;
            tokenText.text = points.DisasterPoints + " / " + points.MaxPoints;
            disasterButton.interactable = TimeManager.Instance.gameTime >= DisasterManager.Instance.castCooldownEndTime;
        }

        private bool _IsCharged()
        {
            DisasterPointManager points = DisasterManager.Instance.disasterPointManager;
            return points.DisasterPoints >= points.MaxPoints;
        }

        private void OnClickEarth(object sender, EarthClickEventArgs args)
        {
            if (_activeType != EDisasterType.NONE && args.block != null)
            {
                _Cast(args.block);
            }
        }

        /// <summary>
        /// Starts a new disaster chain on the block with the type's own spread range and no
        /// spread reduction or increase yet.
        /// </summary>
        private void _Cast(Block block)
        {
            EDisasterType type = _activeType;
            DisasterPointManager points = DisasterManager.Instance.disasterPointManager;
            if (_IsCharged())
            {
                points.Increase(-points.DisasterPoints);
            }
            DisasterManager.Instance.CreateDisaster(type, block.transform.position, DisasterManager.Instance.GetDisasterSpreadRange(type),
                1f, -1, -1, block.blockId, 1f, 1f);
            DisasterManager.Instance.castCooldownEndTime = TimeManager.Instance.gameTime + Mathf.Max(0f, WorldManager.Instance.GlobalTable.DisatserCooldown - SkillMapManager.Instance.GetCoolDownTime());
            activeType = EDisasterType.NONE;
        }

        private void _OpenPrecast()
        {
            castingElements.SetActive(true);
            UIManager.Instance.ShowPanel(UIPanelType.Disaster_Precast, true);
            _precastEffect = new GameObject("DisasterPrecastEffect").AddComponent<DisasterPrecastEffect>();
            Panel_SourceBillboard billboard = UIManager.Instance.GetPanel(UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard;
            if (billboard != null)
            {
                billboard.OnDisasterSelect();
            }
        }

        private void _ClosePrecast()
        {
            castingElements.SetActive(false);
            if (_precastEffect != null)
            {
                _precastEffect.DestroyManual();
                // Its Update would reopen the HUD's preview before the destroy at the frame's end.
                _precastEffect.enabled = false;
                Destroy(_precastEffect.gameObject);
                _precastEffect = null;
            }
            UIManager.Instance.ShowPanel(UIPanelType.Disaster_Precast, false);
            Panel_SourceBillboard billboard = UIManager.Instance.GetPanel(UIPanelType.InGame_SourceBillboard) as Panel_SourceBillboard;
            if (billboard != null)
            {
                billboard.OnDisasterUnselect();
            }
        }
    }
}
