namespace Wisej.Web
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing.Design;

	/// <summary>
	///  Collection of <see cref="RowStyle"/> objects.
	/// </summary>
	[Editor("Wisej.Design.TableLayoutPanelRowStylesCollectionEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
	public class TableLayoutRowStyleCollection : TableLayoutStyleCollection
	{
		/// <summary>
		/// Wraps the Windows Forms collection, so reads and writes go straight to that live list
		/// instead of a copy.
		/// </summary>
		internal TableLayoutRowStyleCollection(System.Windows.Forms.TableLayoutRowStyleCollection collection)
			: base(collection)
		{
		}

		/// <summary>Gets or sets the <see cref="RowStyle" /> at the specified zero-based index within the collection.</summary>
		/// <param name="index">The zero-based index of the <see cref="RowStyle" /> to retrieve or set. </param>
		/// <returns>A <see cref="RowStyle" /> representing the <see cref="RowStyle" /> at the specified zero-based index within the collection.</returns>
		public RowStyle this[int index]
		{
			// The cast throws InvalidCastException if the wrapped list yields a ColumnStyle at
			// this index.
			get { return (RowStyle)base[index]; }
			set { base[index] = value; }
		}

		internal override string PropertyName
		{
			// The owning table uses this name to tell which of its two style collections is being
			// edited.
			get { return "RowStyles"; }
		}

		internal override bool IsRowsCollection
		{
			get { return true; }
		}

		/// <summary>
		///  Adds a <see cref="RowStyle"/> to the collection.
		/// </summary>
		/// <param name="rowStyle">The style to add.</param>
		/// <returns>The index of the added style.</returns>
		public int Add(RowStyle rowStyle)
		{
			return base.Add(rowStyle);
		}

		/// <summary>
		///  Determines whether the collection contains the <see cref="RowStyle"/>.
		/// </summary>
		/// <param name="rowStyle">The style to locate.</param>
		/// <returns>true if the style is found; otherwise, false.</returns>
		public bool Contains(RowStyle rowStyle)
		{
			// Goes through the IList path so the RowStyle is unwrapped to its Windows Forms target
			// before the lookup.
			return ((IList)this).Contains(rowStyle);
		}

		/// <summary>
		///  Returns the index of the <see cref="RowStyle"/>.
		/// </summary>
		/// <param name="rowStyle">The style to locate.</param>
		/// <returns>The index of the style, or -1.</returns>
		public int IndexOf(RowStyle rowStyle)
		{
			// Returns -1 when the unwrapped target is not in the wrapped list.
			return ((IList)this).IndexOf(rowStyle);
		}

		/// <summary>
		///  Inserts a <see cref="RowStyle"/> at the specified index.
		/// </summary>
		/// <param name="index">The index at which to insert.</param>
		/// <param name="rowStyle">The style to insert.</param>
		public void Insert(int index, RowStyle rowStyle)
		{
			((IList)this).Insert(index, rowStyle);
		}

		/// <summary>
		///  Removes the <see cref="RowStyle"/> from the collection.
		/// </summary>
		/// <param name="rowStyle">The style to remove.</param>
		public void Remove(RowStyle rowStyle)
		{
			((IList)this).Remove(rowStyle);
		}
	}
}
