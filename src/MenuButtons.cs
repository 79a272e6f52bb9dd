/*
 * Handlers for menu buttons that each publish a Navigate Show message for one window type on the
 * shared message bus. Shop, bank, booster and friends windows open with RessourcesUsable mode; the
 * others open with FullyModal mode. The library variant passes a ShopWindowAction with
 * IsOpenLibrary set, and the statistics window gets a null action and an extra false argument.
 * OpenPayment does not use the bus and opens the payment controller directly.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Booster.Scripts;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Statistics.Scripts;
using GalsaNia.Quatatia.Modules.StoryTasks.Scripts;
using GalsaNia.Quatatia.Modules.Windows;
using UnityEngine;

/// <summary>
/// Simple funtions triggered by UI events in Canvas prefab
/// </summary>
public class MenuButtons : MonoBehaviour
{
	public void openShopWindow()
	{
		_bus.Publish(new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable));
	}

	public void openBankWindow()
	{
		_bus.Publish(new Navigate(this, typeof(BankWindow), NavigateAction.Show, WindowMode.RessourcesUsable));
	}

	public void openAdvisorWindow()
	{
		_bus.Publish(new Navigate(this, typeof(AdvisorWindow), NavigateAction.Show, WindowMode.FullyModal));
	}

	public void OpenBoosterWindow()
	{
		_bus.Publish
			(new Navigate(this, typeof(BoosterWindow), NavigateAction.Show, WindowMode.RessourcesUsable)
			);
	}

	public void OpenAchievementsWindow()
	{
		_bus.Publish
			(new Navigate(this, typeof(GalsaNia.Quatatia.Modules.Achievements.Scripts.AchievementWindow), NavigateAction.Show,
				WindowMode.FullyModal));
	}

	public void OpenFriendsWindow()
	{
		_bus.Publish
			(new Navigate(this, typeof(GalsaNia.Quatatia.Modules.Friends.Scripts.FriendsWindow), NavigateAction.Show,
				WindowMode.RessourcesUsable
			));
	}

	public void OpenSettingsWindow()
	{
		_bus.Publish
			(new Navigate(this, typeof(GalsaNia.Quatatia.Modules.Settings.Scripts.SettingsWindow), NavigateAction.Show,
				WindowMode.FullyModal
			));
	}

	public void OpenShopWindowLibrary()
	{
		var action = new ShopWindowAction() { IsOpenLibrary = true };
		_bus.Publish(new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, action));
	}
	public void OpenTradeWindow()
	{
		_bus.Publish
			(new Navigate(this, typeof(GalsaNia.Quatatia.Modules.Trade.Scripts.TradeWindow), NavigateAction.Show,
				WindowMode.FullyModal
			));
	}

	public void OpenStatisticsWindow()
	{
		_bus.Publish
			(new Navigate(this, typeof(StatisticsWindow), NavigateAction.Show,
				WindowMode.FullyModal, null, false
			));
	}

	public void OpenPayment()
	{
		PaymentController.Instance.Open();
	}

	protected IMessageBus _bus; //Can be used since settled in DI and only one instance.
	/// <summary>
	/// The handlers use _bus, so they need Awake to have run first.
	/// </summary>
	private void Awake()
	{
		_bus = ServiceLocator.Instance.GetService<IMessageBus>();
	}
}
