/*
 * Drives scene changes behind a loading panel, with one instance reachable through Instance.
 * LoadScene checks the requested type against the name table filled in Awake. It then runs a
 * coroutine that shows a random localized tip, fades the loading panel, loads the scene
 * asynchronously with activation held back, and activates it once the panel reports done.
 * OnLoadingEnd_Coroutine takes the panel down. It starts on its own only after a title-screen
 * load; for any other scene it starts only when OnScenarioInitialized is called. Between the fade
 * and activation, the current type reads LOADING.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Assets.Script.Localization;
using Assets.Script.UI;

namespace Assets.Script.Manager.General
{
    public class SceneManager : MonoBehaviour
    {
        private static SceneManager _instance;
        /// <summary>
        /// Maps each scene type to the Unity scene name loaded for it. It is filled once in Awake,
        /// so only types added there can be loaded.
        /// </summary>
        private Dictionary<ESceneType, string> m_SceneName;
        private ESceneType _currentSceneType;

        public delegate void onEndFadeOut();
        /// <summary>
        /// Invoked once per load, after the loading panel's fade has finished and before the
        /// asynchronous load begins.
        /// </summary>
        public onEndFadeOut OnEndFadeOut;

        public static SceneManager Instance
        {
            get
            {
                return SceneManager._instance;
            }
        }

        public string GetSceneName(ESceneType type)
        {
            return this.m_SceneName[type];
        }

        public ESceneType GetCurrentSceneType
        {
            get { return this._currentSceneType; }
        }

        #region MonoBehaviour Methods
        private void Awake()
        {
            // Unity's object test is false for both null and a destroyed instance. A second copy
            // destroys its own GameObject and returns before building a table, so the first
            // instance stays in use.
            if (SceneManager._instance)
            {
                UnityEngine.Object.Destroy(this.gameObject);
                return;
            }
            SceneManager._instance = this;
            this.m_SceneName = new Dictionary<ESceneType, string>();
            this.m_SceneName.Add(ESceneType.TITLE_SCREEN, "StartScene");
            this.m_SceneName.Add(ESceneType.TUTORIAL, "TutorialScene");
            this.m_SceneName.Add(ESceneType.SCENARIO1, "MainScene");
            this.m_SceneName.Add(ESceneType.SCENARIO2, "Scenario2");
            this.m_SceneName.Add(ESceneType.SCENARIO3, "Scenario3");
            this.m_SceneName.Add(ESceneType.SCENARIO4, "Scenario4");
            this.m_SceneName.Add(ESceneType.SCENARIO5, "Scenario5");
            this.m_SceneName.Add(ESceneType.SCENARIO6, "Scenario6");
            this.m_SceneName.Add(ESceneType.SCENARIO7, "Scenario7");
            this.m_SceneName.Add(ESceneType.LOADING, "LoadingScene");
        }
        #endregion

        #region Public Methods
        public void Initialize()
        {
        }

        public void LoadScene(ESceneType eSceneType)
        {
            // Types missing from the table are ignored without a log, and no fade or load starts.
            if (!this.m_SceneName.ContainsKey(eSceneType))
            {
                return;
            }

            StartCoroutine(LoadScene_Coroutine(eSceneType));
        }

        private IEnumerator LoadScene_Coroutine(ESceneType eSceneType)
        {
            var loadingTipList = new List<LoadingTipItem>();
            // The tip pool always starts with the DEFAULT list. For types other than DEFAULT and
            // TUTORIAL it also gets the list for the target type. A null list from the config is
            // skipped.
            var loadingTips = Plugin.Utilities.Singleton<LoadingTipConfig>.Instance.GetList((int)ESceneType.DEFAULT);
            if (loadingTips != null)
            {
                loadingTipList.AddRange(loadingTips);
            }

            if (eSceneType != ESceneType.DEFAULT && eSceneType != ESceneType.TUTORIAL)
            {
                loadingTips = Plugin.Utilities.Singleton<LoadingTipConfig>.Instance.GetList((int)eSceneType - 1);   // skip 'tutorial' tip type
                if (loadingTips != null)
                {
                    loadingTipList.AddRange(loadingTips);
                }
            }

            // Random.Range with int bounds excludes the upper bound, so a pool of 5 tips gives an
            // index from 0 to 4.
            var randomIndex = UnityEngine.Random.Range(0, loadingTipList.Count);
            var stringKey = loadingTipList[randomIndex].Loc;
            var text = LocalizationManager.Instance.GetText(stringKey);

            // Show loading panel.
            UIGeneralManager.Instance.ShowPanel(UIPanelType.Loading_Page, true, false);
            var loadingPage = UIGeneralManager.Instance.GetPanel(UIPanelType.Loading_Page) as Panel_LoadingPage;
            loadingPage.ShowProgress(false);
            loadingPage.Reset();
            loadingPage.SetTip(text, false);
            // FadeOut returns its duration in seconds, and the coroutine waits that long so the
            // fade finishes before OnEndFadeOut runs and the load starts.
            var fadeDuration = loadingPage.FadeOut();
            yield return new WaitForSeconds(fadeDuration);

            if (OnEndFadeOut != null)
            {
                OnEndFadeOut();
            }

            // Load scene
            this._currentSceneType = ESceneType.LOADING;

            loadingPage.ShowProgress(true);
            loadingPage.SetProgress(0.0f);
            var loadingOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(this.m_SceneName[eSceneType]);
            // Holding activation back keeps the old scene running after loading finishes. This
            // lets the panel reach IsDone and show the initializing tip before the switch at the
            // end.
            loadingOperation.allowSceneActivation = false;

            while (true)
            {
                // With activation held back, Unity's progress stops at 0.9, so dividing by 0.9
                // rescales it to 0..1. A raw 0.45 shows as 0.5, and a raw 0.9 reaches 1 and ends
                // the loop.
                var loadingProgress = loadingOperation.progress / 0.9f;
                loadingPage.SetProgress(loadingProgress);
                if (loadingProgress >= 1)
                {
                    loadingPage.SetProgress(1.0f);
                    break;
                }
                yield return null;
            }
            while (!loadingPage.IsDone)
            {
                yield return null;
            }

            this._currentSceneType = eSceneType;

            if (eSceneType != ESceneType.DEFAULT)
            {
                // Show "Initializing".
                loadingPage.SetTip(LocalizationManager.Instance.GetText("LOC_Loading_Initialize"), true);

                // One frame passes so the initializing tip can be drawn before the new scene
                // activates.
                yield return null;
            }
            loadingOperation.allowSceneActivation = true;

            // Only the title screen ends the load here; other scenes keep the loading panel up
            // until OnScenarioInitialized is called.
            if (this._currentSceneType == ESceneType.TITLE_SCREEN)
            {
                ApplicationMgr.Instance.StartCoroutine(OnLoadingEnd_Coroutine());
            }
        }

        public void OnScenarioInitialized()
        {
            if (ScenarioManager.Instance.IsStartNewGame)
            {
                // The event type is 1900 offset by the scenario type's integer value, so a
                // scenario type with value 3 logs under event type 1903.
                DataTrack.EDataTrackType dataTrackType = (DataTrack.EDataTrackType)(1900 + (int)ScenarioManager.Instance.CurrentScenarioType);
                Dictionary<DataTrack.EDataTrackType, object> dataTrackValue = new Dictionary<DataTrack.EDataTrackType, object>();
                dataTrackValue.Add(DataTrack.EDataTrackType.ScenarioDifficulty, ScenarioManager.Instance.Difficulty.ToString());
                dataTrackValue.Add(DataTrack.EDataTrackType.ScenarioEvent, "Start");
                DataTrack.DataTrackManager.Instance.SetEventLog(dataTrackType, dataTrackValue);
            }
            ApplicationMgr.Instance.StartCoroutine(OnLoadingEnd_Coroutine());
        }

        private IEnumerator OnLoadingEnd_Coroutine()
        {
            var loadingPage = UIGeneralManager.Instance.GetPanel(UIPanelType.Loading_Page) as Panel_LoadingPage;

            // Release unused assets.
            Resources.UnloadUnusedAssets();

            // Hide loading page.
            var fadeDuration = loadingPage.FadeIn();
            // The fade-in time is split in half. The title screen's sound and start menu are set
            // up at the midpoint, and the loading panel is hidden after the second half; with a 1
            // second fade, that is at 0.5 s and at 1 s.
            yield return new WaitForSeconds(fadeDuration / 2);

            // Unity's overloaded equality also treats a destroyed UI manager as null, so the start
            // menu step is skipped if that manager is gone.
            if (this._currentSceneType == ESceneType.TITLE_SCREEN && !(UIGeneralManager.Instance == null))
            {
                SoundManager.Instance.HandleLevel((int)this._currentSceneType);
                UIGeneralManager.Instance.ShowPanel(UIPanelType.Start_Menu, true, false);
            }

            yield return new WaitForSeconds(fadeDuration / 2);
            UIGeneralManager.Instance.ShowPanel(UIPanelType.Loading_Page, false, false);
        }
        #endregion
    }
}
