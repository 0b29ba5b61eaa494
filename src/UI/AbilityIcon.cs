using Assets.Script.Data;
using Assets.Script.Localization;
using Assets.Script.Manager;
using Assets.Script.Plugin.Models;
using Assets.Script.Plugin.StaticSync;
using Assets.Script.Plugin.Utilities;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// One ability on the ability map: its icon, name and state (learnt, open to learn, locked),
    /// the selection frame, the learn animation and the tutorial glows. A click selects it on the
    /// map.
    /// </summary>
    public class AbilityIcon : MonoBehaviour
    {
        public int ID;
        public Panel_AbilityMap Parent;

        public Image iconImg;
        public Image SelectedImg;
        public Text nameText;
        public GameObject learntMark;
        public GameObject lockMark;
        public GameObject flashObj;
        public GameObject redGlow;
        public GameObject blueGlow;

        /// <summary>
        /// Holder of the learn effect; the map moves it under its effect layer.
        /// </summary>
        public Transform AnimationContainer;
        public Animation LearnAnim;
        /// <summary>
        /// Pop-in played when a hidden kind of ability (Leo or awareness rumours) becomes shown.
        /// </summary>
        public Animation ShowPopup;

        private void Awake()
        {
            Button button = GetComponent<Button>();
            if (button != null)
            {
                button.onClick.AddListener(OnClick);
            }
        }

        /// <summary>
        /// Selects the ability on the map, unless it is hidden.
        /// </summary>
        public void OnClick()
        {
            if (Parent != null && iconImg.GetComponent<CanvasGroup>().alpha > 0f)
            {
                Parent.OnSelectAbility(this);
            }
        }

        /// <summary>
        /// Redraws the state from AbilityManager: Leo rumours stay hidden until Leo can be shown,
        /// awareness rumours until awareness can be; a banned ability, one not yet unlocked or one
        /// of a destroyed region is greyed.
        /// </summary>
        public void RefreshDisplay()
        {
            LearntAbility ability = AbilityManager.Instance.AbilityDictionary[ID];
            bool hidden = ((ability.skillType == SkillType.RUMOR_LEO || ability.skillType == SkillType.RUMOR_SLOWDOWN_LEO) && !Parent.CanShowLeo)
                || (ability.skillType == SkillType.RUMOR_AWARENESS && !Parent.CanShowAwareness);
            iconImg.GetComponent<CanvasGroup>().alpha = hidden ? 0f : 1f;

            Region region;
            bool regionDestroyed = WorldManager.Instance.GetRegionDictionary().TryGetValue(ability.belongRegionId, out region) && region.GetRegionDestroyed();
            bool learnt = AbilityManager.Instance.LearntAbilities.Contains(ID);
            bool open = AbilityManager.Instance.UnlockedAbilities.Contains(ID) && !ability.IsBan && !regionDestroyed;
            iconImg.material = learnt || open ? null : Parent.GreyMaterial;
            iconImg.color = learnt || open ? Color.white : Color.grey;
            learntMark.SetActive(learnt);
            lockMark.SetActive(!learnt && !open);

            AbilityUIStatic uiStatic = Singleton<StaticDataManager>.Instance.Get<AbilityUIStatic>(ID);
            nameText.text = hidden || uiStatic == null ? string.Empty : LocalizationManager.Instance.GetText(uiStatic.LocName);
        }

        /// <summary>
        /// Plays the learn effect.
        /// </summary>
        public void PlayAbilityLearnAnim()
        {
            AnimationContainer.gameObject.SetActive(true);
            if (LearnAnim != null)
            {
                LearnAnim.Play();
            }
        }

        /// <summary>
        /// 0 stops the flashing highlight; any other value starts it.
        /// </summary>
        public void SetFlashAbilityIcon(int flash)
        {
            flashObj.SetActive(flash != 0);
        }
    }
}
