using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace Wisej.Web
{
    /// <summary>
    /// Represenet the collection of the BindingManagerBase objects for a Form.
    /// Here you handle each BindingManager in a collection of CurrencyManager objects
    /// for a specified Form instances data-bound properties.
    /// </summary>
    [ApiCategory("Data Binding")]
    [DefaultEvent("CollectionChanged")]
    public class BindingContext : System.Windows.Forms.BindingContext, ICollection, IEnumerable
    {
        /// <summary>
        /// Weak references let binding managers be collected while this context is alive; entries
        /// whose targets are gone are never removed, only skipped.
        /// </summary>
        private List<WeakReference<BindingManagerBase>> _managers;

        /// <summary>
        /// Initializes a new instance of the Wisej.Web.BindingContext class.
        /// </summary>             
        public BindingContext()
        {
        }

        /// <summary>
        /// Occurs when the collection is modified.
        /// </summary>
        public event CollectionChangeEventHandler CollectionChanged;

        /// <summary>
        /// Gets the collection of Wisej.Web.BindingManagerBase objects for a Wisej.Web.Form.
        /// </summary>
        /// <param name="dataSource">The data source for the binding context.</param>
        /// <returns>A Wisej.Web.BindingManagerBase for the specified data source.</returns>
        public new BindingManagerBase this[object dataSource]
        {
            get
            {
                // An indexer lookup without a member uses the empty member, the same key as a null
                // member.
                return this[dataSource, ""];
            }
        }

        /// <summary>
        /// Gets a Wisej.Web.CurrencyManager or a Wisej.Web.PropertyManager for
        /// a specified Wisej.Web.Form data-bound collection.
        /// </summary>
        /// <param name="dataSource">The data source for the binding context.</param>
        /// <param name="dataMember">The data member for the binding context.</param>
        /// <returns>A Wisej.Web.BindingManagerBase for the specified data source.</returns>
        public new BindingManagerBase this[object dataSource, string dataMember]
        {
            get
            {

                // A null member is treated as empty so both give the same manager.
                dataMember = dataMember ?? string.Empty;

                // enable custom binding managers.
                if (dataSource is ICurrencyManagerProvider cmp)
                {
                    // get the custom currency manager.
                    var cm = cmp.GetRelatedCurrencyManager(dataMember);
                    // A provider that returns null falls through to the standard manager built
                    // from the base context.
                    if (cm != null)
                        return cm;
                }

                // create a bindinga manager.
                return SafeCast(base[dataSource, dataMember]);
            }
        }

        private BindingManagerBase SafeCast(System.Windows.Forms.BindingManagerBase bindingManager)
        {
            // create the _managers collection.
            _managers = _managers ?? new List<WeakReference<BindingManagerBase>>();

            // The list object itself is the lock, so lookup and add happen as one step; its lazy
            // creation above runs outside the lock.
            lock (_managers)
            {
                // stale managers don't count.
                var w = _managers.Find(w => w.TryGetTarget(out var m) ? Equals(m, bindingManager) : false);
                BindingManagerBase m2;

                // create a new one.
                if (w == null || !w.TryGetTarget(out m2))
                {
                    // if passed a CurrencyManager or a PropertyManager.
                    if (bindingManager is System.Windows.Forms.CurrencyManager)
                        m2 = (CurrencyManager)bindingManager;
                    else if (bindingManager is System.Windows.Forms.PropertyManager)
                        m2 = (PropertyManager)bindingManager;
                    else
                        // return the original.
                        m2 = (BindingManagerBase)bindingManager;

                    // Each new manager is tracked once, so repeated lookups of the same manager
                    // reuse its entry and do not add duplicates.
                    _managers.Add(new WeakReference<BindingManagerBase>(m2));
                }

                return m2;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the current Wisej.Web.Binding
        /// Context object represents a read-only collection of Wisej.Web.BindingContext
        /// objects.
        /// </summary>
        /// <returns>true if the collection is read-only; otherwise, false.</returns>
        public new bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Raises the CollectionChanged event.
        /// </summary>        
        [EditorBrowsable(EditorBrowsableState.Never)]
        protected override void OnCollectionChanged(CollectionChangeEventArgs e)
        {
            CollectionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Adds the specified Wisej.Web.BindingManagerBase to the Wisej.Web.Binding
        /// Context.
        /// </summary>
        /// <param name="dataSource">The data source to add to the Wisej.Web.Binding
        /// Context.</param>
        /// <param name="listManager">A Wisej.Web.BindingManagerBase that represents
        /// the data source.</param>        
        protected internal void Add(object dataSource, BindingManagerBase listManager)
        {
            AddCore(dataSource, listManager);
            // Listeners are told after the manager has been added, with the data source as the
            // changed element.
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Add, dataSource));
        }

        /// <summary>
        /// Adds the specified Wisej.Web.BindingManagerBase to the Wisej.Web.Binding
        /// Context.
        /// </summary>
        /// <param name="dataSource">Data source being managed.</param>
        /// <param name="listManager">The binding manager to associate with the
        /// specified data source.</param> 
        protected virtual void AddCore(object dataSource, BindingManagerBase listManager)
        {
            base.AddCore(dataSource, (System.Windows.Forms.BindingManagerBase)listManager);
        }

        /// <summary>
        /// Clears the Wisej.Web.BindingContext.
        /// </summary>        
        protected internal void Clear()
        {
            ClearCore();
            // Clearing raises Refresh with a null element, not a Remove for each data source.
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Refresh, null));
        }

        /// <summary>
        /// Clears all the binding managers for the bound controls.
        /// </summary>       
        protected new virtual void ClearCore()
        {
            base.ClearCore();
        }

        /// <summary>
        /// Removes the data source from the Wisej.Web.BindingContext.
        /// </summary>
        /// <param name="dataSource">Data source being managed.</param>
        protected internal void Remove(object dataSource)
        {
            RemoveCore(dataSource);
            // Listeners are told after removal, with the data source as the changed element.
            OnCollectionChanged(new CollectionChangeEventArgs(CollectionChangeAction.Remove, dataSource));
        }

        /// <summary>
        /// Removes the CurrencyManager for the specified data source.
        /// </summary>
        /// <param name="dataSource">The data source that the Wisej.Web.CurrencyManager
        /// represents.</param>
        protected new virtual void RemoveCore(object dataSource)
        {
            base.RemoveCore(dataSource);
        }

        /// <summary>
        /// Switches the binding to a new Wisej.Web.BindingContext.
        /// </summary>
        /// <param name="newBindingContext">The hew Wisej.Web.BindingContext to switch
        /// to.</param>
        /// <param name="binding">The binding to receive the change.</param>
        public static void UpdateBinding(BindingContext newBindingContext, Binding binding)
        {
            System.Windows.Forms.BindingContext.UpdateBinding(newBindingContext, binding);
        }

        /// <summary>
        /// Specifies whether the binding context contains a specified data
        /// source.
        /// </summary>
        /// <param name="dataSource">The data source in question.</param>
        /// <returns>true if the context contains the data source; otherwise, false.</returns>        
        public bool Contains(object dataSource)
        {
            // Checks only the empty-member entry, the same key the single-argument indexer uses.
            return base.Contains(dataSource, "");
        }

        /// <summary>
        /// Specifies whether the binding context contains a specified data
        /// source.
        /// </summary>
        /// <param name="dataSource">The data source in question.</param>
        /// <param name="dataMember">The data member in question.</param>
        /// <returns>true if the context contains the data source and member; otherwise,
        /// false.</returns>
        public bool Contains(object dataSource, string dataMember)
        {
            return base.Contains(dataSource, dataMember);
        }

        #region ICollection

        /// <summary>
        /// Gets a value indicating whether access to the collection is synchronized
        /// (thread-safe).
        /// </summary>
        /// <returns>true if the binding context is synchronized; otherwise, false.
        /// </returns>
        bool ICollection.IsSynchronized
        {
            // Reports not synchronized even though SafeCast locks its own list; callers that share
            // the context across threads must lock SyncRoot themselves.
            get { return false; }
        }

        /// <summary>
        /// Gets an object that can be used to synchronize access to the binding
        /// context.
        /// </summary>        
        object ICollection.SyncRoot => this;

        #endregion ICollection
    }
}
