using System.Collections.Generic;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using Assets.Script.UI;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// The scenario's ambient sound layers: each ability group flagged Is_Sound in
    /// AbilityGroupStatic adds its looping layer once one of its abilities is learnt.
    /// </summary>
    public class InternalSoundManager : MonoBehaviour
    {
        private static InternalSoundManager _instance;

        private readonly HashSet<int> _soundingGroups = new HashSet<int>();

        public static InternalSoundManager Instance
        {
            get { return _instance; }
        }

        private void Awake()
        {
            _instance = this;
        }

        private void OnDestroy()
        {
            if (_instance == this)
            {
                _instance = null;
            }
        }

        /// <summary>
        /// Starts the layer of the sounding group that contains the ability (Contain_Ability lists
        /// ids separated by '|'); a group already playing is left as it is.
        /// </summary>
        public void AddSkill(int abilityId)
        {
            string id = abilityId.ToString();
            List<AbilityGroupStatic> groups = Singleton<StaticDataManager>.Instance.Filter<AbilityGroupStatic>(
                g => g.IsSound != 0 && g.ContainAbility != null && new List<string>(g.ContainAbility.Split('|')).Contains(id));
            foreach (AbilityGroupStatic group in groups)
            {
                if (_soundingGroups.Add(group.Id))
                {
                    SoundManager.PlaySFX("amb_ability_group_" + group.Id, true);
                }
            }
        }
    }
}
