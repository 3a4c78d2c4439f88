using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using Wisej.Base;
using System.Runtime;
using System.Drawing;
using System.Reflection;
using Wisej.Core;

using Encoding = System.Text.UTF8Encoding;

namespace Wisej.Web
{
	/// <summary>
	/// UserComboBox represents a ComboBox with a drop down control that can be anything, like a TreeView, ListView, or any other Control.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(System.Windows.Forms.ComboBox))]
	[SRDescription("DescriptionUserComboBox")]
	public class UserComboBox : ComboBox
	{
		/// <summary>
		/// Holds the drop-down control's own width from when it was assigned. The drop-down is then
		/// kept at least as wide as this combo but never narrower than that width. For example, a
		/// 150 px control under a 200 px combo gets 200; if the combo shrinks to 100, it goes back
		/// to 150.
		/// </summary>
		Control _dropDownControl;
		int _dropDownControlWidth;
		int _dropDownWidth;

		/// <summary>
		/// Gets or set the custom control to show in the drop down window.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatBehavior")]
		[SRDescription("UserComboBoxDropDownControlDesc")]
		public virtual Control DropDownControl
		{
			get
			{
				return this._dropDownControl;
			}

			set
			{

				if (this._dropDownControl != value)
				{

					if (this._dropDownControl != null)
					{
						// Unbinds and unhooks the outgoing control, so disposing it later no
						// longer clears this property.
						this._dropDownControl.BindingContext = null;
						this._dropDownControl.Disposed -= new EventHandler(DropDownControl_Disposed);

						// In the designer, the released control is put back on the form and made
						// visible so it stays editable there.
						if (this.DesignMode)
						{
							this._dropDownControl.Parent = this.Parent;
							this._dropDownControl.BringToFront();
							TypeDescriptor.GetProperties(this._dropDownControl)["Visible"].SetValue(this._dropDownControl, true);
						}
					}

					if (value != null)
					{
						// The cycle is checked before the field is assigned, so a value that fails
						// the check leaves the previous control in place.
						CheckParentingCycle(this, value);
					}

					this._dropDownControl = value;
					if (this._dropDownControl != null)
					{
						this._dropDownControl.Disposed += new EventHandler(DropDownControl_Disposed);
						if (!this.DesignMode)
						{
							// At run time the control has no parent and lives only in the
							// drop-down. It stays Visible because showing and hiding are done
							// through the drop-down.
							this._dropDownControl.Parent = null;
							this._dropDownControl.Visible = true;
							this._dropDownControl.BindingContext = this.BindingContext;

							// Creates the control only if this combo already exists; otherwise
							// OnCreateControl creates it later.
							if (Created)
								this._dropDownControl.CreateControl();
						}

						if (this.DesignMode)
						{
							TypeDescriptor.GetProperties(this._dropDownControl)["Visible"].SetValue(this._dropDownControl, false);
						}
						else
						{
							// Remembers the control's own width before it is widened to match the
							// combo.
							this._dropDownControlWidth = this._dropDownControl.Width;
							this._dropDownControl.Width = Math.Max(this.Width, this._dropDownControlWidth);
							this._dropDownControl.Height = DropDownHeight;
						}
					}

					Update();
				}
			}
		}

		/// <summary>
		/// Handles the Disposed event of the DropDownControl control.
		/// </summary>
		private void DropDownControl_Disposed(object sender, EventArgs e)
		{
			// Goes through the setter so the disposed control is unhooked and unbound.
			DropDownControl = null;
		}

		/// <summary>
		/// Raises the <see cref="Control.BindingContextChanged"/> event.
		/// </summary>
		/// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnBindingContextChanged(EventArgs e)
		{
			if (this._dropDownControl != null)
				this._dropDownControl.BindingContext = this.BindingContext;

			base.OnBindingContextChanged(e);
		}

		/// <summary>
		/// Gets or sets the active drop down width.
		/// </summary>
		[DefaultValue(0)]
		[SRCategory("CatAppearance")]
		[SRDescription("UserComboBoxDropDownWidthDescr")]
		public virtual int DropDownWidth
		{
			get
			{
				return this._dropDownWidth;
			}

			set
			{
				// Negative widths are rejected; 0 is the default.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("value");
				}

				if (value != this._dropDownWidth)
				{
					this._dropDownWidth = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Creates the Control's handle.
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			if (!((IWisejComponent)this).DesignMode && this._dropDownControl != null)
			{
				// Repeats the run-time setup from the setter for a control assigned before this
				// combo was created.
				this._dropDownControl.Parent = null;
				this._dropDownControl.Visible = true;
				this._dropDownControl.CreateControl();
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">
		/// <b>true</b> if managed resources should be disposed; otherwise, <b>false</b>.
		/// </param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this._dropDownControl != null)
				{
					// Only unhooks the handler; the drop-down control is not disposed here.
					this._dropDownControl.Disposed -= new EventHandler(DropDownControl_Disposed);
				}

				this._dropDownControl = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets the width of the drop down control anytime the size of the combobox changes.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);

			if (_dropDownControl != null)
			{
				_dropDownControl.Width = Math.Max(Width, this._dropDownControlWidth);
			}
		}

		/// <summary>
		/// Adds the component's references.
		/// </summary>
		/// <param name="items">The list of references</param>
		protected override void OnAddReferences(IList items)
		{
			base.OnAddReferences(items);
			// Reports the drop-down control as a reference of this component.
			if (_dropDownControl != null)
				items.Add(_dropDownControl);
		}

		/// <summary>
		/// Configures the component during the web rendering stage.
		/// </summary>
		/// <param name="config">
		/// An <see cref="IClientConfig"/> 
		/// to use for the configuration.
		/// </param>
		protected override void OnWebRender(object config)
		{
			base.OnWebRender(config);

			dynamic cfg = config;
			cfg.className = "wisej.web.UserComboBox";
			cfg.value = this.Text;
			// Null when no control is set or the control is not an IWisejComponent.
			cfg.dropDown = (DropDownControl as IWisejComponent)?.Id;
			cfg.dropDownWidth = DropDownWidth;
		}

		/// <summary>
		/// Renders the client-side version of the items to add to the control, 
		/// the component contents or the child items to add to the child collection.
		/// </summary>
		/// <param name="config">
		/// An <see cref="IClientConfig"/> 
		/// to use for the configuration.
		/// </param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void RenderItems(object config)
		{
			// do nothing.
		}
	}
}
