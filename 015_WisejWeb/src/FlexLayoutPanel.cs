using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

using Wisej.Base;
using Wisej.Web.Layout;

namespace Wisej.Web
{
    /// <summary>
    /// Specialized panel class which allows to build HBox and VBox containers by using the property LayoutStyle.
    /// </summary>
    /// <remarks>
    /// Set the controls PropertyName.AlignX and AlignY (i.e.: Panel.AlignX, Panel.AlignY) to set the horizontal and vertical alignment inside the panel.
    /// </remarks>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(FlexLayoutPanel))]
    [DefaultProperty("LayoutStyle")]
    [ProvideProperty("AlignX", typeof(Control))]
    [ProvideProperty("AlignY", typeof(Control))]
    [ProvideProperty("FillWeight", typeof(Control))]
    [Docking(DockingBehavior.Ask)]
    [Designer("Wisej.Web.Design.FlexLayoutPanelDesigner, Wisej.Web.Design")]
    public class FlexLayoutPanel : Panel, IExtenderProvider
    {
        internal const string PROPERTY_ALIGNX = "Panel.AlignX";
        internal const string PROPERTY_ALIGNY = "Panel.AlignY";
        internal const string PROPERTY_FILLWEIGHT = "Panel.FillWeight";

        /// <summary>
        /// Zero-initialized, so a new panel starts on the default engine until LayoutStyle is set.
        /// </summary>
        private FlexLayoutStyle _layoutStyle;
        private HorizontalAlignment _horizontalAlign;
        private VerticalAlignment _verticalAlign;
        /// <summary>
        /// Starts at 10 to match the DefaultValue attribute; a mismatch would make the designer
        /// serialize the default.
        /// </summary>
        private int _spacing = 10;

        /// <summary>
        /// Gets or sets the style of the layout to use.
        /// </summary>
        /// <value>
        /// One of the LayoutStyle values.
        /// </value>
        [SRCategory("CatLayout"), SRDescription("FlexLayoutPanelLayoutStyleDescr"), DefaultValue(FlexLayoutStyle.Default)]
        public FlexLayoutStyle LayoutStyle
        {
            get { return _layoutStyle; }
            set
            {
                // Layout runs only on a real change, so assigning the same style twice does no
                // work.
                if (_layoutStyle != value)
                {
                    _layoutStyle = value;
                    PerformLayout(this, "LayoutStyle");
                }
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment of a panel in it's parent container.
        /// </summary>
        /// <value>
        /// One of the HorizontalAlignment values
        /// </value>
        [SRCategory("CatLayout"), SRDescription("FlexLayoutPanelHorizontalAlignDescr"), DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment HorizontalAlign
        {
            get { return _horizontalAlign; }
            set
            {
                if (_horizontalAlign != value)
                {
                    _horizontalAlign = value;
                    PerformLayout(this, "HorizontalAlign");
                }
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of a panel in it's parent container.
        /// </summary>
        /// <value>
        /// One of the VerticalAlignment values
        /// </value>
        [SRCategory("CatLayout"), SRDescription("FlexLayoutPanelVerticalAlignDescr"), DefaultValue(VerticalAlignment.Top)]
        public VerticalAlignment VerticalAlign
        {
            get { return _verticalAlign; }
            set
            {
                if (_verticalAlign != value)
                {
                    _verticalAlign = value;
                    PerformLayout(this, "VerticalAlign");
                }
            }
        }

        /// <summary>
        /// Gets or sets the amount of spacing between the children.
        /// </summary>
        /// <value>
        /// The spacing between the children in pixels. Default value is 10 pixels.
        /// </value>
        [SRCategory("CatLayout"), SRDescription("FlexLayoutPanelSpacingDescr"), DefaultValue(10)]
        public int Spacing
        {
            get { return _spacing; }
            set
            {
                if (_spacing != value)
                {
                    _spacing = value;
                    // No lower bound is enforced; whatever value is stored is passed to the box
                    // engines as is.
                    this.PerformLayout(this, "Spacing");
                }
            }
        }

        /// <summary>
        /// Gets the current layout engine.
        /// </summary>
        /// <value>
        /// A LayoutEngine instance
        /// </value>
        public override Layout.LayoutEngine LayoutEngine
        {
            get
            {
                // depending on the layout style, use a VBoxLayoutEngine or
                // the HBoxLayoutEngine, or on the default LayoutEngine.
                switch (_layoutStyle)
                {
                    case FlexLayoutStyle.Vertical:
                        return Web.Layout.VBoxLayoutEngine.Instance;

                    case FlexLayoutStyle.Horizontal:
                        return Web.Layout.HBoxLayoutEngine.Instance;

                    default:
                        return base.LayoutEngine;
                }
            }
        }

        /// <summary>
        /// This is for internal use only.
        /// </summary>
        internal override System.Windows.Forms.Layout.LayoutEngine LayoutEngineInternal
        {
            // Routes internal layout through the overridden property so a change of LayoutStyle
            // also switches the engine the base class uses.
            get { return this.LayoutEngine; }
        }

        /// <summary>
        /// Gets the amount of horizontal space the control can grow. If set to 0 then the control grows only horizontally as needed to fit the additional content.
        /// </summary>
        /// <param name="control">A control.</param>
        /// <returns>
        /// The amount of grow.
        /// </returns>
        /// <remarks>Valid values are between 0 and 100.</remarks>
        [SRCategory(nameof(WisejResources.CatLayout))]
        [SRDescription(nameof(WisejResources.FlexLayoutPanelFillWeightDescr))]
        [DefaultValue(0)]
        [DisplayName("FillWeight")]
        public int GetFillWeight(Control control)
        {
            // A null control throws instead of returning the default, matching the setters.
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            // UserData is dynamic, so a missing entry reads as null and falls back to 0, meaning
            // the child takes no share of the extra space.
            return control.UserData[PROPERTY_FILLWEIGHT] ?? 0;
        }

        /// <summary>
        /// Sets the amount of horizontal space the control can grow. If set to 0 then the control grows only vertically as needed to fit the additional content.
        /// </summary>
        /// <param name="control">A control.</param>
        /// <param name="value">The amount of grow.</param>
        /// <remarks>Valid values are between 0 and 100.</remarks>
        [DisplayName("FillWeight")]
        public void SetFillWeight(Control control, int value)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            // Range is 0 to 100 inclusive; an out-of-range value throws before UserData is
            // touched, so the stored weight stays as it was.
            if (value < 0 || value > 100)
                throw new ArgumentOutOfRangeException(SR.GetString("InvalidBoundArgument", "FillWeight", value, 0, 100));

            control.UserData[PROPERTY_FILLWEIGHT] = value;

            // Layout is raised with the child as the affected control, so the box engine can
            // recompute only after the new weight is stored.
            PerformLayout(control, "FillWeight");
        }

        [SRCategory(nameof(WisejResources.CatLayout))]
        [SRDescription(nameof(WisejResources.FlexLayoutPanelFillAlignXDescr))]
        [DisplayName("AlignX")]
        public HorizontalAlignment GetAlignX(Control control)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            // An unset AlignX falls back to Left, the same value the panel's own HorizontalAlign
            // defaults to.
            return control.UserData[PROPERTY_ALIGNX] ?? HorizontalAlignment.Left;
        }

        [DisplayName("AlignX")]
        public void SetAlignX(Control control, HorizontalAlignment value)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            // Unlike FillWeight, any enum value is stored without a range check, including
            // undefined casts of HorizontalAlignment.
            control.UserData[PROPERTY_ALIGNX] = value;

            this.PerformLayout(control, "AlignX");
        }

        /// <summary>
        /// The designer finds this private method by name to decide whether AlignX is written to
        /// code; only an explicitly set value counts, even when it equals Left.
        /// </summary>
        private bool ShouldSerializeAlignX(Control control)
        {
            return control.UserData[PROPERTY_ALIGNX] != null;
        }

        /// <summary>
        /// Deleting the entry, not writing Left, makes ShouldSerializeAlignX false again so the
        /// designer drops the assignment.
        /// </summary>
        private void ResetAlignX(Control control)
        {
            control.UserData.Delete(PROPERTY_ALIGNX);

            this.PerformLayout(control, "AlignX");
        }

        [SRCategory(nameof(WisejResources.CatLayout))]
        [SRDescription(nameof(WisejResources.FlexLayoutPanelFillAlignYDescr))]
        [DisplayName("AlignY")]
        public VerticalAlignment GetAlignY(Control control)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            // An unset AlignY falls back to Top, matching the panel's VerticalAlign default.
            return control.UserData[PROPERTY_ALIGNY] ?? VerticalAlignment.Top;
        }

        [DisplayName("AlignY")]
        public void SetAlignY(Control control, VerticalAlignment value)
        {
            if (control == null)
                throw new ArgumentNullException(nameof(control));

            control.UserData[PROPERTY_ALIGNY] = value;

            this.PerformLayout(control, "AlignY");
        }

        private bool ShouldSerializeAlignY(Control control)
        {
            // Only an explicitly stored entry is serialized, so a child reset to the default
            // produces no designer code.
            return control.UserData[PROPERTY_ALIGNY] != null;
        }

        private void ResetAlignY(Control control)
        {
            // Removing the key restores the fallback in GetAlignY and stops serialization of
            // AlignY.
            control.UserData.Delete(PROPERTY_ALIGNY);

            this.PerformLayout(control, "AlignY");
        }

        /// <summary>
        /// Overridden. Returns true only if the object is a child of the <see cref="T:Wisej.Web.FlexLayoutPanel" />.
        /// </summary>
        /// <param name="obj">The object to receive the ambient property requests.</param>
        /// <returns>
        /// true if this object can provide all extender properties of this object's extender provider; otherwise, false.
        /// </returns>
        bool IExtenderProvider.CanExtend(object obj)
        {
            // Only direct children get AlignX, AlignY and FillWeight; anything that is not a
            // Control, or is nested deeper, is refused.
            var control = obj as Control;
            if (control == null)
                return false;

            return control.Parent == this;
        }
    }
}
