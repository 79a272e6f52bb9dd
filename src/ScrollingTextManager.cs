using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;

/// <summary>
/// Subscribes to the ShowScrollingMessageMessage and spawns labels that use the ScrollingTextBehavior component.
/// </summary>
public class ScrollingTextManager : MonoBehaviour
{
    /// <summary>
    /// Minimum seconds between two labels on the same cell, so stacked messages do not overlap.
    /// </summary>
    private const float PauseTime = 0.5f;

    private IMessageBus _messageBus;
    /// gamecamera of the NGUI component
    public Camera GameCamera;
    /// uicamera of the NGUI component
    public Camera UiCamera;
    /// prefab of the ScrollingTextBehavior (with UILabel and Script)
    public Object TextPrefab;

    private Dictionary<Cell, float> _times;
    private Dictionary<Cell, Queue<ShowScrollingMessageMessage>> _queues;
    private bool _hideSpawnedTexts;

    /// <summary>
    /// Unity callback function for start-up
    /// </summary>
    public void Awake()
    {
        _messageBus = ServiceLocator.Instance.GetService<IMessageBus>();
        _messageBus.Subscribe<ShowScrollingMessageMessage>(OnShowScrollingMessage);
        _messageBus.Subscribe<ParkSwitchedMessage>(OnParkSwitched);

        _times = new Dictionary<Cell, float>();
        _queues = new Dictionary<Cell, Queue<ShowScrollingMessageMessage>>();
    }

    public void Update()
    {
        // Each cell has its own queue; at most one message per cell is spawned each frame, after
        // the pause has elapsed.
        if (_queues.Keys.Count > 0)
        {
            var current = Time.time;
            // The keys are copied to an array because the dictionary is changed inside the loop.
            foreach (var key in _queues.Keys.ToArray())
            {
                if (_queues[key].Count == 0)
                {
                    _queues.Remove(key);
                    continue;
                }
                // A cell that has never spawned gets MinValue, so its first message appears at
                // once. _times entries are never removed.
                if (!_times.ContainsKey(key)) _times[key] = float.MinValue;

                if (_times[key] + PauseTime <= current)
                {
                    SpawnMessage(_queues[key].Dequeue());
                    _times[key] = current;
                }
            }
        }
    }

    /// <summary>
    /// Called when the ParkSwitchedMessage was received
    /// </summary>
    private void OnParkSwitched(ParkSwitchedMessage m)
    {
        // Labels that already exist are shown in the own park and hidden in a foreign one.
        SetAlpha(m.IsOwn ? 1 : 0);
        // remember the alpha value and set it manually for new messages
        _hideSpawnedTexts = !m.IsOwn; // store if new messages, should initially be visible (because park switch delay) or not (on hide park switch)
    }

    /// <summary>
    /// Called when the intern messagebus receives a ShowScrollingMessageMessage
    /// </summary>
    private void OnShowScrollingMessage(ShowScrollingMessageMessage obj)
    {
        EnqueueMessage(obj);
    }

    private void EnqueueMessage(ShowScrollingMessageMessage message)
    {
        // Cells are used as dictionary keys, so grouping depends on Cell equality.
        if (!_queues.ContainsKey(message.State.Cell))
        {
            _queues.Add(message.State.Cell, new Queue<ShowScrollingMessageMessage>());
        }
        _queues[message.State.Cell].Enqueue(message);
    }

    private void SpawnMessage(ShowScrollingMessageMessage obj)
    {
        var instance = (GameObject) Instantiate(TextPrefab);
        instance.transform.parent = transform;
        instance.GetComponent<ScrollingTextBehavior>().Init(obj, GameCamera, UiCamera);
        if (_hideSpawnedTexts)
        {
            // Labels spawned while a foreign park is shown start hidden.
            instance.GetComponent<UILabel>().alpha = 0;
        }
    }

    private void SetAlpha(float alpha)
    {
        var labels = GetComponentsInChildren<UILabel>();

        foreach (var label in labels)
        {
            label.alpha = alpha;
        }
    }
}
