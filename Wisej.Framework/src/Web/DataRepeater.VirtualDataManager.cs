namespace Wisej.Web
{
	using System;
	using System.ComponentModel;
	using System.Linq;

	public partial class DataRepeater
	{
		/// <summary>
		/// A data connection abstraction for when the <see cref="DataRepeater" /> is in virtual mode.
		/// </summary>
		internal class VirtualDataManager : IDataManager
		{
			#region Public events

			/// <summary>
			/// Occurs when the current position in the list changes.
			/// </summary>
			public event EventHandler PositionChanged;

			/// <summary>
			/// Occurs when the list managed by the data manager changes.
			/// </summary>
			public event ListChangedEventHandler ListChanged;
			#endregion

			#region Private fields
			private readonly DataRepeater _owner;
			private int _count;
			private int _position = -1;
			#endregion

			#region Constructor

			/// <summary>
			/// Initializes a new instance of the <see cref="VirtualDataManager" /> class.
			/// </summary>
			/// <param name="owner">The parent repeater.</param>
			public VirtualDataManager(DataRepeater owner)
			{
				if (owner == null)
				{
					throw new ArgumentNullException("owner");
				}

				this._owner = owner;
				this._position = -1;
			}

			#endregion

			#region IDataManager members

			/// <summary>
			/// The number of items in the managed list.
			/// </summary>
			public int Count
			{
				get
				{
					return this._count;
				}
				set
				{
					// Negative or unchanged counts are ignored, so a Reset is raised only on a
					// real change.
					if (value >= 0 && value != this._count)
					{
						this._count = value;
						if (this._count > 0)
						{
							// Any new count moves the position back to the first record, or to -1
							// when empty.
							this._position = 0;
						}
						else
						{
							this._position = -1;
						}

						this.ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.Reset, this._position));
					}
				}
			}

			/// <summary>
			/// Gets or sets the index of the current item in the managed list.
			/// </summary>
			public int Position
			{
				get
				{
					return this._position;
				}
				set
				{
					// Out-of-range positions are ignored silently instead of throwing.
					if (value >= 0 && value < this._count)
					{
						this._position = value;
						this.PositionChanged?.Invoke(this, EventArgs.Empty);
					}
				}
			}

			/// <summary>
			/// Adds a new item to the list.
			/// </summary>
			public void AddNew()
			{
				// NewItemNeeded runs before the count grows, so handlers still see the old count.
				this._owner.RaiseNewItemNeeded(EventArgs.Empty);

				// Post-increment: with a count of 3 the new record becomes position 3 and the
				// count 4.
				this._position = this._count++;
				this.ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemAdded, this._position));

				this.PositionChanged?.Invoke(this, EventArgs.Empty);
			}

			[EditorBrowsable(EditorBrowsableState.Never)]
			public void CancelCurrentEdit()
			{
			}

			public void Close()
			{
			}

			public void EndCurrentEdit()
			{
			}

			public void RemoveAt(int index)
			{
				if (index >= 0 && index < this._count)
				{
					DataRepeaterAddRemoveItemsCancelEventArgs e = new DataRepeaterAddRemoveItemsCancelEventArgs(index, 1);
					this._owner.RaiseDeletingItems(e);
					if (e.Cancel)
					{
						return;
					}

					this._count--;

					// The position is kept within range. Example: count 5, position 3, deleting
					// index 1 gives position 2; deleting index 0 at position 0 keeps 0.
					if (this._count == 0)
					{
						// no more items
						this._position = -1;
						// ListChanged is raised before PositionChanged so the pool indexes are
						// invalidated before the new current record is announced.
						this.ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
						this.PositionChanged?.Invoke(this, EventArgs.Empty);
					}
					else if (index <= this._position)
					{
						// deleted current row. Switch current position
						this._position = Math.Max(this._position - 1, 0);
						this.ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
						this.PositionChanged?.Invoke(this, EventArgs.Empty);
					}
					else
					{
						this.ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
					}
				}
			}
			#endregion
		}
	}
}
