using Wisej.Base;
using System.ComponentModel;
using System.Windows.Forms;

namespace Wisej.Core.Design.License
{
	/// <summary>
	/// Base class for license panels.  It adds a <see cref="LicenseForm"/> 
	/// property for easier access.
	/// </summary>
	internal partial class LicensePanelBase : UserControl
	{
		/// <summary>
		/// Called when needed to update the controls on the panel.
		/// </summary>
		protected virtual void UpdatePanel()
		{
		}

		/// <summary>
		/// Gets the license form the panel is added to.
		/// </summary>
		protected LicenseForm LicenseForm
		{
			get
			{
				// Null when the panel is not on a form; a throw when the parent form is not a
				// LicenseForm.
				return ((LicenseForm)this.ParentForm);
			}
		}

		private CustomTextCollection _customTexts = new CustomTextCollection();

		/// <summary>
		/// Content serialization lets the designer save the entries themselves, since the property
		/// has no setter.
		/// </summary>
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public CustomTextCollection CustomTexts
		{
			get
			{
				return _customTexts;
			}
		}
	}
}
