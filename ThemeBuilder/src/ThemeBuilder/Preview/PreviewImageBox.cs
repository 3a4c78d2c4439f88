/*
 * A selectable thumbnail tile that shows one image under a title label, with the image given
 * either as a string containing "base64" or as a location loaded asynchronously. Setting Image
 * releases the previous bitmap and loads the new one. It then rewrites the title as the Name plus
 * the image's pixel size, and an asynchronous load redoes that step when it finishes. Images wider
 * or taller than 64 pixels switch to zoom mode. Clicking the tile, picture or label makes it the
 * selected box of the PreviewImages two parents up.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Svg;
using Wisej.Core;

namespace Wisej.ThemeBuilder.Preview
{
    internal class PreviewImageBox : UserControl
    {
        bool _selected;
        string _image;

        private IContainer components;
        private PictureBox pictureBox;
        private Label title;

        /// <summary>
        /// One resource manager is shared by every instance and used to apply the designer layout.
        /// </summary>
        private static readonly ComponentResourceManager ImageResources = new ComponentResourceManager(typeof(PreviewImageBox));

        public PreviewImageBox()
        {
            InitializeComponent();
        }

        public PreviewImageBox(string title, string image)
            : this()
        {
            // Name is set before Image because the Image setter builds the title from Name.
            Name = title;
            Image = image;
            Text = title;
        }

        /// <summary>
        /// The tile is 16 pixels wider than the image and adds the label's height, so a 64x64 image
        /// gives 80 by 64 plus the title height.
        /// </summary>
        public void SetSize(Size size)
        {
            size.Width += 16;
            size.Height += this.title.Height;
            Size = size;
        }

        private void LoadImage(string image)
        {
            // Cancels any pending asynchronous load and frees the old bitmap first, so a late load
            // cannot replace the new image.
            this.ReleaseImage();

            if (string.IsNullOrEmpty(image))
            {
                this.pictureBox.Image = null;
            }
            else if (image.IndexOf("base64", System.StringComparison.Ordinal) > -1)
            {
                this.pictureBox.Image = FromBase64(image);
            }
            else
            {
                this.pictureBox.LoadAsync(image);
            }
            // Images up to 64x64 keep the designer's size mode, and larger ones are zoomed to fit.
            if (this.pictureBox.Image != null)
            {
                if (this.pictureBox.Image.Height > 64 || this.pictureBox.Image.Width > 64)
                {
                    this.pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
                }
            }
        }

        private void ReleaseImage()
        {
            this.pictureBox.CancelAsync();

            var image = this.pictureBox.Image;
            this.pictureBox.Image = null;

            // InitialImage and ErrorImage belong to the PictureBox and are reused, so they are not
            // disposed.
            if (image != null && image != this.pictureBox.InitialImage && image != pictureBox.ErrorImage)
                image.Dispose();
        }

        private System.Drawing.Image FromBase64(string base64)
        {
            return ClientThemeReader.ImageFromBase64(base64, null);
        }

        private void PreviewImageBox_Click(object sender, System.EventArgs e)
        {
            ((PreviewImages)this.Parent.Parent).SelectedIconBox = this;
        }

        public bool Selected
        {
            get
            {
                return this._selected;
            }
            set
            {
                if (_selected != value)
                {
                    _selected = value;
                    BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None;
                }
            }
        }

        private void pictureBox_LoadCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Once the asynchronous load is done, the real dimensions become known and are added
            // to the title.
            Text = this.Name; ;
            if (this.pictureBox.Image != null)
            {
                if (this.pictureBox.Image.Height > 64 || this.pictureBox.Image.Width > 64)
                {
                    this.pictureBox.SizeMode = PictureBoxSizeMode.Zoom;
                }
            }
        }

        public override string Text
        {
            get
            {
                // Returns the label text including any size suffix, which is why the setters pass
                // Name instead.
                return title.Text;
            }
            set
            {
                var text = value;
                if (pictureBox.Image != null)
                    text += string.Format(" ({0}x{1})", pictureBox.Image.Width, pictureBox.Image.Height);

                this.title.Text = text;
            }
        }

        public string Image
        {
            get
            {
                return _image;
            }
            set
            {
                // An unchanged value causes no reload.
                if (this._image != value)
                {
                    this._image = value;
                    this.LoadImage(value);
                    this.Text = this.Name;
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.ReleaseImage();

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = ImageResources;
            this.pictureBox = new PictureBox();
            this.title = new Label();
            ((ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            this.pictureBox.LoadCompleted += new AsyncCompletedEventHandler(this.pictureBox_LoadCompleted);
            this.pictureBox.Click += new System.EventHandler(this.PreviewImageBox_Click);
            // 
            // title
            // 
            resources.ApplyResources(this.title, "title");
            this.title.AutoEllipsis = true;
            this.title.Name = "title";
            this.title.Click += new System.EventHandler(this.PreviewImageBox_Click);
            // 
            // PreviewImageBox
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = Color.Gainsboro;
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this.title);
            this.Cursor = Cursors.Hand;
            this.Name = "PreviewIconBox";
            this.Click += new System.EventHandler(this.PreviewImageBox_Click);
            ((ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
        }
    }
}
