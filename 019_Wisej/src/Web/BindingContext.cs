using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;

namespace Wisej.Web {
	/// <summary>
	/// <see cref="System.Windows.Forms.BindingContext"/> implementation.
	/// </summary>
	[DefaultEvent("CollectionChanged")]
	public class BindingContext : System.Windows.Forms.BindingContext {
		/// <summary>
		/// Provides access to the <see cref="BindingManagerBase"/> for the collection at dataSource. If the data source doesn't implement IList, a BindingManagerBase is returned that represents the dataSource, and the binding manager is mapped to a dataSource that is the container of the property descriptor, with the IList implementation. For example, the string "Shippers.CompanyName" would retrieve the CurrencyManager for the "Shippers" table in a data set, whereas the string "Shippers" would retrieve a PropertyManager that holds the IList implementation of the "Shippers" table in a data set.
		/// </summary>
		public BindingManagerBase this[object dataSource] {
			get {
				// An empty data member selects the manager for the data source itself, the same
				// key that Contains(dataSource) checks.
				return SafeCast(base[dataSource, ""]);
			}
		}

		/// <summary>
		/// Provides access to the <see cref="BindingManagerBase"/> for the collection at dataSource. If the data source doesn't implement IList, a BindingManagerBase is returned that represents the dataSource, and the binding manager is mapped to a dataSource that is the container of the property descriptor, with the IList implementation. For example, the string "Shippers.CompanyName" would retrieve the CurrencyManager for the "Shippers" table in a data set, whereas the string "Shippers" would retrieve a PropertyManager that holds the IList implementation of the "Shippers" table in a data set.
		/// </summary>
		public BindingManagerBase this[object dataSource, string dataMember] {
			get {
				return SafeCast(base[dataSource, dataMember]);
			}
		}

		/// <summary>
		/// Picks the most derived wrapper so callers can downcast to CurrencyManager or
		/// PropertyManager.
		/// </summary>
		private BindingManagerBase SafeCast(System.Windows.Forms.BindingManagerBase bindingManager) {
			if (bindingManager is System.Windows.Forms.CurrencyManager) {
				// Every lookup builds a new wrapper. Events and ShouldBind are therefore not
				// shared between two lookups of the same source.
				return (CurrencyManager)bindingManager;
			}
			else if (bindingManager is System.Windows.Forms.PropertyManager) {
				return (PropertyManager)bindingManager;
			}
			// Other managers go through the BindingManagerBase conversion, and a null manager
			// yields null.
			return (BindingManagerBase)bindingManager;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="BindingContext"/> collection is read-only.
		/// </summary>
		public bool IsReadOnly {
			get {
				// Always false, whatever the base class reports.
				return false;
			}
		}

		/// <summary>
		/// Returns a value indicting wheter a <see cref="BindingManagerBase"/> exists for the specified data source.
		/// </summary>
		public bool Contains(object dataSource) {
			// Uses "" as the member, matching the single-argument indexer.
			return base.Contains(dataSource, "");
		}

		/// <summary>
		/// Returns a value indicting wheter a <see cref="BindingManagerBase"/> exists for the specified data source and data member.
		/// </summary>
		public bool Contains(object dataSource, string dataMember) {
			return base.Contains(dataSource, dataMember);
		}

		/// <summary>
		/// Updates a binding for a specific control and <see cref="BindingManagerBase"/> for a specific <see cref="BindingContext"/>.
		/// </summary>
		public static void UpdateBinding(BindingContext newBindingContext, Binding binding) {
			// The Wisej types derive from the WinForms ones, so they pass straight through.
			System.Windows.Forms.BindingContext.UpdateBinding(newBindingContext, binding);
		}
	}
}
