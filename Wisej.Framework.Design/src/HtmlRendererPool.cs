using System;
using System.Collections.Generic;
using System.Linq;

namespace Wisej.Design
{
	/// <summary>
	/// Pool of IWebBrowserRenderers.
	/// </summary>
	internal static class HtmlRendererPool
	{
		static Queue<IWebBrowserRenderer> Pool = new Queue<IWebBrowserRenderer>();
		static System.Windows.Forms.Timer disposeTimer;

		static HtmlRendererPool()
		{
			disposeTimer = new System.Windows.Forms.Timer();
			// Pooled renderers are disposed together one minute after ReturnInstance enables the
			// timer.
			disposeTimer.Interval = 60000;
			disposeTimer.Tick += DisposeTimer_Tick;
		}

		private static void DisposeTimer_Tick(object sender, EventArgs e)
		{
			// Disabled first so each enabling yields a single tick; the next ReturnInstance arms
			// it again.
			disposeTimer.Enabled = false;

			IWebBrowserRenderer[] renderers = new IWebBrowserRenderer[Pool.Count];
			lock(Pool)
			{
				Pool.CopyTo(renderers, 0);
				// The queue is emptied under the lock so disposal runs outside it.
				Pool.Clear();
			}

			foreach(var renderer in renderers)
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
		/// Gets an instance of IWebBrowserRenderer.
		/// </summary>
		/// <param name="renderer">Receives an instance of IWebBrowserRenderer.</param>
		/// <returns>True if it's a new instance, false if the instance has been reused from the pool.</returns>
		public static bool GetInstance(out IWebBrowserRenderer renderer)
		{
			bool created = true;
			lock(Pool)
			{
				renderer = null;
				while(Pool.Count > 0)
				{
					renderer = Pool.Dequeue();
					// A renderer with Html under 100 characters is disposed and the next one
					// tried; a null Html makes the comparison false, so that renderer is reused.
					if(renderer.Html?.Length < 100)
					{
						// ditch the one that looks empty!
						DestroyInstance(renderer);
					}
					else
					{
						created = false;
						break;
					}
				}

				// created stays true only when the queue ran out without a usable renderer.
				if(created)
					renderer = HtmlRendererFactory.CreateRenderer();
			}

			return created;
		}

		/// <summary>
		/// Returns an instance of IWebBrowserRenderer to the pool so that
		/// it can be reused when the Javascript executute delegete is called.
		/// No filters here, we only get disposable ones.
		/// </summary>
		public static void ReturnInstance(IWebBrowserRenderer renderer)
		{
			if(renderer != null)
			{
				lock(Pool)
				{
					Pool.Enqueue(renderer);
					// Reset runs only after the renderer is queued, still inside the lock.
					renderer.Reset();

					disposeTimer.Enabled = true;
				}
			}
		}

		/// <summary>
		/// Destroys an instance of IWebBrowserRenderer and releases the memory.
		/// </summary>
		/// <param name="renderer">The instance of IWebBrowserRendererto to delete.</param>
		public static void DestroyInstance(IWebBrowserRenderer renderer)
		{
			// A renderer still in the queue is left alone here, so it is never disposed while it
			// can be handed out.
			if(renderer != null && !Pool.Contains(renderer))
			{
				// dispose and cleanup.
				try
				{
					renderer?.Dispose();
				}
				catch { }

				GC.Collect();
			}
		}
	}
}
