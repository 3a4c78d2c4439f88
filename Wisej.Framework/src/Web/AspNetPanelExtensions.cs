using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Extension methods for the Page class to find the Form and the AspNetPanel parent controls.
	/// </summary>
	public static class AspNetPanelExtensions {

		/// <summary>
		/// Find the <see cref="Form"/> parent that contains the <see cref="AspNetPanel"/> with the ASPX <see cref="System.Web.UI.Page"/> instance.
		/// </summary>
		/// <param name="page">The <see cref="System.Web.UI.Page"/> instance.</param>
		public static Form FindForm(this System.Web.UI.Page page) {
			int handle = 0;
			// A missing or non-numeric _wisej_id parameter makes this return null.
			if (int.TryParse(page.Request[AspNetPanel.WISEJ_ID], out handle)) {
				// The handle written into the URL by AspNetPanel.Url is matched against live
				// components. A handle that matches nothing, or matches a component that is not an
				// AspNetPanel, gives null.
				AspNetPanel panel = ApplicationBase.FindComponent((o) => { return o.Handle == handle; }) as AspNetPanel;
				return panel?.FindForm();
			}
			return null;
		}

		/// <summary>
		/// Find the <see cref="Page"/> parent that contains the <see cref="AspNetPanel"/> with the ASPX <see cref="System.Web.UI.Page"/> instance.
		/// </summary>
		/// <param name="page">The <see cref="System.Web.UI.Page"/> instance.</param>
		public static Page FindPage(this System.Web.UI.Page page) {
			int handle = 0;
			// Same lookup as FindForm, but it returns the containing Page instead.
			if (int.TryParse(page.Request[AspNetPanel.WISEJ_ID], out handle)) {
				AspNetPanel panel = ApplicationBase.FindComponent((o) => { return o.Handle == handle; }) as AspNetPanel;
				return panel?.FindPage();
			}
			return null;
		}
	}
}
