/*
 * Drives the patch-update screen as a set of mutually exclusive sub-views. Reset hides every part,
 * and each Show method calls it before enabling its own elements, so only one state is visible at
 * a time. The ask states store a callback that Confirm or Cancel invokes with true or false after
 * hiding everything. While the updating view is active, Update polls the downloader for progress,
 * and hiding the panel destroys it through the UI manager.
 */
using UnityEngine;
using UnityEngine.UI;
using Assets.Script.Localization;
using Assets.Script.Plugin;
using Assets.Script.Plugin.Utilities;

namespace Assets.Script.UI
{
    public class Panel_DynamicUpdate : UIPanelBase
    {
        // 啟動畫面
        public GameObject CheckingUpdate;

        // 詢問更新
        public GameObject AskUpdate;
        public Text FileSize;

        // 詢問大更新
        public GameObject AskAppUpdate;

        // 更新中
        public GameObject Updating;
        public Text UpdatingProgress;
        public Image UpdatingAmount;

        // 更新失敗詢問重試
        public GameObject AskRetry;

        public GameObject Box;

        public Button CancelButton;
        public Button ConfirmButton;

        /// <summary>
        /// Set by the ask methods. Reset does not clear it, so it keeps the last callback until
        /// another ask replaces it.
        /// </summary>
        private System.Action<bool> m_clickCallBack;

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.Dynamic_Update;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.StopGame;
        }

        public override void OnShowPanel()
        {
            this.Reset();
        }

        public override void OnHidePanel()
        {
            // The panel is destroyed rather than kept, so the next show builds a fresh instance.
            UIGeneralManager.Instance.DestroyPanel(this.GetPanelType());
        }

        public void Reset()
        {
            this.CheckingUpdate.SetActive(false);
            this.AskUpdate.SetActive(false);
            this.AskAppUpdate.SetActive(false);
            this.Updating.SetActive(false);
            this.UpdatingProgress.gameObject.SetActive(false);
            this.AskRetry.SetActive(false);
            this.CancelButton.gameObject.SetActive(false);
            this.ConfirmButton.gameObject.SetActive(false);
            this.Box.SetActive(false);
        }

        /// <summary>
        /// Reset is the only step End performs.
        /// </summary>
        public void End()
        {
            this.Reset();
        }

        private void Update()
        {
            if (this.Updating.activeSelf)
            {
                var progress = Singleton<DynamicUpdater>.Instance.DownloadProgress;
                // Progress is read as a 0–1 fraction. 0.537 shows "53%", because the cast
                // truncates, and fills 53.7% of the bar.
                UpdatingProgress.text = string.Format("{0}%", (int) (progress * 100));
                UpdatingAmount.fillAmount = progress;
            }
        }

        public void ShowCheckingUpdate()
        {
            this.Reset();
            this.CheckingUpdate.SetActive(true);
        }

        public void ShowAskUpdate(string fileSize, System.Action<bool> callBack)
        {
            this.Reset();
            this.AskUpdate.SetActive(true);
            this.Box.SetActive(true);
            // The caller's size string is inserted into the localized patch-size template.
            this.FileSize.text = string.Format(LocalizationManager.Instance.GetText("LOC_Update_Patch_Size"), fileSize);
            this.CancelButton.gameObject.SetActive(true);
            this.ConfirmButton.gameObject.SetActive(true);

            this.m_clickCallBack = callBack;
        }

        public void ShowAskAppUpdate(System.Action<bool> callBack)
        {
            this.Reset();
            this.Box.SetActive(true);
            this.AskAppUpdate.SetActive(true);
            var text = AskAppUpdate.GetComponent<Text>();
            string key = LocalizationManager.Instance.GetText("LOC_Update_BigPatch_Description");
            // The store name is itself localized and inserted into the description template.
            string store = LocalizationManager.Instance.GetText("LOC_Update_BigPatch_GooglePlay");
            text.text = string.Format(key, store);
            this.CancelButton.gameObject.SetActive(true);
            this.ConfirmButton.gameObject.SetActive(true);
            this.m_clickCallBack = callBack;
        }

        /// <summary>
        /// No buttons or callback are set here, so this state only waits for progress.
        /// </summary>
        public void ShowUpdating()
        {
            this.Reset();
            this.Box.SetActive(true);
            this.Updating.SetActive(true);
            this.UpdatingProgress.gameObject.SetActive(true);
        }

        public void ShowAskRetry(System.Action<bool> callBack)
        {
            this.Reset();
            this.Box.SetActive(true);
            this.AskRetry.SetActive(true);
            this.CancelButton.gameObject.SetActive(true);
            this.ConfirmButton.gameObject.SetActive(true);
            this.m_clickCallBack = callBack;
        }

        public void OnClickConfirm()
        {
            // Reset runs before the callback, so a callback can switch to another state without it
            // being hidden again.
            this.Reset();
            if (this.m_clickCallBack != null)
            {
                this.m_clickCallBack(true);
            }
        }

        public void OnClickCancel()
        {
            this.Reset();
            if (this.m_clickCallBack != null)
            {
                this.m_clickCallBack(false);
            }
        }
    }
}
