using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using System.Runtime.CompilerServices;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web;

/// <summary>
/// Manages the objects using the <see cref="Wisej.Web.BindingManagerBase.Position "/> property.
/// </summary>
[ApiCategory("Data Binding")]
public class CurrencyManager
	: BindingManagerBase
{
	private static readonly ConditionalWeakTable<System.Windows.Forms.CurrencyManager, CurrencyManager> _wrappers = new();

	private readonly System.Windows.Forms.CurrencyManager @base;
	private IList _list;
	private bool _shouldBind = true;

	/// <summary>
	/// Implicit conversions reuse one wrapper per base manager, and that wrapper subscribes to the base
	/// manager's events. A null manager throws.
	/// </summary>
	private CurrencyManager(System.Windows.Forms.CurrencyManager manager) : base(manager)
	{
		if (manager == null)
			throw new ArgumentNullException(nameof(manager));

		@base = manager;

		// hook up public events.
		@base.ListChanged += this.Manager_ListChanged;
		@base.ItemChanged += this.Manager_ItemChanged;
		@base.MetaDataChanged += this.Manager_MetaDataChanged;

		WireINotifyCollectionChanged();
	}

	/// <summary>
	/// Raised when an item has been changed.
	/// </summary>
	[SRCategory(nameof(SR.CatData))]
	new public event ItemChangedEventHandler ItemChanged;

	/// <summary>
	/// Raised when the underlying datasource has changed.
	/// </summary>
	new public event ListChangedEventHandler ListChanged;

	/// <summary>
	/// Raised when the shape of the datasource has changed.
	/// </summary>
	[SRCategory(nameof(SR.CatData))]
	new public event EventHandler MetaDataChanged;

	/// <summary>
	/// Re-raised with this wrapper as sender, using this framework's args type.
	/// </summary>
	private void Manager_ItemChanged(object sender, System.Windows.Forms.ItemChangedEventArgs e)
		=> this.ItemChanged?.Invoke(this, new ItemChangedEventArgs(e.Index));

	private void Manager_ListChanged(object sender, ListChangedEventArgs e)
	{
		// After a reset the base may hold a different list. Rewiring before forwarding makes later
		// observable notices come from the new list.
		if (e.ListChangedType == ListChangedType.Reset)
		{
			// PATCH: we create a new list after the reset operation
			// so we need to hook up to the new list events.
			this.WireINotifyCollectionChanged();
		}
		// The original args are forwarded unchanged, with this wrapper as sender.
		this.ListChanged?.Invoke(this, e);
	}

	private void Manager_MetaDataChanged(object sender, EventArgs e)
		=> this.MetaDataChanged?.Invoke(this, e);

	internal new object this[int index]
	{
		get
		{
			// The getter and setter share the same range check: 0 up to Count minus 1, otherwise
			// IndexOutOfRangeException.
			if (index < 0 || index >= this.List.Count)
				throw new IndexOutOfRangeException(SR.GetString("ListManagerNoValue", index));

			return this.List[index];
		}
		set
		{
			if (index < 0 || index >= this.List.Count)
				throw new IndexOutOfRangeException(SR.GetString("ListManagerNoValue", index));

			this.List[index] = value;
		}
	}

	/// <summary>
	/// Gets the underlying list you need to work with.
	/// </summary>
	// not implementing original API, just exposing the underlying list.
	public IList List
		=> @base.List;

	/// <summary>
	/// Update the count and reposition.
	/// </summary>
	public new void Refresh()
		=> @base.Refresh();

	/// <summary>
	/// Gets the count of managed objects.
	/// </summary>
	public override int Count
		=> @base.Count;

	/// <summary>
	/// Gets the current object.  Note that the current object may be a data row, data view, etc...
	/// </summary>
	public override object Current
		=> @base.Current;

	/// <summary>
	/// Gets the current row.  The position is zero based.
	/// <see cref="Wisej.Web.CurrencyManager.Position "/> is mapped to the controllers,
	/// so if it is set to a valid position, the form will reflect the new row.
	/// </summary>
	public override int Position
	{
		get => @base.Position;
		set => @base.Position = value;
	}

	/// <summary>
	/// Enables any bound controls by restoring their connections to the data source.
	/// </summary>
	public override void ResumeBinding()
	{
		_shouldBind = true;
		@base.ResumeBinding();
	}

	/// <summary>
	/// Disables any bound controls associated with this CurrencyManager by temporarily disconnecting them from the data source.
	/// </summary>
	public override void SuspendBinding()
	{
		// The flag only mirrors suspend and resume calls made through this wrapper.
		_shouldBind = false;
		@base.SuspendBinding();
	}

	/// <summary>
	/// Indicates whether to bind or suspend the underlying data.
	/// </summary>
	public bool ShouldBind
		=> _shouldBind;

	/// <summary>
	/// Adds a new item to the underlying data.
	/// </summary>
	public override void AddNew()
	{
		var list = @base.List;

		// PATCH: we need to create the new object
		// so Designer can gather the type for smart tag, + other stuff...
		// this really should be done in System.Windows.Forms
		if (list is IBindingList)
		{
			// call base.
			@base.AddNew();
			return;
		}

		if (list != null)
		{
			Type type = list.GetType();

			// For generic lists, the first type argument is taken as the item type. It needs a
			// public parameterless constructor, or AddNew throws InvalidOperationException.
			if (type.IsGenericType)
			{
				// Get the item type.
				Type itemType = type.GetGenericArguments()[0];
				ConstructorInfo itemCtor = itemType.GetConstructor(
						BindingFlags.Instance | BindingFlags.Public | BindingFlags.CreateInstance,
						null, Array.Empty<Type>(), null);

				if (itemCtor == null)
					throw new InvalidOperationException(string.Format(SR.BindingSourceBindingListWrapperNeedAParameterlessConstructor,
						itemType == null ? "(null)" : itemType.FullName));

				// Create a new instance and add.
				object item = itemCtor.Invoke(null);
				// The current row moves to the index Add returns. With three items, Add returns 3
				// and Position becomes 3.
				this.Position = list.Add(item);
				return;
			}
		}
		// default call.
		@base.AddNew();
	}

	/// <summary>
	/// Resets the current row from the underlying data.
	/// </summary>
	public virtual void ResetCurrentItem()
		=> this.ResetItem(this.Position);
	
	/// <summary>
	/// Resets the column from the underlying data.
	/// </summary>
	public virtual void ResetItem(int itemIndex)
		=> PlatformLayer.FireListChanged(@base, new ListChangedEventArgs(ListChangedType.ItemChanged, itemIndex));

	// Ported from BindingSource to handle "dumb" collections that don't implement IBindingList,
	// but implement INotifyCollectionChanged (Observable).
	private void WireINotifyCollectionChanged()
	{
		// if the list implements IBindingList then we don't need to do anything
		// because we will get changes from the IBindingList meachanism.
		if (@base.List is IBindingList)
			return;

		// Unhook event. 
		if (_list != @base.List)
		{
			// Detach from the previous list so notices from a replaced list are no longer
			// forwarded.
			if (_list is INotifyCollectionChanged oldList)
				oldList.CollectionChanged -= Notify_CollectionChanged;
		}

		// Hook event. 
		if (_list != @base.List)
		{
			// Remembering the hooked list keeps repeated calls from subscribing twice to the same
			// list.
			_list = @base.List;
			if (_list is INotifyCollectionChanged newList)
				newList.CollectionChanged += Notify_CollectionChanged;
		}
	}

	private void Notify_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
	{
		int newIndex = e.NewStartingIndex;
		int oldIndex = e.OldStartingIndex;

		// Any action not mapped below is reported as a reset.
		ListChangedType ct = ListChangedType.Reset;

		switch (e.Action)
		{
			case NotifyCollectionChangedAction.Remove:
				// A Remove notice can carry -1 as its new index. Falling back to the old index
				// reports where the item was deleted.
				if (newIndex == -1)
					newIndex = oldIndex;
				ct = ListChangedType.ItemDeleted;
				break;
			case NotifyCollectionChangedAction.Reset:
				ct = ListChangedType.Reset;
				break;
			case NotifyCollectionChangedAction.Add:
				ct = ListChangedType.ItemAdded;
				break;
			case NotifyCollectionChangedAction.Move:
				ct = ListChangedType.ItemMoved;
				break;
			case NotifyCollectionChangedAction.Replace:
				ct = ListChangedType.ItemChanged;
				break;
		}

		// Both indices are passed so moves report where the item came from and where it went.
		PlatformLayer.FireListChanged(@base, new ListChangedEventArgs(ct, newIndex, oldIndex));
	}

	#region Wisej.Web to System.Windows.Forms conversions

	/// <summary>
	/// Converts <see cref="CurrencyManager"/> to <see cref="CurrencyManager"/>.
	/// </summary>
	/// <param name="manager"></param>
	[SuppressMessage("Usage", "CA2225:Operator overloads have named alternates", Justification = "<Pending>")]
	public static implicit operator CurrencyManager(System.Windows.Forms.CurrencyManager manager)
		=> _wrappers.GetValue(manager, m => new CurrencyManager(m));

	/// <summary>
	/// Converts <see cref="CurrencyManager"/> to <see cref="CurrencyManager"/>.
	/// </summary>
	/// <param name="wrapper"></param>
	[SuppressMessage("Usage", "CA2225:Operator overloads have named alternates", Justification = "<Pending>")]
	public static implicit operator System.Windows.Forms.CurrencyManager(CurrencyManager wrapper)
		=> wrapper.@base;

	/// <summary>
	/// Converts <see cref="CurrencyManager"/> to <see cref="CurrencyManager"/>.
	/// </summary>
	/// <param name="manager"></param>
	[SuppressMessage("Usage", "CA2225:Operator overloads have named alternates", Justification = "<Pending>")]
	public static implicit operator CurrencyManager(System.Windows.Forms.BindingManagerBase manager)
		=> _wrappers.GetValue((System.Windows.Forms.CurrencyManager)manager, m => new CurrencyManager(m));

	#endregion
}
