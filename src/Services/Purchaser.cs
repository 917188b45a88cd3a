using System;
using System.Collections.Generic;
using Assets.Scripts.Game;
using Assets.Scripts.Menu.Store;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Scripts.Services
{
    /// <summary>
    /// In-app purchases: the premium upgrade and the store items that can also be bought for
    /// money, over the store's purchasing API.
    /// </summary>
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        private const string PremiumId = "premium";

        public static event Action OnPremiumBuy;

        private IStoreController _storeController;

        /// <summary>
        /// Runs in Start so GameController.Instance, set in Awake, is there. Every case-reward item
        /// of the store is registered under its name, as the store buttons buy them by name.
        /// </summary>
        private void Start()
        {
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            builder.AddProduct(PremiumId, ProductType.NonConsumable);

            var storeManager = GameController.Instance.StoreManager;
            AddItems(builder, storeManager._characters);
            AddItems(builder, storeManager._trails);

            UnityPurchasing.Initialize(this, builder);
        }

        private void AddItems(ConfigurationBuilder builder, AScrollingItem[] items)
        {
            foreach (var item in items)
            {
                if (item.Type == ItemType.CaseReward)
                {
                    builder.AddProduct(item.Name, ProductType.NonConsumable);
                }
            }
        }

        /// <summary>
        /// Empty until the store is initialized, and for an id the store does not know.
        /// </summary>
        public string GetPrice(string id)
        {
            if (_storeController == null) return string.Empty;

            var product = _storeController.products.WithID(id);
            return product == null ? string.Empty : product.metadata.localizedPriceString;
        }

        public void GetPremium()
        {
            BuyNonConsumable(PremiumId);
        }

        public void BuyNonConsumable(string id)
        {
            if (_storeController == null)
            {
                Debug.Log("Purchase of " + id + " failed: the store is not initialized");
                return;
            }

            var product = _storeController.products.WithID(id);
            if (product != null && product.availableToPurchase)
            {
                _storeController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("Purchase of " + id + " failed: no such product to buy");
            }
        }

        /// <summary>
        /// Premium is reported through OnPremiumBuy; the other owned items are passed to the store
        /// in one batch.
        /// </summary>
        public void RestorePurchases()
        {
            if (_storeController == null) return;

            var restored = new List<string>();
            var hasPremium = false;
            foreach (var product in _storeController.products.all)
            {
                if (!product.hasReceipt) continue;

                if (product.definition.id == PremiumId)
                {
                    hasPremium = true;
                }
                else
                {
                    restored.Add(product.definition.id);
                }
            }

            GameController.Instance.StoreManager.UpdateRestoredPurchases(restored);
            if (hasPremium)
            {
                OnPremiumBuy?.Invoke();
            }
        }

        #region IStoreListener

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _storeController = controller;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("Purchasing failed to initialize: " + error);
        }

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            var id = e.purchasedProduct.definition.id;
            if (id == PremiumId)
            {
                OnPremiumBuy?.Invoke();
            }
            else
            {
                GameController.Instance.StoreManager.OnDonateBuy(id);
            }

            return PurchaseProcessingResult.Complete;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
        }

        #endregion
    }
}
