using Assets.Script.Manager.General;
using Assets.Script.Plugin.Utilities;
using Assets.Script.UI;
using UnityEngine;

namespace Assets.Script.Manager
{
    /// <summary>
    /// Watches the frame rate while the game runs in high quality. When a sampling window ends
    /// below MIN_FPS it asks once (AskQuality panel) whether to lower the quality; the answer is
    /// kept in PlayerPrefs, so the player is never asked again.
    /// </summary>
    public class FPSChecker : Singleton<FPSChecker>
    {
        private const string KEY_ASKED = "FPSChecker.Asked";
        private const float SAMPLE_SECONDS = 10f;
        private const float MIN_FPS = 20f;

        private float _sampleTime;
        private int _sampleFrames;
        private bool _isAsking;

        /// <summary>
        /// Counts one frame of unscaledDeltaTime seconds (GameManager calls it every frame).
        /// </summary>
        public void OnUpdate(float unscaledDeltaTime)
        {
            if (_isAsking || PlayerPrefs.GetInt(KEY_ASKED, 0) != 0 || !GlobalSettings.Instance.IsUseHighQuality)
            {
                return;
            }
            _sampleTime += unscaledDeltaTime;
            _sampleFrames++;
            if (_sampleTime < SAMPLE_SECONDS)
            {
                return;
            }
            float fps = _sampleFrames / _sampleTime;
            _sampleTime = 0f;
            _sampleFrames = 0;
            if (fps < MIN_FPS)
            {
                _isAsking = true;
                UIGeneralManager.Instance.ShowPanel(UIPanelType.AskQuality);
            }
        }

        /// <summary>
        /// The player lowers the quality.
        /// </summary>
        public void ConfirmTuneQuality()
        {
            _Answered();
            GlobalSettings.Instance.IsUseHighQuality = false;
            ApplicationMgr.Instance.RefreshShaderLOD();
        }

        /// <summary>
        /// The player keeps the high quality.
        /// </summary>
        public void CancelTuneQuality()
        {
            _Answered();
        }

        private void _Answered()
        {
            _isAsking = false;
            PlayerPrefs.SetInt(KEY_ASKED, 1);
        }
    }
}
