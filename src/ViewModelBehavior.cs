using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.DataBinding;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using UnityEngine;

/// <summary>
/// Base of the game's views (windows, popups, list entries). It resolves the locator and the bus
/// once, runs Init and LateInit each time the view is shown and DeInit each time it is hidden,
/// where the bus subscriptions added for cleanup are released and the timer stops.
/// </summary>
public class ViewModelBehavior : MonoBehaviour, IViewModel
{
	#region Protected Members

	protected IServiceLocator _serviceLocator;
	protected IMessageBus _bus;

	#endregion

	#region Private Members

	private readonly List<MessageSubscriptionToken> _subscriptions = new List<MessageSubscriptionToken>();
	private Coroutine _timer;

	#endregion

	#region Unity

	private void Awake()
	{
		EnsureServices();
		OnAwake();
	}

	protected virtual void OnEnable()
	{
		// A subclass hiding Awake still gets its services here.
		EnsureServices();
		Init();
		LateInit();
	}

	protected virtual void OnDisable()
	{
		DeInit();
	}

	#endregion

	#region Protected Methods

	public virtual void OnAwake()
	{
	}

	/// <summary>
	/// Resolves the services the view needs; runs once, before OnAwake.
	/// </summary>
	protected virtual void registerServices()
	{
	}

	protected virtual void Init()
	{
	}

	protected virtual void LateInit()
	{
	}

	protected virtual void DeInit()
	{
		foreach (MessageSubscriptionToken token in _subscriptions)
		{
			token.Dispose();
		}
		_subscriptions.Clear();
		StopTimer();
	}

	/// <summary>
	/// The subscription is released at the next DeInit.
	/// </summary>
	protected void AddSubscribtionForCleanup(MessageSubscriptionToken token)
	{
		_subscriptions.Add(token);
	}

	/// <summary>
	/// Calls OnTimerTick every given number of seconds while the view is shown.
	/// </summary>
	protected void StartTimer(float seconds)
	{
		StopTimer();
		_timer = StartCoroutine(RunTimer(seconds));
	}

	protected void StopTimer()
	{
		if (_timer != null)
		{
			StopCoroutine(_timer);
			_timer = null;
		}
	}

	protected virtual void OnTimerTick()
	{
	}

	#endregion

	#region Private Methods

	private void EnsureServices()
	{
		if (_serviceLocator != null)
		{
			return;
		}
		_serviceLocator = ServiceLocator.Instance;
		_bus = _serviceLocator.GetService<IMessageBus>();
		registerServices();
	}

	private IEnumerator RunTimer(float seconds)
	{
		while (true)
		{
			yield return new WaitForSeconds(seconds);
			OnTimerTick();
		}
	}

	#endregion
}
