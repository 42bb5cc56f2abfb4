/*
 * Wraps Unity IAP. On Start it registers the consumable shop products and initializes the store
 * once per app run, keeping the controller in static fields so that other instances and
 * ProductPriceByID share it. Purchases start from the START_PURCHASE game event or from the Buy
 * methods, all of which go through BuyProductID. They finish asynchronously in ProcessPurchase or
 * OnPurchaseFailed, which the store calls back. Until OnInitialized fires, every purchase or
 * restore request only logs a failure.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using System.Collections.Generic;

namespace CompleteProject
{
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        /// <summary>
        /// The consumable, non-consumable and subscription IDs all hold the same string, which is
        /// also the ID that Pay buys.
        /// </summary>
        public static string kProductIDConsumable = "starter_package";
        public static string kProductIDNonConsumable = "starter_package";
        public static string kProductIDSubscription = "starter_package";

        // Apple App Store-specific product identifier for the subscription product.
        private static string kProductNameAppleSubscription = "starter_package";

        // Google Play Store-specific product identifier subscription product.
        private static string kProductNameGooglePlaySubscription = "starter_package";

        /// <summary>
        /// Static, so the store connection set in OnInitialized outlives this component and is
        /// shared by every instance; it stays null until initialization succeeds.
        /// </summary>
        private static IStoreController m_StoreController; 

        private static IExtensionProvider m_StoreExtensionProvider; 

		/// <summary>
		/// Maps ISO currency codes to display symbols for ProductPriceByID; a code without an entry
		/// is shown as the code itself.
		/// </summary>
		private static Dictionary<string, string> CurrencySymbols = new Dictionary<string, string>();

        void Start()
        {
            // Skips a second initialization when another instance has already connected the store.
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }

            // The event payload is ignored; any START_PURCHASE event buys the starter package.
            GameEvents.addListener(GameEvents.START_PURCHASE, Pay);
        }

        public void Pay(object data)
        {
            BuyProductID("starter_package");
        }

        public void InitializePurchasing()
        {
            if (IsInitialized())
            {
                return;
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Maps the short product ID used in code and by WithID to the store-specific ID.
            Dictionary<string, string> bundles = new Dictionary<string, string> {
                { "shop_coins_1"  , "com.fruitslots.cocktailluckyslots.games.shop_coins_1"  },
                { "shop_coins_2"  , "com.fruitslots.cocktailluckyslots.games.shop_coins_2"  },
                { "shop_coins_3"  , "com.fruitslots.cocktailluckyslots.games.shop_coins_3"  },
                { "shop_coins_4"  , "com.fruitslots.cocktailluckyslots.games.shop_coins_4"  },
                { "shop_coins_5"  , "com.fruitslots.cocktailluckyslots.games.shop_coins_5"  },
                { "shop_coins_6"  , "com.fruitslots.cocktailluckyslots.games.shop_coins_6"  },
                { "shop_coins_7"  , "com.fruitslots.cocktailluckyslots.games.shop_coins_7"  },
                { "offer_coins_1"  , "com.fruitslots.cocktailluckyslots.games.offer_coins_1"  },
                { "offer_coins_2"  , "com.fruitslots.cocktailluckyslots.games.offer_coins_2"  },
                { "offer_coins_3"  , "com.fruitslots.cocktailluckyslots.games.offer_coins_3"  },
                { "bonus_spin_1"  , "com.fruitslots.cocktailluckyslots.games.bonus_spin_1"  },
                { "bonus_spin_3"  , "com.fruitslots.cocktailluckyslots.games.bonus_spin_3"  },
                { "bonus_spin_9"  , "com.fruitslots.cocktailluckyslots.games.bonus_spin_9"  },
                { "bonus_game_1"  , "com.fruitslots.cocktailluckyslots.games.bonus_game_1"  },
                { "bonus_game_3"  , "com.fruitslots.cocktailluckyslots.games.bonus_game_3"  },
                { "bonus_game_9"  , "com.fruitslots.cocktailluckyslots.games.bonus_game_9"  }
            };

            foreach(KeyValuePair<string, string> items in bundles){
                // Each product is consumable and uses the same store ID on Google Play, the App
                // Store and the Mac App Store.
                builder.AddProduct(items.Key, ProductType.Consumable, new IDs
                {
                    { items.Value, GooglePlay.Name },
                    { items.Value, AppleAppStore.Name },
                    { items.Value, MacAppStore.Name }
                });
            }

            // Initialization is asynchronous; the result arrives in OnInitialized or
            // OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        private bool IsInitialized()
        {
            // Both values come from OnInitialized, so either one being null means the store is not
            // ready.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void BuyConsumable()
        {
            BuyProductID(kProductIDConsumable);
        }

        public void BuyNonConsumable()
        {
            BuyProductID(kProductIDNonConsumable);
        }

        public void BuySubscription()
        {
            BuyProductID(kProductIDSubscription);
        }

        void BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                // WithID looks the product up by the ID registered with the builder; null means
                // there is no such product.
                Product product = m_StoreController.products.WithID(productId);

                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id)); 
                    // The purchase runs asynchronously and its outcome comes back through
                    // ProcessPurchase or OnPurchaseFailed, while the attempt is tracked right
                    // away.
                    m_StoreController.InitiatePurchase(product);
                    TrackService.TrackIAPAttempt(product);
                }
                else
                {
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // Restoring is only offered on Apple platforms; restored transactions are delivered
            // again through ProcessPurchase.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");

                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();

                // The callback's flag only says whether the restore request finished, not whether
                // anything was restored.
                apple.RestoreTransactions((result) => {
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");

            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
        }


        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


        /// <summary>
        /// The three IDs are equal, so a starter_package purchase always takes the first branch.
        /// Any other product, such as the shop items, takes the last branch; both only log.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDSubscription, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            }
            else
            {
                Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
            }

            // Returning Complete tells the store the purchase is finished, so it is not delivered
            // again, whichever branch ran.
            return PurchaseProcessingResult.Complete;
        }


        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
            // Failures, including cancellations, are passed to tracking together with the store's
            // reason.
            TrackService.TrackIAPFail(product, failureReason);
        }

        /// <summary>
        /// Returns null before the store is ready or for an unknown ID. Otherwise it formats the
        /// localized price and currency: for example, 0.99 with code USD and no symbol entry gives
        /// "0.99 USD".
        /// </summary>
        public static string ProductPriceByID(string productID){
			if(m_StoreController == null){
				return null;
			}
			Product product = m_StoreController.products.WithID(productID);
			if(product == null){
				return null;
			}

			string symbol = product.metadata.isoCurrencyCode;
			symbol = !CurrencySymbols.ContainsKey(symbol) ? symbol : CurrencySymbols[symbol];

			return product.metadata.localizedPrice.ToString() + " " + symbol;
		}
    }
}
