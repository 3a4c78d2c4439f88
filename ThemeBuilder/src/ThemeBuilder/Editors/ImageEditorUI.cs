/*
 * A dialog for choosing an image value for a theme property. The value comes from a file, a pasted
 * clipboard image, a base64 string, a URL, or, when shown, the theme's own image list. Each input
 * path writes the chosen string into _selectedImage and clears the text boxes it replaces.
 * LoadImagePreview rebuilds the picture box from that string through ThemeUtils.ImageFromString.
 * File and clipboard imports store the preview as base64, while the URL path keeps the link text.
 * Clipboard screenshots in Format17 are decoded by reading the raw DIB header and wrapping the
 * pinned pixel bytes in a Bitmap. Dialog bounds are restored on Load and saved on FormClosing.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Wisej.Design;
using Wisej.ThemeBuilder.Descriptors;
using Wisej.ThemeBuilder.Properties;

namespace Wisej.ThemeBuilder.Editors {
    internal class ImageEditorUI : Form {

        /// <summary>
        /// Starts empty, so the first non-empty assignment through SelectedImage counts as a
        /// change.
        /// </summary>
        private string _selectedImage = "";
        /// <summary>
        /// Static, so the file-type filter picked in one dialog is reused by later dialogs in the
        /// same process; it is updated only when a file is accepted.
        /// </summary>
        private static int lastFilterIndex;

        private IContainer components;
        private Button btnCancel;
        private Button btnOk;
        private TabControl tabControl;
        private TabPage tabPicker;
        private TabPage tabThemeImages;
        private Button buttonBrowseFile;
        private Label label1;
        private TextBox imageBase64;
        private TextBox imageUrl;
        private TextBox imageFile;
        private PictureBox pictureBox;
        private Button buttonPaste;
        private Label label3;
        private Label label2;
        private ImageList themeImages;
        private TableLayoutPanel tableLayoutPanel1;
        private Panel panel1;

        public ImageEditorUI() {

            this.InitializeComponent();
        }

        /// <summary>
        /// A null context hides the theme images tab. A ThemePropertyDescriptor shows it for every
        /// property type except Image. Any other descriptor leaves ShowThemeImages at its default
        /// of false.
        /// </summary>
        public ImageEditorUI(ITypeDescriptorContext context) : this() {

            if (context == null) {
                this.ShowThemeImages = false;
                return;
            }

            if (context.PropertyDescriptor is ThemePropertyDescriptor descriptor) {

                this.ShowThemeImages = descriptor.Type != ThemePropertyType.Image;
            }
        }

        public string SelectedImage {
            get => this._selectedImage;
            set {
                // Equal values are ignored, so assigning the current value neither reloads the
                // preview nor rewrites the text boxes.
                if (this._selectedImage != value) {
                    this._selectedImage = value;

                    // Before the handle exists the preview is skipped; ImageEditorUI_Load loads it
                    // later from the stored value.
                    if (this.IsHandleCreated) {
                        this.LoadImagePreview();
                    }

                    if (value != null) {
                        // Any value containing "base64" goes to the base64 box and anything else
                        // to the URL box; the file box is never touched here.
                        if (value.IndexOf("base64", StringComparison.Ordinal) > -1) {
                            this.imageBase64.Text = value;
                        }
                        else {
                            this.imageUrl.Text = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Read only in ImageEditorUI_Load, so changing it after the form has loaded has no effect.
        /// </summary>
        public bool ShowThemeImages { get; set; }

        private void LoadImagePreview() {

            // The preview is cleared before parsing, so an unreadable value leaves an empty box
            // rather than the previous image; parse errors are swallowed.
            this.pictureBox.Image = null;
            try {
                var url = this.SelectedImage;
                if (!String.IsNullOrEmpty(url)) {
                    this.pictureBox.Image = ThemeUtils.ImageFromString(url);
                }
            }
            catch {
            }
        }

        private void ImageEditorUI_Load(object sender, EventArgs e) {

            this.LoadImagePreview();
            ThemeBuilder.RestoreDialogBounds(this);

            // The tab is removed by its key name, which InitializeComponent sets. Otherwise theme
            // icons are switched on, because they start off.
            if (!this.ShowThemeImages) {
                this.tabControl.TabPages.RemoveByKey("tabThemeImages");
            }
            else {
                this.themeImages.ShowThemeIcons = true;
            }
        }

        private void ImageEditorUI_FormClosing(object sender, FormClosingEventArgs e) {

            ThemeBuilder.SaveDialogBounds(this);
        }

        private void buttonBrowseFile_Click(object sender, EventArgs e) {

            var ofd = new OpenFileDialog() {
                Title = Wisej.ThemeBuilder.Properties.Resources.Choose_Image_File,
                Multiselect = false,
                Filter = "PNG Files (*.png)|*.png|JPEG Files (*.jpg;*.jpeg)|*.jpg;*.jpeg|GIF Files (*.gif)|*.gif|SVG Files (*.svg)|*.svg|All Files (*.*)|*.*",
                FilterIndex = lastFilterIndex,
                CheckFileExists = true
            };
            using (ofd) {
                if (ofd.ShowDialog() == DialogResult.OK) {
                    // The filter index is remembered only when the user confirms a file.
                    lastFilterIndex = ofd.FilterIndex;
                    // On a failed import the path stays in the box, the preview is empty and
                    // _selectedImage keeps its earlier value.
                    try {
                        this.imageFile.Text = ofd.FileName;
                        this.ImportImageFromFileOrUrl();
                    }
                    catch {
                    }
                }
            }
        }

        private void buttonPaste_Click(object sender, EventArgs e) {
            if (Clipboard.ContainsImage()) {
                this.ImportImageFromClipboard();
            }
        }

        private void imageFile_KeyDown(object sender, KeyEventArgs e) {

            if (e.KeyCode != Keys.Enter) {
                return;
            }

            // Modified is only set by user edits, so pressing Enter without typing does not
            // re-import the same file.
            if (this.imageFile.Modified) {
                try {
                    this.ImportImageFromFileOrUrl();
                }
                catch {
                }
            }
        }

        private void imageFile_Leave(object sender, EventArgs e) {
            if (this.imageFile.Modified) {
                try {
                    this.ImportImageFromFileOrUrl();
                }
                catch {
                }
            }
        }

        private void imageBase64_KeyDown(object sender, KeyEventArgs e) {

            if (e.KeyCode != Keys.Enter) {
                return;
            }

            if (this.imageBase64.Modified) {
                // No try block is needed here, because the only risky step, LoadImagePreview,
                // catches its own errors.
                this.ImportImageFromBase64();
            }
        }

        private void imageBase64_Leave(object sender, EventArgs e) {
            if (this.imageBase64.Modified) {
                this.ImportImageFromBase64();
            }
        }

        private void imageUrl_KeyDown(object sender, KeyEventArgs e) {

            if (e.KeyCode != Keys.Enter) {
                return;
            }

            if (this.imageUrl.Modified) {
                this.LinkImageUrl();
            }
        }

        private void imageUrl_Leave(object sender, EventArgs e) {
            if (this.imageUrl.Modified) {
                this.LinkImageUrl();
            }
        }

        /// <summary>
        /// A Format17 decode is tried first. If that format is absent or its decode throws,
        /// Clipboard.GetImage is used instead. The result is stored as base64 and the URL box is
        /// cleared; the file box keeps whatever it held.
        /// </summary>
        private void ImportImageFromClipboard() {

            Image image = null;
            var dataObject = Clipboard.GetDataObject();

            try {
                // Screenshots seem to use different formats that the normal Clipboard.GetImage() doesn't know how to deal with.
                if (dataObject.GetFormats().Contains("Format17")) {
                    byte[] data;
                    using (var ms = (MemoryStream)dataObject.GetData("Format17")) {
                        data = ms.ToArray();
                    }
                    image = CF_DIBV5ToBitmap(data);
                }
            }
            catch {
            }

            if (image == null) {
                image = Clipboard.GetImage();
            }

            this.pictureBox.Image = null;
            this.pictureBox.Image = image;
            this.imageBase64.Text = ThemeUtils.ImageToBase64(this.pictureBox.Image);
            this._selectedImage = this.imageBase64.Text;
            this.imageUrl.Text = "";
        }

        /// <summary>
        /// An empty path only clears the preview. The ".svg" check is an exact, case-sensitive
        /// match, so "logo.SVG" takes the raster branch through pictureBox.Load.
        /// </summary>
        private void ImportImageFromFileOrUrl() {

            this.pictureBox.Image = null;

            var path = this.imageFile.Text;
            if (!String.IsNullOrEmpty(path)) {
                if (Path.GetExtension(path) == ".svg") {

                    // Render.
                    var svg = ThemeUtils.LoadUrl(path);
                    var clientSize = this.pictureBox.ClientSize;
                    // The SVG is rendered 32 pixels smaller than the box on each axis, with a
                    // minimum of 1. For example, a 200x150 client area gives a 168x118 image.
                    var image = SvgRenderer.Render(svg, new Size(Math.Max(1, clientSize.Width - 32), Math.Max(1, clientSize.Height - 32)), null);
                    this.pictureBox.Image = image;

                    // Save as base64 encoded svg.
                    this.imageBase64.Text = ThemeUtils.SvgToBase64(svg);
                }
                else {
                    pictureBox.Load(this.imageFile.Text);
                    this.imageBase64.Text = ThemeUtils.ImageToBase64(this.pictureBox.Image);
                }

                this._selectedImage = this.imageBase64.Text;
                this.imageUrl.Text = "";
            }
        }

        /// <summary>
        /// The text is taken as-is; a string that cannot be decoded simply leaves the preview
        /// empty.
        /// </summary>
        private void ImportImageFromBase64() {

            this._selectedImage = this.imageBase64.Text;
            this.LoadImagePreview();
            this.imageUrl.Text = "";
        }

        private void LinkImageUrl() {

            // A linked URL replaces both embedded sources, so the file and base64 boxes are
            // emptied.
            this._selectedImage = this.imageUrl.Text;
            this.LoadImagePreview();
            this.imageFile.Text = "";
            this.imageBase64.Text = "";
        }

        private void themeImages_SelectedImageChanged(object sender, EventArgs e) {

            // Goes through the public setter so the preview and the matching text box update too.
            this.SelectedImage = this.themeImages.SelectedImage;
        }

        #region Color DIB manipulation

        /// <summary>
        /// Laid out sequentially to overlay the start of the clipboard bytes. Only bV5Size,
        /// bV5Width, bV5Height and bV5SizeImage are read below.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        struct BITMAPV5HEADER {

            public uint bV5Size;
            public Int32 bV5Width;
            public Int32 bV5Height;
            public ushort bV5Planes;
            public ushort bV5BitCount;
            public uint bV5Compression;
            public uint bV5SizeImage;
            public Int32 bV5XPelsPerMeter;
            public Int32 bV5YPelsPerMeter;
            public ushort bV5ClrUsed;
            public ushort bV5ClrImportant;
            public ushort bV5RedMask;
            public ushort bV5GreenMask;
            public ushort bV5BlueMask;
            public ushort bV5AlphaMask;
            public ushort bV5CSType;
            public nint bV5Endpoints;
            public ushort bV5GammaRed;
            public ushort bV5GammaGreen;
            public ushort bV5GammaBlue;
            public ushort bV5Intent;
            public ushort bV5ProfileData;
            public ushort bV5ProfileSize;
            public ushort bV5Reserved;
        }

        /// <summary>
        /// Converts a DIB 32 bits data to a Bitmap.
        /// Screenshots seem to use this format, the Image.FromStream() method
        /// doesn't know how to deal with it.
        /// </summary>
        private static Bitmap CF_DIBV5ToBitmap(byte[] data) {

            // use a pinned gc handle so it won't be moved.
            var gchdl = GCHandle.Alloc(data, GCHandleType.Pinned);

            // The stride is bV5SizeImage divided by the height, negated, and scan0 points at the
            // last row, because DIB rows are stored bottom-up. Pixels are taken to start right
            // after the header. For example, with height 100 and bV5SizeImage 40000 the stride is
            // 400. Scan0 is then bV5Size + 99 * 400 bytes in, and the rows are walked upward with
            // stride -400.
            try {
                // s as the pinned header
                var s = (BITMAPV5HEADER)Marshal.PtrToStructure(gchdl.AddrOfPinnedObject(), typeof(BITMAPV5HEADER));

                using (var pinned = new Bitmap(s.bV5Width,
                    s.bV5Height,
                    -(int)(s.bV5SizeImage / s.bV5Height),
                    System.Drawing.Imaging.PixelFormat.Format32bppArgb,
                     new IntPtr(gchdl.AddrOfPinnedObject().ToInt64() + s.bV5Size + ((s.bV5Height - 1) * (long)(int)(s.bV5SizeImage / s.bV5Height))))) {

                    // The copy owns its own pixels. The wrapper over the pinned array is disposed
                    // and the handle is freed before the caller uses the result.
                    return new Bitmap(pinned);
                }
            }
            finally {
                gchdl.Free();
            }
        }
        #endregion

        /// <summary>
        /// A double-click on a theme image accepts the dialog just like OK.
        /// </summary>
        private void themeImages_DoubleClick(object sender, EventArgs e) {

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        protected override void OnHandleCreated(EventArgs e) {

            base.OnHandleCreated(e);
            // The caption color needs a window handle, so it is applied only after the base class
            // has created one.
            ThemeUtils.SetCaptionColor(this.Handle);
        }

        protected override void Dispose(bool disposing) {

            if (disposing && this.components != null) {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Layout and text come from the form's resources; the event handlers that drive the import
        /// paths are attached here.
        /// </summary>
        private void InitializeComponent() {

            var resources = new ComponentResourceManager(typeof(ImageEditorUI));
            this.btnCancel = new Button();
            this.btnOk = new Button();
            this.tabControl = new TabControl();
            this.tabPicker = new TabPage();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.panel1 = new Panel();
            this.buttonPaste = new Button();
            this.label1 = new Label();
            this.label3 = new Label();
            this.imageFile = new TextBox();
            this.label2 = new Label();
            this.imageUrl = new TextBox();
            this.buttonBrowseFile = new Button();
            this.imageBase64 = new TextBox();
            this.pictureBox = new PictureBox();
            this.tabThemeImages = new TabPage();
            this.themeImages = new ImageList();
            this.tabControl.SuspendLayout();
            this.tabPicker.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.panel1.SuspendLayout();
            ((ISupportInitialize)this.pictureBox).BeginInit();
            this.tabThemeImages.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            resources.ApplyResources(this.btnCancel, "btnCancel");
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnOk
            // 
            resources.ApplyResources(this.btnOk, "btnOk");
            this.btnOk.DialogResult = DialogResult.OK;
            this.btnOk.Name = "btnOk";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // tabControl
            // 
            resources.ApplyResources(this.tabControl, "tabControl");
            this.tabControl.Controls.Add(this.tabPicker);
            this.tabControl.Controls.Add(this.tabThemeImages);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            // 
            // tabPicker
            // 
            this.tabPicker.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this.tabPicker, "tabPicker");
            this.tabPicker.Name = "tabPicker";
            this.tabPicker.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.pictureBox, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.buttonPaste);
            this.panel1.Controls.Add(this.label1);
            this.panel1.Controls.Add(this.label3);
            this.panel1.Controls.Add(this.imageFile);
            this.panel1.Controls.Add(this.label2);
            this.panel1.Controls.Add(this.imageUrl);
            this.panel1.Controls.Add(this.buttonBrowseFile);
            this.panel1.Controls.Add(this.imageBase64);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // buttonPaste
            // 
            resources.ApplyResources(this.buttonPaste, "buttonPaste");
            this.buttonPaste.BackColor = SystemColors.ButtonFace;
            this.buttonPaste.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.buttonPaste.Name = "buttonPaste";
            this.buttonPaste.UseVisualStyleBackColor = false;
            this.buttonPaste.Click += new EventHandler(this.buttonPaste_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // imageFile
            // 
            resources.ApplyResources(this.imageFile, "imageFile");
            this.imageFile.Name = "imageFile";
            this.imageFile.KeyDown += new KeyEventHandler(this.imageFile_KeyDown);
            this.imageFile.Leave += new EventHandler(this.imageFile_Leave);
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // imageUrl
            // 
            resources.ApplyResources(this.imageUrl, "imageUrl");
            this.imageUrl.Name = "imageUrl";
            this.imageUrl.KeyDown += new KeyEventHandler(this.imageUrl_KeyDown);
            this.imageUrl.Leave += new EventHandler(this.imageUrl_Leave);
            // 
            // buttonBrowseFile
            // 
            resources.ApplyResources(this.buttonBrowseFile, "buttonBrowseFile");
            this.buttonBrowseFile.BackColor = SystemColors.ButtonFace;
            this.buttonBrowseFile.FlatAppearance.BorderColor = SystemColors.ControlDarkDark;
            this.buttonBrowseFile.Name = "buttonBrowseFile";
            this.buttonBrowseFile.UseVisualStyleBackColor = false;
            this.buttonBrowseFile.Click += new EventHandler(this.buttonBrowseFile_Click);
            // 
            // imageBase64
            // 
            resources.ApplyResources(this.imageBase64, "imageBase64");
            this.imageBase64.Name = "imageBase64";
            this.imageBase64.KeyDown += new KeyEventHandler(this.imageBase64_KeyDown);
            this.imageBase64.Leave += new EventHandler(this.imageBase64_Leave);
            // 
            // pictureBox
            // 
            this.pictureBox.BackColor = Color.Gainsboro;
            this.pictureBox.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // tabThemeImages
            // 
            this.tabThemeImages.Controls.Add(this.themeImages);
            resources.ApplyResources(this.tabThemeImages, "tabThemeImages");
            this.tabThemeImages.Name = "tabThemeImages";
            this.tabThemeImages.UseVisualStyleBackColor = true;
            // 
            // themeImages
            // 
            resources.ApplyResources(this.themeImages, "themeImages");
            this.themeImages.ItemSize = new Size(128, 128);
            this.themeImages.Name = "themeImages";
            this.themeImages.SelectedImage = "";
            this.themeImages.ShowThemeIcons = false;
            this.themeImages.SelectedImageChanged += new EventHandler(this.themeImages_SelectedImageChanged);
            this.themeImages.DoubleClick += new EventHandler(this.themeImages_DoubleClick);
            // 
            // ImageEditorUI
            // 
            this.AcceptButton = this.btnOk;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.btnCancel;
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOk);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImageEditorUI";
            this.ShowIcon = false;
            this.FormClosing += new FormClosingEventHandler(this.ImageEditorUI_FormClosing);
            this.Load += new EventHandler(this.ImageEditorUI_Load);
            this.tabControl.ResumeLayout(false);
            this.tabPicker.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            ((ISupportInitialize)this.pictureBox).EndInit();
            this.tabThemeImages.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
