namespace Wisej.Web {
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Design;
	using System.Text;
    using Wisej.Base;

    /// <summary>
    /// Column of DataGridViewImageCell. The image, its layout and its alignment are stored on the
    /// cell template.
    /// </summary>
    [
    ToolboxBitmap(typeof(System.Windows.Forms.PictureBox))
    ]
    public class DataGridViewImageColumn : DataGridViewColumn {


        /// <devdoc>
        ///     Public constructor.
        /// </devdoc>
        public DataGridViewImageColumn() : base(new DataGridViewImageCell()){
        }

        // we match what DataGridViewImageColumn does.
        public override Type ValueType {
            get {
                // Falls back to string, not Image, when no ValueType has been set.
                return base.ValueType ?? typeof(string);
            }
            set {
                base.ValueType = value;
            }
        }

		/// <devdoc>
		///     The template cell that will be cloned to create new cells as rows get added.
		/// </devdoc>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override DataGridViewCell CellTemplate {
            get {
                return base.CellTemplate;
            }
            set {
                // Null throws InvalidOperationException and any other cell type throws
                // InvalidCastException, so the cast in ImageCellTemplate holds for templates set
                // here.
                if (value == null) {
                    throw new InvalidOperationException(SR.GetString(nameof(SR.DataGridViewColumn_CellTemplateRequired)));
                }
                // Verify that the cell template is of type DataGridViewImageCell
                if (!(value is DataGridViewImageCell)) {
                    throw new InvalidCastException(SR.GetString(nameof(SR.DataGridViewTypeColumn_WrongCellTemplateType), "Wisej.Web.DataGridViewImageCell"));
                }
                base.CellTemplate = value;
            }
        }


        private DataGridViewImageCell ImageCellTemplate {
            get {
                if (CellTemplate == null) {
                    throw new InvalidOperationException(SR.GetString(nameof(SR.DataGridViewColumn_CellTemplateRequired)));
                }

                return (DataGridViewImageCell)CellTemplate;
            }
        }

		/// <devdoc>
		///		Indicated the mode in which the image should be displayed.
		/// </devdoc>
        [
        DefaultValue(DataGridViewImageCellLayout.NotSet),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.DataGridView_ImageColumnCellImageLayoutDescr))
        ]
        public virtual DataGridViewImageCellLayout CellImageLayout {
            get {
                return ImageCellTemplate.ImageLayout;
            }
            set {
                ImageCellTemplate.ImageLayout = value;
            }
        }

		/// <devdoc>
		///		Indicated the alignment inside the cell in which the image should be displayed.
		/// </devdoc>
        [
        DefaultValue(DataGridViewImageCellLayout.NotSet),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.DataGridView_ImageColumnCellImageAlignmentDescr))
        ]
        public virtual DataGridViewContentAlignment CellImageAlignment {
            get {
                return ImageCellTemplate.ImageAlignment;
            }
            set {
                ImageCellTemplate.ImageAlignment = value;
            }
        }

        [
        DefaultValue(null),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.DataGridView_ImageColumnCellImageDescr))
        ]
        public virtual Image CellImage {
            get {
                // CellImage and CellImageSource share the template's Value. Setting one replaces
                // the other, and this getter returns null while Value holds a string.
                return ImageCellTemplate.Value as Image;
            }
            set {
                ImageCellTemplate.Value = value;
            }
        }

        [
        DefaultValue(null),
		SRCategory(nameof(SR.CatAppearance)),
		SRDescription(nameof(SR.DataGridView_ImageColumnCellImageSourceDescr)),
        TypeConverter("Wisej.Web.Design.ImageSourceConverter, Wisej.Web.Design"),
        Editor("Wisej.Web.Design.ImageSourceEditor, Wisej.Web.Design", typeof(UITypeEditor))
        ]
        public virtual string CellImageSource {
            get {
                // Returns null while Value holds an Image, because CellImage writes to the same
                // Value.
                return ImageCellTemplate.Value as string;
            }
            set {
                ImageCellTemplate.Value = value;
            }
        }

        /// <summary>
        /// Override the base implementation to send value of DataGridView properties that are not accessible elsewhere.
        /// </summary>
        /// <param name="config"></param>
        protected override void OnWebRender(object config) {
            // call the base render function.
            base.OnWebRender(config);

            var layout = this.CellImageLayout;
            var CellImageAlignment = this.CellImageAlignment;

            // Render the properties only if cell image layout and alignment are different 
            if(layout != DataGridViewImageCellLayout.NotSet || CellImageAlignment != DataGridViewContentAlignment.NotSet) {
                dynamic imageOptions = new Core.DynamicObject();

                // properties send to the client are camel cased - LowerCheck.
                if (layout != DataGridViewImageCellLayout.NotSet) {
                    // Only options that are not NotSet are added, so the client receives just the
                    // ones that were chosen.
                    imageOptions.layout = layout;
                }
                if (CellImageAlignment != DataGridViewContentAlignment.NotSet) {
                    imageOptions.alignment = CellImageAlignment;
                }
                ((dynamic)config).data = imageOptions;
            }
        }
    }
}
