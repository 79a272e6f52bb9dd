using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Buys premium currency through the app store. Setup loads the payment packages
/// (getPamyentConfig) and offers the non-package ones to the store; Open shows the payment window
/// with them; Purchase starts a store purchase. A bought product's receipt goes to
/// PaymentCommunication, which has the payment server confirm it; a purchase the store does not
/// complete ends with an error popup and nothing is credited.
/// </summary>
public class PaymentController : MonoBehaviour, IStoreListener
{
	#region Fields

	private static PaymentController _instance;

	/// <summary>
	/// The payment window; the scene's one when set there, else loaded on the first Open.
	/// </summary>
	public GameObject PaymentWindow;

	/// <summary>
	/// Payment type the payment server knows the store by.
	/// </summary>
	public int PayArtId;

	public bool DebugMode;

	/// <summary>
	/// Seconds until the backend notifications are fetched again (set after a confirmed payment,
	/// whose notification the server sends).
	/// </summary>
	public float RefreshNotificationsTimer;

	private int _gameId;
	private string _country;
	private int _server;
	private int _userId;

	private Product _pending;

	#endregion

	#region Properties

	public static PaymentController Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new GameObject("PaymentController").AddComponent<PaymentController>();
			}
			return _instance;
		}
	}

	/// <summary>
	/// The payment packages by identifier (the store's product id).
	/// </summary>
	public Dictionary<string, VOPaymentConfig> PaymentConfig { get; private set; }

	/// <summary>
	/// Null until the store has reported its products.
	/// </summary>
	public IStoreController StoreController { get; private set; }

	public Product LastPurchase { get; private set; }

	#endregion

	#region Public

	public void Setup(int gameId, string country, int server, int userId)
	{
		_gameId = gameId;
		_country = country;
		_server = server;
		_userId = userId;

		var userService = ServiceLocator.Instance.GetService<UserService>();
		userService.getPaymentConfig.OnComplete -= OnPaymentConfig;
		userService.getPaymentConfig.OnComplete += OnPaymentConfig;
		userService.GetPaymentConfig();
	}

	public void Open()
	{
		if (StoreController == null)
		{
			ShowError();
			return;
		}
		if (PaymentWindow == null)
		{
			PaymentWindow = (GameObject)Instantiate(Resources.Load<GameObject>("PaymentGUI"));
			PaymentWindow.SetActive(false);
			PaymentWindow.GetComponent<PaymentGUI>();
		}
		PaymentWindow.SetActive(true);
	}

	public void Close()
	{
		if (PaymentWindow != null)
		{
			PaymentWindow.SetActive(false);
		}
	}

	/// <summary>
	/// Starts the store purchase of the product; only one purchase may wait for confirmation.
	/// </summary>
	public void Purchase(string productId)
	{
		if (StoreController == null || _pending != null)
		{
			ShowError();
			return;
		}
		StoreController.InitiatePurchase(productId);
	}

	/// <summary>
	/// Called when the payment server has answered on the pending purchase.
	/// </summary>
	public void DeletePenting()
	{
		_pending = null;
	}

	public string GetText(string key)
	{
		return Loca.Get(key);
	}

	/// <summary>
	/// The store's currency code of the packages.
	/// </summary>
	public string GetCurrency()
	{
		return StoreController == null || StoreController.products.all.Length == 0
			? string.Empty
			: StoreController.products.all[0].metadata.isoCurrencyCode;
	}

	/// <summary>
	/// Store price of one premium coin in the first package (0 while the store has no prices).
	/// </summary>
	public float GetBaseExchangeFactor()
	{
		if (StoreController == null || StoreController.products.all.Length == 0)
		{
			return 0f;
		}
		var product = StoreController.products.all[0];
		var coins = PaymentConfig[product.definition.id].Coins;
		return coins > 0 ? (float)product.metadata.localizedPrice / coins : 0f;
	}

	#endregion

	#region IStoreListener

	public void OnInitialized(IStoreController controller)
	{
		StoreController = controller;
	}

	/// <summary>
	/// The store took the money: the receipt is sent to the payment server, which credits it.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		_pending = e.purchasedProduct;
		LastPurchase = e.purchasedProduct;

		var communication = PaymentCommunication.Instance != null
			? PaymentCommunication.Instance
			: new GameObject("PaymentCommunication").AddComponent<PaymentCommunication>();
		communication.StartCoroutine(communication.PaymentRequest(_userId, _gameId, _country, _server, PayArtId,
			e.purchasedProduct.definition.id, e.purchasedProduct.receipt));

		return PurchaseProcessingResult.Pending;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		if (DebugMode)
		{
			Debug.Log("Payment: purchase of " + product.definition.id + " failed: " + reason);
		}
		ShowError();
	}

	#endregion

	#region Private

	private void OnPaymentConfig(List<VOPaymentConfig> configs)
	{
		PaymentConfig = new Dictionary<string, VOPaymentConfig>();
		var builder = ConfigurationBuilder.Instance();
		foreach (var config in configs)
		{
			PaymentConfig[config.Identifier] = config;
			if (!config.IsProductPackage)
			{
				builder.AddProduct(config.Identifier, ProductType.Consumable);
			}
		}
		UnityPurchasing.Initialize(this, builder);
	}

	private void Update()
	{
		if (RefreshNotificationsTimer > 0f)
		{
			RefreshNotificationsTimer -= Time.deltaTime;
			if (RefreshNotificationsTimer <= 0f)
			{
				ServiceLocator.Instance.GetService<UserService>().GetNotifications();
			}
		}
	}

	private void ShowError()
	{
		ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(
			typeof(StandardNotification),
			new[] { new NotificationButton(Loca.Get("alert_button_ok"), null) },
			new StandardNotificationData
			{
				Title = Loca.Get("general_error"),
				Content = Loca.Get("purchase_fail_unknown"),
				Icon = "error"
			})));
	}

	#endregion
}
