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
                            // The drainer's own event is dequeued first, ahead of any event queued
                            // after it.
                            next = queue.Dequeue();
                        }
                    }

                    // event queue is empty
                    if (next == null)
                        break;

                    // Called outside the lock so other callers can keep enqueuing during
                    // processing.
                    process(next);
                }
            }
        }
    }
}
