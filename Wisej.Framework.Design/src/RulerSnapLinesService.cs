using System;
using System.Collections;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design.Behavior;
using Wisej.Base;
using Wisej.Core;
using Wisej.Design.Behavior;

namespace Wisej.Design
{
	internal class RulerSnapLinesService
	{
		/// <summary>
		/// Clicks within 5 pixels of a line on the same axis remove that line instead of adding a
		/// new one.
		/// </summary>
		const int TOLERANCE = 5;

		Adorner rulerAdorner;
		Adorner linesAdorner;
		IDesignerHost host;
		Control surface;
		BehaviorService behaviorService;
		RulerBehavior rulerBehavior;
		IComponentChangeService changeService;
		RulerSnapLineBehavior rulerSnapLineBehavior;
		private bool _enabled = true;

		public RulerSnapLinesService(IDesignerHost host)
		{
			this.host = host;

			// layer on top of the control designer's glyphs.
			this.rulerAdorner = new Adorner();
			this.linesAdorner = new Adorner();

			this.behaviorService = (BehaviorService)host.GetService(typeof(BehaviorService));
			this.changeService = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));

			// on top of the design surface.
			behaviorService.Adorners.Add(this.linesAdorner);

			// below, behind this.linesAdorner.
			behaviorService.Adorners.Insert(0, this.rulerAdorner);

			// enable the linesadorner while drag & drop is in progress.
			behaviorService.BeginDrag += BehaviorService_BeginDrag;

			// one behavior overload used by all glyphs on both rulers.
			rulerBehavior = new RulerBehavior(host);
			rulerBehavior.MouseDown += RulerBehavior_MouseDown;

			// one behavior used by all ruler snap lines on both rulers.
			this.rulerSnapLineBehavior = new RulerSnapLineBehavior(host);

			// horizonal ruler, one glyph, determines the size of the hit test area.
			rulerAdorner.Glyphs.Add(new RulerGlyph(new Rectangle(0, 0, int.MaxValue, DesignSurfaceDecorator.RulerSize.Height), this.rulerBehavior));
			rulerAdorner.Glyphs.Add(new RulerGlyph(new Rectangle(0, 0, DesignSurfaceDecorator.RulerSize.Width, int.MaxValue), this.rulerBehavior));

			// The surface is the root control's parent, and clicks outside its bounds are ignored.
			this.surface = ((Control)host.RootComponent).Parent;
		}

		/// <summary>
		/// Gets/sets whether the snaplines are active.
		/// </summary>
		public bool Enabled
		{
			get { return this._enabled; }
			set
			{
				this._enabled = value;
				this.rulerAdorner.Enabled = value;
				this.linesAdorner.Enabled = value;
			}
		}

		private void BehaviorService_BeginDrag(object sender, BehaviorDragDropEventArgs e)
		{
			if (!Enabled)
				return;

			// enable the ruler glyfs during drag and drop.
			if (!this.linesAdorner.Enabled)
				this.linesAdorner.Enabled = true;
		}

		private void RulerBehavior_MouseDown(object sender, MouseEventArgs e)
		{
			if (!Enabled)
				return;

			if (e.Button != MouseButtons.Left)
				return;

			// do not insert new lines on the edges.
			if (!this.surface.Bounds.Contains(e.X, e.Y))
				return;

			// Clicks with X inside the vertical ruler's width fall to the other branch, so the
			// corner where the rulers meet adds nothing.
			if (e.X > DesignSurfaceDecorator.RulerSize.Width)
			{
				// creates a new vertical snapline on the horizontal ruler.
				var index = Array.FindIndex(this.SnapLines, r => Math.Abs(r.X - e.X) < TOLERANCE);
				if (index > -1)
				{
					this.linesAdorner.Glyphs.RemoveAt(index);
				}
				else
				{
					var glyph = new RulerSnapLineGlyph(new Point(e.X, 0), this.rulerSnapLineBehavior);
					this.linesAdorner.Glyphs.Add(glyph);
				}
				// Marks the root component changed so the designer knows the form has changed and
				// the new line set is saved with the form.
				changeService.OnComponentChanged(host.RootComponent, null, null, null);
				// The surface is never invalidated so we have to invalidate on our own
				// because the glyphs are drawn on the ChildBehaviorService adorner.
				behaviorService.Invalidate(new Rectangle(e.X - TOLERANCE, 0, 10, 10000));
			}
			else if (e.Y > DesignSurfaceDecorator.RulerSize.Height)
			{
				// creates a new horizontal snapline on the vertical ruler.
				var index = Array.FindIndex(this.SnapLines, r => Math.Abs(r.Y - e.Y) < TOLERANCE);
				if (index > -1)
				{
					this.linesAdorner.Glyphs.RemoveAt(index);
				}
				else
				{
					var glyph = new RulerSnapLineGlyph(new Point(0, e.Y), this.rulerSnapLineBehavior);
					this.linesAdorner.Glyphs.Add(glyph);
				}
				changeService.OnComponentChanged(host.RootComponent, null, null, null);
				// The surface is never invalidated so we have to invalidate on our own
				// because the glyphs are drawn on the ChildBehaviorService adorner.
				behaviorService.Invalidate(new Rectangle(0, e.Y - TOLERANCE, 10000, 10));
			}
		}

		/// <summary>
		/// Adds snap lines to the list.
		/// </summary>
		/// <param name="lines">A list of <see cref="SnapLine"/>.</param>
		internal void AddSnapLines(IList lines)
		{
			if (!Enabled)
				return;

			if (!this.linesAdorner.Enabled)
				this.linesAdorner.Enabled = true;

			foreach (Glyph glyph in this.linesAdorner.Glyphs)
			{
				var rulerLine = glyph as RulerSnapLineGlyph;
				if (rulerLine == null)
					continue;

				// in design surface coordinates.
				if (rulerLine.Bounds.X == 0)
				{
					// a horizontal line, from the vertical ruler.
					var y = glyph.Bounds.Y - DesignSurfaceDecorator.RulerSize.Height;
					// A Top and a Bottom line with priority Always let either edge of a control
					// snap to the guide.
					lines.Add(new SnapLine(SnapLineType.Top, y, SnapLinePriority.Always));
					lines.Add(new SnapLine(SnapLineType.Bottom, y, SnapLinePriority.Always));
				}
				else
				{
					// a vertical line, from the horizontal ruler.
					var x = glyph.Bounds.X - DesignSurfaceDecorator.RulerSize.Width;
					lines.Add(new SnapLine(SnapLineType.Left, x, SnapLinePriority.Always));
					lines.Add(new SnapLine(SnapLineType.Right, x, SnapLinePriority.Always));
				}
			}
		}

		/// <summary>
		/// Gets a list of Design Surface coordinates for all the snap lines owned by this designer.
		/// </summary>
		internal Point[] SnapLines
		{
			get
			{
				var list = new System.Collections.Generic.List<Point>();
				foreach (Glyph glyph in this.linesAdorner.Glyphs)
				{
					if (glyph is RulerSnapLineGlyph)
						list.Add(glyph.Bounds.Location);
				}

				// The order follows the glyph collection, and the setter keeps that order when the
				// points are loaded again.
				return list.ToArray();
			}
			set
			{
				this.linesAdorner.Glyphs.Clear();
				// A null value throws here, and the existing glyphs are already cleared by then.
				foreach (var point in value)
				{
					var glyph = new RulerSnapLineGlyph(point, this.rulerSnapLineBehavior);
					this.linesAdorner.Glyphs.Add(glyph);
				}
				this.linesAdorner.Invalidate();
			}
		}
	}
}
