/*
 * Registers the game's coin, ticket and time-limited deals with Unity Purchasing, starts
 * purchases, and turns store callbacks into rewards. Awake calls InitializePurchasing, which
 * builds one configuration from InfoController's economy lists. OnInitialized then stores the
 * controller and pushes each available product's localized price back into InfoController. A
 * purchase starts in BuyConsumable and the store answers through ProcessPurchase or
 * OnPurchaseFailed. ProcessPurchase either sends the receipt to BackendController for validation
 * or grants the product directly, ending in ProcessPurchased or OnValidationFailed. Each of these
 * end points raises a finish flag that IsPurchaseFinished reports once and then clears.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using System.Collections;
using System;
using System.Collections.Generic;

public class PurchaseController : Singleton<PurchaseController>, IStoreListener {


	private IStoreController m_StoreController;			// The Unity Purchasing system.
	private IExtensionProvider m_StoreExtensionProvider;	// The store-specific Purchasing subsystems.

	/// <summary>
	/// A one-time variant of a deal is registered as a separate product whose id is this prefix
	/// plus the base id, e.g. "coins1" becomes "onetime.coins1". OnInitialized and ProcessPurchased
	/// strip it again by its length.
	/// </summary>
	public const string ONE_TIME_PREFIX = "onetime.";

	/// <summary>
	/// Holds the ids already added to the builder in this run, so an id that appears in several
	/// deal lists is registered only once.
	/// </summary>
	IList iapList = new ArrayList();

	bool _IsPurchaseFinished = false;
	public bool IsPurchaseFinished {
		// Reading the property consumes the flag. The first read after a purchase ends returns
		// true, and later reads return false until another purchase ends, so only one poller sees
		// each completion.
		get { bool res = _IsPurchaseFinished; _IsPurchaseFinished = false; return res; }
	}

	private string buying_productId = string.Empty;

	protected PurchaseController():base() {}

	// Use this for initialization
	void Awake () {

		// Builds the store configuration only while no controller has been received from
		// OnInitialized.
		if (m_StoreController==null)
		{
			InitializePurchasing();
		}
	}

	public void InitializePurchasing() 
	{
		// Returns early once OnInitialized has set both store references.
		if (IsInitialized())
		{
			return;
		}

		var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

		// Coin and ticket deals may carry a one-time variant. Time deals never do, because
		// AddTimeDeal passes false for onetime.
		foreach(var deal in Singleton<InfoController>.Instance.EconomyInfo.coinDeals)
		{
			AddDeal(deal, builder);
		}
		foreach(var deal in Singleton<InfoController>.Instance.EconomyInfo.ticketDeals)
		{
			AddDeal(deal, builder);
		}
		foreach(var deal in Singleton<InfoController>.Instance.EconomyInfo.TimeDeals)
		{
			AddTimeDeal(deal, builder);
		}

		// Initialization is asynchronous; the result arrives later through OnInitialized or
		// OnInitializeFailed.
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Registers the base id and, when onetime is set, the prefixed id, both as consumables that
	/// use the same id on every store.
	/// </summary>
	private void AddDeal(string productid, bool onetime, ConfigurationBuilder builder)
	{
		if (!iapList.Contains(productid))
		{
			iapList.Add(productid);
			builder.AddProduct(productid, ProductType.Consumable);
		}
		if (onetime)
		{
			if (!iapList.Contains(ONE_TIME_PREFIX+productid))
			{
				iapList.Add(ONE_TIME_PREFIX+productid);
				builder.AddProduct(ONE_TIME_PREFIX+productid, ProductType.Consumable);
			}
		}
	}
	/// <summary>
	/// The one-time product's store ids are the prefix added to each store's own id, so every store
	/// must list matching prefixed products.
	/// </summary>
	private void AddDeal(string productid, string apple, string google, string macosx, string amazon, string samsung, string windows, bool onetime, ConfigurationBuilder builder)
	{
		if (!iapList.Contains(productid))
		{
			iapList.Add(productid);
			// IDs maps each store-specific id to a store name, so, for example, the apple id is
			// used only on AppleAppStore.
			builder.AddProduct(productid, ProductType.Consumable, new IDs()
				{
					{apple, AppleAppStore.Name},
					{google, GooglePlay.Name},
					{amazon, AmazonApps.Name},
					{windows, WinRT.Name}
				});
		}
		if (onetime)
		{
			if (!iapList.Contains(ONE_TIME_PREFIX+productid))
			{
				iapList.Add(ONE_TIME_PREFIX+productid);
				builder.AddProduct(ONE_TIME_PREFIX+productid, ProductType.Consumable, new IDs()
					{
						{ONE_TIME_PREFIX+apple, AppleAppStore.Name},
						{ONE_TIME_PREFIX+google, GooglePlay.Name},
						{ONE_TIME_PREFIX+amazon, AmazonApps.Name},
						{ONE_TIME_PREFIX+windows, WinRT.Name}
					});
			}
		}
	}
	/// <summary>
	/// Every store id defaults to the generic productid, and a non-empty per-store field on the
	/// deal replaces it. Example: productid "coins1" with empty apple and google fields gives
	/// "coins1" for both, macosx "coins1.osx", and amazon "coins1" plus the suffix when that branch
	/// sets one.
	/// </summary>
	private void AddDeal(Deal deal, ConfigurationBuilder builder)
	{
		string amazonSufix="";
		if (AndroidMarket.GooglePlay.Equals(AndroidMarket.AmazonUnderground))
		{
			amazonSufix=".underground";
		}
		string productid = deal.productid;
		string apple = deal.productid;
		string google = deal.productid;
		string macosx = deal.productid+".osx";
		string amazon = deal.productid+amazonSufix;
		string samsung = deal.productid;
		string windows = deal.productid;
		if (!string.IsNullOrEmpty(deal.apple))
		{
			apple = deal.apple;
		}
		if (!string.IsNullOrEmpty(deal.google))
		{
			google = deal.google;
		}
		if (!string.IsNullOrEmpty(deal.macosx))
		{
			macosx = deal.macosx;
		}
		if (!string.IsNullOrEmpty(deal.amazon))
		{
			amazon = deal.amazon;
		}
		if (!string.IsNullOrEmpty(deal.samsung))
		{
			samsung = deal.samsung;
		}
		if (!string.IsNullOrEmpty(deal.windows))
		{
			windows = deal.windows;
		}
		AddDeal(productid, apple, google, macosx, amazon, samsung, windows,deal.onetime, builder);
	}
	/// <summary>
	/// Uses the same defaulting as AddDeal(Deal), but registers no one-time variant.
	/// </summary>
	private void AddTimeDeal(TimeDeal deal, ConfigurationBuilder builder)
	{
		string amazonSufix="";
		if (AndroidMarket.GooglePlay.Equals(AndroidMarket.AmazonUnderground))
		{
			amazonSufix=".underground";
		}
		string productid = deal.productid;
		string apple = deal.productid;
		string google = deal.productid;
		string macosx = deal.productid+".osx";
		string amazon = deal.productid+amazonSufix;
		string samsung = deal.productid;
		string windows = deal.productid;
		if (!string.IsNullOrEmpty(deal.apple))
		{
			apple = deal.apple;
		}
		if (!string.IsNullOrEmpty(deal.google))
		{
			google = deal.google;
		}
		if (!string.IsNullOrEmpty(deal.macosx))
		{
			macosx = deal.macosx;
		}
		if (!string.IsNullOrEmpty(deal.amazon))
		{
			amazon = deal.amazon;
		}
		if (!string.IsNullOrEmpty(deal.samsung))
		{
			samsung = deal.samsung;
		}
		if (!string.IsNullOrEmpty(deal.windows))
		{
			windows = deal.windows;
		}
		AddDeal(productid, apple, google, macosx, amazon, samsung, windows, false, builder);
	}

	public string GetDummy() {
		return "Dummy";

	}

	bool IsInitialized()
	{
		// Only say we are initialized if both the Purchasing references are set.
		return m_StoreController != null && m_StoreExtensionProvider != null;
	}


	public void BuyConsumable(string productid, bool onetime)
	{
		// Buy the consumable product using its general identifier. Expect a response either 
		// through ProcessPurchase or OnPurchaseFailed asynchronously.
		BuyProductID(productid, onetime);
	}

	/// <summary>
	/// Adds the prefix for one-time purchases and looks the id up in the store's product
	/// collection. A purchase starts only for a found product that the store marks available. The
	/// checkout analytics event follows InitiatePurchase, so it records the attempt, not a
	/// completed sale. The other paths, including exceptions, only log and leave the finish flag
	/// unset.
	/// </summary>
	void BuyProductID(string productId, bool onetime)
	{
		try
		{
			if (IsInitialized())
			{
				string product_id = productId;
				if (onetime)
				{
					product_id = ONE_TIME_PREFIX+productId;
				}

				Product product = m_StoreController.products.WithID(product_id);

				if (product != null && product.availableToPurchase)
				{
					Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
					m_StoreController.InitiatePurchase(product);
					BingoAnalytics.TrackEventInitiatedCheckout(
						product_id,
						product.metadata.isoCurrencyCode,
						product.metadata.localizedPrice);

						return;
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
		catch (Exception e)
		{
			Debug.Log("BuyProductID: FAIL. Exception during purchase. " + e);
		}
	}

	public void RestorePurchases()
	{
		if (!IsInitialized())
		{
			Debug.Log("RestorePurchases FAIL. Not initialized.");
			return;
		}
	}


	/// <summary>
	/// Products the store lists as unavailable are skipped, so their prices in InfoController keep
	/// their previous values. A prefixed id goes to UpdateOnetimeDeal without the prefix, e.g.
	/// "onetime.coins1" updates the one-time deal "coins1".
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		Debug.Log("OnInitialized: PASS");

		// Overall Purchasing system, configured with products for this application.
		m_StoreController = controller;
		// Store specific subsystem, for accessing device-specific store features.
		m_StoreExtensionProvider = extensions;

		foreach (var product in controller.products.all) 
		{
			if (product.availableToPurchase) 
			{
					Debug.Log(String.Join(" - ",
					product.definition.id,
					product.definition.type.ToString(),
					product.metadata.localizedTitle,
					product.metadata.localizedDescription,
					product.metadata.isoCurrencyCode,
					product.metadata.localizedPrice.ToString(),
					product.metadata.localizedPriceString
				));
				if (!product.definition.id.StartsWith(ONE_TIME_PREFIX))
				{
					Singleton<InfoController>.Instance.UpdateInappDeal(product.definition.id, product.metadata.localizedPriceString);
				}
				else
				{
					Singleton<InfoController>.Instance.UpdateOnetimeDeal(product.definition.id.Substring(ONE_TIME_PREFIX.Length), product.metadata.localizedPriceString);
				}
			} 
		}
	}


	public void OnInitializeFailed(InitializationFailureReason error)
	{
		// Purchasing set-up has not succeeded. Check error for reason. Consider sharing this reason with the user.
		Debug.Log("Billing failed to initialize!");

		// Only these three reasons get a specific message; any other reason gets only the general
		// log line.
		switch (error)
		{
			case InitializationFailureReason.AppNotKnown:
				Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				// Ask the user if billing is disabled in device settings.
				Debug.Log("Billing disabled!");
				break;
			case InitializationFailureReason.NoProductsAvailable:
				// Developer configuration error; check product metadata.
				Debug.Log("No products available for purchase!");
				break;
		}
	}


	/// <summary>
	/// The receipt JSON is parsed into PurchaseReceipt, and its Payload string is parsed again to
	/// get json and signature for BackendController.ValidatePurchase, which answers through
	/// ProcessPurchased or OnValidationFailed. Complete is returned without waiting for either
	/// callback, so the store treats the transaction as finished once this method returns.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		Debug.Log("Purchase OK: " + args.purchasedProduct.definition.id);
		Debug.Log("Receipt: " + args.purchasedProduct.receipt);
		Debug.Log("TransactionId: " + args.purchasedProduct.transactionID);

		string productId = args.purchasedProduct.definition.id;

		if (AndroidMarket.GooglePlay.Equals(AndroidMarket.GooglePlay))
		{
			PurchaseReceipt r = JsonUtility.FromJson<PurchaseReceipt>(args.purchasedProduct.receipt);
			PayloadGooglePlay p = JsonUtility.FromJson<PayloadGooglePlay>(r.Payload);
			BackendController.ValidatePurchase(productId, p.json, p.signature, args.purchasedProduct.metadata.isoCurrencyCode,args.purchasedProduct.metadata.localizedPrice, ProcessPurchased, OnValidationFailed );
		}
		else
		{
			ProcessPurchased(productId, args.purchasedProduct.metadata.isoCurrencyCode,args.purchasedProduct.metadata.localizedPrice);
		}

		Debug.Log("[ProcessPurchase] Complete "+productId);

		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Tries the reward handlers in order and stops at the first that returns true: coins, tickets
	/// by full id, one-time tickets by the id without the prefix, then the limited-time deal.
	/// Example: "onetime.tickets5" fails the first two checks and is granted as a one-time ticket
	/// deal for "tickets5".
	/// </summary>
	void ProcessPurchased(string productid, string isoCurrencyCode, decimal localizedPrice)
	{
		Debug.Log("[ProcessPurchased] Process Purchased "+productid);

		if (Singleton<PlayerController>.Instance.BuyCoins(productid, isoCurrencyCode, localizedPrice))
		{
			Debug.Log(string.Format("ProcessPurchase Coins: PASS. Product: '{0}'", productid));
		}
		else if (Singleton<PlayerController>.Instance.BuyTickets(productid, isoCurrencyCode, localizedPrice, false))
		{
			Debug.Log(string.Format("ProcessPurchase Tickets: PASS. Product: '{0}'", productid));
		}
		else if (productid.StartsWith(ONE_TIME_PREFIX) && Singleton<PlayerController>.Instance.BuyTickets(productid.Substring(ONE_TIME_PREFIX.Length), isoCurrencyCode, localizedPrice, true))
		{
			Debug.Log(string.Format("ProcessPurchase Tickets One Time: PASS. Product: '{0}'", productid));
		}
		else if (Singleton<PlayerController>.Instance.BuyLimitedTimeDeal(productid, isoCurrencyCode, localizedPrice))
		{
			Debug.Log(string.Format("ProcessPurchase Limited Time Deal: PASS. Product: '{0}'", productid));
		}
		else
		{
			Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", productid));
		}

		// Set whether or not any handler recognised the product.
		_IsPurchaseFinished = true;
	}


	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
		Debug.Log("Purchase failed: " + product.definition.id);
		Debug.Log(failureReason);
		// Marks the purchase as finished so a caller polling IsPurchaseFinished stops waiting,
		// though nothing is granted.
		_IsPurchaseFinished = true;
	}

	public void OnValidationFailed(string productId)
	{
		Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", productId, "Validation not verified"));
		// Reached when backend validation fails. No reward is granted, yet the flag still marks
		// the purchase as finished.
		_IsPurchaseFinished = true;
	}



}
