/*
 * Keeps a balance display in step with the message bus. Awake subscribes to BalanceChanged, and
 * each change writes the default and premium amounts into one CurrencyLabel and flags the
 * container layout for repositioning. A reposition callback from that layout resets the
 * background's anchors.
 */
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Payment.Scripts;
using GalsaNia.Quatatia.Payment;
using UnityEngine;
using System;

public class BalanceWidget : MonoBehaviour
{
    public CurrencyLabel Current;
    // Layout for multiple labels of an item
    public GalsaNia.Scripts.Layout.LayoutGroup CurrencyContainer;
    // background of widget
    public UIWidget Background;

    private IMessageBus _eventBus;

    void Awake()
    { 
        IServiceLocator serviceLocator = ServiceLocator.Instance;

        _eventBus = serviceLocator.GetService<IMessageBus>();
        _eventBus.Subscribe<BalanceChanged>(OnBalanceChanged);

        CurrencyContainer.onReposition += OnCurrencyContainerResized;
    }

    void OnBalanceChanged(BalanceChanged changedBalance)
    {
        // Current always shows the default currency in its first slot and the premium currency in
        // its second.
        Current.Price = new SimplePrice(changedBalance.NewBalance.GetBalance(Currency.Default), Currency.Default);
        Current.SecondPrice = new SimplePrice(changedBalance.NewBalance.GetBalance(Currency.Premium), Currency.Premium);
        
        // The label amounts change width, so the container is asked to lay out again.
        CurrencyContainer.repositionNow = true;
    }

    private void OnCurrencyContainerResized()
    {
        Background.ResetAnchors();
    }
}
