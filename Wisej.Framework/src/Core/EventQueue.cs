using System;
using System.Collections.Generic;

namespace Wisej.Core
{
    public class EventQueue
    {
        Queue<WisejEventArgs> queue =
            new Queue<WisejEventArgs>();

        public void ProcessEvent(
            Action<WisejEventArgs> process, WisejEventArgs e)
        {
            bool first = false;

            lock (queue)
            {
                // Checked under the same lock as the enqueue, so of two racing callers only one
                // sees an empty queue and becomes the drainer.
                first = queue.Count == 0;

                queue.Enqueue(e);
            }

            // if this event is the first in the queue 
            // keep processing till the end to preserve the 
            // order of the events.
            if (first)
            {
                while (true)
                {
                    WisejEventArgs next = null;

                    lock (queue)
                    {
                        if (queue.Count > 0)
                        {
                            // The drainer's own event is taken first, ahead of any event queued
                            // after it, and stays in the queue until it has been processed.
                            next = queue.Peek();
                        }
                    }

                    // event queue is empty
                    if (next == null)
                        break;

                    // Called outside the lock so other callers can keep enqueuing during
                    // processing.
                    bool more;
                    try
                    {
                        process(next);
                    }
                    finally
                    {
                        // Dequeued and checked under one lock: once the queue is empty the next
                        // caller becomes the drainer, so this one must not look again.
                        lock (queue)
                        {
                            queue.Dequeue();
                            more = queue.Count > 0;
                        }
                    }

                    if (!more)
                        break;
                }
            }
        }
    }
}
