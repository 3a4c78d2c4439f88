/*
 * Drag-and-drop event data that snapshots the drop position, the allowed and current effects, and
 * the mouse buttons and modifier keys held when it is built. The payload is always stored as an
 * IDataObject. The drag image properties read and write the application's current drag operation
 * rather than this object.
 */
namespace Wisej.Web
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Wisej.Core;

	[ApiCategory("Containers/Control")]
	public class DragEventArgs : EventArgs
	{
		public DragEventArgs(DragDropEffects allowedEffect, DragDropEffects effect, object data, Point location)
		{
			this.SetData(data);

			Effect = effect;
			AllowedEffect = allowedEffect;
			X = location.X;
			Y = location.Y;
			Location = location;

			// Buttons and modifiers are read once here, so KeyState and Modifiers reflect the
			// moment of construction; for example the left button with Shift held gives 1 | 4 = 5.
			var mouseButtons = Control.MouseButtons;
			var modifiers = Control.ModifierKeys;
			Modifiers = modifiers;
			KeyState =
				  (mouseButtons == MouseButtons.Left ? 1 : 0)
				| (mouseButtons == MouseButtons.Right ? 2 : 0)
				| (mouseButtons == MouseButtons.Middle ? 16 : 0)
				| (modifiers.HasFlag(Keys.Shift) ? 4 : 0)
				| (modifiers.HasFlag(Keys.Control) ? 8 : 0)
				| (modifiers.HasFlag(Keys.Alt) ? 32 : 0);
		}

		public DragDropEffects AllowedEffect { get; private set; }

		public string AllowedFileTypes { get; set; }

		public IDataObject Data { get; private set; }

		/// <summary>
		/// Null when Data is an IDataObject other than DataObject.
		/// </summary>
		public HttpFileCollection Files => (this.Data as DataObject)?.GetFiles();

		internal void SetData(object data)
		{
			// Null becomes an empty DataObject and any other non-IDataObject is wrapped, so Data
			// is never null.
			if (data != null)
			{
				if (!(data is IDataObject))
					data = new DataObject(data);
			}
			else
				data = new DataObject();

			this.Data = (IDataObject)data;
		}

		public DragDropEffects Effect { get; set; }

		public int KeyState { get; private set; }

		public Keys Modifiers { get; private set; }

		public int X { get; private set; }

		public int Y { get; private set; }

		public Point Location { get; private set; }

		public object DropTarget { get; internal set; }

		public Control DragSource { get; internal set; }

		/// <summary>
		/// Without an active Application.DragDrop these getters return null or Size.Empty and the
		/// setters do nothing.
		/// </summary>
		public Image Image { get => Application.DragDrop?.Image; set { if (Application.DragDrop != null) Application.DragDrop.Image = value; } }

		public string ImageSource { get => Application.DragDrop?.ImageSource; set { if (Application.DragDrop != null) Application.DragDrop.ImageSource = value; } }

		public Size ImageSize { get => Application.DragDrop?.ImageSize ?? Size.Empty; set { if (Application.DragDrop != null) Application.DragDrop.ImageSize = value; } }

		public override string ToString()
			=> base.ToString() + ", AllowedEffect: " + this.AllowedEffect + ", KeyState: " + this.KeyState + ", X: " + this.X + ", Y: " + this.Y;
	}
}
