/*
 * Fills a flow panel with one tile per image entry of the current theme, or of the default theme
 * when none is loaded, and tracks at most one selected tile. Each tile first tries to decode its
 * value as base64 image data; if that yields nothing, the value is loaded asynchronously as an
 * image location. Clicking a tile routes through the parent's selection setter, which unmarks the
 * old tile, borders the new one and raises SelectedImageChanged. Toggling ShowThemeIcons loads or
 * clears the tiles, and ItemSize resizes every existing tile.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms.Design;
using System.Windows.Forms;
using System.Drawing;
using Wisej.Core;

namespace Wisej.ThemeBuilder.Editors
{
	/// <summary>
	/// Shows a list of the images defined in the theme.
	/// </summary>
	internal class ImageList : FlowLayoutPanel
	{
		private Size _itemSize = new Size( 256, 256 );
		private ImageItem _selectedItem;
		private bool _themeIcons;
		public event EventHandler SelectedImageChanged;

		/// <summary>
		/// Initializes a new instance of the <see cref="ImageList"/> class.
		/// </summary>
		public ImageList()
			: base()
		{
		}

		/// <summary>
		/// Gets or sets the filename of the selected image.
		/// </summary>
		public string SelectedImage
		{
			get
			{
				if( this.SelectedImageItem != null )
					return this.SelectedImageItem.Text;
				// With no selection the getter returns an empty string rather than null.
				return "";
			}
			set
			{
				// The indexer matches tiles by Name, which each tile sets to its theme key. An
				// unknown or null name yields null, which clears the selection.
				this.SelectedImageItem = (ImageItem)this.Controls[ value ];
			}
		}

		/// <summary>
		/// Gets or sets the selected image.
		/// </summary>
		private ImageItem SelectedImageItem
		{
			get { return _selectedItem; }
			set
			{
				// Assigning the tile that is already selected raises no event.
				if( _selectedItem != value )
				{
					if( _selectedItem != null )
						this.SelectedImageItem.Selected = false;

					_selectedItem = value;

					if( this.SelectedImageItem != null )
						this.SelectedImageItem.Selected = true;

					if( this.SelectedImageChanged != null )
						this.SelectedImageChanged( this, EventArgs.Empty );
				}
			}
		}

		/// <summary>
		/// Gets or sets the size of the items.
		/// </summary>
		[DefaultValue( "64, 64" )]
		public Size ItemSize
		{
			get { return _itemSize; }
			set
			{
				if( _itemSize != value )
				{
					_itemSize = value;

					// Layout is suspended so the panel reflows once after all tiles are resized,
					// not once per tile.
					this.SuspendLayout();
					foreach( Control item in this.Controls )
						item.Size = value;
					this.ResumeLayout();
				}
			}
		}

		public bool ShowThemeIcons
		{
			get { return _themeIcons; }
			set
			{
				if( _themeIcons != value )
				{
					_themeIcons = value;

					if( value )
					{
						this.LoadThemeImages();
					}
					else
					{ 
						this.Controls.Clear();
					}
				}
			}
		}

		/// <summary>
		/// Loads the list of the theme icons.
		/// </summary>
		public void LoadThemeImages()
		{
			// If neither theme is available, the existing tiles are left untouched.
			var theme = ThemeBuilder.CurrentTheme;
			if (theme == null)
				theme = ThemeUtils.DefaultTheme;

			if (theme != null)
				LoadImages(theme.Images);
		}

		/// <summary>
		/// Loads the specified icons into the list.
		/// </summary>
		private void LoadImages( DynamicObject icons )
		{
			this.Controls.Clear();

			this.SuspendLayout();
			foreach( var member in icons)
			{
				var name = member.Name;
				var icon = Convert.ToString( member.Value );
				// The baseUrl entry sits among the images but is not itself an image, so it gets
				// no tile.
				if( name == "baseUrl" )
					continue;
				var item = new ImageItem( icon, name );
				item.Size = this.ItemSize;
				this.Controls.Add( item );
			}
			this.ResumeLayout();
		}

		protected override void OnMouseEnter( EventArgs e )
		{
			base.OnMouseEnter( e );
			this.Focus();
		}

		class ImageItem : UserControl
		{
			PictureBox imageBox;
			Label imageText;

			private bool _selected;

			public ImageItem( string icon, string text )
			{
				// The name doubles as the lookup key for the SelectedImage setter.
				this.Name = text;

				// layout
				imageBox = new PictureBox();
				imageText = new Label();

				imageText.TextAlign = ContentAlignment.MiddleLeft;
				imageText.AutoEllipsis = true;
				imageText.Text = text;

				imageBox.WaitOnLoad = false;
				imageBox.SizeMode = PictureBoxSizeMode.CenterImage;
				imageBox.Dock = DockStyle.Fill;
				imageText.Dock = DockStyle.Bottom;
				imageText.Height = 24;
				imageText.TextAlign = ContentAlignment.MiddleCenter;

				this.Padding = new Padding( 15 );

				this.Controls.Add( this.imageBox );
				this.Controls.Add( this.imageText );
				this.Cursor = Cursors.Hand;
				this.Height = 64;

				this.imageBox.Click += new EventHandler( image_Click );
				this.imageText.Click += new EventHandler( image_Click );

				try
				{
					// Any decode or load failure is swallowed, leaving a tile with no picture.
					var image = Wisej.Core.ClientThemeReader.ImageFromBase64(icon, null);
					if (image == null)
					{
						this.imageBox.LoadAsync(icon);
					}
					else
					{
						this.imageBox.Image = image;
						this.imageBox.Image.SelectActiveFrame(System.Drawing.Imaging.FrameDimension.Page, 0);

						// For example, a 128x48 image exceeds 64 in width and is zoomed to fit,
						// while a 32x32 image is centered at its own size.
						if (image.Width > 64 || image.Height > 64)
							this.imageBox.SizeMode = PictureBoxSizeMode.Zoom;
						else
							this.imageBox.SizeMode = PictureBoxSizeMode.CenterImage;
					}
				}
				catch{ }
			}

			/// <summary>
			/// The cast requires the tile to be a direct child of an ImageList; the parent setter
			/// keeps selection to one tile at a time.
			/// </summary>
			private void image_Click( object sender, EventArgs e )
			{
				((ImageList)this.Parent).SelectedImageItem = this;
			}

			public bool Selected
			{
				get { return _selected; }
				set
				{
					if (_selected != value)
					{
						_selected = value;
						this.BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None;
					}
				}
			}

			/// <summary>
			/// Text reads the label, so SelectedImage returns the label's text, which starts out as
			/// the theme key.
			/// </summary>
			public override string Text
			{
				get { return imageText.Text; }
				set { imageText.Text = value; }
			}
		}

	}
}
