/*
 * Stand-in for the UI thread's dispatcher: a queue of work that the phone host runs on the UI
 * thread. It is that thread's SynchronizationContext too, so a BackgroundWorker's completion comes
 * back to it, and it counts the operations still pending (a worker, a key press on its way), so
 * running it until nothing is queued or pending needs no sleeps.
 */
using System.Collections.Generic;
using System.Threading;

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        readonly Queue<Action> queue = new Queue<Action>();
        int pending;

        public void BeginInvoke(Action a)
        {
            lock (queue)
            {
                queue.Enqueue(a);
                Monitor.PulseAll(queue);
            }
        }

        internal bool HasWork
        {
            get { lock (queue) return queue.Count > 0 || pending > 0; }
        }

        /// <summary>
        /// Runs the queued work, waiting for pending operations, until there is none.
        /// </summary>
        internal void Run()
        {
            while (true)
            {
                Action next;
                lock (queue)
                {
                    while (queue.Count == 0 && pending > 0)
                        Monitor.Wait(queue);
                    if (queue.Count == 0)
                        return;
                    next = queue.Dequeue();
                }
                next();
            }
        }

        internal void Count(int change)
        {
            lock (queue)
            {
                pending += change;
                Monitor.PulseAll(queue);
            }
        }
    }

    public class DispatcherSynchronizationContext : SynchronizationContext
    {
        readonly Dispatcher dispatcher;

        public DispatcherSynchronizationContext(Dispatcher dispatcher)
        {
            this.dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            dispatcher.BeginInvoke(() => d(state));
        }

        public override void OperationStarted()
        {
            dispatcher.Count(1);
        }

        public override void OperationCompleted()
        {
            dispatcher.Count(-1);
        }
    }
}
