/*
 * Runs a shop panel that sells red planets through in-app purchases. Showing the panel sets a
 * flag, and the next Update starts IAP initialization while a click-blocking overlay shows
 * animated dots. If initialization succeeds, the panel logs a shop event, builds one button per
 * shop config entry with its localized description, store price and icon, then removes the
 * overlay. If it fails, the panel hides itself and reshows the previous panel. A product click
 * raises the overlay until the purchase callback clears it, and hiding the panel destroys it.
 */
namespace Assets.Script.UI
{
    using Assets.Script.Localization;
    using Assets.Script.Manager.General;
    using Assets.Script.Plugin.Utilities;
    using DataTrack;
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.Events;
    using UnityEngine.Purchasing;
    using UnityEngine.UI;

    public class Panel_RedPlanet_Shop : UIPanelBase
    {
        /// <summary>
        /// Panel that is reshown when the player backs out or when IAP initialization fails.
        /// </summary>
        public static UIPanelType PreviousPanelType;
        public GameObject ItemSample;
        public GridLayoutGroup Grid;
        public Text CurrentRPNumber;
        public GameObject ClickAvoid;
        public Text text_progress;
        /// <summary>
        /// Cycles 0 to 3 and picks how many dots the progress text shows.
        /// </summary>
        private int index;
        /// <summary>
        /// Real time of the last dot change, used to space changes at least 0.5 seconds apart.
        /// </summary>
        private float count;
        /// <summary>
        /// Set by OnShowPanel and cleared by the first Update that follows, so initialization
        /// starts once per show.
        /// </summary>
        private bool m_bFirstFrame;
        private bool m_bFirstShow = true;
        /// <summary>
        /// Logged as the "Entrance" value of the shop event.
        /// </summary>
        public static Entrance entrance = Entrance.NONE;

        private void Update()
        {
            if (this.m_bFirstFrame)
            {
                this.ClickAvoid.SetActive(true);
                Singleton<IAPMgr>.Instance.Initialize(new IAPMgr.OnInitializeResult(this.OnIAPInitialized));
                this.m_bFirstFrame = false;
            }
            // realtimeSinceStartup keeps the dots moving even when Time.timeScale is zero; after
            // index 3 shows "....", (3 + 1) % 4 wraps it back to 0.
            if (this.ClickAvoid.activeSelf && Time.realtimeSinceStartup - this.count > 0.5f)
            {
                this.count = Time.realtimeSinceStartup;
                switch (this.index)
                {
                    case 0:
                        this.text_progress.text = ".";
                        break;
                    case 1:
                        this.text_progress.text = "..";
                        break;
                    case 2:
                        this.text_progress.text = "...";
                        break;
                    case 3:
                        this.text_progress.text = "....";
                        break;
                }
                this.index = (this.index + 1) % 4;
            }
            // The IAP manager gets its per-frame Update call from this panel for as long as the
            // panel is active.
            Singleton<IAPMgr>.Instance.Update();
            // The red planet count is refreshed every frame, so changes made elsewhere appear
            // without any callback.
            this.CurrentRPNumber.text = ScenarioManager.Instance.CurrentRedPlanetsNum.ToString();
        }

        private void OnIAPInitialized(bool bSuccess)
        {
            // On failure the overlay stays up, but the panel is hidden and control goes back to
            // the previous panel.
            if (!bSuccess)
            {
                UIGeneralManager.Instance.ShowPanel(base.GetPanelType(), false, false);
                UIGeneralManager.Instance.ShowPanel(PreviousPanelType, true, false);
            }
            else
            {
                Dictionary<string, object> eventlog = new Dictionary<string, object> {
                    { 
                        "Entrance",
                        entrance.ToString()
                    }
                };
                DataTrackManager.Instance.SetEventLog(EDataTrackType.Shop, eventlog);
                // The dictionary key is used for the store price lookup, while the click handler
                // buys item.Red_Planet_Product_ID.
                foreach (KeyValuePair<string, RedPlanetShopItem> pair in Singleton<RedPlanetShopConfig>.Instance.AllData)
                {
                    RedPlanetShopItem item = pair.Value;
                    GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.ItemSample);
                    gameObject.SetActive(true);
                    gameObject.transform.SetParent(this.Grid.transform);
                    gameObject.transform.localScale = UnityEngine.Vector3.one;
                    gameObject.transform.localPosition = UnityEngine.Vector3.zero;
                    // item is declared inside the loop, so each button's lambda keeps its own
                    // entry.
                    gameObject.GetComponent<Button>().onClick.AddListener(() => this.OnClickProduct(item.Red_Planet_Product_ID));
                    Text component = gameObject.transform.FindChild("Text_description").GetComponent<Text>();
                    Text text2 = gameObject.transform.FindChild("Text_price").GetComponent<Text>();
                    Image image = gameObject.transform.FindChild("icon_token").GetComponent<Image>();
                    string text = LocalizationManager.Instance.GetText("LOC_IAP_Purchase_Page_Object");
                    // The localized template receives Red_Planet_Number as its format argument.
                    component.text = string.Format(text, item.Red_Planet_Number);
                    ProductMetadata productMetadata = Singleton<IAPMgr>.Instance.GetProductMetadata(pair.Key);
                    text2.text = productMetadata.localizedPriceString;
                    image.sprite = Resources.Load<Sprite>("UI_Image/Page_IAP/" + item.Picture);
                }
                this.ClickAvoid.SetActive(false);
            }
        }

        public override UIPanelType GetPanelType()
        {
            return UIPanelType.RedPlanetShop;
        }

        public override UITimeType GetTimeType()
        {
            return UITimeType.Keep;
        }

        public void OnBuyResult(string strProductId, string errorCode, PurchaseEventArgs e)
        {
            // The overlay is cleared on every result, and a null or empty errorCode counts as a
            // successful purchase.
            this.ClickAvoid.SetActive(false);
            if (string.IsNullOrEmpty(errorCode))
            {
                int currentRedPlanetsNum = ScenarioManager.Instance.CurrentRedPlanetsNum;
                this.CurrentRPNumber.text = currentRedPlanetsNum.ToString();
            }
        }

        public void OnClickBack()
        {
            SoundManager.PlaySFX("ui_click_cancel", false, 0f, float.MaxValue, float.MaxValue, default(UnityEngine.Vector3), (SoundManager.SongCallBack)null, SoundDuckingSetting.DoNotDuck, 0f, 1f);
            UIGeneralManager.Instance.ShowPanel(base.GetPanelType(), false, false);
            UIGeneralManager.Instance.ShowPanel(PreviousPanelType, true, false);
        }

        public void OnClickProduct(string strProductId)
        {
            // The overlay blocks further product clicks until OnBuyResult runs.
            this.ClickAvoid.SetActive(true);
            Singleton<IAPMgr>.Instance.Buy(strProductId, new IAPMgr.OnBuyResultDelegate(this.OnBuyResult));
        }

        public override void OnHidePanel()
        {
            // The panel is destroyed rather than kept, so every new show rebuilds the product list
            // from scratch.
            UIGeneralManager.Instance.DestroyPanel(base.GetPanelType());
        }

        public override void OnShowPanel()
        {
            this.CurrentRPNumber.text = ScenarioManager.Instance.CurrentRedPlanetsNum.ToString();
            this.m_bFirstFrame = true;
        }
    }
}
