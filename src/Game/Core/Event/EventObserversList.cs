/*
 * Keeps the handlers for one event id sorted by ascending priority and calls them from highest to
 * lowest. Handlers with equal priority may not keep their registration order, since List.Sort is
 * not stable.
 */
using LogFramework;
using System.Collections.Generic;

namespace Game.Core.Event
{
    public class EventObserversList
    {
        readonly List<EventObserver> observers = new List<EventObserver>();

        public void Add(EventHandler handler, int priority)
        {
            observers.Add(new EventObserver(handler, priority));
            // Re-sorts the whole list on every add: priorities 5, 0 and 10 added in that order end
            // up as 0, 5, 10 and run as 10, 5, 0.
            observers.Sort(Sort);
        }

        public bool Remove(EventHandler handler)
        {
            // Removes every entry whose handler equals the given delegate; delegate equality
            // compares target and method, so a new delegate for the same method on the same object
            // matches.
            observers.RemoveAll((item) => item.Handler.Equals(handler));

            return observers.Count == 0;
        }

        public bool Contains(EventHandler handler)
        {
            return observers.Exists((item) => item.Handler.Equals(handler));
        }

        public void Call(EventParameters args)
        {
            // Iterates a copy backwards so the highest priority runs first, and so a handler that
            // adds or removes others during the call shifts nothing. One removed meanwhile is skipped.
            EventObserver[] current = observers.ToArray();
            for (int i = current.Length - 1; i >= 0; i--)
            {
                if (!observers.Contains(current[i]))
                {
                    continue;
                }
                try
                {
                    current[i].Handler(args);
                }
                catch (System.Exception)
                {
                    // An exception from a handler stops the loop, so lower-priority handlers do
                    // not run for this post.
                    throw;
                }
            }
        }

        public static int Sort(EventObserver observer_1, EventObserver observer_2)
        {
            return observer_1.Priority.CompareTo(observer_2.Priority);
        }
    }
}
