/*
 * Holds a positional argument array; GetData returns the item at index only if it is a T and
 * default otherwise, so GetData<int>(0) on a string item gives 0.
 */
namespace Game.Core.Event
{
    public class EventParameters
    {
        private object[] parameters;

        public EventParameters()
        {
        }

        public EventParameters(params object[] args)
        {
            parameters = args;
        }

        public T GetData<T>(int index = 0)
        {
            if (parameters != null && parameters.Length > index)
            {
                if (parameters[index] is T)
                    return (T)parameters[index];
            }

            return default(T);
        }
    }
}
