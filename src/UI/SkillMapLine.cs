/*
 * Component holding a line image with its own id and two skill icon ids. It has no behaviour and
 * also runs in edit mode.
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
    public class SkillMapLine : MonoBehaviour
    {
        public int lineID;
        public int iconID_1;
        public int iconID_2;

        public Image image;
    }
#pragma warning restore 0618
}
