/*
 * Listeners sit in one list per event type inside a locked dictionary, and both the immediate and
 * the queued path end in Deliver, which calls a snapshot of that list. The pump component is
 * created lazily by addListener or by an immediate Dispatch. Until one of those has run on the
 * main thread, queued events stay in the queue. Queued delivery drains the whole queue in order on
 * every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// String-keyed event bus. Dispatch with deliverNow = false queues the event for the main thread,
/// where a hidden persistent object delivers it on its next Update (used by the math worker thread).
/// </summary>
public static class GameEvents
{
    /// <summary>
    /// Listener signature; data is whatever was passed to Dispatch and may be null.
    /// </summary>
    public delegate void EventData(object data);

    public const string CHANGE_COINS = "CHANGE_COINS";
    public const string LOAD_MAIN_CONFIG = "LOAD_MAIN_CONFIG";
    public const string CHANGE_URL = "CHANGE_URL";
    public const string CLICK_BONUS = "CLICK_BONUS";
    public const string BONUS_SET_TIMER = "BONUS_SET_TIMER";
    public const string RESPAWN_BONUS = "RESPAWN_BONUS";
    public const string UNLOCK_GAME = "UNLOCK_GAME";
    public const string OPEN_GAMES = "OPEN_GAMES";
    public const string INC_EXP = "INC_EXP";
    public const string LEVEL_INFO_CHANGE = "LEVEL_INFO_CHANGE";
    public const string LEVEL_UP = "LEVEL_UP";
    public const string PICK_FREE_BONUS = "PICK_FREE_BONUS";
    public const string PICK_FREE_BONUS_SAFE = "PICK_FREE_BONUS_SAFE";
    public const string START_TIMER_BONUS = "START_TIMER_BONUS";
    public const string START_TIMER_BONUS_SAFE = "START_TIMER_BONUS_SAFE";
    public const string RESPAWN_FREE_BONUS = "RESPAWN_FREE_BONUS";
    public const string RESPAWN_FREE_BONUS_SAFE = "RESPAWN_FREE_BONUS_SAFE";
    public const string CHANGE_COUNT_BONUS = "CHANGE_COUNT_BONUS";
    public const string CHANGE_COUNT_BONUS_SAFE = "CHANGE_COUNT_BONUS_SAFE";
    public const string MATH_LOGIC_COMPUTE_COMPLETE = "MATH_LOGIC_COMPUTE_COMPLETE";
    public const string ON_PAYMENT_SUCCESS = "ON_PAYMENT_SUCCESS";
    public const string START_PURCHASE = "START_PURCHASE";
    public const string ON_FREE_COINS_REWARD = "ON_FREE_COINS_REWARD";
    public const string ON_EXTRA_BIG_WIN_REWARD = "ON_EXTRA_BIG_WIN_REWARD";
    public const string ON_EXTRA_BIG_WIN_REWARD_RECIEVE = "ON_EXTRA_BIG_WIN_REWARD_RECIEVE";
    public const string ON_BIG_WIN_COMPLETE = "ON_BIG_WIN_COMPLETE";
    public const string ON_FIVE_IN_RAW_COMPLETE = "ON_FIVE_IN_RAW_COMPLETE";
    public const string ON_ADD_RISK_GAME_ATTEMPT = "ON_ADD_RISK_GAME_ATTEMPT";
    public const string ON_ADD_RISK_GAME_ATTEMPT_REJECT = "ON_ADD_RISK_GAME_ATTEMPT_REJECT";

    /// <summary>
    /// Per-type listener lists, kept in registration order; every read and write is done under a
    /// lock on this dictionary.
    /// </summary>
    static readonly Dictionary<string, List<EventData>> _listeners = new Dictionary<string, List<EventData>>();
    /// <summary>
    /// First-in first-out events waiting for the main thread; locked on itself because a worker
    /// thread enqueues while Update dequeues.
    /// </summary>
    static readonly Queue<KeyValuePair<string, object>> _queue = new Queue<KeyValuePair<string, object>>();
    /// <summary>
    /// Null until the first CreatePump; if Unity destroys its object, the overloaded == makes it
    /// compare null again and a new pump is made.
    /// </summary>
    static MainThreadQueue _pump;

    public static void addListener(string type, EventData listener)
    {
        // A null type or listener is ignored silently, which also keeps a null key out of the
        // dictionary.
        if (type == null || listener == null)
            return;

        lock (_listeners)
        {
            List<EventData> list;
            // A type's list is created on its first listener and is never removed, even when it
            // becomes empty.
            if (!_listeners.TryGetValue(type, out list))
            {
                list = new List<EventData>();
                _listeners.Add(type, list);
            }
            // There is no duplicate check: adding the same delegate twice registers it twice, and
            // Deliver then calls it twice.
            list.Add(listener);
        }
        // Runs after the lock is released; it builds a GameObject, so addListener must be called
        // on the main thread.
        CreatePump();
    }

    /// <summary>
    /// Removes one registration equal to the listener (same target and method).
    /// </summary>
    public static void removeListener(string type, EventData listener)
    {
        if (type == null || listener == null)
            return;

        lock (_listeners)
        {
            List<EventData> list;
            // An unknown type does nothing; an emptied list stays in place and Deliver returns
            // early on Count == 0.
            if (_listeners.TryGetValue(type, out list))
                list.Remove(listener);
        }
    }

    public static void Dispatch(string type, object data = null, bool deliverNow = true)
    {
        // The queued path never touches a Unity object, so it can run on a worker thread; the
        // event waits for the pump's next Update.
        if (!deliverNow)
        {
            lock (_queue)
                _queue.Enqueue(new KeyValuePair<string, object>(type, data));
            return;
        }

        // The immediate path runs every listener on the caller's thread before Dispatch returns.
        CreatePump();
        Deliver(type, data);
    }

    /// <summary>
    /// Calls a snapshot of the listeners, skipping any removed by an earlier one.
    /// </summary>
    static void Deliver(string type, object data)
    {
        EventData[] snapshot;
        lock (_listeners)
        {
            List<EventData> list;
            // With no listeners the event is dropped, not kept for later subscribers.
            if (!_listeners.TryGetValue(type, out list) || list.Count == 0)
                return;
            // Listeners are copied while the lock is held and called after it is released, so a
            // listener may add or remove listeners without breaking the iteration.
            snapshot = list.ToArray();
        }

        foreach (EventData listener in snapshot)
        {
            lock (_listeners)
            {
                // A listener added during delivery is not in the snapshot and first gets the next
                // event; a delegate registered twice and removed once still passes this check for
                // both entries.
                if (!_listeners[type].Contains(listener))
                    continue;
            }
            // An exception thrown by a listener reaches the Dispatch caller, or Update, and the
            // remaining listeners are skipped.
            listener(data);
        }
    }

    /// <summary>
    /// Creates the queue's persistent object; called on the main thread only.
    /// </summary>
    static void CreatePump()
    {
        if (_pump != null)
            return;

        GameObject go = new GameObject("GameEvents");
        // Kept across scene loads, so queued events keep flowing after a scene change.
        UnityEngine.Object.DontDestroyOnLoad(go);
        _pump = go.AddComponent<MainThreadQueue>();
    }

    class MainThreadQueue : MonoBehaviour
    {
        void Update()
        {
            // Loops until the queue is empty, so events queued by listeners during the drain are
            // delivered in the same frame.
            while (true)
            {
                KeyValuePair<string, object> item;
                lock (_queue)
                {
                    if (_queue.Count == 0)
                        return;
                    item = _queue.Dequeue();
                }
                // Delivered outside the queue lock, so the worker thread can keep enqueuing while
                // listeners run.
                Deliver(item.Key, item.Value);
            }
        }
    }
}
