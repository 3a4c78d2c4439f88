using System;
using System.ComponentModel;
using System.Globalization;
using Wisej.Base;

namespace Wisej.Web
{
    /// <summary>
    /// Contains properties for a MDI Client's Tab control.
    /// </summary>
    [TypeConverter(typeof(MdiTabProperties.ExpandableObjectConverter))]
    public class MdiTabProperties
    {
        #region Fields

        /// <summary>
        /// The form whose MDI client tab view receives every change; Update dereferences it, so it
        /// must not be null.
        /// </summary>
        private Form owner = null;
        private TabAlignment _alignment = TabAlignment.Top;
        /// <summary>
        /// Records that Orientation was set directly, so a later Alignment change keeps that value
        /// instead of deriving one.
        /// </summary>
        private bool _orientationSet;
        private Orientation _orientation;
        private System.Drawing.Color _backColor;
        private TabSizeMode _sizeMode = TabSizeMode.Normal;
        private bool _showThumbnails = true;
        private bool _showMdiChildMenu;
        private BorderStyle _borderStyle = BorderStyle.Solid;

        #endregion

        #region Constructor

        public MdiTabProperties(Form owner)
        {
            this.owner = owner;
        }

        #endregion

        #region Settings

        /// <summary>
        /// Gets or sets a value indicating whether the MDI Client's Tab shows thumbnails or just the text.
        /// </summary>
        [DefaultValue(true)]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.MdiTabPropertiesShowThumbnailsDescr))]
        public bool ShowThumbnails
        {
            get
            {
                return _showThumbnails;
            }
            set
            {
                if (_showThumbnails != value)
                {
                    _showThumbnails = value;
                    this.Update();
                }
            }
        } // ShowThumbnails

        /// <summary>
        /// Gets or sets a value indicating whether the MDI Client's Tab shows the menus of the MDI child forms.
        /// </summary>
        [DefaultValue(false)]
        [SRCategory(nameof(SR.CatAppearance))]
        public bool ShowMdiChildMenu
        {
            get
            {
                return _showMdiChildMenu;
            }
            set
            {
                if (_showMdiChildMenu != value)
                {
                    _showMdiChildMenu = value;
                    this.Update();
                }
            }
        } // ShowMdiChildMenu

        /// <devdoc>
        ///    <para>Indicates the edge of the TabControl on which tabs are aligned.</para>
        /// </devdoc>
        [SRCategory(nameof(SR.CatAppearance))]
        [Localizable(true)]
        [DefaultValue(TabAlignment.Top)]
        [SRDescription(nameof(SR.TabBaseAlignmentDescr))]
        public TabAlignment Alignment
        {
            get
            {
                return _alignment;
            }

            set
            {
                if (_alignment != value)
                {
                    _alignment = value;
                    // Orientation follows alignment only while it has not been set directly.
                    if (!ShouldSerializeOrientation())
                    {
                        ResetOrientation();
                    }
                    Update();
                }
            }
        }

        /// <devdoc>
        ///    <para> Gets 
        ///       or sets the tab orientation.</para>
        /// </devdoc>
        [Localizable(true)]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.TabControlOrientationDescr))]
        public Orientation Orientation
        {
            get
            {
                return _orientation;
            }
            set
            {
                if (_orientation != value)
                {
                    _orientation = value;
                    // The flag is set even when ResetOrientation is the caller; ResetOrientation
                    // clears it again afterwards.
                    _orientationSet = true;

                    this.Update();
                }
            }
        }


        /// <devdoc>
        ///  This function will return true if the orientation has been set explicitly.
        /// </devdoc>
        private bool ShouldSerializeOrientation()
        {
            return _orientationSet;
        }

        /// <devdoc>
        ///  This function will reset orientation to the value that matches the alignment.
        /// </devdoc>
        private void ResetOrientation()
        {
            // Left and Right give Vertical, Top and Bottom give Horizontal. Assigning through the
            // property also pushes the change to the tabs.
            this.Orientation = (this.Alignment == TabAlignment.Left || this.Alignment == TabAlignment.Right) ? Orientation.Vertical : Orientation.Horizontal;
            // Cleared after the assignment because the Orientation setter has just set it to true.
            _orientationSet = false;
        }

        /// <summary>
        ///     BorderStyle for this control.  The default is BorderStyle.Solid.
        /// </summary>
        [DefaultValue(BorderStyle.Solid)]
        [SRCategory(nameof(SR.CatAppearance))]
        [SRDescription(nameof(SR.PanelBorderStyleDescr))]
        public virtual BorderStyle BorderStyle
        {
            get
            {
                return _borderStyle;
            }
            set
            {
                if (_borderStyle != value)
                {
                    _borderStyle = value;
                    this.Update();
                }
            }
        } // BorderStyle


        /// <summary>
        /// Gets or sets the background color of the tabs.
        /// </summary>
        [
        SRCategory(nameof(SR.CatAppearance)),
        SRDescription(nameof(SR.ControlBackColorDescr))
        ]
        public System.Drawing.Color BackColor
        {
            get
            {
                return _backColor;
            }
            set
            {
                if (_backColor != value)
                {
                    _backColor = value;
                    this.Update();
                }
            }
        }

        /// <devdoc>
        ///    <para>Indicates whether the BackColor property should be persisted.</para>
        /// </devdoc>
        private bool ShouldSerializeBackColor()
        {
            // An empty color counts as unset and is left out of serialization.
            return !_backColor.IsEmpty;
        }

        /// <devdoc>
        ///    <para>Resets the BackColor property to its default value.</para>
        /// </devdoc>
        private void ResetBackColor()
        {
            // Writes the field directly, so the tabs are not updated until another property
            // changes.
            _backColor = System.Drawing.Color.Empty;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the size of the tabs are adjusted automatically or manually.
        /// </summary>
        /// <value>
        ///     One of the <see cref="Wisej.Web.TabSizeMode"/> values. The default is <see cref="Wisej.Web.TabSizeMode.Normal"/>.
        /// </value>
        [DefaultValue(TabSizeMode.Normal)]
        [SRCategory(nameof(SR.CatBehavior))]
        [SRDescription(nameof(SR.TabBaseSizeModeDescr))]
        public TabSizeMode SizeMode
        {
            get
            {
                return _sizeMode;
            }
            set
            {
                if (_sizeMode != value)
                {
                    _sizeMode = value;
                    this.Update();
                }
            }
        } // SizeMode

        /// <summary>
        /// Updates the underlying tabs.
        /// </summary>
        private void Update()
        {
            // Before an MDI client exists nothing is pushed; the values stay stored and are copied
            // over whenever a later change calls this.
            if (this.owner.MdiClient != null)
            {
                // The cast throws if the client's tab control is of another type.
                var mdi = (MdiClient.TabMdiView)this.owner.MdiClient.TabControl;
                // All settings are copied on every change, not only the one that changed, so the
                // view always matches this object in full.
                mdi.SizeMode = SizeMode;
                mdi.Alignment = Alignment;
                mdi.BackColor = BackColor;
                mdi.Orientation = Orientation;
                mdi.BorderStyle = BorderStyle;
                mdi.ShowThumbnails = ShowThumbnails;
                mdi.ShowMdiChildMenu = ShowMdiChildMenu;

                // Refreshes the owning form after the tab view has been changed.
                this.owner.Update();
            }
        }

        internal class ExpandableObjectConverter : System.ComponentModel.ExpandableObjectConverter
        {
            public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
            {
                // Shows a fixed placeholder in place of a text summary of the settings; other
                // conversions use the base behavior.
                if (destinationType == typeof(string))
                    return "(...)";
                else
                    return base.ConvertTo(context, culture, value, destinationType);
            }
        }

        #endregion

    }
}
