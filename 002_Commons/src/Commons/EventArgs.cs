/*
 * Event arguments that carry one value of any type to handlers.
 */
using System;

namespace Commons
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }
}
