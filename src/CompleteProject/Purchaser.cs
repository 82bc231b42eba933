using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

namespace CompleteProject
{
    // Deriving the Purchaser class from IStoreListener enables it to receive messages from Unity Purchasing.
    public class Purchaser : MonoBehaviour, IStoreListener
    {
        [SerializeField] GameObject restoreButton;
        [SerializeField] Text price_5;
        [SerializeField] Text price_25;
        [SerializeField] Text price_50;
        [SerializeField] Text price_infinity;
        [SerializeField] Text price_removeAds;
        // Product identifiers for all products capable of being purchased.
        // Define these identifiers also on each platform's publisher dashboard (iTunes Connect, Google Play Developer Console, etc.)

        // General product identifiers for the consumable and non-consumable products.
        // Use these handles in the code to reference which product to purchase. Also use these values
        // when defining the Product Identifiers on the store.
        public static string kProductIDConsumable_5 = "5hints";
        public static string kProductIDConsumable_25 = "25hints";
        public static string kProductIDConsumable_50 = "50hints";
        public static string kProductIDNonConsumable_removeAds = "removeads";
        public static string kProductIDNonConsumable_infinity = "infinitehints";

        // Apple App Store-specific product identifier for the subscription product.
        private static string kProductNameAppleSubscription = "com.brarodor.slashdots";

        // Google Play Store-specific product identifier subscription product.
        private static string kProductNameGooglePlaySubscription = "com.brarodor.slashdots";

        public static Purchaser Instance;

        private static IStoreController m_StoreController;          // The Unity Purchasing system.
        private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.
        private void Awake()
        {
            Instance = this;
        }

        public void StoreSetup()
        {
            StartCoroutine(_storeSetup());
        }

        IEnumerator _storeSetup()
        {
            int count = 0;
            storeSetup();
            while (true)
            {
                count++;
                print(count + "_storeSetup");
                yield return new WaitForSecondsRealtime(0.5f);
                if (IsInitialized())
                {
                    print("IsInitialized!");
                    // 課金アイテム読み込み
                    price_5.text = m_StoreController.products.WithID(kProductIDConsumable_5).metadata.localizedPriceString;
                    price_25.text = m_StoreController.products.WithID(kProductIDConsumable_25).metadata.localizedPriceString;
                    price_50.text = m_StoreController.products.WithID(kProductIDConsumable_50).metadata.localizedPriceString;
                    price_removeAds.text = m_StoreController.products.WithID(kProductIDNonConsumable_removeAds).metadata.localizedPriceString;
                    price_infinity.text = m_StoreController.products.WithID(kProductIDNonConsumable_infinity).metadata.localizedPriceString;

                    if (Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.IPhonePlayer)
                    {
                        restoreButton.SetActive(true);
                        print("restore");
                    }
                    yield break;
                }
            }
        }

        void storeSetup()
        {
            // If we haven't set up the Unity Purchasing reference
            if (m_StoreController == null)
            {
                // Begin to configure our connection to Purchasing
                InitializePurchasing();
            }
        }

        public void InitializePurchasing()
        {
            // If we have already connected to Purchasing ...
            if (IsInitialized())
            {
                // ... we are done here.
                return;
            }

            // Create a builder, first passing in a suite of Unity provided stores.
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Add a product to sell / restore by way of its identifier.

            string publickeyAndroid = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";
            print(publickeyAndroid);
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey(publickeyAndroid);

            builder.AddProduct(kProductIDConsumable_5, ProductType.Consumable);
            builder.AddProduct(kProductIDConsumable_25, ProductType.Consumable);
            builder.AddProduct(kProductIDConsumable_50, ProductType.Consumable);


            builder.AddProduct(kProductIDConsumable_50, ProductType.Consumable);


            builder.AddProduct(kProductIDNonConsumable_infinity, ProductType.NonConsumable);

            builder.AddProduct(kProductIDNonConsumable_removeAds, ProductType.NonConsumable);

            // Kick off the remainder of the set-up with an asynchrounous call, passing the configuration
            // and this class' instance. Expect a response either in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }


        private bool IsInitialized()
        {
            // Only say we are initialized if both the Purchasing references are set.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        // 購入ボタンに割り当てている関数
        public void BuyHints_5()
        {
            // Buy the consumable product using its general identifier. Expect a response either
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDConsumable_5);
        }

        public void BuyHints_25()
        {
            // Buy the consumable product using its general identifier. Expect a response either
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDConsumable_25);
        }
        public void BuyHints_50()
        {
            // Buy the consumable product using its general identifier. Expect a response either
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDConsumable_50);
        }

        public void BuyHints_Infinity()
        {
            // Buy the non-consumable product using its general identifier. Expect a response either
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDNonConsumable_infinity);
        }

        public void BuyRemoveAds()
        {
            // Buy the non-consumable product using its general identifier. Expect a response either
            // through ProcessPurchase or OnPurchaseFailed asynchronously.
            BuyProductID(kProductIDNonConsumable_removeAds);
        }

        void BuyProductID(string productId)
        {
            // If Purchasing has been initialized ...
            if (IsInitialized())
            {
                // ... look up the Product reference with the general product identifier and the Purchasing 
                // system's products collection.
                Product product = m_StoreController.products.WithID(productId);

                // If the look up found a product for this device's store and that product is ready to be sold ... 
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                    // asynchronously.
                    m_StoreController.InitiatePurchase(product);
                }
                // Otherwise ...
                else
                {
                    // ... report the product look-up failure situation  
                    Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            // Otherwise ...
            else
            {
                // ... report the fact Purchasing has not succeeded initializing yet. Consider waiting longer or 
                // retrying initiailization.
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }


        // 購入ボタンに割り当てている関数

        // 購入を復元したい場合
        public void RestorePurchases()
        {
            // If Purchasing has not yet been set up ...
            if (!IsInitialized())
            {
                // ... stop restoring. Consider either waiting longer, or retrying initialization.
                return;
            }

            // If we are running on an Apple device ... 
            if (Application.platform == RuntimePlatform.OSXPlayer ||
                Application.platform == RuntimePlatform.IPhonePlayer)
            {
                // ... begin restoring purchases

                // Fetch the Apple store-specific subsystem.
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
                // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
                apple.RestoreTransactions((result) =>
                {
                    HintManager.Instance.Restored();

                    // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                    // no purchases are available to be restored.
                    print("リストアした");
                    Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
                });
            }
            // Otherwise ...
            else
            {
                // We are not running on an Apple device. No work is necessary to restore purchases.
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }

        // 購入を復元したい場合

        //
        // --- IStoreListener
        //

        // Called when Unity Purchasing has been initialized
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {

            // Purchasing has succeeded initializing. Collect our Purchasing references.
            Debug.Log("OnInitialized: PASS");

            // Overall Purchasing system, configured with products for this application.
            m_StoreController = controller;
            // Store specific subsystem, for accessing device-specific store features.
            m_StoreExtensionProvider = extensions;
        }


        // Called when Unity Purchasing has failed to initialize
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            print("ProcessPurchase");
            // A consumable product has been purchased by this user.
            if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_5, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                // The consumable item has been successfully purchased, add 5 hints.

                if (args.purchasedProduct.definition.id == kProductIDConsumable_5)
                {
                    HintManager.Instance.GetHint(5);
                    print("5 変えた");
                    ApplovinManager.Instance.TrackingPurchases("kProductIDConsumable_5" , 1);
                }
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_25, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                // The consumable item has been successfully purchased, add 25 hints.

                if (args.purchasedProduct.definition.id == kProductIDConsumable_25)
                {
                    HintManager.Instance.GetHint(25);
                    print("25 変えた");
                    ApplovinManager.Instance.TrackingPurchases("kProductIDConsumable_25" , 4);
                }
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDConsumable_50, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                // The consumable item has been successfully purchased, add 50 hints.

                if (args.purchasedProduct.definition.id == kProductIDConsumable_50)
                {
                    HintManager.Instance.GetHint(50);
                    print("50 変えた");
                    ApplovinManager.Instance.TrackingPurchases("kProductIDConsumable_50" , 7);
                }
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable_infinity, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                // The non-consumable item has been successfully purchased, add 2000 hints.

                if (args.purchasedProduct.definition.id == kProductIDNonConsumable_infinity)
                {
                    HintManager.Instance.GetHint(2000);
                    print("inf 変えた");
                    ApplovinManager.Instance.TrackingPurchases("kProductIDNonConsumable_infinity" , 10);
                }
            }
            else if (String.Equals(args.purchasedProduct.definition.id, kProductIDNonConsumable_removeAds, StringComparison.Ordinal))
            {
                Debug.Log(string.Format("ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
                // The non-consumable item has been successfully purchased, remove ads and add 10 hints.

                if (args.purchasedProduct.definition.id == kProductIDNonConsumable_removeAds)
                {
                    int adsBool2 = PlayerPrefs.GetInt("IsNotAdEnabled", 0);
                    if (adsBool2 == 1) {
                        print("すでにリストアされてたね");
                    }
                    else
                    {
                        HintManager.Instance.GetHint(10);
                        this.removeAds();
                        print("remove ads 変えた");
                        ApplovinManager.Instance.TrackingPurchases("kProductIDNonConsumable_removeAds" , 5);
                    }


                }
            }
            // Or ... an unknown product has been purchased by this user.
            else
            {
                Debug.Log("PurchaseProcessingResult Else");
            }

            // Return a flag indicating whether this product has completely been received, or if the application needs 
            // to be reminded of this purchase at next app launch. Use PurchaseProcessingResult.Pending when still 
            // saving purchased products to the cloud, and when that save is delayed. 
            return PurchaseProcessingResult.Complete;
        }

        void removeAds()
        {
            ApplovinManager.Instance.HideBanner();
            PlayerPrefs.SetInt("IsNotAdEnabled", 1);
            ApplovinManager.Instance.IsNotAdEnabled = true;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
        {
            // A product purchase attempt did not succeed. Check failureReason for more detail. Consider sharing 
            // this reason with the user to guide their troubleshooting actions.
            Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
                product.definition.storeSpecificId, failureReason));
        }
    }
}
