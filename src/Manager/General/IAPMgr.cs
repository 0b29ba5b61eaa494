using System;
using System.Collections.Generic;
using Assets.Script.Plugin.Utilities;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Script.Manager.General
{
    /// <summary>
    /// The red-planet store: opens the platform store with the RedPlanetShopConfig products,
    /// buys them and credits the red planets of a paid purchase. The store's answers are queued
    /// and handed to the waiting callbacks from Update, on the game's frame.
    /// </summary>
    public class IAPMgr : Singleton<IAPMgr>, IStoreListener
    {
        public delegate void OnInitializeResult(bool bSuccess);

        /// <summary>
        /// errorCode is null or empty for a paid purchase, otherwise the failure reason.
        /// </summary>
        public delegate void OnBuyResultDelegate(string strProductId, string errorCode, PurchaseEventArgs e);

        private IStoreController _controller;
        private bool _isInitializing;
        private OnInitializeResult _onInitializeResult;
        private OnBuyResultDelegate _onBuyResult;
        private readonly Queue<Action> _answers = new Queue<Action>();

        /// <summary>
        /// Opens the store once; later calls answer at once while it is open.
        /// </summary>
        public void Initialize(OnInitializeResult onInitializeResult)
        {
            _onInitializeResult = onInitializeResult;
            if (_controller != null)
            {
                _answers.Enqueue(() => _AnswerInitialize(true));
                return;
            }
            if (_isInitializing)
            {
                return;
            }
            _isInitializing = true;
            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (KeyValuePair<string, RedPlanetShopItem> pair in Singleton<RedPlanetShopConfig>.Instance.AllData)
            {
                builder.AddProduct(pair.Key, ProductType.Consumable);
            }
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Hands the store's queued answers to their callbacks.
        /// </summary>
        public void Update()
        {
            while (_answers.Count > 0)
            {
                _answers.Dequeue()();
            }
        }

        public void Buy(string strProductId, OnBuyResultDelegate onBuyResultDelegate)
        {
            _onBuyResult = onBuyResultDelegate;
            if (_controller == null)
            {
                _answers.Enqueue(() => _AnswerBuy(strProductId, "NotInitialized", null));
                return;
            }
            _controller.InitiatePurchase(strProductId);
        }

        /// <summary>
        /// The store's listing of a product; an unknown product shows no price.
        /// </summary>
        public ProductMetadata GetProductMetadata(string key)
        {
            Product product = _controller != null ? _controller.products.WithID(key) : null;
            return product != null ? product.metadata : new ProductMetadata(string.Empty);
        }

        #region IStoreListener
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            _isInitializing = false;
            _answers.Enqueue(() => _AnswerInitialize(true));
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            _isInitializing = false;
            Debug.LogWarning("IAP initialize failed: " + error);
            _answers.Enqueue(() => _AnswerInitialize(false));
        }

        /// <summary>
        /// A paid purchase: its red planets are credited (and saved) at once.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            string productId = e.purchasedProduct.definition.id;
            foreach (KeyValuePair<string, RedPlanetShopItem> pair in Singleton<RedPlanetShopConfig>.Instance.AllData)
            {
                if (pair.Key == productId)
                {
                    ScenarioManager.Instance.CurrentRedPlanetsNum += Convert.ToInt32(pair.Value.Red_Planet_Number);
                }
            }
            _answers.Enqueue(() => _AnswerBuy(productId, null, e));
            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            string productId = product != null ? product.definition.id : null;
            Debug.Log("IAP purchase failed: " + productId + " " + reason);
            _answers.Enqueue(() => _AnswerBuy(productId, reason.ToString(), null));
        }
        #endregion

        private void _AnswerInitialize(bool bSuccess)
        {
            if (_onInitializeResult != null)
            {
                _onInitializeResult(bSuccess);
            }
        }

        private void _AnswerBuy(string strProductId, string errorCode, PurchaseEventArgs e)
        {
            if (_onBuyResult != null)
            {
                _onBuyResult(strProductId, errorCode, e);
            }
        }
    }
}
