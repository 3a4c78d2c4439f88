/*
 * Layout event data naming the affected component and property, built either from a Windows Forms
 * LayoutEventArgs or directly from a component or control.
 */
namespace Wisej.Web
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;

	[ApiCategory("General/Control")]
	public sealed class LayoutEventArgs : EventArgs
	{
		internal LayoutEventArgs(System.Windows.Forms.LayoutEventArgs args)
		{
			AffectedComponent = args.AffectedComponent;
			AffectedProperty = args.AffectedProperty;

			// Only this constructor keeps the source arguments; the public ones leave Original
			// null.
			Original = args;
		}

		public LayoutEventArgs(IComponent affectedComponent, string affectedProperty)
		{
			AffectedComponent = affectedComponent;
			AffectedProperty = affectedProperty;
		}

		public LayoutEventArgs(Control affectedControl, string affectedProperty)
			: this((IComponent)affectedControl, affectedProperty)
		{
		}

		public IComponent AffectedComponent { get; private set; }

		/// <summary>
		/// Null when the affected component is not a Control.
		/// </summary>
		public Control AffectedControl => this.AffectedComponent as Control;

		public string AffectedProperty { get; private set; }

		internal System.Windows.Forms.LayoutEventArgs Original { get; private set; }
	}
}
