using System;
using System.ComponentModel;
using System.Text;
using System.Threading.Tasks;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Reports to the user messages in a dialog box with specified text, 
	/// buttons, and icons. The box will remain on top of any other windows
	/// unless specified otherwise.
	/// </summary>
	[ApiCategory("Notifications")]
	public class MessageBox : Wisej.Base.Component {

		/// <summary>
		/// Computed once and shared. ParseDialogResult relies on the array order matching the enum
		/// values.
		/// </summary>
		static string[] _dialogResultNames = Enum.GetNames(typeof(DialogResult));

		bool modal;
		string text;
		bool allowHtml;
		string caption;
		bool keepOnScreen;
		IWisejControl owner;
		RightToLeft rightToLeft;
		MessageBoxIcon icon;
		MessageBoxButtons buttons;
		Action<DialogResult> onclose;
		MessageBoxDefaultButton defaultButton;

		/// <summary>
		/// Creates a new instance of the <see cref="MessageBox"/> class.
		/// </summary>
		MessageBox() {
			// There is no finalizer work to do. The instance stays alive through its registration
			// until Dispose unregisters it.
			GC.SuppressFinalize(this);
			MessageBoxCollection.Register(this);
		}

		/// <inheritdoc />
		protected override void Dispose(bool disposing) {
			// Unregistering happens only on an explicit Dispose, not during finalization.
			if (disposing)
				MessageBoxCollection.Unregister(this);

			base.Dispose(disposing);
		}

		private static DialogResult ShowCore(IWisejControl owner, string text, string caption,
			MessageBoxButtons buttons = MessageBoxButtons.OK,
			MessageBoxIcon icon = MessageBoxIcon.Information,
			MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1,
			bool modal = true, bool allowHtml = true, bool keepOnScreen = false,
			RightToLeft rightToLeft = RightToLeft.Inherit, Action<DialogResult> onclose = null) {

			var mb = new MessageBox();

			mb.text = text;
			mb.icon = icon;
			// The owner is resolved in this order: the explicit owner, then the active window,
			// then that window's active MDI child when the window is a Form, then the focused
			// control. It may still end up null, and OnWebRender allows for that.
			mb.owner = owner ?? Application.ActiveWindow;

			// The MDI child is used only when no owner was passed. An explicitly given Form is
			// never replaced by its child.
			if (owner == null && mb.owner is Form frm) {
				var content = frm.ActiveMdiChild;
				mb.owner = content ?? mb.owner;
			}

			if (mb.owner == null)
				mb.owner = Application.FocusedControl;

			mb.modal = modal;
			mb.caption = caption;
			mb.buttons = buttons;
			mb.onclose = onclose;
			mb.allowHtml = allowHtml;
			mb.rightToLeft = rightToLeft;
			mb.keepOnScreen = keepOnScreen;
			mb.defaultButton = defaultButton;

			// Update runs after every field is set, so the rendered configuration reflects all the
			// options.
			mb.Update();

			// deactivate the owner form before showing the message box.
			var form = Form.ActiveForm;
			if (form != null)
				form.Active = false;

			// Without onclose, DoModal blocks the server thread until the user presses a button.
			// With onclose, this call returns None at once, and the real result arrives only
			// through the callback.
			if (onclose == null)
				return mb.DoModal();

			return DialogResult.None;
		}

		private DialogResult DoModal() {
			try {
				var resp = ResponseManager.Current;
				// If there is no current response, there is nothing to run a modal loop, so the
				// result is Abort. The box is disposed either way.
				return resp != null ? resp.DoModal(this) : DialogResult.Abort;
			}
			finally {
				Dispose();
			}
		}

		/// <summary>
		/// Displays a message box.
		/// </summary>
		/// <param name="text">The text to display in the message box.</param>
		/// <param name="caption">The text to display in the title bar of the message box.</param>
		/// <param name="buttons">One of the MessageBoxButtons values that specifies which buttons to display in the message box.</param>
		/// <param name="icon">One of the MessageBoxIcon values that specifies which icon to display in the message box.</param>
		/// <param name="defaultButton">One of the MessageBoxDefaultButton values that specifies the default button for the message box.</param>
		/// <param name="allowHtml">true to allow HTML content in the message text, false to escape the text and display it as is.</param>
		/// <param name="rightToLeft">true to force the descendant controls to right-left layout, false for left-right layout, Default lets the framework decide based on antive language and language direction.</param>
		/// <param name="onclose">A function to call when the dialog is closed. This is used to avoid pending the server thread while the message box is open.</param>
		public static DialogResult Show(string text, string caption = "",
			MessageBoxButtons buttons = MessageBoxButtons.OK,
			MessageBoxIcon icon = MessageBoxIcon.Information,
			MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1,
			bool modal = true, bool allowHtml = true, bool keepOnScreen = false,
			RightToLeft rightToLeft = RightToLeft.Inherit, Action<DialogResult> onclose = null) {

			return ShowCore(null, text, caption, buttons, icon, defaultButton, modal, allowHtml, keepOnScreen, rightToLeft, onclose);
		}


		/// <summary>
		/// Displays a message box.
		/// </summary>
		/// <param name="text">The text to display in the message box.</param>
		/// <param name="caption">The text to display in the title bar of the message box.</param>
		/// <param name="buttons">One of the MessageBoxButtons values that specifies which buttons to display in the message box.</param>
		/// <param name="icon">One of the MessageBoxIcon values that specifies which icon to display in the message box.</param>
		/// <param name="defaultButton">One of the MessageBoxDefaultButton values that specifies the default button for the message box.</param>
		/// <param name="allowHtml">true to allow HTML content in the message text, false to escape the text and display it as is.</param>
		/// <param name="rightToLeft">true to force the descendant controls to right-left layout, false for left-right layout, Default lets the framework decide based on antive language and language direction.</param>
		/// <param name="onclose">A function to call when the dialog is closed. This is used to avoid pending the server thread while the message box is open.</param>
		public static DialogResult Show(Form owner, string text, string caption = "",
			MessageBoxButtons buttons = MessageBoxButtons.OK,
			MessageBoxIcon icon = MessageBoxIcon.Information,
			MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1,
			bool modal = true, bool allowHtml = true, bool keepOnScreen = false,
			RightToLeft rightToLeft = RightToLeft.Inherit, Action<DialogResult> onclose = null) {

			return ShowCore(owner, text, caption, buttons, icon, defaultButton, modal, allowHtml, keepOnScreen, rightToLeft, onclose);
		}

		/// <summary>
		/// Displays a message box.
		/// </summary>
		/// <param name="text">The text to display in the message box.</param>
		/// <param name="caption">The text to display in the title bar of the message box.</param>
		/// <param name="buttons">One of the MessageBoxButtons values that specifies which buttons to display in the message box.</param>
		/// <param name="icon">One of the MessageBoxIcon values that specifies which icon to display in the message box.</param>
		/// <param name="defaultButton">One of the MessageBoxDefaultButton values that specifies the default button for the message box.</param>
		/// <param name="allowHtml">true to allow HTML content in the message text, false to escape the text and display it as is.</param>
		/// <param name="keepOnScreen">true to prevent the message box from moving off screen, false to allow it.</param>
		/// <param name="rightToLeft">true to force the descendant controls to right-left layout, false for left-right layout, Default lets the framework decide based on antive language and language direction.</param>
		public static Task<DialogResult> ShowAsync(string text, string caption = "",
			MessageBoxButtons buttons = MessageBoxButtons.OK,
			MessageBoxIcon icon = MessageBoxIcon.Information,
			MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1,
			bool modal = true, bool allowHtml = true, bool keepOnScreen = false,
			RightToLeft rightToLeft = RightToLeft.Inherit) {

			var tcs = new TaskCompletionSource<DialogResult>();

			// The callback completes the task, so ShowCore never blocks on this path and returns
			// None.
			ShowCore(null, text, caption, buttons, icon, defaultButton, modal, allowHtml, keepOnScreen, rightToLeft, onclose: r => tcs.SetResult(r));

			// Outside a client event there is no pending response to carry the new box. An
			// explicit application update is needed to send it to the browser.
			if (Application.CurrentEvent == null)
				Application.Update(Application.Current);

			return tcs.Task;
		}

		/// <summary>
		/// Displays a message box.
		/// </summary>
		/// <param name="text">The text to display in the message box.</param>
		/// <param name="caption">The text to display in the title bar of the message box.</param>
		/// <param name="buttons">One of the MessageBoxButtons values that specifies which buttons to display in the message box.</param>
		/// <param name="icon">One of the MessageBoxIcon values that specifies which icon to display in the message box.</param>
		/// <param name="defaultButton">One of the MessageBoxDefaultButton values that specifies the default button for the message box.</param>
		/// <param name="allowHtml">true to allow HTML content in the message text, false to escape the text and display it as is.</param>
		/// <param name="keepOnScreen">true to prevent the message box from moving off screen, false to allow it.</param>
		/// <param name="rightToLeft">true to force the descendant controls to right-left layout, false for left-right layout, Default lets the framework decide based on antive language and language direction.</param>
		public static Task<DialogResult> ShowAsync(Form owner, string text, string caption = "",
			MessageBoxButtons buttons = MessageBoxButtons.OK,
			MessageBoxIcon icon = MessageBoxIcon.Information,
			MessageBoxDefaultButton defaultButton = MessageBoxDefaultButton.Button1,
			bool modal = true, bool allowHtml = true, bool keepOnScreen = false,
			RightToLeft rightToLeft = RightToLeft.Inherit) {

			var tcs = new TaskCompletionSource<DialogResult>();

			ShowCore(owner, text, caption, buttons, icon, defaultButton, modal, allowHtml, keepOnScreen, rightToLeft, onclose: r => tcs.SetResult(r));

			if (Application.CurrentEvent == null)
				Application.Update(Application.Current);

			return tcs.Task;
		}
		/// <summary>
		/// Processes the "close" event sent by the client.
		/// </summary>
		/// <param name="e">A <see cref="WisejEventArgs"/> containing the event arguments.</param>
		private void ProcessCloseWebEvent(WisejEventArgs e) {
			var button = ParseDialogResult(e.Parameters.Button);

			// The owner is reactivated before the update so the client gets the restored active
			// window together with the close.
			if (this.owner is IWisejWindow window)
				window.Activate();

			Application.TheApp.Update();

			// Without a callback, a modal loop in ResponseManager is waiting. EndModal releases
			// it, and DoModal's finally block disposes the box. With a callback, nothing is
			// waiting, so the box is disposed here instead.
			if (this.onclose == null)
				this.EndModal(button);
			else
				Dispose();

			// The callback is cleared before it is invoked, so a repeated close event cannot call
			// it twice. At this point the box is already disposed and the owner reactivated, so
			// the callback sees the final state.
			if (this.onclose != null) {
				var callback = this.onclose;
				this.onclose = null;
				callback(button);
			}
		}

		/// <summary>
		/// Processes the events sent by the client.
		/// </summary>
		/// <param name="e">A <see cref="WisejEventArgs"/> containing the event arguments.</param>
		protected override void OnWebEvent(WisejEventArgs e) {
			if (e.Type == "close")
				this.ProcessCloseWebEvent(e);
		}


		/// <summary>
		/// Ends the modal loop if any is running.
		/// </summary>
		/// <param name="result">The value that the modal loop should return.</param>
		private void EndModal(DialogResult result) {
			var resp = ResponseManager.Current;
			resp?.EndModal(this, result);
		}

		/// <summary>
		/// Maps the button name sent by the browser to a DialogResult. A null or empty name gives
		/// Abort. An unknown name falls back to index 0, the first declared name.
		/// </summary>
		private static DialogResult ParseDialogResult(string retval) {
			DialogResult result = DialogResult.Abort;

			if (retval != null && retval.Length > 0) {
				int index = Array.FindIndex(_dialogResultNames, (o) => string.Equals(o, retval, StringComparison.InvariantCultureIgnoreCase));

				if (index < 0)
					index = 0;

				// The position in the name array is cast straight to the enum value. This holds
				// only while DialogResult values run 0, 1, 2… in declaration order. For example,
				// if "Cancel" sits at index 2, it becomes (DialogResult)2.
				result = (DialogResult)index;
			}

			return result;
		}

		/// <summary>
		/// Raises the <see cref="Widget.WebRender"/> event.
		/// </summary>
		/// <param name="config">A <see cref="DynamicObject"/> containing the list of attributes that will be rendered in the client.</param>
		/// <remarks>
		/// Handle this event to efficiently set attributes in the client widget without making a round trip to the client.
		/// The settings in the configuration object will be serialized as JSON and passed to the client widget when it's created.
		/// </remarks>
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender((object)config);

			var buttonIds = this.GetButtonIds();

			config.className = "wisej.web.MessageBox";
			config.movable = true;
			config.topLevel = true;
			config.image = this.icon;

			config.modal = this.modal;
			config.owner = this.owner?.Id;
			config.keepInBounds = this.keepOnScreen;
			config.buttons = this.GetButtons(buttonIds);
			config.defaultButton = this.GetDefaultButton(buttonIds);
			// The close button is hidden only for YesNo. That set has no cancel-like button a
			// close could stand for, while the other sets keep it.
			config.showClose = this.buttons != MessageBoxButtons.YesNo;
			config.title = this.caption;
			// When allowHtml is false, the text is escaped so that markup is shown as literal
			// characters.
			config.message = TextUtils.EscapeTextInternal(this.text, this.allowHtml, false, true);

			switch (this.rightToLeft) {
				case RightToLeft.Yes:
					config.rtl = true;
					config.rtlLayout = true;
					break;
				case RightToLeft.No:
					config.rtl = false;
					config.rtlLayout = false;
					break;
				// Inherit takes both the layout and the text direction from the
				// application setting.
				default:
					config.rtlLayout = Application.RightToLeft;
					config.rtl = Application.RightToLeft;
					break;
			}

			// only the close event is wired.
			config.wiredEvents = new WiredEvents();
			config.wiredEvents.Add("close(Button)");
		}

		/// <summary>
		/// Gets a caption mappings between button id and text.
		/// </summary>
		private DynamicObject GetButtons(string[] buttonIds) {
			// Each button id maps to the caption shown to the user.
			var buttons = new DynamicObject(buttonIds.Length);

			foreach (var id in buttonIds) {
				// Ids of one character or less are skipped. The ids from GetButtonIds are all
				// longer than that.
				if (id.Length > 1)
					buttons[id] = Application.GetResourceString("$" + id[0].ToString().ToUpper() + id.Substring(1)) ?? SR.GetString(id);
			}

			return buttons;
		}

		/// <summary>
		/// Gets the button ids.
		/// </summary>
		private string[] GetButtonIds() {
			// The order of the ids fixes what Button1, Button2 and Button3 mean in
			// GetDefaultButton. Any button set not listed here gets a single "ok".
			return this.buttons switch {
				MessageBoxButtons.OKCancel => new[] { "ok", "cancel" },
				MessageBoxButtons.YesNoCancel => new[] { "yes", "no", "cancel" },
				MessageBoxButtons.YesNo => new[] { "yes", "no" },
				MessageBoxButtons.AbortRetryIgnore => new[] { "abort", "retry", "ignore" },
				MessageBoxButtons.RetryCancel => new[] { "retry", "cancel" },
				MessageBoxButtons.Yes => new[] { "yes" },
				MessageBoxButtons.No => new[] { "no" },
				MessageBoxButtons.Cancel => new[] { "cancel" },
				_ => new[] { "ok" },
			};
		}

		/// <summary>
		/// A default button beyond the number of buttons gives an empty id. For example, Button3
		/// with OKCancel returns "".
		/// </summary>
		private string GetDefaultButton(string[] buttonIds) {
			switch (this.defaultButton) {
				// Unknown MessageBoxDefaultButton values are treated as Button1.
				default:
				case MessageBoxDefaultButton.Button1:
					if (buttonIds.Length > 0)
						return buttonIds[0];
					return "";

				case MessageBoxDefaultButton.Button2:
					if (buttonIds.Length > 1)
						return buttonIds[1];
					return "";

				case MessageBoxDefaultButton.Button3:
					if (buttonIds.Length > 2)
						return buttonIds[2];
					return "";
			}
		}
	}
}
