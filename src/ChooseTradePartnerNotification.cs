/*
 * Builds the list of possible trade partners. ProcessData fetches the trade manager, subscribes to
 * buddy-change messages and asks the friends manager to reload buddies. Each BuddiesChangedMessage
 * starts a coroutine that clears the grid and adds one preselected row with no friend, followed by
 * one row per buddy. Tapping a row stores that row's buddy, which may be null, as the trade
 * manager's SelectedBuddy.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Friends.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.Modules.Trade.Scripts;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChooseTradePartnerNotification : AbstractNotification<StandardNotificationData>
{
    public GameObject Prefab;
    private CardPartTradeManager manager;
    private List<GameObject> contentList;
    public UIGrid ContentGrid;

    protected override void ProcessData(StandardNotificationData data)
    {
        // Held for FriendSelected, which writes the chosen buddy into it.
        manager = ServiceLocator.Instance.GetService<ITradeManager<ICard>>() as CardPartTradeManager;

        // The subscription is made before RefreshBuddies, so a message published during that call
        // still reaches OnBuddiesChanged.
        AddSubscribtionForCleanup(_bus.Subscribe<BuddiesChangedMessage>(OnBuddiesChanged));
        IFriendsManager fMan = ServiceLocator.Instance.GetService<IFriendsManager>();
        fMan.RefreshBuddies();
    }

    private void OnBuddiesChanged(BuddiesChangedMessage obj)
    {
        StartCoroutine(FilterOwnCards(obj.Friends));
    }

    /// <summary>
    /// Each buddy update rebuilds the rows from scratch, waiting a few frames so destroyed rows are
    /// gone and the grid has laid out.
    /// </summary>
    private IEnumerator FilterOwnCards(IEnumerable<Buddy> friends)
    {
        if (contentList == null)
        {
            contentList = new List<GameObject>();
        }

        //remove list entries
        foreach (var entry in contentList)
        {
            // Unity defers Destroy until after the current frame's update, which is why the
            // three-frame wait comes before the list is cleared.
            Destroy(entry);
        }

        ContentGrid.repositionNow = true;

        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForEndOfFrame();
        }

        contentList.Clear();

        // This first row always exists, with a null Friend, and starts out selected.
        GameObject go = Instantiate(Prefab) as GameObject;
        go.transform.SetParent(ContentGrid.transform);
        go.transform.localScale = Vector3.one;
        go.GetComponent<TradeFriendViewModel>().Friend = null;
        go.GetComponent<TradeFriendViewModel>().Selected = true;
        contentList.Add(go);

        // A null buddy list leaves only the null-friend row.
        if (friends != null)
        {
            foreach (Buddy entry in friends)
            {
                go = Instantiate(Prefab) as GameObject;
                go.transform.SetParent(ContentGrid.transform);
                go.transform.localScale = Vector3.one;
                go.GetComponent<TradeFriendViewModel>().Friend = entry;
                contentList.Add(go);
            }
        }

        ContentGrid.repositionNow = true;
        // The scroll view sits on the grid's parent; the wait below lets the new layout settle
        // before the scrollbar is reset.
        var scrollView = ContentGrid.transform.transform.parent.GetComponent<UIScrollView>();

        for (int i = 0; i < 3; i++)
        {
            yield return new WaitForEndOfFrame();
        }

        // Zero moves the vertical scrollbar back to its start.
        scrollView.verticalScrollBar.value = 0;
        scrollView.UpdateScrollbars();

        yield return null;
    }

    public void FriendSelected(GameObject go)
    {
        // The clicked object is a child of the row, so the view model is read from its parent.
        var component = go.transform.parent.GetComponent<TradeFriendViewModel>();
        component.Selected = true;
        // Choosing the first row sets SelectedBuddy to null.
        manager.SelectedBuddy = component.Friend;
    }

    public void OnClose()
    {
        Close();
    }
}
