using System;
using System.Collections.Generic;
using Wisej.Core;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;
using System.Drawing.Imaging;

namespace Wisej.Core.Design
{
	/// <summary>
	/// Renders one queued control at a time in a pooled browser renderer and calls each task's
	/// callback with the bitmap and metrics.
	/// </summary>
	internal class HtmlRenderer : IDisposable
	{
		/// <summary>
		/// Defines the timeout in milliseconds to wait
		/// for a rendering to complete.
		/// 
		/// If the renderer doesn't complete the task
		/// we'll return the current image with a warning overlay.
		/// </summary>
		const int RENDERER_TIMEOUT = 5000;

		/// <summary>
		/// Defines how many rendering timeouts we allow.
		/// If we reach this number of timeouts the renderer
		/// is destroyed instead of being returned to the pool.
		/// </summary>
		const int MAX_TIMEOUT_COUNT = 5;

		bool ready;
		bool rendering;
		object currentTheme;
		Timer timeoutTimer;
		int timeoutFailureCount = 0;
		int staleCompletions = 0;

		Action<Image, object> callback;
		IWebBrowserRenderer renderer;
		static Image _warningIcon;

		/// <summary>
		/// Returns true when the renderer has been disposed.
		/// </summary>
		public bool IsDisposed { get; private set; }

		internal class RenderTask
		{
			public int Handle;
			public int Timeout;
			public Size ControlSize;
			public object Configuration;
			public Action<Image, object> Callback;
		}

		List<RenderTask> taskQueue = new List<RenderTask>();

		public HtmlRenderer(HtmlRendererSettings settings, object theme)
		{
			timeoutTimer = new Timer()
			{
				Interval = RENDERER_TIMEOUT,
				Enabled = false
			};
			timeoutTimer.Tick += TimeoutTimer_Tick;

			currentTheme = theme;

			CreateWebBrowserRenderer(settings);

			// debug display only
			if (settings.DebugMode)
				renderer.Show();
		}

		private void CreateWebBrowserRenderer(HtmlRendererSettings settings)
		{
			// get a web renderer instance.
			if (HtmlRendererPool.GetInstance(out renderer))
			{
				// we need to wait until the Renderer is ready.
				renderer.RendererReady += Renderer_RendererReady;
				renderer.Load(settings.DesignerUrl);
			}
			else
			{
				// renderer is already available, initialize it.
				Renderer_RendererReady(renderer, EventArgs.Empty);
			}
		}

		private void Renderer_RendererReady(object sender, EventArgs e)
		{
			// Tasks queued before this point stay in the queue and are started by the call below.
			ready = true;

			// load the configuration.
			LoadTheme(currentTheme);

			// attach the render events.
			AttachRenderingHandler();

			// if we already have something in the Q
			// then process it now.
			ProcessNextPendingTask();
		}

		public void Load(string designUrl)
		{
			renderer.Load(designUrl);
		}

		public void Dispose()
		{
			// prevent accidental or dangerous multiple calls.
			if (IsDisposed)
				return;

			try
			{
				IsDisposed = true;

				timeoutTimer.Dispose();
			}
			catch { }
			finally
			{
				renderer.RendererReady -= Renderer_RendererReady;
				renderer.RenderingError -= Renderer_RenderingError;
				renderer.RenderingCompleted -= Renderer_RenderingCompleted;

				// if there is no error or problem, set this rendered ready for reuse.
				if (timeoutFailureCount < MAX_TIMEOUT_COUNT)
					HtmlRendererPool.ReturnInstance(renderer);
				else 
					HtmlRendererPool.DestroyInstance(renderer);
				
				// release the renderer.
				renderer = null;
				timeoutTimer = null;
			}
		}


		private void AttachRenderingHandler()
		{
			try
			{
				// Removing before adding keeps a pooled renderer reused many times from calling
				// each handler more than once.
				renderer.RenderingError -= Renderer_RenderingError;
				renderer.RenderingError += Renderer_RenderingError;

				renderer.RenderingCompleted -= Renderer_RenderingCompleted;
				renderer.RenderingCompleted += Renderer_RenderingCompleted;
			}
			catch { }
		}

		private void ProcessImageAndCallback(Image overlay = null)
		{
			try
			{
				// stop the timeout timer.
				timeoutTimer.Stop();

				// emit the callback.
				if (callback == null)
					return;

				// Cleared before invoking so a late completion after a timeout, or the reverse,
				// cannot call the same callback twice.
				var callbackAfterRendering = callback;
				callback = null;

				var image = renderer.Bitmap;
				var metrics = renderer.Metrics;

				if (overlay != null && image != null)
				{
					// The warning icon is drawn into the renderer's own bitmap at the top-left
					// corner.
					using (var g = Graphics.FromImage(image))
					{
						g.DrawImageUnscaled(overlay, 0, 0);
					}
				}

				callbackAfterRendering(image, metrics);
			}
			finally
			{
				// and we are ready again for a new task.
				rendering = false;

				// process next in the Q if any
				ProcessNextPendingTask();
			}
		}

		private void Renderer_RenderingCompleted(object sender, EventArgs e)
		{
			// a completion belonging to a render that already timed out.
			if (staleCompletions > 0)
			{
				staleCompletions--;
				return;
			}

			ProcessImageAndCallback();
		}

		private void Renderer_RenderingError(object sender, EventArgs e)
		{
			MessageBox.Show(renderer.LastError, "Wisej", MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private void TimeoutTimer_Tick(object sender, EventArgs e)
		{
			// only once, repeating this event would be a disaster...
			timeoutTimer.Stop();
			// Counts toward MAX_TIMEOUT_COUNT, which decides on disposal whether the renderer goes
			// back to the pool.
			timeoutFailureCount++;
			staleCompletions++;

			ProcessImageAndCallback(WarningIcon);
		}

		private void ProcessNextPendingTask()
		{
			// process the tasks
			if (rendering)
				return;

			// still not ready.
			if (!ready)
				return;

			// empty queue.
			if (taskQueue.Count == 0)
				return;

			// get the next task.
			var task = taskQueue[0];
			taskQueue.RemoveAt(0);

			// make sure we are not getting called again until the task has been done.
			rendering = true;

			// start the timout timer.
			timeoutTimer.Interval = task.Timeout;
			timeoutTimer.Start();

			// process the task.
			InvokeRender(task);
		}

		public void Render(IWisejControl control, object config, Action<Image, object> callback)
		{
			// we can only render one control at a time.
			// one designer one rendering at a time.
			var handle = control.Handle;
			// Only one queued task per control handle is kept; the newer request replaces the
			// older one.
			var t = taskQueue.FindIndex(o => o.Handle == handle);

			// remove the previous task for the same control if any.
			if (t > -1)
			{
				var oldTask = taskQueue[t];
				// remove the task.
				taskQueue.RemoveAt(t);
				// notify the failure
				oldTask.Callback(null, null);
			}

			// create a new task.
			taskQueue.Add(new RenderTask()
			{
				Handle = handle,
				Callback = callback,
				Configuration = config,
				ControlSize = control.Size,
				Timeout = control.DesignerTimeout
			});

			// process it now.
			ProcessNextPendingTask();
		}

		public void LoadTheme(dynamic theme)
		{
			InvokeLoadTheme(theme);
		}

		private void InvokeRender(RenderTask task)
		{
			this.callback = task.Callback;
			this.renderer.Size = task.ControlSize;
			var data = WisejSerializer.Serialize(task.Configuration, WisejSerializerOptions.Default);
			renderer.InvokeScript("__WisejRender", data);
		}

		private void InvokeLoadTheme(dynamic theme)
		{
			string data = WisejSerializer.Serialize(theme);
			renderer.InvokeScript("__WisejRenderLoadTheme", data);
		}

		/// <summary>
		/// Calls delay at least once, then keeps going until condition is true or timeout
		/// milliseconds have passed since the start.
		/// </summary>
		private void Wait(int timeout, Func<bool> condition, Action delay)
		{
			// wait until the condition is met or the timeout expires.
			var t0 = DateTime.Now;
			do
			{
				delay();
				if (condition())
					break;
			}
			while ((DateTime.Now - t0).TotalMilliseconds < timeout);
		}

		private static Image WarningIcon
		{
			get
			{
				if (_warningIcon == null)
					_warningIcon = Image.FromStream(typeof(HtmlRenderer).Assembly.GetManifestResourceStream("Wisej.Core.Design.Resources.designerWarning.png"));

				return _warningIcon;
			}
		}
	}
}
