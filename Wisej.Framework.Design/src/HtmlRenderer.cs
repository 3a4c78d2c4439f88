/*
 * Renders design-time previews of Wisej controls. Each control's serialized configuration goes to
 * an off-screen web browser renderer, and the returned bitmap and metrics go to a callback.
 * Requests queue and run one at a time: Render enqueues, ProcessNextPendingTask starts the head
 * once the browser signals ready, and OnRendered delivers the result and starts the next task.
 * OnRendered is reached from either the browser's completion event or the timeout timer. Theme and
 * culture are remembered so they can be sent again when the browser becomes ready.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Security.Policy;
using System.Windows.Forms;
using Wisej.Core;
using Wisej.License;
using Wisej.Web;

namespace Wisej.Design
{
    internal class HtmlRenderer : IDisposable
    {
        public bool IsDisposed { get; private set; }

        /// <summary>
        /// One queued request. Handle identifies the control, so a newer request for the same
        /// control replaces a queued one. Timeout is the control's own designer timeout in
        /// milliseconds.
        /// </summary>
        internal class RenderTask
        {
            public int Handle;
            public int Timeout;
            public Size ControlSize;
            public Image OverlayIcon;
            public object Configuration;
            public Action<Image, object> Callback;
        }

        /// <summary>
        /// ready turns true once RendererReady fires. rendering stays true from the start of a task
        /// until OnRendered, so at most one task is in the browser.
        /// </summary>
        private bool ready;
        private bool rendering;
        private System.Globalization.CultureInfo cultureInfo;
        private ClientTheme currentTheme;

        private System.Windows.Forms.Timer timeoutTimer = null;
        private int timeoutFailureCount = 0;
        private List<RenderTask> taskQueue = new List<RenderTask>();
        private RenderTask currentTask = null;
        private IWebBrowserRenderer browser;
        private HtmlRenderingService service;
        private HtmlRendererSettings settings;

        public HtmlRenderer(
            HtmlRenderingService service,
            HtmlRendererSettings settings)
        {
            this.timeoutTimer = new System.Windows.Forms.Timer() { Interval = settings.RenderingTimeout, Enabled = false };
            this.timeoutTimer.Tick += TimeoutTimer_Tick;
            this.service = service;
            this.settings = settings;
        }

        /// <summary>
        /// A theme and culture set before the browser was ready were only stored, so they are
        /// pushed now. Tasks queued while waiting start here.
        /// </summary>
        private void Renderer_RendererReady(object sender, EventArgs e)
        {
            this.ready = true;
            this.LoadTheme(this.currentTheme);
            this.LoadCulture(this.cultureInfo);
            this.AttachRenderingHandlers();

            this.ProcessNextPendingTask();
        }

        /// <summary>
        /// Takes a renderer from the factory and loads the design page into it. An
        /// InvalidOperationException from a pooled renderer drops that renderer and loops to ask
        /// the factory again. Any other failure, or one from a non-pooled renderer, is logged and
        /// ends the loop.
        /// </summary>
        public void Load(string designUrl, ClientTheme theme)
        {
            currentTheme = theme;

            // attempt to open a renderer. if not available select 
            // a non pooled renderer.
            do
            {
                try
                {
                    if (this.browser == null)
                        this.browser = WebBrowserRendererFactory.GetInstance();

                    if (browser != null)
                    {
                        this.browser.RendererReady -= Renderer_RendererReady;
                        this.browser.RendererReady += Renderer_RendererReady;
                        this.browser.Load(new Uri(designUrl));

                        if (settings.DebugMode)
                            this.browser.Show();
                    }
                }
                catch (InvalidOperationException exception)
                {
                    this.service.Log(exception.GetBaseException().Message, false);

                    // if we got a pooled renderer set browser to null to get another renderer.
                    // otherwise give up and collapse.
                    if (this.browser?.IsPooled ?? false)
                    {
                        this.browser = null;
                        this.service.Log("Attempting to obtain another renderer.", false);
                        continue;
                    }

                    break;
                }
                catch (Exception ex)
                {
                    this.service.Log(ex.GetBaseException().Message, false);
                    // Any other failure gives up, leaving browser null.
                    break;
                }

                break;

            } while (this.browser == null);
        }

        /// <summary>
        /// IsDisposed is set first, so a second call returns at once. The finally block detaches
        /// this object's handlers before pooling the renderer, so a later user of it does not call
        /// back into this instance.
        /// </summary>
        public void Dispose()
        {
            if (this.IsDisposed == true)
                return;

            try
            {
                this.IsDisposed = true;

                this.timeoutTimer.Dispose();
            }
            catch
            {
            }
            finally
            {
                if (this.browser != null)
                {
                    this.browser.RenderingError -= Renderer_RenderingError;
                    this.browser.RenderingCompleted -= Renderer_RenderingCompleted;
                    this.browser.RendererReady -= Renderer_RendererReady;
                    WebBrowserRendererFactory.PoolInstance(this.browser);
                }

                this.browser = null;
                this.currentTask = null;
                this.timeoutTimer = null;
            }
        }

        private void AttachRenderingHandlers()
        {
            if (this.browser != null)
            {
                this.browser.RenderingError -= Renderer_RenderingError;
                this.browser.RenderingError += Renderer_RenderingError;
                this.browser.RenderingCompleted -= Renderer_RenderingCompleted;
                this.browser.RenderingCompleted += Renderer_RenderingCompleted;
            }
        }

        /// <summary>
        /// Stopped first so a pending tick cannot finish the same task a second time. A null
        /// current task means this result came after the task had already finished, and it is
        /// ignored.
        /// </summary>
        private void OnRendered(string id, Image image, object metrics, Image overlay)
        {
            this.timeoutTimer.Stop();

            var task = this.currentTask;
            if (task == null)
            {
                // already completed.
                return;
            }

            try
            {
                // Without an overlay, a missing bitmap reaches the callback as null.
                if (overlay != null && image == null)
                    image = new Bitmap(task.ControlSize.Width, task.ControlSize.Height);

                if (overlay != null && image != null)
                {
                    // The overlay is drawn onto the rendered bitmap itself at the top-left corner
                    // at its original size; on timeout a blank image of the control size carries
                    // it.
                    using (Graphics g = Graphics.FromImage(image))
                        g.DrawImageUnscaled(overlay, 0, 0);
                }

                task.Callback(image, metrics);
            }
            finally
            {
                // Runs even when the callback throws, so the queue keeps moving.
                this.rendering = false;
                this.currentTask = null;
                this.ProcessNextPendingTask();
            }
        }

        private void Renderer_RenderingCompleted(object sender, RenderingCompletedArgs e)
        {
            // A completed render resets the count of timeouts since the last success.
            this.timeoutFailureCount = 0;

            var task = this.currentTask;

            OnRendered(
                task?.Handle.ToString(),
                e.Bitmap,
                e.Metrics,
                currentTask?.OverlayIcon);
        }

        /// <summary>
        /// Only logs the error. The task stays current until a completion event or the timeout ends
        /// it.
        /// </summary>
        private void Renderer_RenderingError(object sender, EventArgs e)
        {
            var errorMessage = this.browser?.LastError ?? "Unknown error.";
            this.service.Log(errorMessage, false);
        }

        /// <summary>
        /// Counts the timeout and finishes the current task with no bitmap and no metrics.
        /// </summary>
        private void TimeoutTimer_Tick(object sender, EventArgs e)
        {
            this.timeoutFailureCount++;

            var task = this.currentTask;
            OnRendered(task?.Handle.ToString(), null, null, WarningIcon);
        }

        /// <summary>
        /// Starts the head of the queue only when the browser is ready and nothing is rendering.
        /// Otherwise the task waits until RendererReady or the end of the current task calls this
        /// again.
        /// </summary>
        private void ProcessNextPendingTask()
        {
            if (this.rendering)
                return;

            if (!this.ready)
                return;

            if (this.taskQueue.Count == 0)
                return;

            RenderTask task = this.taskQueue[0];
            this.currentTask = task;
            this.taskQueue.RemoveAt(0);

            this.rendering = true;
            // The configured timeout acts as a floor. A control asking for 2000 ms under a 5000 ms
            // setting gets 5000 ms; one asking for 8000 ms gets 8000 ms.
            this.timeoutTimer.Interval = Math.Max(task.Timeout, this.settings.RenderingTimeout);
            this.timeoutTimer.Start();
            this.RenderCurrentTask();
        }

        /// <summary>
        /// A null control is answered at once with nulls. A queued request for the same handle is
        /// removed and its callback gets nulls; a task already in the browser is left alone. A
        /// control with zero width or height is then answered with nulls and nothing is queued.
        /// </summary>
        public void Render(IWisejControl control, object config, Action<Image, object> callback)
        {
            if (control == null)
            {
                callback(null, null);
                return;
            }
            var handle = control.Handle;

            // if an existing request for this control made, abort it.
            int index = this.taskQueue.FindIndex(o => o.Handle == handle);
            if (index > -1)
            {
                var existingTask = this.taskQueue[index];
                this.taskQueue.RemoveAt(index);
                existingTask.Callback(null, null);
            }

            if (control == null || control.Size.Width == 0 || control.Size.Height == 0)
            {
                callback(null, null);
                return;
            }

            this.taskQueue.Add(new RenderTask()
            {
                Handle = handle,
                Callback = callback,
                Configuration = config,
                ControlSize = control.Size,
                OverlayIcon = this.GetOverlay(control),
                Timeout = control.DesignerTimeout
            });
            this.ProcessNextPendingTask();
        }

        /// <summary>
        /// True while the control's task is in the browser or still waiting in the queue.
        /// </summary>
        public bool IsRendering(IWisejControl control)
        {
            var handle = control.Handle;
            if (this.currentTask?.Handle == handle)
                return true;
            return (this.taskQueue.Find(o => o.Handle == handle) != null);
        }

        /// <summary>
        /// Sends the theme to the browser.
        /// </summary>
        /// <param name="theme"></param>
        public void LoadTheme(ClientTheme theme)
        {
            // Stored so RendererReady can send it again; with no browser yet, nothing is sent now.
            this.currentTheme = theme;
            this.InvokeLoadTheme(theme);
        }

        /// <summary>
        /// Sends the culture to the designer.
        /// </summary>
        public void LoadCulture(System.Globalization.CultureInfo cultureInfo)
        {
            // Kept for the same resend on RendererReady.
            this.cultureInfo = cultureInfo;
            this.InvokeLoadCulture(cultureInfo);
        }

        /// <summary>
        /// Serializes the task's configuration with camel-case names and sends it with the control
        /// size. A failure is only logged, so the task then ends through the timeout.
        /// </summary>
        private void RenderCurrentTask()
        {
            if (this.browser != null)
            {
                try
                {
                    var task = currentTask;
                    var config = WisejSerializer.Serialize(task.Configuration, WisejSerializerOptions.CamelCase);
                    this.browser.RenderWidget(config, task.ControlSize);
                }
                catch (Exception ex)
                {
                    this.service.Log(ex.GetBaseException().Message, false);
                }
            }
        }

        private void InvokeLoadTheme(ClientTheme theme)
        {
            if (this.browser != null)
            {
                var config = WisejSerializer.Serialize(theme, WisejSerializerOptions.CamelCase);
                this.browser.LoadTheme(config);
            }
        }

        private void InvokeLoadCulture(System.Globalization.CultureInfo cultureInfo)
        {
            if (this.browser != null)
            {
                // The culture is passed through Application.GetCultureInfo and, unlike the theme,
                // serialized without the camel-case option.
                var config = WisejSerializer.Serialize(Wisej.Web.Application.GetCultureInfo(cultureInfo));
                this.browser.LoadCulture(config);
            }
        }

        /// <summary>
        /// Calls delay and only then checks condition, so delay always runs at least once. The loop
        /// stops when condition is true or when timeout milliseconds of clock time have passed.
        /// </summary>
        private void Wait(int timeout, Func<bool> condition, Action delay)
        {
            var startTime = System.DateTime.Now;
            do
            {
                delay();

                if (condition())
                    break;

                var elapsed = System.DateTime.Now - startTime;
                if (elapsed.TotalMilliseconds >= timeout)
                    break;

            } while (true);
        }

        /// <summary>
        /// Returns true for any control whose assembly is not marked as a premium extension. For a
        /// premium extension, a missing license or an unmatched license type gives false.
        /// </summary>
        private bool CheckPremiumExtensionLicense(IWisejControl control)
        {
            var assembly = control.GetType().Assembly;

            var licenseType = LicenseTypeAttribute.Get(assembly);
            if (licenseType == LicenseType.PremiumExtension)
            {
                var licenseInfo = DesignerUtils.CurrentLicense;
                if (licenseInfo == null)
                    return false;

                // The covering license types are matched by name: this framework's LicenseType has
                // none of them, so no license covers a premium extension here.
                switch (licenseInfo.LicenseType.ToString())
                {
                    case "Evaluation":
                    case "Discover":
                    case "Foundation":
                    case "Enterprise":
                    case "PayPerUse":
                        // Even a matched license fails when the extension assembly's release date
                        // is later than the license expiration date.
                        var releaseDate = ReleaseDateAttribute.Get(assembly);
                        if (releaseDate > licenseInfo.ExpirationDate)
                            return false;
                        break;
                    default:
                        return false;

                }
            }

            return true;
        }

        private Image GetOverlay(IWisejControl control)
        {
            Image overlay = null;

            // The missing license is reported to the service each time such a control is queued.
            if (this.CheckPremiumExtensionLicense(control) == false)
            {
                overlay = PremiumExtensionIcon;
                this.service.LogPremiumExtensionRequirement(control);
            }

            return overlay;
        }

        private static Image WarningIcon
        {
            get
            {
                return Resources.designerWarning;
            }
        }

        private static Image PremiumExtensionIcon
        {
            get
            {
                return Resources.premiumExtension;
            }
        }
    }
}
