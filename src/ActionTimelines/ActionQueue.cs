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
        private readonly int capacity;
        private readonly int perUpdate;

        public ActionQueue(int capacity, int perUpdate)
        {
            this.capacity = capacity;
            this.perUpdate = perUpdate;
        }

        /// <summary>
        /// Returns false, dropping the action, when the queue already holds capacity actions.
        /// </summary>
        public bool Add(Action action)
        {
            if (actions.Count >= capacity)
                return false;
            actions.Enqueue(action);
            return true;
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
