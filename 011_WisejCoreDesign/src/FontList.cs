/*
 * Lists the current theme's fonts as clickable items and keeps one of them selected. Items are
 * built only once the window handle exists, from the theme of the hosting FontEditorUI form. Until
 * then SelectedFont only stores a name, which OnHandleCreated later matches against the items'
 * control names. Clicking an item moves the selection, which swaps borders and raises
 * SelectedFontChanged. Double-clicking any item raises the panel's own DoubleClick.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Wisej.Core.Design
{
	internal class FontList : FlowLayoutPanel
	{
		private string _selectedFont;
		private FontItem _selectedItem;
		private bool _themeFonts = false;

		private Size _itemSize = new Size(150, 34);

		public FontList()
		{
		}

		public event EventHandler SelectedFontChanged;

		/// <summary>
		/// Reads the selected item's text when there is one, and otherwise the stored name. Setting
		/// it after the handle exists looks up a child by Name; if no child matches, the selection
		/// is cleared.
		/// </summary>
		public string SelectedFont
		{
			get
			{
				if (SelectedFontItem != null)
					return SelectedFontItem.Text;

				return _selectedFont;
			}
			set
			{
				_selectedFont = value;
				if (this.IsHandleCreated)
					this.SelectedFontItem = (FontItem)this.Controls[value];
			}
		}

		private FontItem SelectedFontItem
		{
			get
			{
				return _selectedItem;
			}
			set
			{
				// Reselecting the same item changes nothing and raises no event.
				if (_selectedItem != value)
				{
					// update the selected state.
					if (_selectedItem != null)
						SelectedFontItem.Selected = false;

					_selectedItem = value;

					if (SelectedFontItem != null)
						SelectedFontItem.Selected = true;

					// raise the event.
					if (SelectedFontChanged != null)
						SelectedFontChanged(this, EventArgs.Empty);
				}
			}
		}

		[DefaultValue("150, 34")]
		public Size ItemSize
		{
			get
			{
				return _itemSize;
			}
			set
			{
				// Resizes the items already shown; LoadFonts gives later items the same size.
				if (_itemSize != value)
				{
					_itemSize = value;
					this.SuspendLayout();
					foreach (Control control in this.Controls)
					{
						control.Size = value;
					}
					this.ResumeLayout();
				}
			}
		}

		public Image FontIcon { get; set; }

		public bool ShowThemeFonts
		{
			get
			{
				return _themeFonts;
			}
			set
			{
				if (_themeFonts != value)
				{
					_themeFonts = value;

					// Before the handle exists only the flag changes, and OnHandleCreated loads
					// the fonts later.
					if (this.IsHandleCreated)
					{
						if (value)
							LoadThemeFonts();
						else
							this.Controls.Clear();
					}
				}
			}
		}

		protected override void OnHandleCreated(EventArgs e)
		{
			base.OnHandleCreated(e);

			if (ShowThemeFonts)
				LoadThemeFonts();

			// Turns the name stored before the handle existed into a selected item.
			this.SelectedFontItem = (FontItem)Controls[SelectedFont];
		}

		public void LoadThemeFonts()
		{
			var designer = (FontEditorUI)this.FindForm();
			var theme = designer?.CurrentTheme;

			if (theme != null)
			{
				LoadFonts(theme.Fonts);
			}
		}

		private void LoadFonts(DynamicObject fonts)
		{
			// Clearing first keeps a reload from adding the same fonts twice.
			this.Controls.Clear();

			this.SuspendLayout();

			foreach (DynamicObject.Member member in fonts)
			{
				// Name and text are both the member name, so a lookup by Name and the Text read
				// back by SelectedFont agree.
				var fontName = member.Name;
				var fontItem = new FontItem(member.Name, fontName, FontIcon);
				fontItem.Size = this.ItemSize;

				Controls.Add(fontItem);
			}

			this.ResumeLayout();
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);
			this.Focus();
		}

		private class FontItem : UserControl
		{
			PictureBox fontBox;
			Label fontText;
			private bool _selected;

			public FontItem(string name, string text, Image image)
			{
				this.Name = name;

				fontBox = new PictureBox();
				fontText = new Label();

				fontBox.BorderStyle = BorderStyle.None;
				fontText.TextAlign = ContentAlignment.MiddleLeft;
				fontText.AutoEllipsis = true;

				fontBox.Image = image;
				fontText.Text = text;

				fontBox.Size = new Size(34, 34);
				fontBox.SizeMode = PictureBoxSizeMode.CenterImage;

				fontBox.Dock = DockStyle.Left;
				fontText.Dock = DockStyle.Fill;

				// The control added last is docked first, so the picture box takes the left edge
				// and the label fills the rest.
				this.Controls.Add(fontText);
				this.Controls.Add(fontBox);

				this.Cursor = Cursors.Hand;
				this.Height = 34;

				// The children cover the whole item, so they carry its clicks.
				fontBox.Click += font_Click;
				fontText.Click += font_Click;

				fontBox.DoubleClick += font_DoubleClick;
				fontText.DoubleClick += font_DoubleClick;
			}

			private void font_Click(object sender, EventArgs e)
			{
				((FontList)this.Parent).SelectedFontItem = this;
			}

			private void font_DoubleClick(object sender, EventArgs e)
			{
				((FontList)this.Parent).OnDoubleClick(EventArgs.Empty);
			}

			public bool Selected
			{
				get
				{
					return _selected;
				}
				set
				{
					if (_selected != value)
					{
						_selected = value;
						this.BorderStyle = value ? BorderStyle.FixedSingle : BorderStyle.None;
					}
				}
			}

			public override string Text
			{
				get
				{
					return fontText.Text;
				}
				set
				{
					fontText.Text = value;
				}
			}
		}
	}
}
