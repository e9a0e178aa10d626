/*
 * Routes events by EventID to prioritized handler lists: Register creates the list for an id on
 * first use, Post hands the parameters to that list, and UnRegister drops the list once its last
 * handler is gone, so an id without handlers has no entry. Posting an id that nobody registered
 * does nothing.
 */
using System.Collections.Generic;

namespace Game.Core.Event
{
    public class EventBus : Singleton<EventBus>
    {
        readonly Dictionary<EventID, EventObserversList> events = new Dictionary<EventID, EventObserversList>();

        /// <summary>
        /// 注册处理委托
        /// </summary>
        /// <param name="id">事件的ID</param>
        /// <param name="handler">事件处理委托</param>
        public void Register(EventID id, EventHandler handler, int priority = 0)
        {
            // A null handler counts as registered, so it is never added; registering the same
            // handler again for an id does nothing, even with a different priority.
            if (IsRegistered(id, handler))
                return;

            EventObserversList observer = null;
            if (!events.ContainsKey(id))
            {
                observer = new EventObserversList();
                events.Add(id, observer);
            }
            else
            {
                observer = events[id];
            }
            observer.Add(handler, priority);
        }

        /// <summary>
        /// 查询是否已征注册处理委托
        /// </summary>
        /// <param name="id">事件的ID</param>
        /// <param name="handler">事件处理委托</param>
        public bool IsRegistered(EventID id, EventHandler handler)
        {
            if (handler == null)
                return true;

            if (!events.ContainsKey(id))
                return false;

            return events[id].Contains(handler);
        }

        /// <summary>
        /// 删除处理委托
        /// </summary>
        /// <param name="id">事件的ID</param>
        /// <param name="handler">事件处理委托</param>
        public void UnRegister(EventID id, EventHandler handler)
        {
            if (!events.ContainsKey(id))
                return;

            EventObserversList observer = events[id];
            // Remove returns true when the list is left empty, not when something was removed, so
            // the id's entry is dropped as soon as no handlers remain.
            if (observer.Remove(handler))
                events.Remove(id);
        }

        /// <summary>
        /// 投递事件
        /// </summary>
        /// <param name="id">事件的ID</param>
        /// <param name="parameters">事件的参数列表</param>
        public void Post(EventID id, EventParameters parameters)
        {
            if (!events.ContainsKey(id))
                return;

            EventObserversList observer = events[id];
            observer.Call(parameters);
        }

        /// <summary>
        /// 投递事件
        /// </summary>
        /// <param name="id">事件的ID</param>
        /// <param name="parameters">事件的参数列表</param>
        public void Post(EventID id, params object[] parameters)
        {
            // Wraps the arguments so that handlers read them by position through GetData; with no
            // extra arguments the array is empty and every GetData returns default.
            Post(id, new EventParameters(parameters));
        }
    }
}
