using Wisej.Base;
using Wisej.Core;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a Wisej.Web.ComboBox control with a custom drop-down area.
	/// </summary>
	[ApiCategory("Lists & Grids"), ToolboxItem(true), ToolboxBitmap(typeof(System.Windows.Forms.Control), "ComboBox.bmp"), SRDescription("DescriptionUserComboBox")]
	public class UserComboBox : ComboBox
	{
		private Control _dropDownControl;

		/// <summary>
		/// Always reports false and ignores assignments.
		/// </summary>
		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool VirtualScroll { get { return false; } set { } }

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new bool IncrementalSelection { get { return base.IncrementalSelection; } set { base.IncrementalSelection = value; } }

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
#pragma warning disable CS0108 // 'UserComboBox.DropDownWidth' hides inherited member 'ComboBox.DropDownWidth'. Use the new keyword if hiding was intended.
		public new int DropDownWidth { get { return base.DropDownWidth; } set { base.DropDownWidth = value; } }
#pragma warning restore CS0108 // 'UserComboBox.DropDownWidth' hides inherited member 'ComboBox.DropDownWidth'. Use the new keyword if hiding was intended.

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
#pragma warning disable CS0108 // 'UserComboBox.DropDownHeight' hides inherited member 'ComboBox.DropDownHeight'. Use the new keyword if hiding was intended.
		public new int DropDownHeight { get { return base.DropDownHeight; } set { base.DropDownHeight = value; } }
#pragma warning restore CS0108 // 'UserComboBox.DropDownHeight' hides inherited member 'ComboBox.DropDownHeight'. Use the new keyword if hiding was intended.

		/// <inheritdoc />
		[Localizable(false), Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[DefaultValue("")]
		public override string Text
		{
			get { return TextInternal; }
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}

				// Assigning the same text again raises no TextChanged event.
				if (TextInternal != value)
				{
					TextInternal = value;

					Update();
					OnTextChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the control embedded in the drop-down, such as a <see cref="TreeView"/> or <see cref="ListBox"/>.
		/// </summary>
		[DefaultValue(null), SRCategory("CatBehavior"), SRDescription("UserComboBoxDropDownControlDesc")]
		public virtual Control DropDownControl
		{
			get { return _dropDownControl; }
			set
			{
				var prevControl = _dropDownControl;
				if (prevControl != value)
				{
					if (prevControl != null)
					{
						// Detach the old control before wiring the new one, so a control is never
						// parented by this combo box and its old parent at once.
						prevControl.Parent = null;
						// Remove event handler.
						prevControl.Disposed -= DropDownControl_Disposed;

						prevControl.SetStyle(ControlStyles.Embedded, false);

						if (DesignMode)
						{
							// A control that is being disposed is not reparented onto the form;
							// this path also runs from DropDownControl_Disposed.
							if (!prevControl.IsDisposed && !prevControl.Disposing)
							{
								// Restore the parent since the designer
								// might be displaying the connector.
								prevControl.Parent = Parent;
								prevControl.BringToFront();
							}
						}
					}

					if (value != null)
					{
						// Checked before anything is stored, so a value that would make a
						// parenting cycle fails with the previous control already detached.
						Control.CheckParentingCycle(this, value);
					}

					// Serialization with undo in the designer has trouble with these objects
					// thus we ask it to not save in some cases.
					if (value != null && DesignMode)
					{
						var host = this.GetDesignerHost();
						string transactionName = host?.TransactionDescription;

						// During a designer paste the new control is not stored and not hooked, so
						// the setter leaves the drop-down unchanged and skips the Update call.
						if (host != null && transactionName != null && transactionName.Equals("Paste components"))
						{
							return;
						}
					}

					this._dropDownControl = value;
					if (value != null)
					{
						// Add event handler.
						value.Disposed += DropDownControl_Disposed;

						// In design mode the control stays where the designer placed it: it is
						// neither embedded nor parented nor created here.
						if (!DesignMode)
						{
							value.SetStyle(ControlStyles.Embedded, true);
							value.Parent = this;

							// If this combo box is not created yet, OnCreateControl creates the
							// drop-down control later.
							if (Created)
							{
								value.CreateControl();
							}
						}

						// restore the control width in case we were disposed.
						if (!DesignMode)
						{
							// Matches the drop-down to the combo box width each time a control is
							// assigned.
							value.Width = Width;
						}
					}

					#region Behavior#changed

					Update();

					#endregion
				}
			}
		}

		/// <summary>
		/// Clears the property when the embedded control goes away, so no disposed control is kept
		/// or rendered.
		/// </summary>
		private void DropDownControl_Disposed(object sender, EventArgs e)
		{
			DropDownControl = null;
		}

		/// <inheritdoc />
		protected override void OnCreateControl()
		{
			base.OnCreateControl();

			// Create the DropDownControl.
			if (!((IWisejComponent)this).DesignMode
				&& _dropDownControl != null)
			{
				_dropDownControl.CreateControl();
			}
		}

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			// The drop-down control is released before the base disposal; the handler is removed
			// first so its Disposed event does not call back into the setter.
			if (disposing
				&& !DesignMode
				&& _dropDownControl != null)
			{
				// Remove event handler.
				this._dropDownControl.Disposed -= DropDownControl_Disposed;

				this._dropDownControl.Dispose();
				this._dropDownControl = null;
			}

			base.Dispose(disposing);
		}

		/// <inheritdoc />
		protected override void OnAddReferences(IList items)
		{
			base.OnAddReferences(items);

			// The drop-down control is sent along with this control, and created so the client has
			// it before it is shown.
			var control = DropDownControl;
			if (control != null)
			{
				// Add the drop-down control.
				items.Add(control);

				// make sure it gets created.
				control.CreateControl();
			}
		}

		/// <summary>
		/// Handles the OnWebRender event and adds the script specific
		/// for this control.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			IWisejControl control = this;

			config.className = "wisej.web.UserComboBox";
			config.value = Text;
			// Incremental selection does not apply to a custom drop-down, so the client receives
			// no value for it.
			config.Delete("incrementalSelection");

			if (!control.DesignMode)
			{
				// The client finds the control to show by this id; it is null when no control is
				// set.
				config.dropDown = ((IWisejComponent)DropDownControl)?.Id;
			}
		}

		/// <summary>
		/// Renders an empty item list when the items are loaded lazily.
		/// </summary>
		/// <param name="config"></param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override void RenderItems(dynamic config)
		{
			// data only.
			if (this.LazyLoading && !this.WaitForLazyLoad)
			{
				config.items = new object[] { };
			}
		}
	}
}
