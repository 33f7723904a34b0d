/*
 * Setup registers five non-consumable products with Unity IAP, and OnInitialized stores the
 * controller and extensions that IsInitialized requires before any buy or restore. A Buy method
 * records the product in buyingId and starts the purchase. The store then answers through
 * ProcessPurchase or OnPurchaseFailed, and ProcessPurchase compares the reported id with buyingId
 * to choose the bought or restored text. Toast texts come from Texts, by product id, each time one
 * is shown.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace CompleteProject
{
	/// <summary>
	/// In-app purchases: the campaign unlock and the four paid skins, all non-consumable. A bought
	/// or restored product sets its Global flag, saves, toasts and raises its event.
	/// </summary>
	public class Purchaser : MonoBehaviour, IStoreListener
	{
		/// <summary>
		/// Both are set only in OnInitialized and stay null if initialization fails, which blocks
		/// buying and restoring.
		/// </summary>
		IStoreController m_StoreController;
		IExtensionProvider m_StoreExtensionProvider;

		/// <summary>
		/// ProcessPurchase and Texts switch on these ids, so a new product needs a case in both;
		/// Texts throws for an id it does not know.
		/// </summary>
		public const string kProductIDUnlockCampaign = "unlock_campaign";
		public const string kProductIDTelekineticSkin = "telekinetic_skin";
		public const string kProductIDRainbowSkin = "rainbow_skin";
		public const string kProductIDSteamSkin = "steam_skin";
		public const string kProductIDAngelSkin = "angel_skin";

		/// <summary>
		/// Raised after the Global flag is saved and the toast is shown; ToolCanvasScript listens
		/// to OnUnlockCampaignBought to load the next level.
		/// </summary>
		public event Action OnUnlockCampaignBought;
		public event Action OnTelekineticSkinBought;
		public event Action OnRainbowSkinBought;
		public event Action OnSteamSkinBought;
		public event Action OnAngelSkinBought;

		// The product of the purchase started here; any other product reaching ProcessPurchase
		// comes from a restore.
		string buyingId;

		public void Setup()
		{
			// Returns early only once OnInitialized has stored both the controller and the
			// extensions.
			if (IsInitialized())
				return;

			var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
			builder.AddProduct(kProductIDUnlockCampaign, ProductType.NonConsumable);
			builder.AddProduct(kProductIDTelekineticSkin, ProductType.NonConsumable);
			builder.AddProduct(kProductIDRainbowSkin, ProductType.NonConsumable);
			builder.AddProduct(kProductIDSteamSkin, ProductType.NonConsumable);
			builder.AddProduct(kProductIDAngelSkin, ProductType.NonConsumable);
			UnityPurchasing.Initialize(this, builder);
		}

		bool IsInitialized()
		{
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		public void BuyUnlockCampaign() { BuyProductID(kProductIDUnlockCampaign); }
		public void BuyTelekineticSkin() { BuyProductID(kProductIDTelekineticSkin); }
		public void BuyRainbowSkin() { BuyProductID(kProductIDRainbowSkin); }
		public void BuySteamSkin() { BuyProductID(kProductIDSteamSkin); }
		public void BuyAngelSkin() { BuyProductID(kProductIDAngelSkin); }

		void BuyProductID(string productId)
		{
			// product is null when the store is not initialized or does not know the id; both
			// cases fall to the cancelled toast below.
			Product product = IsInitialized() ? m_StoreController.products.WithID(productId) : null;
			if (product != null && product.availableToPurchase)
			{
				Debug.Log("Purchasing product: " + productId);
				// Remembered so that ProcessPurchase can tell this purchase apart from a restored
				// product.
				buyingId = productId;
				m_StoreController.InitiatePurchase(product);
			}
			else
			{
				Debug.Log("BuyProductID FAIL. Not initialized or not available: " + productId);
				// Index 1 of Texts is the cancelled text.
				Toast.Show(Texts(productId)[1]);
			}
		}

		public void RestorePurchases()
		{
			if (!IsInitialized())
			{
				Debug.Log("RestorePurchases FAIL. Not initialized.");
				return;
			}
			// Restored products arrive through ProcessPurchase.
			m_StoreExtensionProvider.GetExtension<IGooglePlayStoreExtensions>().RestoreTransactions((bool result) =>
			{
				Debug.Log("RestorePurchases finished: " + result);
			});
		}

		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			Debug.Log("OnInitialized: PASS");
			m_StoreController = controller;
			m_StoreExtensionProvider = extensions;
		}

		public void OnInitializeFailed(InitializationFailureReason error)
		{
			// Only logged: IsInitialized stays false, so later buys show the cancelled toast and
			// restores return early.
			Debug.Log("OnInitializeFailed InitializationFailureReason: " + error);
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			string id = args.purchasedProduct.definition.id;
			// For example, with buyingId "rainbow_skin", a reported "rainbow_skin" counts as
			// bought; an "angel_skin" delivered by a restore, or any id while buyingId is null,
			// counts as restored.
			bool restored = id != buyingId;
			// Cleared so that products arriving later from a restore are not taken for this
			// purchase.
			buyingId = null;
			Global global = GameController.instance.global;
			Action bought;
			switch (id)
			{
				case kProductIDUnlockCampaign: global.LUnB = true; bought = OnUnlockCampaignBought; break;
				case kProductIDTelekineticSkin: global.TSB = true; bought = OnTelekineticSkinBought; break;
				case kProductIDRainbowSkin: global.RSB = true; bought = OnRainbowSkinBought; break;
				case kProductIDSteamSkin: global.SSB = true; bought = OnSteamSkinBought; break;
				case kProductIDAngelSkin: global.ASB = true; bought = OnAngelSkinBought; break;
				default:
					Debug.Log("ProcessPurchase FAIL. Unrecognized product: " + id);
					// Complete is returned for an unknown id as well, so the store treats it as
					// finished.
					return PurchaseProcessingResult.Complete;
			}
			// The flag is saved before the toast and the event, so subscribers run with the
			// purchase already stored.
			Global.Save(global, true, true);
			Toast.Show(Texts(id)[restored ? 2 : 0]);
			// bought is null when nothing subscribed to that product's event.
			if (bought != null)
				bought();
			return PurchaseProcessingResult.Complete;
		}

		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// Clears the pending id; every failure reason shows the same cancelled text.
			buyingId = null;
			Debug.Log("OnPurchaseFailed: " + product.definition.id + ", reason: " + failureReason);
			Toast.Show(Texts(product.definition.id)[1]);
		}

		// Bought, cancelled and restored texts of a product, read when shown so they follow the
		// current language.
		static string[] Texts(string id)
		{
			// Index 0 is bought, 1 cancelled and 2 restored, and callers pick by that position.
			switch (id)
			{
				case kProductIDUnlockCampaign: return new[] { L.unlockCampaignBought, L.unlockCampaignCancelled, L.unlockCampaignRestored };
				case kProductIDTelekineticSkin: return new[] { L.telekineticSkinBought, L.telekineticSkinCancelled, L.telekineticSkinRestored };
				case kProductIDRainbowSkin: return new[] { L.rainbowSkinBought, L.rainbowSkinCancelled, L.rainbowSkinRestored };
				case kProductIDSteamSkin: return new[] { L.steamSkinBought, L.steamSkinCancelled, L.steamSkinRestored };
				case kProductIDAngelSkin: return new[] { L.angelSkinBought, L.angelSkinCancelled, L.angelSkinRestored };
				default: throw new NotImplementedException("product = " + id);
			}
		}
	}
}
