/*
 * Keeps a city's bubble of disaster points on show until collected: ShowBubble sets the city, adds
 * points and restarts the shown time, Update advances that time, and a click or the time reaching
 * the limit runs _Collect, which hides the object and passes the city id and stored points to
 * WorldManager.ManuallyCreateBubble.
 */
using Assets.Script.Manager;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Assets.Script.GamePlay.Visual
{
    /// <summary>
    /// The bubble cloud over a city. A click collects it, or it collects itself after
    /// WorldManager.co2BubbleCollectTime periods of play; its disaster points then go to the
    /// player.
    /// </summary>
    public class CO2BubbleVFX : MonoBehaviour, IPointerClickHandler
    {
        private int _cityId;
        private int _token;
        private float _shownTime;

        public bool IsBubbleCloudOn { get; private set; }

        public void ShowBubble(int cityId, int token)
        {
            _cityId = cityId;
            // Adds rather than replaces, so points from several calls before collection pile up.
            _token += token;
            _shownTime = 0f;
            IsBubbleCloudOn = true;
            gameObject.SetActive(true);
        }

        public void UpdateCloudVFXAlpha(float alpha)
        {
            foreach (SpriteRenderer sprite in GetComponentsInChildren<SpriteRenderer>(true))
            {
                Color color = sprite.color;
                color.a = alpha;
                sprite.color = color;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            _Collect();
        }

        private void Update()
        {
            if (!IsBubbleCloudOn)
                return;
            _shownTime += TimeManager.Instance.deltaTime;
            if (_shownTime >= WorldManager.Instance.co2BubbleCollectTime)
                _Collect();
        }

        private void _Collect()
        {
            // Stops a click and the timeout in one frame from paying out twice.
            if (!IsBubbleCloudOn)
                return;
            IsBubbleCloudOn = false;
            // The total is taken and cleared first, so the next ShowBubble starts from zero.
            int token = _token;
            _token = 0;
            gameObject.SetActive(false);
            WorldManager.Instance.IsFirstClickToken = false;
            WorldManager.Instance.ManuallyCreateBubble(_cityId, token);
        }
    }
}
