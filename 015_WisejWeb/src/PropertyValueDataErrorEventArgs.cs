/*
 * Pairs the grid item being changed with an exception, both set once at construction.
 */
using System;
using System.ComponentModel;

namespace Wisej.Web
{
    public class PropertyValueDataErrorEventArgs : System.ComponentModel.CancelEventArgs
    {
        /// <summary>
        /// The parameterless base constructor runs, so the inherited Cancel flag starts as false.
        /// </summary>
        public PropertyValueDataErrorEventArgs(GridItem changingItem, Exception exception) 
        {
            Exception = exception;
            ChangingItem = changingItem;
        }

        public GridItem ChangingItem { get; private set; }

        public Exception Exception { get; private set; }
    }
}
