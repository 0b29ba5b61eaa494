/*
 * Switches a skill-map icon between three images according to a status and hands out the sprite of
 * the image shown. SkillMapIconData is a plain bag of per-skill values with no behaviour.
 * ExecuteInEditMode makes the component run in the editor as well.
 */
using Facebook.Unity;

using Assets.Script.Localization;
using Assets.Script.Manager;

using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Assets.Script.UI
{
#pragma warning disable 0618
    /// <summary>
    /// A skill’s positionl
    /// </summary>
    [ExecuteInEditMode]
    public class SkillMapIcon : MonoBehaviour
    {
        public int ID;
        public Image normalImage;
        public Image availableImage;
        public Image disabledImage;

        private Image activeImage;

        /// <summary>
        /// Hides all three images first so that at most one is visible afterwards. A status outside
        /// the three cases leaves all of them hidden and activeImage unchanged.
        /// </summary>
        public void SetSkillStatus( ESkillIconStatus iconStatus )
        {
            normalImage.gameObject.SetActive(false);
            availableImage.gameObject.SetActive(false);
            disabledImage.gameObject.SetActive(false);

            switch( iconStatus )
            {
                case ESkillIconStatus.NORMAL:
                    normalImage.gameObject.SetActive(true);
                    activeImage = normalImage;
                    break;
                case ESkillIconStatus.AVAILABLE:
                    availableImage.gameObject.SetActive(true);
                    activeImage = availableImage;
                    break;
                case ESkillIconStatus.DISABLED:
                    disabledImage.gameObject.SetActive(true);
                    activeImage = disabledImage;
                    break;
            }
        }

        /// <summary>
        /// Returns null until SetSkillStatus has picked an image.
        /// </summary>
        public Sprite GetActiveSprite()
        {
            if (activeImage != null)
            {
                return activeImage.sprite;
            }

            return null;
        }
    }

    public class SkillMapIconData
    {
        public int EmpowerAbilityId { get; set; }

        public int ModifyDisasterType { get; set; }

        public int ModifyType { get; set; }

        public float ModifyValue { get; set; }

        public int Cost { get; set; }

        public string LocName { get; set; }

        public string LocExplain { get; set; }

        public int PreRequestAbilityId01 { get; set; }

        public int PreRequestAbilityId02 { get; set; }

        public int PreRequestAbilityId03 { get; set; }

        public string IconPathNormal { get; set; }
        public string IconPathAvailable { get; set; }
        public string IconPathDisabled { get; set; }
    }

#pragma warning restore 0618
}
