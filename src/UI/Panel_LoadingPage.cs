using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Script.UI
{
    /// <summary>
    /// The page that covers the screen while SceneManager loads a scene: it fades in over the
    /// old scene, shows a tip and the load progress, and fades out once the new scene is ready.
    /// </summary>
    public class Panel_LoadingPage : UIPanelBase
    {
        public CanvasGroup canvasGroup;
        public GameObject progressObj;
        public Image progressBar;
        public Text progressText;
        public GameObject tipTitle;
        public Text tipText;
        /// <summary>
        /// Seconds a fade takes.
        /// </summary>
        public float fadeTime = 0.5f;
        /// <summary>
        /// How fast the shown progress follows the load, in whole bars per second.
        /// </summary>
        public float progressSpeed = 2f;

        private float _shownProgress;
        private float _progress;

        /// <summary>
        /// True once the shown progress has reached a complete load.
        /// </summary>
        public bool IsDone
        {
            get { return _shownProgress >= 1f; }
        }

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.Loading_Page;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }

        private void Update()
        {
            if (_shownProgress < _progress)
            {
                _shownProgress = Mathf.Min(_progress, _shownProgress + progressSpeed * Time.deltaTime);
                _ShowProgressValue();
            }
        }

        /// <summary>
        /// Back to an empty bar on a transparent page, before the fade over a new load.
        /// </summary>
        public void Reset()
        {
            StopAllCoroutines();
            _progress = 0f;
            _shownProgress = 0f;
            canvasGroup.alpha = 0f;
            _ShowProgressValue();
        }

        public void ShowProgress(bool show)
        {
            progressObj.SetActive(show);
        }

        /// <summary>
        /// The load progress, 0 to 1; the bar moves up to it at progressSpeed.
        /// </summary>
        public void SetProgress(float progress)
        {
            _progress = Mathf.Clamp01(progress);
        }

        /// <summary>
        /// Shows a text under the bar: a tip under its "Tip" heading, or a status line such as
        /// "Initializing..." without it.
        /// </summary>
        public void SetTip(string text, bool isStatus)
        {
            tipText.text = text;
            tipTitle.SetActive(!isStatus);
        }

        /// <summary>
        /// Fades the page in over the screen; returns the seconds it takes.
        /// </summary>
        public float FadeOut()
        {
            StopAllCoroutines();
            StartCoroutine(_Fade(1f));
            return fadeTime;
        }

        /// <summary>
        /// Fades the page away from the screen; returns the seconds it takes.
        /// </summary>
        public float FadeIn()
        {
            StopAllCoroutines();
            StartCoroutine(_Fade(0f));
            return fadeTime;
        }

        private IEnumerator _Fade(float targetAlpha)
        {
            float startAlpha = canvasGroup.alpha;
            for (float time = 0f; time < fadeTime; time += Time.deltaTime)
            {
                canvasGroup.alpha = Mathf.Lerp(startAlpha, targetAlpha, time / fadeTime);
                yield return null;
            }
            canvasGroup.alpha = targetAlpha;
        }

        private void _ShowProgressValue()
        {
            progressBar.fillAmount = _shownProgress;
            progressText.text = Mathf.RoundToInt(_shownProgress * 100f) + "%";
        }
    }
}
