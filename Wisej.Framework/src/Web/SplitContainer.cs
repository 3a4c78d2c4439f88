using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a control made of a movable bar that divides the display area into two resizable panels.
	/// </summary>
	/// <remarks>
	/// With <see cref="Orientation.Vertical"/> the panels are side by side and <see cref="SplitterDistance"/>
	/// is the width of <see cref="Panel1"/>; with <see cref="Orientation.Horizontal"/> they are stacked
	/// and it is the height of <see cref="Panel1"/>.
	/// </remarks>
	[ToolboxItem(true)]
	[DefaultEvent("SplitterMoved")]
	[System.Windows.Forms.Docking(System.Windows.Forms.DockingBehavior.AutoDock)]
	[Designer("Wisej.Design.SplitContainerDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[ApiCategory("Containers/SplitContainer")]
	public class SplitContainer : ContainerControl, IWisejControl
	{
		private Panel _panel1;
		private Panel _panel2;
		private Orientation _orientation = Orientation.Vertical;
		private int _splitterDistance = 50;
		private int _splitterWidth = 4;
		private int _panel1MinSize = 25;
		private int _panel2MinSize = 25;

		/// <summary>
		/// Initializes a new instance of the <see cref="SplitContainer"/> class.
		/// </summary>
		public SplitContainer()
		{
			this._panel1 = new Panel() { Name = "Panel1" };
			this._panel2 = new Panel() { Name = "Panel2" };
			this.Controls.Add(this._panel1);
			this.Controls.Add(this._panel2);
		}

		#region Events

		/// <summary>
		/// Occurs when the splitter is about to move; the move can be cancelled.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		public event SplitterCancelEventHandler SplitterMoving
		{
			add { AddHandler(nameof(SplitterMoving), value); }
			remove { RemoveHandler(nameof(SplitterMoving), value); }
		}

		/// <summary>
		/// Occurs when the splitter has moved.
		/// </summary>
		[SRCategory(nameof(SR.CatBehavior))]
		public event SplitterEventHandler SplitterMoved
		{
			add { AddHandler(nameof(SplitterMoved), value); }
			remove { RemoveHandler(nameof(SplitterMoved), value); }
		}

		protected virtual void OnSplitterMoving(SplitterCancelEventArgs e)
		{
			(Events[nameof(SplitterMoving)] as SplitterCancelEventHandler)?.Invoke(this, e);
		}

		protected virtual void OnSplitterMoved(SplitterEventArgs e)
		{
			(Events[nameof(SplitterMoved)] as SplitterEventHandler)?.Invoke(this, e);
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets the left or top panel, depending on <see cref="Orientation"/>.
		/// </summary>
		[SRCategory(nameof(SR.CatAppearance))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Panel Panel1
		{
			get { return this._panel1; }
		}

		/// <summary>
		/// Gets the right or bottom panel, depending on <see cref="Orientation"/>.
		/// </summary>
		[SRCategory(nameof(SR.CatAppearance))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Panel Panel2
		{
			get { return this._panel2; }
		}

		/// <summary>
		/// Gets or sets whether the panels are side by side (<see cref="Orientation.Vertical"/>) or stacked.
		/// </summary>
		[DefaultValue(Orientation.Vertical)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatBehavior))]
		public Orientation Orientation
		{
			get { return this._orientation; }
			set
			{
				if (this._orientation != value)
				{
					this._orientation = value;
					PerformLayout();
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the distance in pixels of the splitter from the left or top edge.
		/// </summary>
		[DefaultValue(50)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatLayout))]
		public int SplitterDistance
		{
			get { return this._splitterDistance; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(SplitterDistance), SR.GetString("InvalidLowBoundArgumentEx", "SplitterDistance", value, 0));

				if (this._splitterDistance != value)
				{
					this._splitterDistance = value;
					PerformLayout();
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the width of the splitter in pixels.
		/// </summary>
		[DefaultValue(4)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatLayout))]
		public int SplitterWidth
		{
			get { return this._splitterWidth; }
			set
			{
				if (value < 1)
					throw new ArgumentOutOfRangeException(nameof(SplitterWidth), SR.GetString("InvalidLowBoundArgumentEx", "SplitterWidth", value, 1));

				if (this._splitterWidth != value)
				{
					this._splitterWidth = value;
					PerformLayout();
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the minimum width or height of <see cref="Panel1"/>.
		/// </summary>
		[DefaultValue(25)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatLayout))]
		public int Panel1MinSize
		{
			get { return this._panel1MinSize; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(Panel1MinSize), SR.GetString("InvalidLowBoundArgumentEx", "Panel1MinSize", value, 0));

				this._panel1MinSize = value;
				this.Update();
			}
		}

		/// <summary>
		/// Gets or sets the minimum width or height of <see cref="Panel2"/>.
		/// </summary>
		[DefaultValue(25)]
		[Localizable(true)]
		[SRCategory(nameof(SR.CatLayout))]
		public int Panel2MinSize
		{
			get { return this._panel2MinSize; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(Panel2MinSize), SR.GetString("InvalidLowBoundArgumentEx", "Panel2MinSize", value, 0));

				this._panel2MinSize = value;
				this.Update();
			}
		}

		#endregion

		#region Layout

		/// <summary>
		/// Places the two panels on either side of the splitter.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);

			// the base constructors may lay the control out before the panels exist.
			if (this._panel1 == null || this._panel2 == null)
				return;

			var rect = this.DisplayRectangle;
			var distance = this._splitterDistance;
			var splitter = this._splitterWidth;

			if (this._orientation == Orientation.Vertical)
			{
				distance = Math.Min(distance, Math.Max(0, rect.Width - splitter));
				this._panel1.Bounds = new Rectangle(rect.Left, rect.Top, distance, rect.Height);
				this._panel2.Bounds = new Rectangle(rect.Left + distance + splitter, rect.Top, Math.Max(0, rect.Width - distance - splitter), rect.Height);
			}
			else
			{
				distance = Math.Min(distance, Math.Max(0, rect.Height - splitter));
				this._panel1.Bounds = new Rectangle(rect.Left, rect.Top, rect.Width, distance);
				this._panel2.Bounds = new Rectangle(rect.Left, rect.Top + distance + splitter, rect.Width, Math.Max(0, rect.Height - distance - splitter));
			}
		}

		#endregion

		#region Web

		string IWisejControl.AppearanceKey => this.AppearanceKey ?? "splitcontainer";

		/// <summary>
		/// The client sends the new splitter distance after the user dragged the splitter.
		/// </summary>
		protected override void OnWebUpdate(dynamic state)
		{
			if (state.splitterDistance != null)
			{
				int distance = Convert.ToInt32(state.splitterDistance);
				this.UpdateState("splitterDistance", distance);
				MoveSplitter(distance);
			}

			base.OnWebUpdate((object)state);
		}

		/// <summary>
		/// Moves the splitter as the user asked, unless a SplitterMoving handler cancels it or a
		/// panel would get smaller than its minimum size; the client then gets the old distance back.
		/// </summary>
		private void MoveSplitter(int distance)
		{
			if (distance == this._splitterDistance)
				return;

			var size = this._orientation == Orientation.Vertical ? this.DisplayRectangle.Width : this.DisplayRectangle.Height;
			var x = this._orientation == Orientation.Vertical ? distance : 0;
			var y = this._orientation == Orientation.Vertical ? 0 : distance;

			var moving = new SplitterCancelEventArgs(x, y);
			if (distance >= this._panel1MinSize && size - distance - this._splitterWidth >= this._panel2MinSize)
				OnSplitterMoving(moving);
			else
				moving.Cancel = true;

			if (moving.Cancel)
			{
				this.Update("splitterDistance");
				return;
			}

			this.SplitterDistance = distance;
			OnSplitterMoved(new SplitterEventArgs(x, y, x, y));
		}

		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.SplitContainer";
			config.orientation = this.Orientation;
			config.splitterDistance = this.SplitterDistance;
			config.splitterWidth = this.SplitterWidth;
			config.panel1MinSize = this.Panel1MinSize;
			config.panel2MinSize = this.Panel2MinSize;
		}

		#endregion
	}
}
