using System;

namespace Wisej.Web
{
    /// <summary>
    /// Event data naming the single item an event concerns; the item cannot be changed after
    /// construction.
    /// </summary>
    [ApiCategory("Containers/DataRepeater")]
    public class DataRepeaterItemEventArgs : EventArgs
    {
        #region Contructors

        /// <summary>
        /// Throws ArgumentNullException when item is null, so DataRepeaterItem is never null after
        /// construction.
        /// </summary>
        public DataRepeaterItemEventArgs(DataRepeaterItem item)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }
            this.DataRepeaterItem = item;
        }

        #endregion

        #region Fields

        #endregion

        #region Properties

        public DataRepeaterItem DataRepeaterItem { get; private set; }

        #endregion
    }

    [ApiCategory("Containers/DataRepeater")]
    public class DataRepeaterItemValueEventArgs : EventArgs
    {
        #region Contructors

        /// <summary>
        /// Rejects a negative index, a null control and a null or empty property name before any
        /// field is set, so a handler never receives an instance missing any of these.
        /// </summary>
        public DataRepeaterItemValueEventArgs(int itemIndex, Control control, string propertyName, Object value)
        {
            if (itemIndex < 0)
            {
                throw new ArgumentOutOfRangeException("itemIndex");
            }
            if (control == null)
            {
                throw new ArgumentNullException("control");
            }
            // An empty name is reported as ArgumentNullException, the same as null, not as
            // ArgumentException.
            if (propertyName == null || propertyName == "")
            {
                throw new ArgumentNullException("propertyName");
            }
            this.ItemIndex = itemIndex;
            this.Control = control;
            this.PropertyName = propertyName;
            // Value is the only argument left unchecked and may be null; it stays settable so a
            // handler can replace it with the converted or filled value.
            this.Value = value;
        }

        #endregion

        #region Fields

        #endregion

        #region Properties

        /// <summary>
        /// Gets the item index.
        /// </summary>
        /// <value>index.</value>
        public int ItemIndex { get; private set; }

        /// <summary>
        /// Gets the control whose property needs to be converted or filled.
        /// </summary>
        /// <value>control.</value>
        public Control Control { get; private set; }

        /// <summary>
        /// Gets the name of the property whose value needs to be converted or filled.
        /// </summary>
        /// <value>name.</value>
        public String PropertyName { get; private set; }

        /// <summary>
        /// Gets or sets the input value or the value that got converted.
        /// </summary>
        /// <value>value.</value>
        public Object Value { get; set; }

        #endregion

    }

    /// <summary>
    /// Handled starts false; a handler that copies Source into Target itself can set it to true.
    /// </summary>
    [ApiCategory("Containers/DataRepeater")]
    public class DataRepeaterItemCloneEventArgs : EventArgs
    {
        #region Contructors

        /// <summary>
        /// Target is not set here and starts null; only Source is required.
        /// </summary>
        public DataRepeaterItemCloneEventArgs(DataRepeaterItem source)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source");
            }
            this.Source = source;
        }

        #endregion

        #region Fields

        #endregion

        #region Properties

        /// <summary>
        /// Gets the source DataRepeateItem that will be cloned.
        /// </summary>
        /// <value>source.</value>
        public DataRepeaterItem Source { get; private set; }

        /// <summary>
        /// Gets or sets the target DataRepeateItem that will receive the clone.
        /// </summary>
        /// <value>target.</value>
        public DataRepeaterItem Target { get; set; }

        /// <summary>
        /// Gets or sets the value indicating if the cloning was handled.
        /// </summary>
        /// <value>value.</value>
        public Boolean Handled { get; set; }

        #endregion
    }
}
