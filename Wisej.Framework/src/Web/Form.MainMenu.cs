/*
 * Writes the form's main menu into the client configuration: in design mode the menu is rendered
 * inline, while at runtime only the menu's id is sent, chosen by MDI merge rules. A nested
 * image-settings class refreshes the form on changes, and the form's control collection rejects
 * MDI child forms.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Drawing.Design;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a window or dialog box that makes up an application's user interface.
	/// </summary>
	public partial class Form : ContainerControl, IWisejWindow
	{
		#region MainMenu rendering

		private void RenderMainMenu(dynamic config)
		{
			if (((IWisejComponent)this).DesignMode)
			{
				if (_menu != null)
				{
					// Design mode embeds the menu's full rendered configuration rather than a
					// reference.
					dynamic menu = new DynamicObject();
					((IWisejComponent)_menu).Render(menu);
					config.mainMenu = menu;
				}
			}
			else
			{
				MainMenu mainMenu = this.Menu;
				if (this.IsMdiChild)
				{
					// With merging enabled, a child sends no menu because the parent displays the
					// merged one.
					if (!this.MdiParent.DisableMergedMenu)
						mainMenu = null;
				}
				else if (this.IsMdiContainer)
				{
					if (!this.DisableMergedMenu)
						mainMenu = this.ActiveMdiChild?.MergedMenu ?? this.Menu;
				}

				// Null when no menu applies, which clears the client-side menu.
				config.mainMenu = ((IWisejComponent)mainMenu)?.Id;
			}
		}
		#endregion

		#region Additional events

		void IWisejWindow.Show()
		{
			base.Show();
		}

		#endregion

		private class FormImageProperties : ImagePropertySettings
		{
			Form form;

			public FormImageProperties(Form owner) : base(owner)
			{
				this.form = owner;
			}

			protected override void Update()
			{
				// Any image property change repaints the whole form.
				this.form.Refresh();
			}
		}

		#region ControlCollection
		public class ControlCollection : Control.ControlCollection
		{
			private Form owner;

			public ControlCollection(Form owner) : base(owner)
			{
				this.owner = owner;
			}

			#region Add

			public override void Add(Control value)
			{
				// A form with an MdiParent is rejected here, so MDI children cannot be added as
				// ordinary child controls.
				if (value is Form && ((Form)value).MdiParent != null)
					throw new ArgumentException(SR.GetString("FormMDIParentCannotAdd"), nameof(value));

				base.Add(value);
			}
			#endregion
		}
		#endregion
	}
}
