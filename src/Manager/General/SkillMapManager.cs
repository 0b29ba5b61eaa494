/*
 * Keeps the player's skill map, with one instance reachable through Instance. It holds a catalogue
 * of skill entries built from two configs, the set of purchased skills, and the skill in each
 * equip slot. Initialize must run before anything else, since Reset creates every collection and
 * _OnInitIcons fills the catalogue. Purchases and equips change the sets. RefreshCommonAffection
 * then sums equipped skills' modifiers into a table read by GetEquipAffection. Modifier types from
 * 200 up are answered by dedicated query methods that scan the equipped set. Serialize and
 * Deserialize carry slots, equips, purchases and the sum table through save data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Script.Utilities;
using Assets.Script.UI;
using Assets.Script.Skill;
using Assets.Script.SaveLoad;
using Assets.Script.Plugin.Utilities;

namespace Assets.Script.Manager.General
{
    public class SkillMapManager : MonoBehaviour, ISerializableData
    {
        private static SkillMapManager _instance;

        /// <summary>
        /// Combined with a padded skill ID and a state suffix in _OnInitIcons to build the three
        /// icon resource paths of each skill.
        /// </summary>
        private string iconPathPrefix = "UI_Image/Page_EmpowerAbility/SkillTree/Icon_DisasterPower_";

        public HashSet<int> UnlockedSlots { get; private set; }
        /// <summary>
        /// Each slot holds one skill ID; _equippedSkillSet mirrors its values as a set for quick
        /// lookups.
        /// </summary>
        public Dictionary<int, int> EquippedSkillDic { get; private set; } // <slotID, skillID>

        private HashSet<int> _equippedSkillSet;
        private HashSet<int> _purchasedSkillSet;
        /// <summary>
        /// Catalogue keyed by skill ID, merged from the collection and UI configs. Most methods
        /// index it directly and expect every purchased or equipped ID to be present.
        /// </summary>
        private Dictionary<int, SkillMapIconData> _skillMapIconDic;
        /// <summary>
        /// Summed modifier values per disaster type and per affection. It is only rebuilt by
        /// RefreshCommonAffection or loaded by Deserialize, so equip changes show up here only
        /// after a refresh.
        /// </summary>
        private Dictionary<EDisasterType, Dictionary<EAffection, float>> _equipCommonAffectionDic;


        public static SkillMapManager Instance
        {
            get { return SkillMapManager._instance; }
        }

        #region MonoBeauvior Methods

        private void Awake()
        {
            // Unity's object test is false for null and destroyed objects; a second copy destroys
            // its GameObject and leaves the first one in place.
            if (SkillMapManager._instance)
            {
                UnityEngine.Object.Destroy(this.gameObject);
                return;
            }
            SkillMapManager._instance = this;
        }

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }

        #endregion

        #region Public Methods

        public Dictionary<int, SkillMapIconData> SkillMapIconDic
        {
            get { return _skillMapIconDic; }
        }

        public bool IsAllActived
        {
            get
            {
                // Compares counts only, not IDs: true when the number of purchased skills equals
                // the number of catalogue entries.
                return (int)SkillMapIconDic.Count == (int)_purchasedSkillSet.Count;
            }
        }

        public void Initialize()
        {
            // Reset must come first. It creates the empty dictionary that _OnInitIcons fills, and
            // it also drops any purchases, equips and slots held before.
            Reset();
            _OnInitIcons();
        }
        public void Reset()
        {
            UnlockedSlots = new HashSet<int>();
            EquippedSkillDic = new Dictionary<int, int>();

            _equippedSkillSet = new HashSet<int>();
            _purchasedSkillSet = new HashSet<int>();
            _skillMapIconDic = new Dictionary<int, SkillMapIconData>();
            _equipCommonAffectionDic = new Dictionary<EDisasterType, Dictionary<EAffection, float>>();
        }

        /// <summary>
        /// Looks up the sum for the given disaster type, then for DAMAGE adds the NONE-type damage
        /// sum. For example, a type's damage of 0.2 plus a NONE damage of 0.1 returns 0.3. Missing
        /// entries count as 0.
        /// </summary>
        public float GetEquipAffection(EDisasterType disasterType, EAffection affectType)
        {
            float affectValue = 0;
            if (_equipCommonAffectionDic == null)
            {
                return 0.0f;
            }
            if (_equipCommonAffectionDic.ContainsKey(disasterType) && _equipCommonAffectionDic[disasterType] != null && _equipCommonAffectionDic[disasterType].ContainsKey(affectType))
            {
                affectValue = _equipCommonAffectionDic[disasterType][affectType];
            }
            if (affectType == EAffection.DAMAGE && _equipCommonAffectionDic.ContainsKey(EDisasterType.NONE) && _equipCommonAffectionDic[EDisasterType.NONE].ContainsKey(EAffection.DAMAGE))        //部分受天灾类型影响的增幅可能由NONE类型的单独Effect而来
            {
                affectValue += _equipCommonAffectionDic[EDisasterType.NONE][EAffection.DAMAGE];
            }
            return affectValue;
        }

        public SkillMapIconData GetSkillMapIconData(int id)
        {
            if (_skillMapIconDic.ContainsKey(id))
            {
                return _skillMapIconDic[id];
            }
            // Unknown IDs log a warning and return null rather than throwing.
            Debug.LogWarningFormat("No id-{0} found in the csv!", id);
            return null;
        }

        public void OnPurchaseSkill(int skillId)
        {
            // A repeated purchase logs an error and returns before any cost is taken.
            if (_purchasedSkillSet.Contains(skillId))
            {
                Debug.LogError("Skill already purchased: " + skillId);
                return;
            }
            // The skill is recorded before its cost is looked at. Prerequisites are not checked
            // here, and the purchase is not saved here.
            _purchasedSkillSet.Add(skillId);
            // If the cost exceeds the current count, the count is set to 0 rather than going
            // negative. Cost 5 with 3 held gives 0; cost 5 with 8 held gives 3.
            if (GetSkillMapIconData(skillId).Cost > ScenarioManager.Instance.CurrentRedPlanetsNum)
            {
                Debug.LogWarning("Hot earth count is abnormal!");
                ScenarioManager.Instance.CurrentRedPlanetsNum = 0;
            }
            else
            {
                ScenarioManager.Instance.CurrentRedPlanetsNum -= GetSkillMapIconData(skillId).Cost;
            }

        }

        /// <summary>
        /// Marks a skill purchased without charging its cost or checking prerequisites; an ID
        /// already purchased is left as it is.
        /// </summary>
        public void ForceActiveSkill(int nSkillId)
        {
            if (_purchasedSkillSet.Contains(nSkillId))
            {
                return;
            }
            _purchasedSkillSet.Add(nSkillId);
        }

        public void OnEquippedSkill(int slotID, int skillId)
        {
            // ID 0 is ignored, leaving the slot untouched.
            if (skillId == 0)
            {
                return;
            }
            if (!_equippedSkillSet.Contains(skillId))
            {
                _equippedSkillSet.Add(skillId);
            }
            // One skill per slot; equipping into a filled slot overwrites its old skill in the
            // dictionary and drops that old ID from _equippedSkillSet unless another slot holds it.
            if (!EquippedSkillDic.ContainsKey(slotID))
            {
                EquippedSkillDic.Add(slotID, skillId);
            }
            else
            {
                int oldSkillId = EquippedSkillDic[slotID];
                EquippedSkillDic[slotID] = skillId;
                if (oldSkillId != skillId && !EquippedSkillDic.ContainsValue(oldSkillId))
                {
                    _equippedSkillSet.Remove(oldSkillId);
                }
            }
            // Each equip is saved at once. The GetEquipAffection sums do not change until
            // RefreshCommonAffection runs.
            Singleton<SaveLoadManager>.Instance.Save(true);
        }

        public void OnUnloadSkill(int slotID, int skillId)
        {
            // ID 0 is ignored; a skill not in the equipped set logs an error and returns without
            // changes.
            if (skillId == 0)
            {
                return;
            }
            if (!_equippedSkillSet.Contains(skillId))
            {
                Debug.LogError("Skill not equipped: " + skillId);
                return;
            }
            _equippedSkillSet.Remove(skillId);
            if (!EquippedSkillDic.ContainsKey(slotID))
            {
                Debug.LogError("Slot not equipped in EquippedSkillDic: " + slotID);
                return;
            }
            EquippedSkillDic.Remove(slotID);
            // As with equipping, the unload is saved at once and the affection sums wait for
            // RefreshCommonAffection.
            Singleton<SaveLoadManager>.Instance.Save(true);
        }

        public bool IsSkillPurchasible(int skillId)
        {
            bool isPurchasible = true;
            // Every prerequisite ID above 0 must already be purchased, and 0 or less means no
            // prerequisite. For prerequisites 12, 0, 0 with 12 purchased, the result is true. An
            // ID missing from the catalogue counts as purchasable.
            if (_skillMapIconDic.ContainsKey(skillId))
            {
                int preRequestAbilityId01 = _skillMapIconDic[skillId].PreRequestAbilityId01;
                int preRequestAbilityId02 = _skillMapIconDic[skillId].PreRequestAbilityId02;
                int preRequestAbilityId03 = _skillMapIconDic[skillId].PreRequestAbilityId03;
                if (preRequestAbilityId01 > 0)
                {
                    isPurchasible &= IsSkillPurchased(preRequestAbilityId01);
                }
                if (preRequestAbilityId02 > 0)
                {
                    isPurchasible &= IsSkillPurchased(preRequestAbilityId02);
                }
                if (preRequestAbilityId03 > 0)
                {
                    isPurchasible &= IsSkillPurchased(preRequestAbilityId03);
                }
            }
            return isPurchasible;
        }

        public bool IsSkillPurchased(int skillId)
        {
            return _purchasedSkillSet.Contains(skillId);
        }

        public bool IsSkillEquipped(int skillId)
        {
            return _equippedSkillSet.Contains(skillId);
        }

        public bool IsSkillHotEarthEnough(int skillId)
        {
            bool isEnough = false;
            // The ID must be in the catalogue, or the indexer throws KeyNotFoundException. Equal
            // values pass: a cost of 5 with exactly 5 held is enough.
            if (ScenarioManager.Instance.CurrentRedPlanetsNum >= _skillMapIconDic[skillId].Cost)
            {
                isEnough = true;
            }
            return isEnough;
        }

        public void RefreshCommonAffection()
        {
            // Rebuilds the sums from scratch over the equipped set, so skills no longer equipped
            // drop out.
            _equipCommonAffectionDic.Clear();
            foreach (int skillId in _equippedSkillSet)
            {
                EAffection modifyType = (EAffection)_skillMapIconDic[skillId].ModifyType;
                // Types from 200 up are read by the dedicated query methods below, not summed
                // here.
                if ((int)modifyType >= 200)
                {
                    continue;
                }
                EDisasterType modifyDisasterType = (EDisasterType)_skillMapIconDic[skillId].ModifyDisasterType;
                float modifyValue = _skillMapIconDic[skillId].ModifyValue;

                if (!_equipCommonAffectionDic.ContainsKey(modifyDisasterType))
                {
                    _equipCommonAffectionDic.Add(modifyDisasterType, new Dictionary<EAffection, float>());
                }
                if (!_equipCommonAffectionDic[modifyDisasterType].ContainsKey(modifyType))
                {
                    _equipCommonAffectionDic[modifyDisasterType].Add(modifyType, modifyValue);
                }
                else
                {
                    // Skills with the same disaster type and affection add up: two equipped skills
                    // of +0.1 each give 0.2.
                    _equipCommonAffectionDic[modifyDisasterType][modifyType] += modifyValue;
                }
            }
        }
        #endregion

        #region Private Methods

        private void _OnInitIcons()
        {
            // The collection config supplies the modifier fields, and the UI config supplies cost,
            // names, prerequisites and icon paths. Entries are matched by EmpowerAbilityId, and
            // either pass can create one.
            List<EmpowerCollectionItem> skillAffectBasicList = Singleton<EmpowerCollectionConfig>.Instance.GetItemList();
            for (int i = 0; i < skillAffectBasicList.Count; ++i)
            {
                if (!_skillMapIconDic.ContainsKey(skillAffectBasicList[i].EmpowerAbilityId))
                {
                    _skillMapIconDic.Add(skillAffectBasicList[i].EmpowerAbilityId, new SkillMapIconData());
                }
                _skillMapIconDic[skillAffectBasicList[i].EmpowerAbilityId].EmpowerAbilityId = skillAffectBasicList[i].EmpowerAbilityId;
                _skillMapIconDic[skillAffectBasicList[i].EmpowerAbilityId].ModifyDisasterType = skillAffectBasicList[i].ModifyDisasterType;
                _skillMapIconDic[skillAffectBasicList[i].EmpowerAbilityId].ModifyType = skillAffectBasicList[i].ModifyType;
                _skillMapIconDic[skillAffectBasicList[i].EmpowerAbilityId].ModifyValue = skillAffectBasicList[i].ModifyValue;
            }

            List<EmpowerUIItem> skillUIBasicList = Singleton<EmpowerUIConfig>.Instance.GetItemList();
            for (int i = 0; i < skillUIBasicList.Count; ++i)
            {
                if (!_skillMapIconDic.ContainsKey(skillUIBasicList[i].EmpowerAbilityId))
                {
                    _skillMapIconDic.Add(skillUIBasicList[i].EmpowerAbilityId, new SkillMapIconData());
                }
                _skillMapIconDic[skillUIBasicList[i].EmpowerAbilityId].Cost = skillUIBasicList[i].Cost;
                _skillMapIconDic[skillUIBasicList[i].EmpowerAbilityId].LocName = skillUIBasicList[i].LocName;
                _skillMapIconDic[skillUIBasicList[i].EmpowerAbilityId].LocExplain = skillUIBasicList[i].LocExplain;
                _skillMapIconDic[skillUIBasicList[i].EmpowerAbilityId].PreRequestAbilityId01 = skillUIBasicList[i].PreRequestAbilityId01;
                _skillMapIconDic[skillUIBasicList[i].EmpowerAbilityId].PreRequestAbilityId02 = skillUIBasicList[i].PreRequestAbilityId02;
                _skillMapIconDic[skillUIBasicList[i].EmpowerAbilityId].PreRequestAbilityId03 = skillUIBasicList[i].PreRequestAbilityId03;

                // IDs below 100 get one leading zero: 45 becomes 045 and 120 stays 120. So the
                // normal icon of skill 45 is the prefix followed by 045_normal.
                string skillIdConverted = skillUIBasicList[i].EmpowerAbilityId >= 100 ? skillUIBasicList[i].EmpowerAbilityId.ToString() : "0" + skillUIBasicList[i].EmpowerAbilityId.ToString();
                _skillMapIconDic[skillUIBasicList[i].EmpowerAbilityId].IconPathNormal = iconPathPrefix + skillIdConverted + "_normal";
                _skillMapIconDic[skillUIBasicList[i].EmpowerAbilityId].IconPathAvailable = iconPathPrefix + skillIdConverted + "_available";
                _skillMapIconDic[skillUIBasicList[i].EmpowerAbilityId].IconPathDisabled = iconPathPrefix + skillIdConverted + "_diabled";
            }
        }

        public bool IsRetrieveDisasterTokenByDestroyCity()
        {
            // When the equip affection is not valid, each of these queries returns a fixed default
            // instead of scanning. The default is true here and for the war-unlock and auto-charge
            // queries, and false for pestilence spread and war cost. It is the global cooldown, a
            // factor of 1.0, and 0 for the remaining three.
            if (!DisasterManager.Instance.IsEquipAffectionValid())
            {
                return true;
            }
            // Any equipped skill with modifier type 206 and a positive value makes this true; the
            // other queries scan the same way with their own type.
            foreach (int skill_id in _equippedSkillSet)
            {
                if (_skillMapIconDic[skill_id].ModifyType == 206 && _skillMapIconDic[skill_id].ModifyValue > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool CanPestilenceSpreadOutRegion()
        {
            if (!DisasterManager.Instance.IsEquipAffectionValid())
            {
                return false;
            }
            foreach (int skill_id in _equippedSkillSet)
            {
                if (_skillMapIconDic[skill_id].ModifyType == 207 && _skillMapIconDic[skill_id].ModifyValue > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public float GetCoolDownTime()
        {
            if (!DisasterManager.Instance.IsEquipAffectionValid())
            {
                return WorldManager.Instance.GlobalTable.DisatserCooldown;
            }
            // The first matching equipped skill's value is returned, and the set's enumeration
            // order decides which one if several match. With the affection valid but no match, the
            // result is 0 rather than the global cooldown.
            foreach (int skill_id in _equippedSkillSet)
            {
                if (_skillMapIconDic[skill_id].ModifyType == 208 && _skillMapIconDic[skill_id].ModifyValue > 0)
                {
                    return _skillMapIconDic[skill_id].ModifyValue;
                }
            }
            return 0.0f;
        }

        public bool IsWarUnlocked()
        {
            if (!DisasterManager.Instance.IsEquipAffectionValid())
            {
                return true;
            }
            foreach (int skill_id in _equippedSkillSet)
            {
                if (_skillMapIconDic[skill_id].ModifyType == 203 && _skillMapIconDic[skill_id].ModifyValue > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public bool IsWarCostRemoved()
        {
            if (!DisasterManager.Instance.IsEquipAffectionValid())
            {
                return false;
            }
            foreach (int skill_id in _equippedSkillSet)
            {
                if (_skillMapIconDic[skill_id].ModifyType == 204 && _skillMapIconDic[skill_id].ModifyValue > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public float GetWarTriggerModify()
        {
            if (!DisasterManager.Instance.IsEquipAffectionValid())
            {
                return 1.0f;
            }
            foreach (int skill_id in _equippedSkillSet)
            {
                if (_skillMapIconDic[skill_id].ModifyType == 205 && _skillMapIconDic[skill_id].ModifyValue > 0)
                {
                    // The value is added to a base of 1: a value of 0.25 gives 1.25, and no match
                    // gives 1.0.
                    return 1.0f + _skillMapIconDic[skill_id].ModifyValue;
                }
            }
            return 1.0f;
        }
        public bool IsTokenAutoChargeAfterPhase3()
        {
            if (!DisasterManager.Instance.IsEquipAffectionValid())
            {
                return true;
            }
            foreach (int skill_id in _equippedSkillSet)
            {
                if (_skillMapIconDic[skill_id].ModifyType == 201 && _skillMapIconDic[skill_id].ModifyValue > 0)
                {
                    return true;
                }
            }
            return false;
        }

        public float GetCarbonBubbleIncrease()
        {
            if (!DisasterManager.Instance.IsEquipAffectionValid())
            {
                return 0.0f;
            }
            foreach (int skill_id in _equippedSkillSet)
            {
                if (_skillMapIconDic[skill_id].ModifyType == 202 && _skillMapIconDic[skill_id].ModifyValue > 0)
                {
                    return _skillMapIconDic[skill_id].ModifyValue;
                }
            }
            return 0.0f;
        }
        #endregion

        #region ISerializableData

        public Dictionary<string, object> Serialize(SerializationContext context)
        {
            // Produces plain lists and string-keyed dictionaries, with enums stored as ints. The
            // parts are slot IDs, a slot-to-skill map keyed by slot ID strings, and purchased IDs.
            // The affection sums become a list of key/value entries whose value is a list of
            // subKey/subValue pairs.
            Dictionary<string, object> ret = new Dictionary<string, object>();

            List<object> unlockedSlotList = new List<object>();
            foreach (int slot_id in UnlockedSlots)
            {
                unlockedSlotList.Add(slot_id);
            }
            ret["unlockedSlots"] = unlockedSlotList;

            Dictionary<string, object> equiptedSkillList = new Dictionary<string, object>();
            foreach (KeyValuePair<int, int> item in EquippedSkillDic)
            {
                equiptedSkillList.Add(item.Key.ToString(), item.Value);
            }
            ret["equiptedSkillList"] = equiptedSkillList;

            List<object> purchasedSkillList = new List<object>();
            foreach (int skill_id in _purchasedSkillSet)
            {
                purchasedSkillList.Add(skill_id);
            }
            ret["purchasedSkillList"] = purchasedSkillList;

            List<object> equipAffectList = new List<object>();
            foreach (KeyValuePair<EDisasterType, Dictionary<EAffection, float>> disasterAffectPair in _equipCommonAffectionDic)
            {
                // Null inner tables are skipped, so they are not restored on load.
                if (disasterAffectPair.Value == null)
                {
                    continue;
                }
                Dictionary<string, object> sub_ret = new Dictionary<string, object>();
                sub_ret.Add("key", (int)disasterAffectPair.Key);
                List<object> sub_sub_ret = new List<object>();
                foreach (KeyValuePair<EAffection, float> affectPair in disasterAffectPair.Value)
                {
                    Dictionary<string, object> sub_sub_sub_ret = new Dictionary<string, object>();
                    sub_sub_sub_ret.Add("subKey", (int)affectPair.Key);
                    sub_sub_sub_ret.Add("subValue", affectPair.Value);
                    sub_sub_ret.Add(sub_sub_sub_ret);
                }
                sub_ret.Add("value", sub_sub_ret);
                equipAffectList.Add(sub_ret);
            }
            ret["equipAffectList"] = equipAffectList;

            return ret;
        }

        public void Deserialize(SerializationContext context, CWDictionary<string, object> data)
        {
            // Unlocked slots are cleared before loading, like the other collections below.
            UnlockedSlots.Clear();
            // The four keys written by Serialize are read back in the same shapes.
            List<object> unlockedSlotList = data["unlockedSlots"] as List<object>;
            for (int i = 0; i < unlockedSlotList.Count; i++)
            {
                UnlockedSlots.Add(System.Convert.ToInt32(unlockedSlotList[i]));
            }

            EquippedSkillDic.Clear();
            _equippedSkillSet.Clear();
            Dictionary<string, object> equiptedSkillList = data["equiptedSkillList"] as Dictionary<string, object>;
            foreach (KeyValuePair<string, object> item in equiptedSkillList)
            {
                // Slot keys are parsed back from strings. The equipped set is rebuilt from the
                // values, so a skill held in two slots appears once in the set.
                EquippedSkillDic.Add(System.Convert.ToInt32(item.Key), System.Convert.ToInt32(item.Value));
                _equippedSkillSet.Add(System.Convert.ToInt32(item.Value));
            }

            _purchasedSkillSet.Clear();
            List<object> purchasedSkillList = data["purchasedSkillList"] as List<object>;
            for (int i = 0; i < purchasedSkillList.Count; i++)
            {
                _purchasedSkillSet.Add(System.Convert.ToInt32(purchasedSkillList[i]));
            }

            _equipCommonAffectionDic.Clear();
            List<object> equipAffectList = data["equipAffectList"] as List<object>;
            // The sums are restored as saved rather than recomputed from the equipped skills, so
            // they match the state at save time.
            for (int i = 0; i < equipAffectList.Count; i++)
            {
                Dictionary<string, object> sub_ret = equipAffectList[i] as Dictionary<string, object>;
                int key = System.Convert.ToInt32(sub_ret["key"]);
                List<object> sub_sub_ret = sub_ret["value"] as List<object>;
                Dictionary<EAffection, float> affectDic= new Dictionary<EAffection, float>();
                for (int j = 0; j < sub_sub_ret.Count; j++)
                {
                    Dictionary<string, object> sub_sub_sub_ret = sub_sub_ret[j] as Dictionary<string, object>;
                    int sub_key = System.Convert.ToInt32(sub_sub_sub_ret["subKey"]);
                    // Convert accepts any numeric type the save data gives back, not only float.
                    float sub_value = System.Convert.ToSingle(sub_sub_sub_ret["subValue"]);
                    affectDic.Add((EAffection)sub_key, sub_value);
                }
                _equipCommonAffectionDic.Add((EDisasterType)key, affectDic);
            }
        }
        #endregion
    }
}
