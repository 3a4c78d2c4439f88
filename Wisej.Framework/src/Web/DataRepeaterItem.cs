using System;
using System.Collections.Generic;
using System.ComponentModel;

using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents an item of a <see cref="DataRepeater"/>: the panel that shows one record of the data source.
	/// </summary>
	/// <remarks>
	/// The <see cref="DataRepeater.ItemTemplate"/> is a <see cref="DataRepeaterItem"/> that is cloned for each
	/// displayed record. The header, border style and header position of every item follow the item settings
	/// of the owning <see cref="DataRepeater"/>.
	/// </remarks>
	[ToolboxItem(false)]
	[DesignTimeVisible(false)]
	[ApiCategory("Containers/DataRepeater")]
	public class DataRepeaterItem : Panel, IWisejControl
	{
		// owner of the item template, which is never added to the repeater at runtime.
		private DataRepeater _owner;

		/// <summary>
		/// Initializes a new instance of the <see cref="DataRepeaterItem"/> class.
		/// </summary>
		public DataRepeaterItem()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="DataRepeaterItem"/> class used as the template of the <paramref name="owner"/>.
		/// </summary>
		/// <param name="owner">The <see cref="DataRepeater"/> that owns the template.</param>
		internal DataRepeaterItem(DataRepeater owner)
			: this()
		{
			_owner = owner;
		}

		/// <summary>
		/// Gets the index of the record shown in this item, or -1 when the item has to be loaded again.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int ItemIndex
		{
			get;
			internal set;
		} = -1;

		/// <summary>
		/// Gets a value indicating whether the data of the item has been changed by the user.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Modified
		{
			get;
			internal set;
		}

		/// <summary>
		/// The <see cref="DataRepeater"/> that contains this item, that is copying the template into it, or that owns the template.
		/// </summary>
		internal DataRepeater Repeater
		{
			get { return (this.Parent as DataRepeater) ?? this.TemplateParent ?? _owner; }
		}

		/// <summary>
		/// The repeater that is copying the template into this item; set only while the properties are copied.
		/// </summary>
		internal DataRepeater TemplateParent
		{
			get;
			set;
		}

		/// <summary>
		/// The bindings that move the values of the current record in and out of the controls of this item.
		/// </summary>
		internal List<DataRepeater.DataRepeaterBindingBase> DataRepeaterBindings
		{
			get;
		} = new List<DataRepeater.DataRepeaterBindingBase>();

		/// <summary>
		/// Gets or sets whether the item shows its header. The value follows <see cref="DataRepeater.ItemHeaderVisible"/>.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool ShowHeader
		{
			get { return this.Repeater?.ItemHeaderVisible ?? base.ShowHeader; }
			set { base.ShowHeader = value; }
		}

		/// <summary>
		/// Gets or sets the border style of the item. The value follows <see cref="DataRepeater.ItemBorderStyle"/>.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override BorderStyle BorderStyle
		{
			get { return this.Repeater?.ItemBorderStyle ?? base.BorderStyle; }
			set { base.BorderStyle = value; }
		}

		/// <summary>
		/// Gets or sets the position of the header: at the left of vertically repeated items and at the top of horizontally repeated items.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override HeaderPosition HeaderPosition
		{
			get
			{
				var repeater = this.Repeater;
				if (repeater == null)
					return base.HeaderPosition;

				return repeater.IsHorizontal ? HeaderPosition.Top : HeaderPosition.Left;
			}
			set { base.HeaderPosition = value; }
		}

		/// <summary>
		/// Releases the bindings and the resources used by the item.
		/// </summary>
		/// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				foreach (var binding in this.DataRepeaterBindings)
					binding.Dispose();

				this.DataRepeaterBindings.Clear();
			}

			base.Dispose(disposing);
		}

		#region IWisejControl

		string IWisejControl.AppearanceKey => AppearanceKey ?? "dataRepeaterItem";

		/// <summary>
		/// Renders the client configuration of the item.
		/// </summary>
		/// <param name="config">The configuration object.</param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.DataRepeaterItem";
			config.appearance = ((IWisejControl)this).AppearanceKey;
			config.itemIndex = this.ItemIndex;

			// null lets the client use the theme size.
			config.headerSize = this.Repeater?._itemHeaderSize;
		}

		#endregion
	}
}
