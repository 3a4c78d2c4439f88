namespace Wisej.Web
{
	using System;
	using System.ComponentModel;
	using Wisej.Base;

	/// <summary>
	///  Specifies the position of a cell in a TableLayoutPanel
	/// </summary>
	[TypeConverter("Wisej.Design.TableLayoutPanelCellPositionTypeConverter, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public struct TableLayoutPanelCellPosition
	{
		private int _column;
		private int _row;

		/// <summary>
		///  Initializes a new TableLayoutPanelCellPosition structure.
		/// </summary>
		public TableLayoutPanelCellPosition(int column, int row)
		{
			// Minus one is accepted for both coordinates, so (-1, -1) is a valid position;
			// anything below -1 throws.
			if (row < -1)
			{
				throw new ArgumentOutOfRangeException(nameof(row), SR.GetString("InvalidArgument", row));
			}
			if (column < -1)
			{
				throw new ArgumentOutOfRangeException(nameof(column), SR.GetString("InvalidArgument", column));
			}

			// The setters below do no range check, so only this constructor enforces the lower
			// bound of -1.
			_row = row;
			_column = column;
		}

		/// <summary>
		/// The column number.
		/// </summary>
		public int Column
		{
			get { return _column; }
			set
			{
				_column = value;
			}
		}

		/// <summary>
		///  The row number.
		/// </summary>
		public int Row
		{
			get { return _row; }
			set
			{
				_row = value;
			}
		}

		/// <summary>Indicates whether a specified object is equal to the <see cref="TableLayoutPanelCellPosition" />.</summary>
		/// <param name="other">The object to compare the <see cref="TableLayoutPanelCellPosition" /> to. </param>
		/// <returns>
		///   <see langword="true" /> if the other object is a <see cref="TableLayoutPanelCellPosition" /> and is equal to the <see cref="TableLayoutPanelCellPosition" /> structure; otherwise, <see langword="false" />.</returns>
		public override bool Equals(object other)
		{
			if (!(other is TableLayoutPanelCellPosition))
			{
				return false;
			}

			TableLayoutPanelCellPosition lop2 = (TableLayoutPanelCellPosition)other;
			// Row is compared first and column second, the same order the equality operator uses.
			if (lop2._row != _row)
			{
				return false;
			}
			return lop2._column == _column;
		}

		/// <summary>Indicates whether two <see cref="TableLayoutPanelCellPosition" /> objects are equal.</summary>
		/// <param name="a">The <see cref="TableLayoutPanelCellPosition" /> to the left of the equality operator. </param>
		/// <param name="b">The <see cref="TableLayoutPanelCellPosition" /> to the right of the equality operator. </param>
		/// <returns>
		///   <see langword="true" /> if the two <see cref="TableLayoutPanelCellPosition" /> are equal; otherwise, <see langword="false" />.</returns>
		public static bool operator ==(TableLayoutPanelCellPosition a, TableLayoutPanelCellPosition b)
		{
			if (a._row != b._row)
			{
				return false;
			}
			return a._column == b._column;
		}

		/// <summary>Tests whether two <see cref="TableLayoutPanelCellPosition" /> objects are different.</summary>
		/// <param name="a">The <see cref="TableLayoutPanelCellPosition" /> to the left of the inequality operator. </param>
		/// <param name="b">The <see cref="TableLayoutPanelCellPosition" /> to the right of the inequality operator. </param>
		/// <returns>
		///   <see langword="true" /> if the two <see cref="TableLayoutPanelCellPosition" /> are different; otherwise, <see langword="false" />.</returns>
		public static bool operator !=(TableLayoutPanelCellPosition a, TableLayoutPanelCellPosition b)
		{
			return !(a == b);
		}

		/// <summary>
		///  Converts an existing <see cref="System.Windows.Forms.TableLayoutPanelCellPosition"/> to
		///  an equivalent TableLayoutPanelCellPosition struct.
		/// </summary>
		public static implicit operator TableLayoutPanelCellPosition(System.Windows.Forms.TableLayoutPanelCellPosition value)
		{
			// Goes through the checking constructor, so a Windows Forms position with a coordinate
			// below -1 throws here.
			return new TableLayoutPanelCellPosition(value.Column, value.Row);
		}

		/// <summary>
		///  Converts a TableLayoutPanelCellPosition to the equivalent <see cref="System.Windows.Forms.TableLayoutPanelCellPosition"/>
		///  windows forms struct.
		/// </summary>
		public static implicit operator System.Windows.Forms.TableLayoutPanelCellPosition(TableLayoutPanelCellPosition value)
		{
			// Copies the raw fields one to one, so a value stored through the unchecked setters is
			// passed on unchanged.
			return new System.Windows.Forms.TableLayoutPanelCellPosition(value._column, value._row);
		}

		/// <summary>Converts the value of this instance to a <see cref="T:System.String" />.</summary>
		/// <returns>A string representation of this instance.</returns>
		public override string ToString()
		{
			// Column comes first, so column 2, row 5 prints as "2,5".
			return string.Concat(_column, ",", _row);
		}

		/// <summary>
		///  Returns the hash code for this instance.
		/// </summary>
		/// <returns>The hash code.</returns>
		public override int GetHashCode()
		{
			// Hashes through the base ValueType implementation rather than combining row and
			// column explicitly.
			return base.GetHashCode();
		}
	}
}
