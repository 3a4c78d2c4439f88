using System;
using System.Collections;
using System.Collections.Generic;
using Microsoft.AspNetCore.Http;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Runtime.ExceptionServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Wisej.Base;
using Wisej.Core;




namespace Wisej.Web
{
	/// <summary>
	///    Provides methods and properties to control the Wisej application.
	/// </summary>
	public sealed partial class Application : IWisejComponent, IDisposable, IWisejSynchronized
	{
		/// <summary>
		/// Load one or more packages.
		/// </summary>
		/// <param name="packages"></param>
		/// <returns>Returns true if the packages were requested.</returns>
		public static Task<bool> LoadPackagesAsync(IEnumerable<Widget.Package> packages)
		{
			if (packages == null)
				throw new ArgumentNullException(nameof(packages));

			// do nothing if there are no packages to load.
			if (packages.Count() == 0)
				return Task.FromResult(false);

			var tcs = new TaskCompletionSource<bool>();
			LoadPackages(packages, result =>
			{
				tcs.SetResult(result);
			});
			return tcs.Task;
		}

		/// <summary>
		///		Evaluate the given script in the current thread.
		/// </summary>
		/// <param name="script">Code to evaluate.</param>
		public static void Eval(string script)
		{
			// An empty script is rejected like null, because there would be nothing to register.
			if (string.IsNullOrEmpty(script))
				throw new ArgumentNullException(nameof(script));

			ComponentManager.RegisterClientScript(Application.Current, script);
		}

		/// <summary>
		///		Evaluate the given script in the current thread.
		/// </summary>
		/// <param name="script">Code to evaluate.</param>
		/// <param name="callback">Function that receives the result of the function.</param>
		/// <returns>If an error occurs, the exception that occurred is passed to the callback instead of the result of the function.</returns>
		public static void Eval(string script, Action<object> callback)
		{
			if (string.IsNullOrEmpty(script))
				throw new ArgumentNullException(nameof(script));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));

			ComponentManager.RegisterClientScript(Application.Current, script, callback);
		}

		/// <summary>
		///		Evaluate the given script in the current thread.
		/// </summary>
		/// <param name="script">Code to evaluate.</param>
		/// <returns>If an error occurs, the exception that occurred is passed to the callback instead of the result of the function.</returns>
		public static Task<object> EvalAsync(string script)
		{
			var tcs = new TaskCompletionSource<object>();

			Eval(script, result =>
			{
				// Errors come back from the client as an Exception passed in place of the result,
				// and are turned into a faulted Task here.
				if (result is Exception)
					tcs.SetException((Exception)result);
				else
					tcs.SetResult(result);
			});

			return tcs.Task;
		}

		/// <summary>
		///		Requests the browser to switch the page to full screen.
		/// </summary>
		/// <remarks>
		///		The method must be called in the context of a user initiated event (mouse click) otherwise
		///		the browser ignores the call.
		/// </remarks>
		public static void RequestFullScreen()
		{
			Call("requestFullscreen");
		}

		/// <summary>
		///		Requests the browser to resume the normal screen view.
		/// </summary>
		public static void CancelFullScreen()
		{
			Call("cancelFullscreen");
		}

		/// <summary>
		///		Call a javascript function.
		/// </summary>
		/// <param name="function">name of the function.</param>
		/// <param name="args">arguments</param>
		public static void Call(string function, params object[] args)
		{
			if (string.IsNullOrEmpty(function))
				throw new ArgumentNullException(nameof(function));

			ComponentManager.RegisterClientFunction(Application.Current, function, args);
		}

		/// <summary>
		///		Call a javascript function.
		/// </summary>
		/// <param name="function">name of the function.</param>
		/// <param name="callback">Function that receives the result of the function.</param>
		/// <param name="args">arguments</param>
		/// <returns>If an error occurs, the exception that occurred is passed to the callback instead of the result of the function.</returns>
		public static void Call(string function, Action<object> callback, params object[] args)
		{
			if (string.IsNullOrEmpty(function))
				throw new ArgumentNullException(nameof(function));
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));

			ComponentManager.RegisterClientFunction(Application.Current, function, callback, args);
		}

		/// <summary>
		///		Call a javascript function.
		/// </summary>
		/// <param name="function">Name of the function.</param>
		/// <param name="args">Arguments.</param>
		/// <returns>If an error occurs, the exception that occurred is passed to the callback instead of the result of the function.</returns>
		public static Task<object> CallAsync(string function, params object[] args)
		{
			var tcs = new TaskCompletionSource<object>();

			Call(function, result =>
			{
				if (result is Exception)
					tcs.SetException((Exception)result);
				else
					tcs.SetResult(result);
			}, args);

			return tcs.Task;
		}

		/// <summary>
		///		Shows an alert message box to the user.
		/// </summary>
		/// <param name="message">Text displayed by the alert message box.</param>
		public static async Task AlertAsync(string message)
		{
			await Application.CallAsync(
					"alert",
					message);
		}

		/// <summary>
		///		Shows a confirmation message box to the user.
		/// </summary>
		/// <param name="message">Text displayed by the confirmation message.</param>
		public async static Task<bool> ConfirmAsync(string message)
		{
			// The client result is cast through dynamic, so a result of an unexpected type fails
			// at run time when converted to bool.
			return (dynamic)await Application.CallAsync(
					"confirm",
					message);
		}


		/// <summary>
		/// Shows a prompt message to enter a value.
		/// </summary>
		/// <param name="message">Message displayed by the prompt dialog.</param>
		/// <param name="defaultValue">Defatul value displayed in the edit control.</param>
		public async static Task<string> PromptAsync(string message, string defaultValue = "")
		{
			return (dynamic)await Application.CallAsync(
					"prompt",
					message,
					defaultValue);
		}

		/// <summary>
		///		Defers a call to the client until the response is flushed (EndResponse). 
		///		Post is the last operation executed before the response is sent back to the client.
		///		This means that the client is always updated before invoking the callback so Post
		///		is a good way to notify the client of an action after the server side operations are complete.
		/// </summary>
		/// <param name="callback">Method to execute.</param>
		public static void Post(Action callback)
		{
			ComponentManager.RegisterEndResponseCallback(callback);
		}

		/// <summary>
		///		Instructs Wisej to start polling the server when in websockets mode.		
		///		After the first request completes content immediate expiriamtion is turned
		///		on and instead of keeping a websocket running, the browser will perform one
		///		request with the response expiring immediately, then performs the poll of
		///		the server only when something is pending, using much less resources.
		///		Calling StartPolling forses the client to perform polling at the given interval, even
		///		if nothing is pending on the server.
		/// </summary>
		/// <param name="interval">Interval, in milliseconds, of the server polling.</param>
		public static void StartPolling(int interval)
		{
			if (interval <= 0)
				throw new ArgumentOutOfRangeException(nameof(interval), SR.GetString("InvalidLowBoundArgumentEx", nameof(interval), interval, 1));

			// Polling is meant for the WebSocket mode, so the call is sent to the client.
			if (IsWebSocket)
			{
				Application.Call("startPolling", Math.Max(1000, interval));
				return;
			}

			// Intervals below one second are raised to 1000 ms. For example, StartPolling(200)
			// polls every 1000 ms, while StartPolling(5000) keeps 5000.
			Application.Call("startPolling", Math.Max(1000, interval));
		}

		/// <summary>
		///		Instructs Wisej to force polling on the client stopping the websocket connection when
		///		in WebSocket mode.		
		/// </summary>
		public static void EndPolling()
		{
			if (IsWebSocket)
			{
				Application.Call("endPolling");
				return;
			}

			Application.Call("endPolling");
		}

		/// <summary>
		/// Cause the client to reload the current page.
		/// </summary>
		public static void Reload()
		{
			Application.Call("reload");
		}

		/// <summary>
		///     Navigate to the given URL.
		/// </summary>
		/// <param name="url">
		///     The URL.
		/// </param>
		/// <param name="target">
		///     The target of the URL.
		///     <b>
		///         Null
		///     </b>
		///     = reuse the same window or the couple of windows
		///     <b>
		///         "_blank"
		///     </b>
		///     = add a new window
		/// </param>
		public static void Navigate(string url, string target = null)
		{
			// An empty URL is ignored silently instead of navigating to the current page.
			if (string.IsNullOrEmpty(url))
				return;

			Application.Call("navigate", url, target);
		}

		/// <summary>
		///		Navigates to the given URL and starts polling the URL's window.
		///		When the window closes the onclose event is fired to let you know
		///		that the user is done.
		/// </summary>
		/// <param name="url">URL to load.</param>
		/// <param name="target">
		///		The target of the URL.
		///     <b>Null</b>
		///     = reuse the same window or the couple of windows
		///     <b>"_blank"</b>
		///     = add a new window
		/// </param>
		/// <param name="onclose">Callback to call when the user closes the window.</param>
		public static void Navigate(string url, string target, Action onclose)
		{
			// A callback on close needs a separate window to watch, so an empty target or "_self"
			// is changed to "_blank".
			if (string.IsNullOrEmpty(target) || target == "_self")
				target = "_blank";

			if (string.IsNullOrEmpty(url))
				return;

			if (onclose == null)
				Application.Call("navigate", url, target);
			else
				Application.Call("navigate", _ => onclose(), url, target);
		}

		/// <summary>
		///		Opens the given URL in a custom window and polls the URL's window.
		///		When the window closes the onclose event is fired to let you know
		///		that the user is done.
		/// </summary>
		/// <param name="url">URL to load.</param>
		/// <param name="target">
		///		The target of the URL.
		///     <b>Null</b>
		///     = reuse the same window or the couple of windows
		///     <b>"_blank"</b>
		///     = add a new window
		/// </param>
		/// <param name="windowFeatures">
		///		Any window feature valid string.
		///		Common features that can be requested are:
		///		<list type="bullet">
		///			<item>
		///				<description>copyhistory=yes|no</description>
		///			</item>
		///			<item>
		///				<description>directories=yes|no</description>
		///			</item>
		///			<item>
		///				<description>height=pixel value</description>
		///			</item>
		///			<item>
		///				<description>left=pixel value</description>
		///			</item>
		///			<item>
		///				<description>location=yes|no</description>
		///			</item>
		///			<item>
		///				<description>menubar=yes|no</description>
		///			</item>
		///			<item>
		///				<description>resizeable=yes|no</description>
		///			</item>
		///			<item>
		///				<description>scrollbars=yes|no</description>
		///			</item>
		///			<item>
		///				<description>status=yes|no</description>
		///			</item>
		///			<item>
		///				<description>toolbar=yes|no</description>
		///			</item>
		///			<item>
		///				<description>top</description>
		///			</item>
		///			<item>
		///				<description>width</description>
		///			</item>
		///		</list>
		/// </param>
		/// <param name="onclose">Callback to call when the user closes the window.</param>
		public static void OpenWindow(string url, string target, string windowFeatures, Action onclose)
		{
			if (string.IsNullOrEmpty(target) || target == "_self")
				target = "_blank";

			// With no features given, "popup" is used so the browser opens a separate window
			// instead of a tab.
			if (string.IsNullOrEmpty(windowFeatures))
				windowFeatures = "popup";

			if (string.IsNullOrEmpty(url))
				return;

			if (onclose == null)
				Application.Call("openWindow", url, target, windowFeatures);
			else
				Application.Call("openWindow", _ => onclose(), url, target, windowFeatures);
		}

		/// <summary>
		///		Play the system message sound.
		///		Note that some browser require a user interaction (click) before allowing sound to play.
		/// </summary>
		/// <param name="type">
		///		The message sound to play.
		/// </param>
		public static void Play(MessageBoxIcon type)
		{
			// None has no sound, so nothing is sent.
			if (type == MessageBoxIcon.None)
				return;

			Application.Call("play", type);
		}

		/// <summary>
		///		Play the specified sound.
		///		Note that some browser require a user interaction (click) before allowing sound to play.
		/// </summary>
		/// <param name="soundUrl">Url to the sound file.</param>
		public static void Play(string soundUrl)
		{
			if (string.IsNullOrEmpty(soundUrl))
				return;

			Application.Call("play", soundUrl);
		}

		/// <summary>
		///		Downloads the given file.
		/// </summary>
		/// <param name="filePath">Path of the file to download.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="ondownload"><see cref="Action"/> called upon completion.</param>
		/// <remarks>
		///		<paramref name="ondownload"/> is executed on the session where the <see cref="Action"/> delegate was created and
		///		potentially in-contention. If your code is designed to be multithreaded-safe then you need to test for conditions
		///		using <see cref="LockControl.IsContested"/> and react properly, if you don't allow multithreading then just call
		///		<see cref="IWisejSynchronized.VerifySynchronized(int)"/> at the beginning of your method.
		/// </remarks>
		public static void Download(
			string filePath,
			string fileName = null,
			Action<string> ondownload = null)
		{
			if (string.IsNullOrEmpty(filePath))
				throw new ArgumentNullException(nameof(filePath));

			if (!Application.RuntimeMode)
				return;

			var session = Wisej.Core.Session.Current;
			if (session == null)
				return;

			// make sure the file path is absolute and support ~ as the StartupPath.
			filePath = filePath.Trim();
			if (string.IsNullOrEmpty(fileName))
				fileName = Path.GetFileName(filePath);

			var startupPath = Application.StartupPath;
			// A trailing separator is appended so the prefix test below matches whole folder names
			// only. For example, "C:\app" becomes "C:\app\", so "C:\app2\x.txt" is not treated as
			// inside the application.
			if (startupPath.Length > 0 && startupPath[startupPath.Length - 1] != Path.DirectorySeparatorChar)
				startupPath += Path.DirectorySeparatorChar;
			// Relative paths are anchored to "~" (the startup path). Paths already starting with
			// "~" or "!" (temp files) are left as they are. Rooted paths inside the startup folder
			// are rewritten as "~\relative", so the URL never carries the server's absolute
			// folder.
			if (!Path.IsPathRooted(filePath) && !filePath.StartsWith("~") && !filePath.StartsWith("!"))
				filePath = Path.Combine("~", filePath);
			else if (filePath.StartsWith(startupPath, StringComparison.InvariantCultureIgnoreCase))
				filePath = Path.Combine("~", filePath.Substring(startupPath.Length));

			var url = "";
			// The callback is not sent to the browser; only its index in the shared callback list
			// travels in the query string, and the download handler passes it back to
			// InvokeDownloadCallback.
			if (ondownload != null)
				url = "download.wx?res=" + session.ResourceId + "&x=" + ResourceManager.ToBase64(new { path = filePath, name = fileName, id = Application.GetDownloadCallbackId(ondownload) });
			else
				url = "download.wx?res=" + session.ResourceId + "&x=" + ResourceManager.ToBase64(new { path = filePath, name = fileName });

			// The first download in a response reuses the current window. Any later download in
			// the same response opens "_blank", so it does not replace the navigation already
			// queued.
			Application.Navigate(url, HasPendingDownloads ? "_blank" : "");

			HasPendingDownloads = true;
		}

		/// <summary>
		///		Downloads the given image.
		/// </summary>
		/// <param name="image">Image to download.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="ondownload"><see cref="Action"/> called upon completion.</param>
		/// <remarks>
		///		<paramref name="ondownload"/> is executed on the session where the <see cref="Action"/> delegate was created and
		///		potentially in-contention. If your code is designed to be multithreaded-safe then you need to test for conditions
		///		using <see cref="LockControl.IsContested"/> and react properly, if you don't allow multithreading then just call
		///		<see cref="IWisejSynchronized.VerifySynchronized(int)"/> at the beginning of your method.
		/// </remarks>
		public static void Download(
			Image image,
			string fileName,
			Action<string> ondownload = null)
		{
			if (image == null)
				throw new ArgumentNullException(nameof(image));

			if (string.IsNullOrEmpty(fileName))
				throw new ArgumentNullException(nameof(fileName));

			if (!Application.RuntimeMode)
				return;

			var imageFormat = ResourceManager.GetImageFormat(image);
			var extension = Path.GetExtension(fileName);
			if (string.IsNullOrEmpty(extension))
			{
				// The extension comes from the image format name. Formats not in the list are
				// saved as PNG, so the file content and the extension always agree.
				extension = imageFormat.ToString().ToLower();
				switch (extension)
				{
					case "png":
					case "gif":
					case "jpg":
					case "bmp":
					case "tif":
					case "jpeg":
					case "tiff":
						extension = "." + extension;
						break;
					default:
						imageFormat = ImageFormat.Png;
						extension = ".png";
						break;
				}
			}

			var tempFilePath = ResourceManager.GetTempFilePath(extension);
			// Save errors are ignored, and the download still proceeds with whatever was written
			// to the temp file.
			try { image.Save(tempFilePath, imageFormat); } catch { }
			// The "!" prefix marks the path as a temp file name, which Download passes through
			// without anchoring it to the startup path.
			Application.Download(Path.Combine("!", Path.GetFileName(tempFilePath)), fileName, ondownload);
		}

		/// <summary>
		///		Downloads the given stream.
		/// </summary>
		/// <param name="stream">Stream to download.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="ondownload"><see cref="Action"/> called upon completion.</param>
		/// <remarks>
		///		<paramref name="ondownload"/> is executed on the session where the <see cref="Action"/> delegate was created and
		///		potentially in-contention. If your code is designed to be multithreaded-safe then you need to test for conditions
		///		using <see cref="LockControl.IsContested"/> and react properly, if you don't allow multithreading then just call
		///		<see cref="IWisejSynchronized.VerifySynchronized(int)"/> at the beginning of your method.
		/// </remarks>
		public static void Download(
			Stream stream,
			string fileName,
			Action<string> ondownload = null)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));

			if (string.IsNullOrEmpty(fileName))
				throw new ArgumentNullException(nameof(fileName));

			if (!Application.RuntimeMode)
				return;

			// The temp file keeps the requested extension, so the browser can infer the content
			// type.
			var tempFilePath = ResourceManager.GetTempFilePath(Path.GetExtension(fileName));
			using (var fileStream = new FileStream(tempFilePath, FileMode.Create))
			{
				stream.CopyTo(fileStream);
			}
			Application.Download(Path.Combine("!", Path.GetFileName(tempFilePath)), fileName, ondownload);
		}

		/// <summary>
		///		Downloads and opens the given file.
		/// </summary>
		/// <param name="target">Target can be "_blank" to open in a new window, or "_self" to overwrite the current window contents.</param>
		/// <param name="filePath">Path of the file to download.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="ondownload"><see cref="Action"/> called upon completion.</param>
		/// <remarks>
		///		<paramref name="ondownload"/> is executed on the session where the <see cref="Action"/> delegate was created and
		///		potentially in-contention. If your code is designed to be multithreaded-safe then you need to test for conditions
		///		using <see cref="LockControl.IsContested"/> and react properly, if you don't allow multithreading then just call
		///		<see cref="IWisejSynchronized.VerifySynchronized(int)"/> at the beginning of your method.
		/// </remarks>
		public static void DownloadAndOpen(
			 string target,
			 string filePath,
			string fileName = null,
			Action<string> ondownload = null)
		{
			if (string.IsNullOrEmpty(filePath))
				throw new ArgumentNullException(nameof(filePath));

			if (!Application.RuntimeMode)
				return;

			var session = Wisej.Core.Session.Current;
			if (session == null)
				return;

			// DownloadAndOpen defaults to replacing the current window, whereas Download chooses
			// between "" and "_blank".
			if (string.IsNullOrEmpty(target))
				target = "_self";

			// make sure the file path is absolute and support ~ as the StartupPath.
			filePath = filePath.Trim();
			if (string.IsNullOrEmpty(fileName))
				fileName = Path.GetFileName(filePath);
			if (!Path.IsPathRooted(filePath) && !filePath.StartsWith("~") && !filePath.StartsWith("!"))
				filePath = Path.Combine("~", filePath);

			var url = "";
			if (ondownload != null)
				url = "download.wx?res=" + session.ResourceId + "&x=" + ResourceManager.ToBase64(new { path = filePath, name = fileName, open = true, id = Application.GetDownloadCallbackId(ondownload) });
			else
				url = "download.wx?res=" + session.ResourceId + "&x=" + ResourceManager.ToBase64(new { path = filePath, name = fileName, open = true });

			Application.Navigate(url, target);
		}

		/// <summary>
		///		Downloads and opens the given image.
		/// </summary>
		/// <param name="target">Target can be "_blank" to open in a new window, or "_self" to overwrite the current window contents.</param>
		/// <param name="image">Image to download.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="ondownload"><see cref="Action"/> called upon completion.</param>
		/// <remarks>
		///		<paramref name="ondownload"/> is executed on the session where the <see cref="Action"/> delegate was created and
		///		potentially in-contention. If your code is designed to be multithreaded-safe then you need to test for conditions
		///		using <see cref="LockControl.IsContested"/> and react properly, if you don't allow multithreading then just call
		///		<see cref="IWisejSynchronized.VerifySynchronized(int)"/> at the beginning of your method.
		/// </remarks>
		public static void DownloadAndOpen(
			 string target,
			Image image,
			string fileName,
			Action<string> ondownload = null)
		{
			if (image == null)
				throw new ArgumentNullException(nameof(image));

			if (string.IsNullOrEmpty(fileName))
				throw new ArgumentNullException(nameof(fileName));

			if (!Application.RuntimeMode)
				return;

			if (string.IsNullOrEmpty(target))
				target = "_self";

			var imageFormat = ResourceManager.GetImageFormat(image);
			var extension = Path.GetExtension(fileName);
			if (string.IsNullOrEmpty(extension))
			{
				extension = imageFormat.ToString().ToLower();
				switch (extension)
				{
					case "png":
					case "gif":
					case "jpg":
					case "bmp":
					case "tif":
					case "jpeg":
					case "tiff":
						extension = "." + extension;
						break;
					default:
						imageFormat = ImageFormat.Png;
						extension = ".png";
						break;
				}
			}

			var tempFilePath = ResourceManager.GetTempFilePath(extension);
			try { image.Save(tempFilePath, imageFormat); } catch { }
			var fileUrl = Path.Combine("!", Path.GetFileName(tempFilePath));
			Application.DownloadAndOpen(target ?? string.Empty, fileUrl, fileName, ondownload);
		}

		/// <summary>
		///		Downloads and opens the given stream.
		/// </summary>
		/// <param name="target">Target can be "_blank" to open in a new window, or "_self" to overwrite the current window contents.</param>
		/// <param name="stream">Stream to download.</param>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="ondownload"><see cref="Action"/> called upon completion.</param>
		/// <remarks>
		///		<paramref name="ondownload"/> is executed on the session where the <see cref="Action"/> delegate was created and
		///		potentially in-contention. If your code is designed to be multithreaded-safe then you need to test for conditions
		///		using <see cref="LockControl.IsContested"/> and react properly, if you don't allow multithreading then just call
		///		<see cref="IWisejSynchronized.VerifySynchronized(int)"/> at the beginning of your method.
		/// </remarks>
		public static void DownloadAndOpen(
			 string target,
			Stream stream,
			string fileName,
			Action<string> ondownload = null)
		{
			if (stream == null)
				throw new ArgumentNullException(nameof(stream));

			if (string.IsNullOrEmpty(fileName))
				throw new ArgumentNullException(nameof(fileName));

			if (!Application.RuntimeMode)
				return;

			var tempFilePath = ResourceManager.GetTempFilePath(Path.GetExtension(fileName));
			using (var fileStream = new FileStream(tempFilePath, FileMode.Create))
			{
				stream.CopyTo(fileStream);
			}
			var fileUrl = Path.Combine("!", Path.GetFileName(tempFilePath));
			Application.DownloadAndOpen(target, fileUrl, fileName, ondownload);
		}

		/// <summary>
		///		Gets an id of a download callback.
		/// </summary>
		/// <param name="ondownload">Callback to register and associate with a session.</param>
		/// <returns>Returns the id of the registered download.</returns>
		internal static int GetDownloadCallbackId(Action<string> ondownload)
		{
			IWisejComponent context;

			// make sure the list is initialized.
			lock (typeof(Application))
			{
				if (_downloadCallbacks == null)
					_downloadCallbacks = new List<KeyValuePair<IWisejComponent, Action<string>>>();

				context = Application.Current;
				// The same context and delegate pair returns its existing index, so repeated
				// downloads with one callback do not grow the list.
				var index = _downloadCallbacks.FindIndex(c => c.Key == context && c.Value == ondownload);

				if (index == -1)
				{
					// store the context and callback.
					var downloadCallbacks = _downloadCallbacks;
					// The id is the list position at the time of insertion. Callers must treat it
					// as an opaque token that is valid only for InvokeDownloadCallback.
					index = downloadCallbacks.Count;
					downloadCallbacks.Add(new KeyValuePair<IWisejComponent, Action<string>>(context, ondownload));
				}

				return index;
			}
		}

		/// <summary>
		/// Invokes a download callback from within the right context.
		/// </summary>
		/// <param name="id">Id of the download.</param>
		/// <param name="fileName">Url of the downloaded file.</param>
		internal static void InvokeDownloadCallback(int id, string fileName)
		{
			Action<string> callback;

			// A negative id means no callback was registered for the download.
			if (id < 0)
				return;

			if (_downloadCallbacks == null)
				return;

			IWisejComponent component;
			// retrieve the context and callback.
			lock (typeof(Application))
			{
				// Context and callback are read under the same lock that writers use. The callback
				// is then run outside the lock, so user code cannot block other sessions that
				// register downloads.
				component = _downloadCallbacks[id].Key;
				callback = _downloadCallbacks[id].Value;
			}

			// invoke the callback
			if (component != null)
				Update(component, () => callback(fileName));
		}

		/// <summary>
		/// Removes all download callbacks belonging to a context.
		/// </summary>
		/// <param name="context"></param>
		internal static void RemoveDownloadCallbacks(IWisejComponent context)
		{
			if (_downloadCallbacks == null)
				return;

			lock (typeof(Application))
			{
				try
				{
					for (int i = 0; i < _downloadCallbacks.Count; i++)
					{
						if (_downloadCallbacks[i].Key == context)
						{
							// The slot is cleared rather than removed, so the ids of later
							// entries keep pointing to their own callbacks.
							_downloadCallbacks[i] = default(KeyValuePair<IWisejComponent, Action<string>>);
						}
					}
				}
				catch { }
			}
		}

		/// <summary>
		///		Returns the absolute path of the virtual application path
		///		in the server's file system.
		/// </summary>
		/// <param name="path">Virtual path to resolve.</param>
		public static string MapPath(string path)
		{
			var absolutePath = Application.StartupPath;

			path = path?.Trim();
			// Null, blank or the startup path itself all map to the startup path without a
			// trailing separator.
			if (string.IsNullOrEmpty(path) || path == absolutePath)
				return absolutePath;

			absolutePath += Path.DirectorySeparatorChar;

			// Both slash styles are converted to the platform separator, so "~/a\b" and "~\a/b"
			// resolve to the same file.
			path = path.Replace('/', Path.DirectorySeparatorChar);
			path = path.Replace('\\', Path.DirectorySeparatorChar);

			// A path that already lies under the startup folder is only normalized, not combined a
			// second time.
			if (path.StartsWith(absolutePath))
				return Path.GetFullPath(path);

			// remove the virtual path from the filePath.
			if (path[0] == '~')
				path = path.Substring(1);
			if (path.Length > 0 && path[0] == Path.DirectorySeparatorChar)
				path = path.Substring(1);
			// "~" or "~/" alone maps to the startup folder, with its trailing separator.
			if (path.Length == 0)
				return absolutePath;

			return Path.GetFullPath(Path.Combine(absolutePath, path));
		}

		/// <summary>
		/// Starts a task in the current session.
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public static Task StartTask(Action action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			if (!RuntimeMode)
				return Task.CompletedTask;

			// The session is captured on the calling thread. The worker thread has no session of
			// its own and would otherwise run with none.
			var session = Wisej.Core.Session.Current;

			return Task.Factory.StartNew(() =>
			{
				Wisej.Core.Session.Current = session;
				Application.RaiseThreadBegin();

				// The synchronization context is set after Session.Current, because it is
				// initialized from that session.
				Wisej.Base.PlatformLayer.InitSynchronizationContext(session);

				try
				{
					action();
				}
				catch (Exception ex)
				{
					// Exceptions are logged and reported to the application rather than faulting
					// the returned Task, so awaiting it never throws for errors raised by the
					// action.
					LogManager.Log(ex);

					// notify the application.
					ResponseManager.Current?.RaiseApplicationException(ex);
				}
				finally
				{
					// Session.Current is cleared in finally, so a pooled thread never carries this
					// session into unrelated work.
					RaiseThreadEnd();
					Wisej.Core.Session.Current = null;
				}
			}, TaskCreationOptions.DenyChildAttach);
		}



		/// <summary>
		/// Starts a task in the current session.
		/// </summary>
		/// <param name="action"></param>
		/// <returns></returns>
		public static Task<T> StartTask<T>(Func<T> action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			var session = Wisej.Core.Session.Current;

			return Task<T>.Factory.StartNew(() =>
			{
				Wisej.Core.Session.Current = session;
				Application.RaiseThreadBegin();

				Wisej.Base.PlatformLayer.InitSynchronizationContext(session);

				try
				{
					return action();
				}
				catch (Exception ex)
				{
					LogManager.Log(ex);

					// notify the application.
					ResponseManager.Current?.RaiseApplicationException(ex);

					// Unlike the non-generic overload, the exception is rethrown and faults the
					// Task. Only ThreadAbortException is swallowed, in which case default(T) is
					// returned.
					if (!(ex is ThreadAbortException))
						throw;
				}
				finally
				{
					RaiseThreadEnd();
					Wisej.Core.Session.Current = null;
				}

				return default(T);
			}, TaskCreationOptions.DenyChildAttach);
		}

		/// <summary>
		/// Starts a new timer on this session.
		/// <see cref="System.Threading.Timer"/> for more documentation and usages.
		/// </summary>
		/// <param name="dueTime"></param>
		/// <param name="period"></param>
		/// <param name="callback"></param>
		/// <returns></returns>
		public static System.Threading.Timer StartTimer(
			int dueTime,
			int period,
			Action callback)
		{
			if (callback == null)
				throw new ArgumentNullException(nameof(callback));

			// The timer captures the component that is current now, so each tick runs in that
			// component's session even though the timer thread has none.
			var state = new { Callback = callback, Context = Application.Current };
			return new System.Threading.Timer(TimerCallback, state, dueTime, period);
		}

		/// <summary>
		/// Invokes a timer callback
		/// </summary>
		/// <param name="state"></param>
		static void TimerCallback(object state)
		{
			// The state is an anonymous type, so its members can only be read through dynamic
			// here.
			dynamic timer = state;
			Application.RunInContext((IWisejComponent)timer.Context, (Action)timer.Callback);
		}

		/// <summary>
		/// Runs the given action in the specified component's session.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="action"></param>
		public static void RunInContext(IWisejComponent context, Action action)
		{
			if (action == null)
				throw new ArgumentNullException(nameof(action));

			// Without a context there is no session to switch to, and the action runs on the
			// current thread as it is.
			if (context == null)
			{
				try
				{
					action();
				}
				catch (Exception ex)
				{
					// Rethrowing the inner exception removes wrapper exceptions, such as those
					// raised by dynamic or reflective invocation, while keeping the original stack
					// trace.
					ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
				}
				return;
			}

			var currentSession = Wisej.Core.Session.Current;
			var session = currentSession;
			var restoreSession = false;

			// initialize the synchronization context to the context/session.

			if (currentSession == null ||
				!object.Equals(currentSession, context.Session))
			{
				session = (Wisej.Core.Session)context.Session;
				if (session != null && !session.IsDisposed)
				{
					restoreSession = true;
					Wisej.Core.Session.Current = session;
					Wisej.Base.PlatformLayer.InitSynchronizationContext(session);
				}
			}

			// store the culture in case the extensions change it.
			var currentCulture = System.Threading.Thread.CurrentThread.CurrentCulture;
			var currentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;

			try
			{
				// make sure we instance Application properly.
				session?.TheApp?.UpdateThreadCulture();

				// execute the action
				action();
			}
			catch (Exception ex)
			{
				ExceptionDispatchInfo.Capture(ex.InnerException ?? ex).Throw();
			}
			finally
			{
				// The previous session is restored only if this call replaced it. Nested calls in
				// the same session therefore leave Session.Current untouched.
				if (restoreSession)
					Wisej.Core.Session.Current = currentSession;

				System.Threading.Thread.CurrentThread.CurrentCulture = currentCulture;
				System.Threading.Thread.CurrentThread.CurrentUICulture = currentUICulture;
			}
		}

		/// <summary>
		/// Runs a callback and flushes the responses immediately using the websocket connection.
		/// If the connection is unavailable the Current Response is held until the next request or until the
		/// connection becomes available.
		/// </summary>
		/// <param name="context"></param>
		/// <param name="action"></param>
		public static void Update(IWisejComponent context, Action action = null)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			Application.RunInContext(context,
				delegate
				{
					if (action != null)
						action();

					var session = Wisej.Core.Session.Current;
					if (session != null && !session.IsDisposed)
					{
						var response = session.ResponseManager ?? ResponseManager.Current;
						// Without a live WebSocket the changes cannot be pushed. The flag marks
						// them as pending so they are delivered with the next request.
						if(response == null || !response.IsWebSocket || response.IsDisposed)
						{
							HasPendingUpdates = true;
							return;
						}

						// The response is processed under the session lock with a one-second
						// limit. If the session is busy, the push is skipped and logged rather
						// than blocking the caller.
						if (!session.TryLock(() => response.ProcessResponse(true), 1000))
							LogManager.Log("Application.Update couldn't acquire a lock on session {0} after {1}ms.", session.Id, 1000);
					}
				});
		}

		/// <summary>
		///		Restores a session from the given context.
		/// </summary>
		/// <param name="context">Context to use.</param>
		[System.CLSCompliant(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void RestoreSession(Microsoft.AspNetCore.Http.HttpContext context)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			Wisej.Core.SessionManager.Restore(context.Request);
		}

		/// <summary>
		///		Runs an action from within the context of a HttpContext.
		/// </summary>
		/// <param name="action">Action to run.</param>
		[System.CLSCompliant(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		public static void RunInContext(Microsoft.AspNetCore.Http.HttpContext context, Action action)
		{
			if (context == null)
				throw new ArgumentNullException(nameof(context));

			if (action == null)
				throw new ArgumentNullException(nameof(action));

			var currentSession = Wisej.Core.Session.Current;

			// restore the current session and synch context.
			try
			{
				Wisej.Core.SessionManager.Restore(context.Request);

				// execute the action
				action();
			}
			finally
			{
				// The caller's session is restored even when Restore or the action throws.
				Wisej.Core.Session.Current = currentSession;
			}
		}

		/// <summary>
		///		Loads the specified component.
		/// </summary>
		/// <param name="nameOrFile"> May be the component's assembly name or file name.</param>
		/// <param name="className"> Fully qualified class name of the component, case sensitive.</param>
		public static IWisejComponent LoadComponent(
			string nameOrFile,
			string className)
		{
			var asm = LoadAssembly(nameOrFile);
			if (asm == null)
				return null;

			// The "true" argument makes GetType throw when the class is missing; null is returned
			// only when the assembly itself cannot be loaded.
			return (IWisejComponent)Activator.CreateInstance(asm.GetType(className, true));
		}
	}
}
