/*
 * Routes events to listeners by the event's runtime type. AddListener wraps each typed handler in
 * an Action<GameEvent> that casts back to T, stores that wrapper under the original delegate, and
 * chains it onto the multicast delegate kept for typeof(T). RemoveListener looks the wrapper up
 * and unchains it. Broadcast calls only the chain for the exact runtime type, so handlers for a
 * base type never see subclass events. All state is static and lasts until Clear.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

namespace Assets.hero_quest.Scripts.Game
{
    /// <summary>
    /// Universal event processing class.
    /// </summary>
    public static class EventManager
    {
        static readonly Dictionary<Type, Action<GameEvent>> events = new Dictionary<Type, Action<GameEvent>>();
        /// <summary>
        /// A newly built lambda would not equal the wrapper already chained, so removal must reuse
        /// the stored instance.
        /// </summary>
        static readonly Dictionary<Delegate, Action<GameEvent>> eventLookup = new Dictionary<Delegate, Action<GameEvent>>();

        public static void AddListener<T>(Action<T> evt) where T : GameEvent
        {
            // Re-adding a registered handler does nothing, so it still runs once per broadcast.
            if (eventLookup.ContainsKey(evt) == false)
            {
                Action<GameEvent> newAction = (e) => evt((T)e);
                eventLookup[evt] = newAction;

                if (events.TryGetValue(typeof(T), out Action<GameEvent> internalAction))
                {
                    events[typeof(T)] = internalAction += newAction;
                }
                else
                {
                    events[typeof(T)] = newAction;
                }
            }
        }

        public static void RemoveListener<T>(Action<T> evt) where T : GameEvent
        {
            if (eventLookup.TryGetValue(evt, out var action))
            {
                if (events.TryGetValue(typeof(T), out var tempAction))
                {
                    tempAction -= action;
                    if (tempAction == null)
                    {
                        events.Remove(typeof(T));
                    }
                    else
                    {
                        events[typeof(T)] = tempAction;
                    }
                }

                eventLookup.Remove(evt);
            }
        }

        public static void Broadcast(GameEvent evt)
        {
            if (events.TryGetValue(evt.GetType(), out var action))
            {
                action.Invoke(evt);
            }
        }

        /// <summary>
        /// Clears all events and listeners.
        /// </summary>
        public static void Clear()
        {
            events.Clear();
            eventLookup.Clear();
        }
    }
}
