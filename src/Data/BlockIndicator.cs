using UnityEngine;
using UnityEngine.UI;
using Assets.Script.Manager;

namespace Assets.Script.Data
{
    /// <summary>
    /// The icon over a block (WorldManager.landscapeIconPrefab): the sprite of the block's main
    /// landscape, and the hint of the disaster about to hit it.
    /// </summary>
    public class BlockIndicator : MonoBehaviour
    {
        public Image landscapeIcon;
        public Image disasterIcon;

        private GameObject _belongBlock;

        public void Initialize(ELandscapeType landscapeType)
        {
            Sprite sprite;
            if (WorldManager.Instance.LandscapeSpriteSetting.TryGetValue(landscapeType, out sprite))
                landscapeIcon.sprite = sprite;
            HideDisasterIcon();
        }

        /// <summary>
        /// Places the icon on its block.
        /// </summary>
        public void SetBelongBlock(GameObject block)
        {
            _belongBlock = block;
            transform.position = _belongBlock.transform.position;
        }

        public void ShowDisasterIcon(Sprite disasterSprite)
        {
            disasterIcon.sprite = disasterSprite;
            disasterIcon.gameObject.SetActive(true);
        }

        public void HideDisasterIcon()
        {
            disasterIcon.gameObject.SetActive(false);
        }
    }
}
