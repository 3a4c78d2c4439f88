/*
 * Keeps a combo box's item height equal to a stored value by sending the native CB_SETITEMHEIGHT
 * message whenever that value changes, the control is resized or its window handle is created.
 * Until a height is assigned, _itemHeight stays -1 and the getter reports the base height.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Wisej.ThemeBuilder.Controls
{
    // this is a class to let us change the itemheight of a ownerdrawn combobox using designer. 
    class OwnerDrawnComboBox : ComboBox
    {

        #region Native Methods
        [System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SendMessage")]
        static extern IntPtr SendMessage(
        IntPtr hWnd,
        uint Msg,
        int wParam,
        int lParam
        );

        private const int CB_SETITEMHEIGHT = 0x153;

        #endregion
        private int _itemHeight = -1;

        [DefaultValue(0)]
        public new  int ItemHeight
        {
            get
            {
                // -1 means no height has been assigned; assigning -1 again switches back to the
                // base value.
                if (_itemHeight != -1)
                    return _itemHeight;
                else
                    return base.ItemHeight;
            }
            set
            {
                if (_itemHeight != value)
                {
                    _itemHeight = value;
                    UpdateItemHeight();
                }
            }
        }
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The stored height is sent again after each resize.
            UpdateItemHeight();
        }
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateItemHeight();
        }
        private void UpdateItemHeight()
        {
            // Without a window handle there is nothing to send to; OnHandleCreated applies the
            // height once the handle exists.
            if (this.IsHandleCreated)
            {
                // A wParam of -1 tells CB_SETITEMHEIGHT to set the height of the selection field
                // rather than of a list item.
                SendMessage(this.Handle, CB_SETITEMHEIGHT, -1, ItemHeight);
            }
        }
    }
}
