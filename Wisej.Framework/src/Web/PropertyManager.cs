/*
 * Binding manager for a single bound object that wraps a Windows Forms PropertyManager. Current
 * item, edit and suspend calls go to the wrapped instance, while the list-style members are fixed
 * at a count of 1 and position 0. Implicit conversions move between the two types, reusing a
 * cached wrapper per wrapped manager.
 */
namespace Wisej.Web
{

	using System;
	using System.ComponentModel;
	using System.Runtime.CompilerServices;
	using System.Windows.Forms;
	using Wisej.Base;
	using Wisej.Core;

	[ApiCategory("Data Binding")]
	public class PropertyManager : BindingManagerBase
	{
		/// <summary>
		/// Weak keys let an entry disappear once its manager is garbage-collected, so the cache
		/// does not extend the manager's lifetime.
		/// </summary>
		private static readonly ConditionalWeakTable<System.Windows.Forms.PropertyManager, PropertyManager> _wrappers =
			new ConditionalWeakTable<System.Windows.Forms.PropertyManager, PropertyManager>();

		private System.Windows.Forms.PropertyManager @base;

		public PropertyManager() : this(new System.Windows.Forms.PropertyManager()) { }

		private PropertyManager(System.Windows.Forms.PropertyManager manager) : base(manager)
		{
			if (manager == null)
			{
				throw new ArgumentNullException("manager");
			}
			@base = manager;
		}

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int Count => 1;

		public override object Current => @base.Current;

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override int Position { get => 0; set { } }

		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void AddNew()
		{
			throw new NotSupportedException(SR.GetString("DataBindingAddNewNotSupportedOnPropertyManager"));
		}
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void RemoveAt(int index)
		{
			throw new NotSupportedException(SR.GetString("DataBindingRemoveAtNotSupportedOnPropertyManager"));
		}

		public override void CancelCurrentEdit()
		{
			@base.CancelCurrentEdit();
		}
		public override void EndCurrentEdit()
		{
			@base.EndCurrentEdit();
		}
		public override void ResumeBinding()
		{
			@base.ResumeBinding();
		}
		public override void SuspendBinding()
		{
			@base.SuspendBinding();
		}

		public virtual void ResetCurrentItem()
		{
			Wisej.Base.PlatformLayer.FireCurrentItemChanged(@base);
		}

		/// <summary>
		/// Each manager is wrapped once; later conversions return the same wrapper, so repeated
		/// lookups add no more handlers to the manager.
		/// </summary>
		public static implicit operator PropertyManager(System.Windows.Forms.PropertyManager manager)
		{
			// GetValue throws ArgumentNullException for a null manager.
			return _wrappers.GetValue(manager, m => new PropertyManager(m));
		}
		public static implicit operator System.Windows.Forms.PropertyManager(PropertyManager wrapper)
		{
			return wrapper.@base;
		}

		public static implicit operator PropertyManager(System.Windows.Forms.BindingManagerBase manager)
		{
			// The cast throws InvalidCastException when the manager is not a Windows Forms
			// PropertyManager, such as a CurrencyManager.
			return _wrappers.GetValue((System.Windows.Forms.PropertyManager)manager, m => new PropertyManager(m));
		}

	}

}
