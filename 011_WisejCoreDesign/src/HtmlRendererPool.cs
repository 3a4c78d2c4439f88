/*
 * Keeps finished HTML renderers in a queue so they can be reused, and disposes them after a quiet
 * minute. ReturnInstance resets a renderer, queues it and starts the timer. GetInstance takes
 * queued renderers and drops any whose Html is shorter than 100 characters, creating a new
 * renderer when none is left. All queue access goes through a lock on the queue.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace Wisej.Core.Design
{
    static class HtmlRendererPool
    {
        static Queue<IWebBrowserRenderer> Pool = new Queue<IWebBrowserRenderer>();
        static Timer disposeTimer;

        static HtmlRendererPool()
        {
            disposeTimer = new Timer();
            disposeTimer.Interval = 1000 * 60; /* one minute */
            disposeTimer.Tick += DisposeTimer_Tick;
        }

        private static void DisposeTimer_Tick(object sender, EventArgs e)
        {
            // The timer fires once per start: it is stopped here and started again only by
            // ReturnInstance.
            disposeTimer.Enabled = false;

            IWebBrowserRenderer[] renderers = null;
            // The queue is copied and emptied under the lock, and the renderers are then disposed
            // outside it, with errors from Dispose ignored.
            lock (Pool)
            {
                renderers = new IWebBrowserRenderer[Pool.Count];
                Pool.CopyTo(renderers, 0);
                Pool.Clear();
            }

            foreach (var renderer in renderers)
            {
                try
                {
                    renderer.Dispose();
                }
                catch { }
            }
            GC.Collect();
        }

        /// <summary>
        /// Gets an HtmlRenderer instance from the pool or creates a new one if empty.
        /// Blank instances are thrown away.
        /// </summary>
        /// <param name="renderer"></param>
        /// <returns>True if the renderer is blank and needs to be initialized, otherwise false</returns>
        public static bool GetInstance(out IWebBrowserRenderer renderer)
        {
            lock (Pool)
            {
                renderer = null;
                while (Pool.Count > 0)
                {
                    renderer = Pool.Dequeue();
                    // A renderer with less than 100 characters of Html counts as blank and is
                    // destroyed instead of reused.
                    if (renderer.Html.Length < 100)
                    {
                        DestroyInstance(renderer);
                    }
                    else
                    {
                        return false;
                    }
                }

                renderer = HtmlRendererFactory.CreateRenderer();
                // True tells the caller the new renderer is blank and still needs loading; false
                // means a filled renderer came from the queue.
                return true;
            }
        }

        public static void ReturnInstance(IWebBrowserRenderer renderer)
        {
            lock (Pool)
            {
                Pool.Enqueue(renderer);
                renderer.Reset();
                disposeTimer.Enabled = true;
            }
        }

        public static void DestroyInstance(IWebBrowserRenderer renderer)
        {
            // A renderer that is still queued is not disposed here.
            if (renderer != null && !Pool.Contains(renderer))
            {
                try { renderer.Dispose(); } catch { }
                GC.Collect();
            }
        }
    }
}
