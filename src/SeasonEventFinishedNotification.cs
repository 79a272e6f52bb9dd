/*
 * Shows the result of a finished season event: a title, a text naming the event, currency and
 * final progress, and a grid of card and booster rewards rebuilt on each ProcessData. Closing
 * marks the backend notification as fetched by its id and closes the popup, so ProcessData must
 * have set notificationData first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Booster;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Rewards;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class SeasonEventFinishedNotification : BackendNotification<SeasonEventFinishedNotificationData>
{
	public Texture2D[] BoosterImages;
	public Transform BoosterPrefab;
	public Transform CardPrefab;
	public UIGrid Grid;
	public UILabel Title;
	public UILabel UpperText;
	private List<Transform> contentList;
	private SeasonEventFinishedNotificationData notificationData;

	public override void AddButtons(IEnumerable<NotificationButton> buttons)
	{
	}

	public override void CloseInstant()
	{
		if (_onClose != null)
		{
			_onClose(this);
		}
		ServiceLocator.Instance.GetService<IBackendNotificationManager>().SetNotificationFetched(notificationData.NotificationId);
		Manager.CloseCurrentPopup();
	}

	public void OnClose()
	{
		CloseInstant();
	}

	protected override void AddButton(NotificationButton buttonInfo)
	{
	}

	protected override void ProcessData(SeasonEventFinishedNotificationData data)
	{
		notificationData = data;
		base.ProcessData(data);
		Title.text = data.Title;
		// Localization keys are built from the data, e.g. EventName "x" looks up "season_x_title"
		// and Currency "y" looks up "currency_y".
		UpperText.text = Loca.Get("season_event_finished").Replace("%%event%%", Loca.Get("season_" + data.EventName + "_title")).Replace("%%currency%%", Loca.Get("currency_" + data.Currency)).Replace("%%amount%%", data.EventProgress.ToString());
		if (contentList != null)
		{
			for (int i = 0; i < contentList.Count; i++)
			{
				Destroy(contentList[i].gameObject);
			}
			contentList.Clear();
			Grid.repositionNow = true;
		}
		else
		{
			contentList = new List<Transform>();
		}
		// Only Card and Booster rewards get a view; any other type adds nothing to the grid.
		foreach (VOSeasonEventReward reward in data.Rewards)
		{
			switch (reward.Type)
			{
			case RewardType.Card:
			{
				Transform cardTransform = Instantiate(CardPrefab);
				cardTransform.SetParent(Grid.transform);
				cardTransform.localScale = new Vector3(1f, 1f, 1f);
				contentList.Add(cardTransform);
				// The card view is switched to its revealed look, with its parts, rarity and
				// revealed-state links cleared before Refresh, then given the card looked up by
				// the reward's Value.
				BoosterCardViewModel cardView = cardTransform.GetComponent<BoosterCardViewModel>();
				cardView.Revealing = true;
				cardView.Parts = null;
				cardView.Rarity = null;
				cardView.RevealedState.gameObject.SetActive(true);
				cardView.RevealedState = null;
				cardView.Refresh();
				ICard card = ServiceLocator.Instance.GetService<ICardManager>().GetCard(reward.Value);
				cardView.Card = card;
				break;
			}
			case RewardType.Booster:
			{
				Transform boosterTransform = Instantiate(BoosterPrefab);
				boosterTransform.SetParent(Grid.transform);
				boosterTransform.localScale = new Vector3(1f, 1f, 1f);
				// Booster values are 1-based: Value 1 picks BoosterImages[0] and Value 2 picks
				// BoosterImages[1].
				boosterTransform.GetComponent<UITexture>().mainTexture = BoosterImages[reward.Value - 1];
				contentList.Add(boosterTransform);
				break;
			}
			}
		}
		StartCoroutine(RepositionDelayed());
	}

	/// <summary>
	/// Waits three end-of-frames so destroyed and new children have settled before the grid
	/// repositions.
	/// </summary>
	private IEnumerator RepositionDelayed()
	{
		for (int i = 0; i < 3; i++)
		{
			yield return new WaitForEndOfFrame();
		}
		Grid.repositionNow = true;
	}
}
