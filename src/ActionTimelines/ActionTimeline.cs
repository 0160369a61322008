using System;
using System.Collections.Generic;

namespace ActionTimelines
{
    /// <summary>
    /// Actions ordered by time; actions with equal times run in the order they were added.
    /// </summary>
    public class ActionTimeline
    {
        private readonly PriorityQueue<Action, (float time, long order)> actions = new PriorityQueue<Action, (float, long)>();
        private long added;

        public void Add(Action action, float time)
        {
            actions.Enqueue(action, (time, added++));
        }

        /// <summary>
        /// Runs the earliest action if its time is not after t. The action is taken out before it
        /// runs, so it may add further actions.
        /// </summary>
        public bool TryInvokeNext(float t)
        {
            if (!actions.TryPeek(out Action action, out var key) || key.time > t)
                return false;
            actions.Dequeue();
            action();
            return true;
        }
    }
}
