/*
 * Pairs a handler with the priority that EventObserversList sorts by; both stay fixed after
 * construction.
 */
namespace Game.Core.Event
{
    public class EventObserver
    {
        public EventObserver(EventHandler handler, int priority = 0)
        {
            Priority = priority;
            Handler = handler;
        }

        public int Priority
        {
            get;
            private set;
        }

        public EventHandler Handler
        {
            get;
            private set;
        }
    }
}
