/*
 * Defines a design-time inheritance wizard that adds nothing beyond giving InheritanceWizardBase
 * the Desktop type.
 */
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using Wisej.Design.Wizards;
using Wisej.Core;
using Wisej.Web.Design;

namespace Wisej.Web.Design.Wizards
{
	/// <summary>
	/// Inheritance Wizard for Wisej.Web.Desktop
	/// </summary>
	public class InheritedDesktopizard : InheritanceWizardBase
	{
		/// <summary>
		/// Passes typeof(Desktop) to the base constructor; every other behavior is inherited
		/// unchanged from InheritanceWizardBase.
		/// </summary>
		public InheritedDesktopizard()
			:
			base(typeof(Desktop))
		{
		}

	}
}
