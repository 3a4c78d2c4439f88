using System;
using System.Text;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Shows a message box that can contain text, buttons, and symbols 
	/// that inform and instruct the user.
	/// </summary>
	public class MessageBox : Component
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="MessageBox"/> class.
		/// </summary>
		private MessageBox()
		{

			// The finalizer is suppressed and a normal GC handle pins this instance. The box
			// therefore lives until Dispose frees the handle, even when a non-modal caller keeps
			// no reference to it.
			GC.SuppressFinalize(this);

			// prevent the garbage collector from collecting our pane until it's being disposed.
			this.keepAliveReference = System.Runtime.InteropServices.GCHandle.Alloc(this, System.Runtime.InteropServices.GCHandleType.Normal);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Displays a message box with the specified text, caption, buttons, icon, default button and options.
		/// </summary>
		/// <param name="text">(Required) The text to display in the message box.</param>
		/// <param name="caption">(Optional) The text to display in the title bar of the message box.</param>
		/// <param name="buttons">(Optional) A value from the MessageBoxButtons enumeration value that specifies which buttons to display in the message box.</param>
		/// <param name="icon">(Optional) A value from the MessageBoxIcon enumeration that specifies which icon to display in the message box.</param>
		/// <param name="defaultButton">(Optional) A value from the MessageBoxDefaultButton enumeration that specifies the default button for the message box.</param>
		/// <param name="modal">(Optional) A value of true waits until the user closes the message box and returns the result; otherwise the call returns immediately.</param>
		/// <param name="keepOnScreen">Prevents the message box from being moved off-screen.</param>
		/// <param name="rightToLeft">(Optional) Specifies the layout direction.</param>
		/// <param name="onclose">(Optional) Optional callback to call when the user closes the message dialog.</param>
		/// <returns>One of the DialogResult values when modal is true; otherwise DialogResult.None.</returns>
		public static DialogResult Show(string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.Information, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1, bool modal = true, bool keepOnScreen = false, RightToLeft rightToLeft = RightToLeft.Inherit, Action<DialogResult> onclose = null)
		{
			return ShowCore(null, text, caption, buttons, icon, defaultButton, modal, keepOnScreen, rightToLeft, onclose);
		}

		/// <summary>
		/// Displays a message box with the specified owner, text, caption, buttons, icon, default button and options.
		/// </summary>
		/// <param name="owner">(Optional) The Form that owns this message box.</param>
		/// <param name="text">(Required) The text to display in the message box.</param>
		/// <param name="caption">(Optional) The text to display in the title bar of the message box.</param>
		/// <param name="buttons">(Optional) A value from the MessageBoxButtons enumeration value that specifies which buttons to display in the message box.</param>
		/// <param name="icon">(Optional) A value from the MessageBoxIcon enumeration that specifies which icon to display in the message box.</param>
		/// <param name="defaultButton">(Optional) A value from the MessageBoxDefaultButton enumeration that specifies the default button for the message box.</param>
		/// <param name="modal">(Optional) A value of true waits until the user closes the message box and returns the result; otherwise the call returns immediately.</param>
		/// <param name="keepOnScreen">Prevents the message box from being moved off-screen.</param>
		/// <param name="rightToLeft">(Optional) Specifies the layout direction.</param>
		/// <param name="onclose">(Optional) Optional callback to call when the user closes the message dialog.</param>
		/// <returns>One of the DialogResult values when modal is true; otherwise DialogResult.None.</returns>
		public static DialogResult Show(Form owner, string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.Information, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1, bool modal = true, bool keepOnScreen = false, RightToLeft rightToLeft = RightToLeft.Inherit, Action<DialogResult> onclose = null)
		{
			return ShowCore(owner, text, caption, buttons, icon, defaultButton, modal, keepOnScreen, rightToLeft, onclose);
		}

		/// <summary>
		/// Displays a message box with the specified owner, text, caption, buttons, icon, default button and options.
		/// </summary>
		/// <param name="owner">(Optional) The Form that owns this message box.</param>
		/// <param name="text">(Required) The text to display in the message box.</param>
		/// <param name="caption">(Optional) The text to display in the title bar of the message box.</param>
		/// <param name="buttons">(Optional) A value from the MessageBoxButtons enumeration value that specifies which buttons to display in the message box.</param>
		/// <param name="icon">(Optional) A value from the MessageBoxIcon enumeration that specifies which icon to display in the message box.</param>
		/// <param name="defaultButton">(Optional) A value from the MessageBoxDefaultButton enumeration that specifies the default button for the message box.</param>
		/// <param name="modal">(Optional) A value of true waits until the user closes the message box; otherwise the call returns immediately.</param>
		/// <param name="keepOnScreen">Prevents the message box from being moved off-screen.</param>
		/// <param name="rightToLeft">(Optional) Specifies the layout direction.</param>
		/// <returns>A task that completes with the DialogResult when the user closes the message box.</returns>
		public static System.Threading.Tasks.Task<DialogResult> ShowAsync(Form owner, string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.Information, MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1, bool modal = true, bool keepOnScreen = false, RightToLeft rightToLeft = RightToLeft.Inherit)
		{
			var tcs = new System.Threading.Tasks.TaskCompletionSource<DialogResult>();
			// The callback is the only thing that completes the task, so the task stays pending
			// until the client sends "close". With modal true, ShowCore also blocks here until the
			// user answers, so the returned task is already finished.
			ShowCore(owner, text, caption, buttons, icon, defaultButton, modal, keepOnScreen, rightToLeft, (r) => tcs.SetResult(r));
			return tcs.Task;
		}

		#endregion

		#region Overrides

		/// <summary>
		/// Releases the unmanaged resources used by the control and optionally releases the managed resources.
		/// </summary>
		/// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// release the reference we made at pane construction time.
				if (this.keepAliveReference.IsAllocated)
				{
					this.keepAliveReference.Free();
				}
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Properties

		private bool modal;
		private string text;
		private string caption;
		private bool keepOnScreen;
		private IWisejControl owner;
		private RightToLeft rightToLeft;
		private MessageBoxIcon icon;
		private MessageBoxButtons buttons;
		private Action<DialogResult> onclose;
		private MessageBoxDefaultButton defaultButton;

		// prevent garbage collection from collecting and re-creating this object.
		private System.Runtime.InteropServices.GCHandle keepAliveReference;

		#endregion

		#region Methods

		private static DialogResult ShowCore(IWisejControl owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton, bool modal, bool keepOnScreen, RightToLeft rightToLeft, Action<DialogResult> onclose)
		{

			var mbox = new MessageBox();
			// When there is no explicit owner, the active form is tried first, then the desktop,
			// then the main page. The owner can still be null, which is why the render code uses
			// owner?.Id.
			owner = owner ?? Form.ActiveForm ?? Application.Desktop ?? Application.MainPage;

			mbox.text = text;
			mbox.icon = icon;
			mbox.owner = owner;
			mbox.modal = modal;
			mbox.caption = caption;
			mbox.buttons = buttons;
			mbox.onclose = onclose;
			mbox.rightToLeft = rightToLeft;
			mbox.keepOnScreen = keepOnScreen;
			mbox.defaultButton = defaultButton;
			// The fields are all set before Update so the first render sends the full
			// configuration to the browser.
			mbox.Update();

			var activeform = Form.ActiveForm;
			if (activeform != null && activeform.Active)
			{
				activeform.Active = false;
			}

			// The active window and focused control are cleared so that focus moves to the message
			// box while it is open. ProcessCloseWebEvent re-activates the owner form when the box
			// closes.
			ApplicationBase.ActiveWindow = null;
			ApplicationBase.FocusedControl = null;

			// if modal, execute the modal loop, otherwise just return.
			if (mbox.modal)
				return mbox.DoModal();
			return DialogResult.None;
		}

		/// <summary>
		/// Performs the blocking call to the modal form.
		/// </summary>
		private DialogResult DoModal()
		{
			try
			{
				// When there is no current response context, no modal loop can run, so the call
				// returns Abort at once instead of blocking.
				return ResponseManager.Current != null ? ResponseManager.Current.DoModal(this) : DialogResult.Abort;
			}
			finally
			{
				this.Dispose();
			}
		}

		/// <summary>
		/// Processes the web event originating from the client.
		/// </summary>
		/// <param name="e">The event arguments.</param>
		private void ProcessCloseWebEvent(WisejEventArgs e)
		{

			var result = ParseDialogResult(e.Parameters.Button);

			// revert the owner form active behavious.
			var form = owner as Form;
			if (form != null)
				form.Active = true;

			// if not modal just dispose.
			if (modal)
			{
				// A modal box is disposed by DoModal's finally once the loop ends. A non-modal box
				// has no loop, so it has to dispose itself here. The callback runs after either
				// path, using only the local result.
				EndModal(result);
			}
			else
			{
				Dispose();
			}

			// call the optional callback.
			if (onclose != null)
			{
				// The callback field is cleared before it is invoked, so a second "close" event
				// for the same box cannot run it twice, which would make SetResult throw in
				// ShowAsync.
				var callback = onclose;
				onclose = null;
				callback(result);
			}
		}

		/// <summary>
		/// Processes a web event sent by the client control and initiates the associated action on the server.
		/// </summary>
		/// <param name="e">A WebEventArgs that contains the event data.</param>
		protected override void OnWebEvent(WisejEventArgs e)
		{

			switch (e.Type)
			{
				case "close":
					ProcessCloseWebEvent(e);
					break;
			}
		}

		private void EndModal(DialogResult result)
		{
			// end the modal loop
			var rm = ResponseManager.Current;
			if (rm != null)
				rm.EndModal(this, result);
		}

		/// <summary>
		/// Cached once because ParseDialogResult maps a name to its position in this array and
		/// casts that position to DialogResult, which only works while the enum's values run 0, 1,
		/// 2... in declaration order.
		/// </summary>
		private static string[] _dialogResultNames = Enum.GetNames(typeof(DialogResult));

		private static DialogResult ParseDialogResult(string retval)
		{
			DialogResult result = DialogResult.Abort;

			if (retval != null && retval.Length > 0)
			{
				// Matching ignores case, so a client value such as "yes" finds the enum name
				// "Yes". A name that matches nothing falls back to index 0, the enum's first
				// value, while a null or empty value keeps Abort.
				int i = Array.FindIndex(_dialogResultNames, (o) => string.Equals(o, retval, StringComparison.InvariantCultureIgnoreCase));
				if (i < 0)
					i = 0;
				result = (DialogResult)i;
			}

			return result;
		}

		/// <summary>
		/// Override to handle setups and modify the rendering configuration before it's sent to the browser.
		/// </summary>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			var buttonIds = GetButtonIds();

			config.className = "wisej.web.MessageBox";
			config.movable = true;
			config.topLevel = true;
			config.image = icon;
			config.owner = owner?.Id;
			config.keepOnScreen = this.keepOnScreen;
			config.buttons = GetButtons(buttonIds);
			config.defaultButton = GetDefaultButton(buttonIds);
			// The close button is hidden only for YesNo, so the user has to pick one of the two
			// answers.
			config.showClose = buttons != MessageBoxButtons.YesNo;
			// The message and the title are escaped with different flags, so the message body and
			// the caption are rendered differently.
			config.message = TextUtils.EscapeTextInternal(this.text, true, false, true);
			config.title = TextUtils.EscapeTextInternal(this.caption, false, false, false);

			switch (this.rightToLeft)
			{
				case RightToLeft.No:
					config.rtl = false;
					config.rtlLayout = false;
					break;
				case RightToLeft.Yes:
					config.rtl = true;
					config.rtlLayout = true;
					break;
				// Inherit always uses an RTL-capable layout and takes the actual direction from
				// the application setting.
				case RightToLeft.Inherit:
					config.rtlLayout = true;
					config.rtl = ApplicationBase.RightToLeft;
					break;
			}

			config.wiredEvents = new WiredEvents();
			// Asks the client to send a "close" event carrying the pressed button's id, which
			// ParseDialogResult reads.
			config.wiredEvents.Add("close(Button)");
		}

		/// <summary>
		/// Returns the buttons to show in the message box.
		/// </summary>
		private DynamicObject GetButtons(string[] buttonIds)
		{
			var buttons = new DynamicObject(buttonIds.Length);

			foreach (var button in buttonIds)
			{
				// A localized resource named "$" plus the capitalized id is tried first, for
				// example "$Cancel" for "cancel". When that lookup throws, the built-in string for
				// the id is used instead.
				if (button.Length > 1)
				{
					try
					{
						buttons[button] = ApplicationBase.GetResourceString("$" + char.ToUpper(button[0]) + button.Substring(1));
						continue;
					}
					catch
					{
						// ignore missing resources entries.
					}
				}

				buttons[button] = SR.GetString(button);
			}

			return buttons;
		}

		private string[] GetButtonIds()
		{
			switch (this.buttons)
			{
				case MessageBoxButtons.OK: return new[] { "ok" };
				case MessageBoxButtons.Yes: return new[] { "yes" };
				case MessageBoxButtons.No: return new[] { "no" };
				case MessageBoxButtons.Cancel: return new[] { "cancel" };
				case MessageBoxButtons.OKCancel: return new[] { "ok", "cancel" };
				case MessageBoxButtons.YesNoCancel: return new[] { "yes", "no", "cancel" };
				case MessageBoxButtons.YesNo: return new[] { "yes", "no" };
				case MessageBoxButtons.AbortRetryIgnore: return new[] { "abort", "retry", "ignore" };
				case MessageBoxButtons.RetryCancel: return new[] { "retry", "cancel" };
			}

			// Any value not handled above falls back to a single OK button.
			return new[] { "ok" };
		}

		/// <summary>
		/// Button1, Button2 and Button3 select by position in the button list. A position past the
		/// end, for example Button3 with OKCancel, returns "", which means no default button.
		/// </summary>
		private string GetDefaultButton(string[] buttonIds)
		{
			switch (defaultButton)
			{
				case MessageBoxDefaultButton.Button1:
					if (buttonIds.Length > 0)
						return buttonIds[0];

					break;
				case MessageBoxDefaultButton.Button2:
					if (buttonIds.Length > 1)
						return buttonIds[1];

					break;
				case MessageBoxDefaultButton.Button3:
					if (buttonIds.Length > 2)
						return buttonIds[2];
					break;
			}

			return "";
		}

		#endregion
	}
}
