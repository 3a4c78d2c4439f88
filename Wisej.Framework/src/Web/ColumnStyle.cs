using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Wisej.Web
{
	/// <summary>
	/// Specifies the width of a column in a TableLayoutPanel.
	/// </summary>
	public class ColumnStyle : TableLayoutStyle
	{
		/// <summary>
		/// Creates a new default instance of the ColumnStyle class.
		/// </summary>
		public ColumnStyle()
			: base(new System.Windows.Forms.ColumnStyle())
		{
		}

		/// <summary>
		/// Creates a new instance of the ColumnStyle class with the specified ColumnStyle.
		/// </summary>
		public ColumnStyle(System.Windows.Forms.ColumnStyle style)
			: base(style)
		{
		}

		/// <summary>
		/// Creates a new instance of the ColumnStyle class with the specified size type.
		/// </summary>
		public ColumnStyle(SizeType sizeType)
			: base(new System.Windows.Forms.ColumnStyle((System.Windows.Forms.SizeType)sizeType))
		{
		}

		/// <summary>
		/// Creates a new instance of the ColumnStyle class with the specified size type and width.
		/// </summary>
		public ColumnStyle(SizeType sizeType, float width)
			: base(new System.Windows.Forms.ColumnStyle((System.Windows.Forms.SizeType)sizeType, width))
		{
		}

		/// <summary>
		/// Gets or sets the width of a column.
		/// </summary>
		public float Width
		{
			// _target holds the wrapped System.Windows.Forms style. The cast succeeds here because
			// every constructor of this class passes a ColumnStyle.
			get => ((System.Windows.Forms.ColumnStyle)_target).Width;
			set { ((System.Windows.Forms.ColumnStyle)_target).Width = value; }
		}

		/// <summary>
		/// Returns an explicit conversion of an object into ColumnStyle.
		/// </summary>
		public static implicit operator ColumnStyle(System.Windows.Forms.ColumnStyle value)
		{
			// Each conversion creates a new wrapper around the same native style object. Two
			// wrappers of one native style are therefore distinct objects.
			return new ColumnStyle(value);
		}

		/// <summary>
		/// Returns an explicit conversion of an object into a native System.Windows.Forms.ColumnStyle.
		/// </summary>
		public static implicit operator System.Windows.Forms.ColumnStyle(ColumnStyle value)
		{
			// The conversion to the base TableLayoutStyle comes first and returns the wrapped
			// native style. The cast to ColumnStyle then narrows it. A wrapper that holds another
			// native style type would throw InvalidCastException here.
			return (System.Windows.Forms.ColumnStyle)(System.Windows.Forms.TableLayoutStyle)(TableLayoutStyle)value;
		}
	}

	/// <summary>
	/// Specifies the height of a row in a TableLayoutPanel.
	/// </summary>
	public class RowStyle : TableLayoutStyle
	{
		/// <summary>
		/// Creates a new default instance of the RowStyle class.
		/// </summary>
		public RowStyle()
			: base(new System.Windows.Forms.RowStyle())
		{
		}

		/// <summary>
		/// Creates a new instance of the RowStyle class with the specified System.Windows.Forms.RowStyle.
		/// </summary>
		public RowStyle(System.Windows.Forms.RowStyle style)
			: base(style)
		{
		}

		/// <summary>
		/// Creates a new instance of the RowStyle class with the specified size type.
		/// </summary>
		public RowStyle(SizeType sizeType)
			: base(new System.Windows.Forms.RowStyle((System.Windows.Forms.SizeType)sizeType))
		{
		}

		/// <summary>
		/// Creates a new instance of the RowStyle class with the specified size type and height.
		/// </summary>
		public RowStyle(SizeType sizeType, float height)
			: base(new System.Windows.Forms.RowStyle((System.Windows.Forms.SizeType)sizeType, height))
		{
		}

		/// <summary>
		/// Gets or sets the height of a row.
		/// </summary>
		public float Height
		{
			// This is the same pattern as ColumnStyle.Width. Every RowStyle constructor wraps a
			// native RowStyle, so the cast holds.
			get => ((System.Windows.Forms.RowStyle)_target).Height;
			set { ((System.Windows.Forms.RowStyle)_target).Height = value; }
		}

		/// <summary>
		/// Returns an explicit conversion of an object into RowStyle.
		/// </summary>
		public static implicit operator RowStyle(System.Windows.Forms.RowStyle value)
		{
			return new RowStyle(value);
		}

		/// <summary>
		/// Returns an explicit conversion of an object into a native System.Windows.Forms.RowStyle.
		/// </summary>
		public static implicit operator System.Windows.Forms.RowStyle(RowStyle value)
		{
			// This converts through the base TableLayoutStyle to reach the wrapped native object,
			// then narrows it to a RowStyle.
			return (System.Windows.Forms.RowStyle)(System.Windows.Forms.TableLayoutStyle)(TableLayoutStyle)value;
		}
	}

	/// <summary>
	/// Represents the collection of Column styles in a TableLayoutPanel. 
	/// </summary>
	[Editor("Wisej.Design.TableLayoutPanelColStylesCollectionEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.Drawing.Design.UITypeEditor))]
	public class TableLayoutColumnStyleCollection : TableLayoutStyleCollection
	{
		// Only TableLayoutSettings creates this.
		internal TableLayoutColumnStyleCollection(System.Windows.Forms.TableLayoutColumnStyleCollection collection)
			: base(collection)
		{
		}

		/// <summary>
		/// Represents the style for a column at the specified index within the collection.
		/// </summary>
		public new ColumnStyle this[int index]
		{
			// The cast assumes the base indexer returns ColumnStyle wrappers. An element of any
			// other type throws InvalidCastException.
			get => (ColumnStyle)base[index];
			set { base[index] = value; }
		}

		/// <summary>
		/// Gets the LayoutSettings property name for the concrete class.
		/// </summary>
		internal override string PropertyName
		{
			// This must match the name of the LayoutSettings property this collection mirrors.
			get => "ColumnStyles";
		}

		/// <summary>
		/// Indicates if we are RowStyles or ColumnStyles.
		/// </summary>
		internal override bool IsRowsCollection
		{
			get => false;
		}

		/// <summary>
		/// Adds a style to the end of the collection. 
		/// </summary>
		/// <param name="colStyle">The ColumnStyle to be added to the TableLayoutColumnsStyleCollection.</param>
		/// <returns>The index of the ColumnStyle object added to the TableLayoutColumnStyleCollection.</returns>
		public int Add(ColumnStyle colStyle)
		{
			return base.Add(colStyle);
		}

		/// <summary>
		/// Determines whether the specified style is in the collection.
		/// </summary>
		/// <param name="colStyle">The ColumnStyle to locate in the TableLayoutColumnsStyleCollection.</param>
		/// <returns>true if the ColumnStyle is found in the TableLayoutColumnStyleCollection; otherwise, false.</returns>
		public bool Contains(ColumnStyle colStyle)
		{
			// Goes through the IList implementation of the base class, so the lookup follows
			// whatever matching rule that implementation applies to wrapper objects.
			return ((IList)this).Contains(colStyle);
		}

		/// <summary>
		/// Returns the index within the collection of the specified style. 
		/// </summary>
		/// <param name="colStyle">The ColumnStyle to locate in the TableLayoutColumnsStyleCollection.</param>
		/// <returns>The zero-based index of the item found in the TableLayoutColumnsStyleCollection; otherwise, -1.</returns>
		public int IndexOf(ColumnStyle colStyle)
		{
			return ((IList)this).IndexOf(colStyle);
		}

		/// <summary>
		/// Inserts the specified style into the collection at the specified index.
		/// </summary>
		/// <param name="index">The index at which to insert the style.</param>
		/// <param name="colStyle">The ColumnStyle to insert into the TableLayoutColumnsStyleCollection.</param>
		public void Insert(int index, ColumnStyle colStyle)
		{
			((IList)this).Insert(index, colStyle);
		}

		/// <summary>
		/// Removes the first occurrence of the specified colStyle from the collection.
		/// </summary>
		public void Remove(ColumnStyle colStyle)
		{
			((IList)this).Remove(colStyle);
		}
	}
}
