using System.Collections.Generic;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Manager.General;
using Assets.Script.Plugin.Utilities;
using Assets.Script.SaveLoad;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// The disaster-power skill map, opened from a slot of the power select: skills are bought
    /// with red planets once the skills they require are bought, and a bought skill is equipped
    /// into (or taken out of) the slot being edited. Skill_&lt;id&gt; selects a skill.
    /// </summary>
    public class Panel_SkillMap : UIPanelBase
    {
        public List<SkillMapIcon> icons;
        public List<SkillMapLine> lines;
        public Color lineLitColor = Color.white;
        public Color lineDimColor = Color.grey;

        public RectTransform selectedMark;
        public Text nameText;
        public Text explainText;
        public Text costText;
        public Text RPNumber;
        public Button BuyButton;
        public Button EquipButton;
        public Button UnequipButton;

        private int _selectedId;

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.Skill_Map;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }

        /// <summary>
        /// Selects the skill in the edited slot, or the first skill when the slot is empty.
        /// </summary>
        public override void OnShowPanel()
        {
            int equipped = _PowerSelect().GetCurrentSlotIconID();
            _selectedId = equipped != 0 ? equipped : icons[0].ID;
            _Refresh();
        }

        public override void OnHidePanel()
        {
        }

        public void OnClickSkill(int skillId)
        {
            SoundManager.PlaySFX("ui_general_click");
            _selectedId = skillId;
            _Refresh();
        }

        public void OnClickBuy()
        {
            SkillMapManager skillMap = SkillMapManager.Instance;
            if (skillMap.IsSkillPurchased(_selectedId) || !skillMap.IsSkillPurchasible(_selectedId) || !skillMap.IsSkillHotEarthEnough(_selectedId))
            {
                return;
            }
            SoundManager.PlaySFX("ui_ingame_learn");
            skillMap.OnPurchaseSkill(_selectedId);
            Singleton<SaveLoadManager>.Instance.Save(true);
            _Refresh();
        }

        /// <summary>
        /// Puts the selected skill into the edited slot, taking out the slot's old skill and this
        /// skill from any other slot, then goes back to the power select.
        /// </summary>
        public void OnClickEquip()
        {
            SkillMapManager skillMap = SkillMapManager.Instance;
            if (!skillMap.IsSkillPurchased(_selectedId))
            {
                return;
            }
            Panel_DisasterPowerSelect powerSelect = _PowerSelect();
            int slot = powerSelect.GetCurrentEditSlot();
            skillMap.OnUnloadSkill(slot, powerSelect.GetCurrentSlotIconID());
            foreach (KeyValuePair<int, int> pair in new Dictionary<int, int>(skillMap.EquippedSkillDic))
            {
                if (pair.Value == _selectedId && pair.Key != slot)
                {
                    skillMap.OnUnloadSkill(pair.Key, _selectedId);
                    powerSelect.EquipSkillToSlot(pair.Key, 0);
                }
            }
            skillMap.OnEquippedSkill(slot, _selectedId);
            powerSelect.EquipSkillToCurrentSlot(_selectedId);
            OnClickClose();
        }

        public void OnClickUnequip()
        {
            Panel_DisasterPowerSelect powerSelect = _PowerSelect();
            if (powerSelect.GetCurrentSlotIconID() != _selectedId)
            {
                return;
            }
            SkillMapManager.Instance.OnUnloadSkill(powerSelect.GetCurrentEditSlot(), _selectedId);
            powerSelect.EquipSkillToCurrentSlot(0);
            _Refresh();
        }

        public void OnClickClose()
        {
            SoundManager.PlaySFX("ui_close");
            UIGeneralManager.Instance.ShowPanel(GetPanelType(), false);
            UIGeneralManager.Instance.ShowPanel(UIPanelType.DisasterPowerSelect, true);
        }

        private Panel_DisasterPowerSelect _PowerSelect()
        {
            return UIGeneralManager.Instance.GetPanel(UIPanelType.DisasterPowerSelect) as Panel_DisasterPowerSelect;
        }

        /// <summary>
        /// Icons: bought ones normal, buyable ones available, the rest disabled; a line is lit
        /// when both its skills are bought. Then the selected skill's details and buttons.
        /// </summary>
        private void _Refresh()
        {
            SkillMapManager skillMap = SkillMapManager.Instance;
            RPNumber.text = ScenarioManager.Instance.CurrentRedPlanetsNum.ToString();
            foreach (SkillMapIcon icon in icons)
            {
                SkillMapIconData data = skillMap.GetSkillMapIconData(icon.ID);
                icon.normalImage.sprite = Resources.Load<Sprite>(data.IconPathNormal);
                icon.availableImage.sprite = Resources.Load<Sprite>(data.IconPathAvailable);
                icon.disabledImage.sprite = Resources.Load<Sprite>(data.IconPathDisabled);
                icon.SetSkillStatus(skillMap.IsSkillPurchased(icon.ID) ? ESkillIconStatus.NORMAL
                    : skillMap.IsSkillPurchasible(icon.ID) ? ESkillIconStatus.AVAILABLE : ESkillIconStatus.DISABLED);
                if (icon.ID == _selectedId)
                {
                    selectedMark.position = icon.transform.position;
                }
            }
            foreach (SkillMapLine line in lines)
            {
                line.image.color = skillMap.IsSkillPurchased(line.iconID_1) && skillMap.IsSkillPurchased(line.iconID_2) ? lineLitColor : lineDimColor;
            }

            SkillMapIconData selected = skillMap.GetSkillMapIconData(_selectedId);
            bool purchased = skillMap.IsSkillPurchased(_selectedId);
            nameText.text = LocalizationManager.Instance.GetText(selected.LocName);
            explainText.text = LocalizationManager.Instance.GetText(selected.LocExplain);
            costText.text = selected.Cost.ToString();
            BuyButton.gameObject.SetActive(!purchased);
            BuyButton.interactable = skillMap.IsSkillPurchasible(_selectedId) && skillMap.IsSkillHotEarthEnough(_selectedId);
            bool inSlot = _PowerSelect().GetCurrentSlotIconID() == _selectedId;
            EquipButton.gameObject.SetActive(purchased && !inSlot);
            UnequipButton.gameObject.SetActive(inSlot);
        }
    }
}
