using Wisej.Core;

namespace Wisej.Web {

    /// <summary>
    /// Displays the session timeout warning with a countdown.
    /// </summary>
    public partial class SessionTimeoutForm : Form {

		/// <summary>
		/// Creates a new instance of the form.
		/// </summary>
		public SessionTimeoutForm() {
			InitializeComponent();
		}

		private void SessionTimeoutForm_Load(object sender, System.EventArgs e) {

			this.ShowModalMask = true;
			this.MaximumSize = Screen.WorkingArea.Size;

			// filling up the blanks.
			int timeoutMinutes = Application.Configuration.SessionTimeout;
			// The value is treated as seconds: 125 gives "2:5", and seconds are not zero-padded.
			int minutes = timeoutMinutes / 60;
			int seconds = timeoutMinutes - (minutes * 60);
			var countdown = $"{minutes}:{seconds}";

			// The label's designer text is the format template and gets overwritten, so formatting
			// works only once.
			this.messageText.Text = string.Format(this.messageText.Text, countdown);

			// start javascript timer for countdown.
			Call("startCountdown");
		}

		private void buttonOK_Click(System.Object sender, System.EventArgs e) {
			this.Close();
		}
	}
}
