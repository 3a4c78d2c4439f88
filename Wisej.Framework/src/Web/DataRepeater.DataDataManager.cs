using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using Wisej.Base;

namespace Wisej.Web
{
	using Wisej.Core;

	public partial class DataRepeater
	{
		/// <summary>
		/// A data connection abstraction based on a <see cref="CurrencyManager" /> binding.
		/// </summary>
		internal class DataDataManager : IDataManager
		{
			#region Private fields
			private readonly DataRepeater owner;
			private CurrencyManager _currencyManager;
			private PropertyDescriptorCollection properties;
			private BitState32 state;

			private const int STATE_DATASOURCEINITHOOKED = 0x00000001;
			private const int STATE_LISTCHANGERAISED = 0x00000002;
			private const int STATE_NOTIFYLISTCHANGED = 0x00000004;
			#endregion

			#region Constructors

			/// <summary>
			/// Initializes a new instance of the <see cref="DataDataManager" /> class.
			/// </summary>
			/// <param name="owner">The parent repeater.</param>
			public DataDataManager(DataRepeater owner)
			{
				if (owner == null)
				{
					throw new ArgumentNullException("owner");
				}
				this.owner = owner;
				this.state[STATE_NOTIFYLISTCHANGED] = true;

				var ds = owner.DataSource as ISupportInitializeNotification;
				// Waits for a data source that is still initializing; binding to it earlier would
				// give an incomplete currency manager.
				if (ds == null || ds.IsInitialized)
				{
					DataSource_Initialized(this, EventArgs.Empty);
				}
				else
				{
					// This is the not-initialized case, so the inner check is always true here.
					if (ds.IsInitialized == false)
					{
						ds.Initialized += DataSource_Initialized;
						this.state[STATE_DATASOURCEINITHOOKED] = true;
					}
				}
			}

			#endregion
			#region Events

			/// <summary>
			/// Occurs when the current position in the list changes.
			/// </summary>
			public event EventHandler PositionChanged;

			/// <summary>
			/// Occurs when the list managed by the data manager changes.
			/// </summary>
			public event ListChangedEventHandler ListChanged;
			#endregion

			#region Support Methods

			private void DataSource_Initialized(object sender, EventArgs e)
			{
				Application.RunInContext(this.owner, () =>
				{
					var owner = this.owner;

					// The owner must already have a BindingContext; SetDataConnection returns
					// earlier when it is null.
					this._currencyManager = owner.BindingContext[owner.DataSource, owner.DataMember] as CurrencyManager;
					if (this._currencyManager != null)
					{
						this.properties = this._currencyManager.GetItemProperties();

						this._currencyManager.ListChanged += Currency_ListChanged;
						this._currencyManager.PositionChanged += Currency_PositionChanged;
					}

					// Clears the pool and raises an initial Reset, which builds the first page of
					// panels.
					this.owner.ResetItems(true);
				});
			}

			private void Currency_ListChanged(object sender, ListChangedEventArgs e)
			{
				switch (e.ListChangedType)
				{
					case ListChangedType.PropertyDescriptorAdded:
					case ListChangedType.PropertyDescriptorDeleted:
						// The cached descriptors are refreshed even while notifications are muted,
						// so GetField stays current.
						this.properties = this._currencyManager.GetItemProperties();
						break;
				}

				// Muted during EndCurrentEdit, so committing an edit does not rebuild or refresh
				// panels.
				if (!this.state[STATE_NOTIFYLISTCHANGED])
					return;

				Application.RunInContext(this.owner, () =>
				{
					this.ListChanged?.Invoke(this, e);
					// Tells AddNew and RemoveAt that the currency manager raised its own event, so
					// they must not raise a second one.
					this.state[STATE_LISTCHANGERAISED] = true;
				});
			}

			private void Currency_PositionChanged(object sender, EventArgs e)
			{
				Application.RunInContext(this.owner, () =>
				{
					this.PositionChanged?.Invoke(this, e);
				});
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
					return this._currencyManager?.Count ?? 0;
				}
				set
				{
					throw new InvalidOperationException(SR.GetString("DataRepeaterCannotSetItemCountWhenDataBound"));
				}
			}

			/// <summary>
			/// Gets or sets the index of the current item in the managed list.
			/// </summary>
			public int Position
			{
				get
				{
					return this._currencyManager?.Position ?? -1;
				}
				set
				{
					// Throws a NullReferenceException when the data source produced no currency
					// manager.
					this._currencyManager.Position = value;
				}
			}

			/// <summary>
			/// Adds a new item to the list.
			/// </summary>
			public void AddNew()
			{
				this.state[STATE_LISTCHANGERAISED] = false;
				this._currencyManager.AddNew();

				// CurrencyManager doesn't always raise a ItemAdded event after a AddNew(), so raise it manually here.
				if (!this.state[STATE_LISTCHANGERAISED])
				{
					// Assumes the new row was appended at the end.
					var index = this.Count - 1;
					this.ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemAdded, index));
					this.PositionChanged?.Invoke(this, System.EventArgs.Empty);
				}
			}

			public void CancelCurrentEdit()
			{
				this._currencyManager.CancelCurrentEdit();
			}

			public void Close()
			{
				var dataSource = this.owner.DataSource as ISupportInitializeNotification;
				if (dataSource != null)
				{
					if (this.state[STATE_DATASOURCEINITHOOKED])
					{
						dataSource.Initialized -= DataSource_Initialized;
						this.state[STATE_DATASOURCEINITHOOKED] = false;
					}
				}
				var currencyManager = this._currencyManager;

				if (currencyManager != null)
				{
					currencyManager.PositionChanged -= Currency_PositionChanged;
					currencyManager.ListChanged -= Currency_ListChanged;
					this._currencyManager = null;
				}
			}

			public void EndCurrentEdit()
			{
				// Notifications are restored in finally even when the commit throws.
				this.state[STATE_NOTIFYLISTCHANGED] = false;
				try
				{
					this._currencyManager.EndCurrentEdit();
				}
				finally
				{
					this.state[STATE_NOTIFYLISTCHANGED] = true;
				}
			}

			public void RemoveAt(int index)
			{
				// Cleared before the cancelable event, so a cancelled delete leaves no stale flag.
				this.state[STATE_LISTCHANGERAISED] = false;
				var e = new DataRepeaterAddRemoveItemsCancelEventArgs(index, 1);
				this.owner.RaiseDeletingItems(e);
				if (e.Cancel)
				{
					return;
				}
				this._currencyManager.RemoveAt(index);

				// Currency_ListChanged doesn't always raise a ItemDeleted event
				// after a RemoveAt(), so raise it manually here.
				if (!this.state[STATE_LISTCHANGERAISED])
				{
					this.ListChanged?.Invoke(this, new ListChangedEventArgs(ListChangedType.ItemDeleted, index));
					this.PositionChanged?.Invoke(this, EventArgs.Empty);
				}
			}

			public PropertyDescriptor GetField(string fieldName)
			{
				// Returns null for unknown field names, and callers treat that as unbound.
				return this.properties[fieldName];
			}

			public object GetRow(int rowIndex)
			{
				return this._currencyManager.List[rowIndex];
			}
			#endregion
		}
	}
}
