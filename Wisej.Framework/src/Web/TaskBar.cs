using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Design;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design;

namespace Wisej.Web
{

	/// <summary>
	/// Represents the Wisej desktop taskbar control.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(TaskBar))]
	public class TaskBar : Control, IWisejControl
	{
		#region Members

		HorizontalAlignment _alignment;
		bool _autoHide;
		Position _position = Position.Bottom;

		#endregion


		/// <summary>
		/// Initializes a new instance of the <see cref="TaskBar"/> class.
		/// </summary>
		public TaskBar()
		{
			this.Dock = DockStyle.Bottom;
		}

		/// <summary>
		/// Gets the default size.
		/// </summary>
		protected override Size DefaultSize => new Size(120, Math.Max(GetDefaultHeight(), 48));

		/// <summary>
		/// Gets or sets the padding.
		/// </summary>
		/// <remarks>
		/// No internal padding for this control.
		/// </remarks>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public new Padding Padding
		{
			// Padding always reads as empty and assignments are ignored.
			get => Padding.Empty;
			set { }
		}

		/// <summary>
		/// Gets or sets the value indicating which edge of the parent container the
		/// control should be docked to.
		/// </summary>
		[Localizable(true)]
		[DefaultValue(DockStyle.Bottom)]
		public override DockStyle Dock
		{
			get => base.Dock;
			set
			{
				// change the position based on the dock style.
				switch (value)
				{
					// Docking to Fill or None leaves Position unchanged, so the last edge-based
					// position stays in effect.
					case DockStyle.Bottom:
						{
							this.Position = Position.Bottom;
							// Moving from a vertical edge to a horizontal one turns the old width
							// (the bar's thickness) into the new height, so the bar keeps its
							// thickness after rotating.
							if (base.Dock == DockStyle.Left ||
								base.Dock == DockStyle.Right)
								this.Height = this.Width;
							break;
						}
					case DockStyle.Top:
						{
							this.Position = Position.Top;
							if (base.Dock == DockStyle.Left ||
								base.Dock == DockStyle.Right)
								this.Height = this.Width;
							break;
						}
					case DockStyle.Left:
						{
							this.Position = Position.Left;
							// Moving from a horizontal edge to a vertical one turns the old height
							// (the bar's thickness) into the new width.
							if (base.Dock == DockStyle.Top ||
								base.Dock == DockStyle.Bottom)
								this.Width = this.Height;
							break;
						}
					case DockStyle.Right:
						{
							this.Position = Position.Right;
							if (base.Dock == DockStyle.Top ||
								base.Dock == DockStyle.Bottom)
								this.Width = this.Height;
							break;
						}
				}
				// The checks above compare the new edge against base.Dock, so it must be assigned
				// only after them; assigning first would make every orientation switch skip the
				// size swap.
				base.Dock = value;
			}
		}

		/// <summary>
		/// Gets or sets the taskbar position.
		/// </summary>
		[DefaultValue(Position.Bottom)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.DesktopTaskbarPositionDescr))]
		public Position Position
		{
			get => _position;
			set
			{
				// Update runs only on an actual change, so assigning the same value causes no
				// re-render.
				if (_position != value)
				{
					_position = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the taskbar alignment.
		/// </summary>
		[DefaultValue(HorizontalAlignment.Left)]
		[SRCategory(nameof(SR.CatLayout))]
		[SRDescription(nameof(SR.DesktopTaskbarAlignmentDescr))]
		public HorizontalAlignment Alignment
		{
			get => _alignment;
			set
			{
				if (_alignment != value)
				{
					_alignment = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the taskbar is hidden when not active.
		/// </summary>
		[DefaultValue(false)]
		[SRDescription(nameof(SR.DesktopAutoHideTaskbarDescr))]
		public bool AutoHide
		{
			get => _autoHide;
			set
			{
				if (_autoHide != value)
				{
					_autoHide = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Called when the parent changes to verify that the control is not hosted inside a Desktop,
		/// which already includes its own taskbar.
		/// </summary>
		/// <param name="parent"></param>
		internal override void AssignParent(Control parent)
		{
			// Checked before base.AssignParent so a rejected parent is never assigned.
			if (parent is Desktop)
				throw new ArgumentException(SR.GetString(nameof(SR.DesktopAlreadyIncludedTaskBar)));

			base.AssignParent(parent);
		}

		/// <summary>
		/// Falls back to "desktop/taskbar" when no appearance key is set.
		/// </summary>
		string IWisejControl.AppearanceKey => this.AppearanceKey ?? "desktop/taskbar";

		/// <summary>
		/// Renders the control or its changes.
		/// </summary>
		/// <param name="config">The client config data.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			var wisej = this as IWisejControl;

			config.className = "wisej.web.TaskBar";
			config.position = this.Position;
			config.alignment = this.Alignment;
			// Auto-hide is never sent to the client in design mode, so the bar stays visible while
			// it is being edited.
			config.autoHide = wisej.DesignMode ? false : this.AutoHide;
		}

	}
}
