using System;
using System.Collections.Generic;

namespace ActionTimelines
{
    /// <summary>
    /// Actions ordered by time; actions with equal times run in the order they were added.
    /// </summary>
    public class ActionTimeline
    {
        private readonly SortedList<(float time, long order), Action> actions = new SortedList<(float, long), Action>();
        private long added;

        public void Add(Action action, float time)
        {
            actions.Add((time, added++), action);
        }

        /// <summary>
        /// Runs the earliest action if its time is not after t. The action is taken out before it
        /// runs, so it may add further actions.
        /// </summary>
        public bool TryInvokeNext(float t)
        {
            if (actions.Count == 0 || actions.Keys[0].time > t)
                return false;
            Action action = actions.Values[0];
            actions.RemoveAt(0);
            action();
            return true;
        }
    }
}
