using System;
using System.Collections.Concurrent;

namespace ActionTimelines
{
    /// <summary>
    /// Actions handed over from any thread and run on the main thread, in order.
    /// </summary>
    public class ActionQueue
    {
        private readonly ConcurrentQueue<Action> actions = new ConcurrentQueue<Action>();
        private readonly int perUpdate;

        public ActionQueue(int capacity, int perUpdate)
        {
            this.perUpdate = perUpdate;
        }

        /// <summary>
        /// Runs at most perUpdate queued actions.
        /// </summary>
        public void UpdateActionQueue()
        {
            for (int i = 0; i < perUpdate && actions.TryDequeue(out Action action); i++)
                action();
        }
    }
}
