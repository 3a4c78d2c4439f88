using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides the label and caption properties to a control.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(LabelPropertyConverter))]
	[ApiCategory("Editors")]
	public class LabelWrapper : INotifyPropertyChanged, IHasPropertyStore, IDisposable, ICloneable, ISerializable
	{
		#region Class Data

		private Control owner;
		private BitState32 state;

		private const int LABELSTATE_AUTOSIZE = 0x0001;
		private const int LABELSTATE_AUTOELLIPSIS = 0x0002;
		private const int LABELSTATE_ALLOWHTML = 0x0004;
		private const int LABELSTATE_USEMNEMONIC = 0x0008;
		private const int LABELSTATE_PENDINGLAYOUT = 0x0010;

		private PropertyChangedEventHandler _propertyChanged;
		private string _text = string.Empty;

		private static int _positionKey = PropertyStore.NewKey;
		private static int _paddingKey = PropertyStore.NewKey;
		private static int _sizeKey = PropertyStore.NewKey;
		private static int _maxSizeKey = PropertyStore.NewKey;
		private static int _minSizeKey = PropertyStore.NewKey;
		private static int _sizeTypeKey = PropertyStore.NewKey;
		private static int _foreColorKey = PropertyStore.NewKey;
		private static int _textAlignKey = PropertyStore.NewKey;
		private static int _characterCasing = PropertyStore.NewKey;
		private static int _font = PropertyStore.NewKey;

		/// <summary>
		/// Names of the properties moved from the owner's configuration to the label's configuration.
		/// </summary>
		private static readonly string[] PROPERTY_NAMES = new string[]{ 
			"id", "name", "root", "parent", "x", "y", "width", "height", "enabled", "visible", "anonymous", "focusable", "keepFocus", "resizableEdges", "allowMove"
		};

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LabelWrapper"/> class.
		/// </summary>
		public LabelWrapper()
		{
		}

		/// <summary>
		/// Initializes a new instance of the LabelWrapper class.
		/// </summary>
		internal LabelWrapper(Control owner)
		{
			// A wrapper is always bound to a control; only the parameterless constructor, used for
			// copies and deserialization, leaves the owner null.
			this.owner = owner ?? throw new ArgumentNullException(nameof(owner));

			var site = owner.Site;
			if (site == null || !site.DesignMode)
			{
				// A control already created on the client must be recreated so it is rendered
				// again through the wrapper; a new control is rendered with the label on its first
				// render anyway.
				if (!((IWisejComponent)owner).IsNew)
				{
					// Recreate the parent control to apply the changes.
					owner.Recreate();
				}
			}

			((IWisejComponent)this.owner).Filter = ComponentFilter;
		}

		/// <summary>
		/// Returns true while the designer host is loading.
		/// </summary>
		private bool IsLoading()
		{
			var site = owner?.Site;
			if (site == null || !site.DesignMode)
			{
				return false;
			}

			var host = (System.ComponentModel.Design.IDesignerHost)site.GetService(typeof(System.ComponentModel.Design.IDesignerHost));
			if (host == null)
			{
				return false;
			}

			return host.Loading;
		}

		/// <summary>
		/// Filter the method calls from the owner and exchange them with the internal methods.
		/// </summary>
		private object ComponentFilter(IWisejComponent target, object data, string type)
		{
			// Any other call type returns its data unchanged, so the owner's default behaviour
			// still applies.
			switch (type)
			{
				case "Render":
					OnOwnerWebRender(data);
					break;

				case "GetPreferredSize":
					data = GetPreferredSize((Size)data);
					break;

				case "GetConfiguration":
					data = GetOwnerConfiguration((DynamicObject)data);
					break;
			}

			return data;
		}

		private Size GetPreferredSize(Size size)
		{
			// Without text the label adds no height, unless a pending layout was requested by
			// Reset or by clearing the text. In that case one pass still runs so the owner settles
			// on its plain height.
			if (!this.ShouldSerialize() && !state[LABELSTATE_PENDINGLAYOUT])
			{
				return size;
			}

			// The pending flag is consumed on the first pass, so only one extra layout follows a
			// Reset or a cleared text.
			state[LABELSTATE_PENDINGLAYOUT] = false;

			// don't do any calculation for Multiline textbox.
			if (owner is TextBox tb && tb.Multiline)
			{
				return size;
			}

			// don't do any calculation for combo box with dropdown style simple.
			if (owner is ComboBox cb && cb.DropDownStyle == ComboBoxStyle.Simple)
			{
				return size;
			}

			// Any position other than Top, Bottom or Inside adds no height.
			var position = Position;
			switch (position)
			{
				case LabelPosition.Top:
				case LabelPosition.Bottom:
					// A fixed Size counts only when it is above zero and SizeType is Absolute;
					// otherwise the measured text height is used.
					int height =
						(this.Size > 0 && this.SizeType == SizeType.Absolute)
						? this.Size
						: this.GetLabelHeight();

					height += this.Padding.Vertical;
					height += this.GetThemeLabelMargin().Vertical; // border padding

					// MinSize is applied after MaxSize, so it wins when MinSize is larger.
					// Example: text 15 + padding 4 + margin 2 = 21; MaxSize 18 gives 18; MinSize
					// 20 then gives 20.
					if (this.MaxSize > 0)
					{
						height = Math.Min(this.MaxSize, height);
					}

					if (this.MinSize > 0)
					{
						height = Math.Max(this.MinSize, height);
					}

					size.Height += height;
					break;

				case LabelPosition.Inside:
					// An inside label always uses the measured height; Size, MinSize and MaxSize
					// do not apply here.
					var insideHeight = this.GetLabelHeight();
					insideHeight += this.Padding.Vertical;
					insideHeight += this.GetThemeLabelMargin().Vertical; // border padding

					size.Height += insideHeight;
					break;
			}

			return size;
		}

		private int GetLabelHeight()
		{
			// Without an owner there is no width to wrap to and no fallback font, so the label
			// measures as zero.
			if (owner != null)
			{
				var text = RenderText;
				// Line breaks written as HTML are turned into new lines so that each one is
				// measured as an extra line of text.
				if (AllowHtml)
				{
					text = text.Replace("<br/>", System.Environment.NewLine);
					text = text.Replace("<BR/>", System.Environment.NewLine);
				}

				var size = System.Drawing.Size.Empty; var widthConstrained = new Size(owner.Width, 0);
				var font = Font ?? owner.Font;
				// With AutoEllipsis the text is measured without a width limit, as one line that
				// the client cuts short. Otherwise it wraps to the owner's width and can grow to
				// several lines.
				if (AutoEllipsis)
				{
					size = !UseMnemonic ? TextUtils.MeasureText(text, font, Control.TypographicMeasuringFormat) : TextUtils.MeasureText(text, font, Control.TypographicMeasuringFormatHotKey);
				}
				else
				{
					size = !UseMnemonic ? TextUtils.MeasureText(text, font, widthConstrained, Control.TypographicMeasuringFormat) : TextUtils.MeasureText(text, font, widthConstrained, Control.TypographicMeasuringFormatHotKey);
				}

				return size.Height;
			}

			return 0;
		}

		/// <summary>
		/// Indicates whether some other label is equal to this one.
		/// </summary>
		public override bool Equals(object obj)
		{
			// Any object that is not a LabelWrapper, null included, is never equal.
			var other = obj as LabelWrapper;
			if (other == null)
			{
				return false;
			}

			// Make sure the configurations are the same.
			return
				object.Equals(Text, other.Text) &&
				object.Equals(Position, other.Position) &&
				object.Equals(TextAlign, other.TextAlign) &&
				object.Equals(UseMnemonic, other.UseMnemonic) &&
				object.Equals(AllowHtml, other.AllowHtml) &&
				object.Equals(ForeColor, other.ForeColor) &&
				object.Equals(Padding, other.Padding) &&
				object.Equals(AutoEllipsis, other.AutoEllipsis) &&
				object.Equals(Size, other.Size) &&
				object.Equals(MinSize, other.MinSize) &&
				object.Equals(MaxSize, other.MaxSize) &&
				object.Equals(Font, other.Font) &&
				object.Equals(SizeType, other.SizeType) &&
				true;
		}

		/// <summary>
		/// Gets the hash code.
		/// </summary>
		/// <returns></returns>
		public override int GetHashCode()
		{
			// The hash is built from the JSON form of the label, so labels that serialize alike
			// hash alike.
			return JSON.ToJSON(this, true).GetHashCode();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets the wrapped owner control.
		/// </summary>
		internal Control Owner => owner;

		/// <summary>
		/// Gets or sets the caption/text for this label.
		/// </summary>
		[SettingsBindable(true)]
		[SRDescription(nameof(SR.LabelWrapperTextDescr))]
		[Editor("Wisej.Design.MultilineStringEditorWithAllowHtml, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string Text
		{
			get
			{
				return _text;
			}
			set
			{
				// Null is stored as an empty string, so Text is never null after a set.
				value = value ?? string.Empty;

				if (_text != value)
				{
					// Checked before the assignment, because it needs the old value: true only
					// when a non-empty text becomes empty.
					var clearedText = !string.IsNullOrEmpty(_text) && string.IsNullOrEmpty(value);

					_text = value;
					Update(performLayout: true);
					Notify(nameof(Text));

					if (clearedText && owner != null && owner.AutoSize)
					{
						// Controls, like the ComboBox, do not reset their layout when the text is cleared, making it inconsistent with the wrapper.
						// Creating a new configuration with the LabelWrapper and setting an initial size for the control will ensure a consistent layout.
						state[LABELSTATE_PENDINGLAYOUT] = !ShouldSerialize();

						// Recreate renders the owner again without the wrapper before the layout
						// measures it.
						owner.Recreate();

						// perform layout again to cause the owner to calculate the preferred height.
						PerformLayout();
					}
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.Text"/>.
		/// </summary>
		private void ResetText()
		{
			this.Text = "";
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.Text"/> should be serialized.
		/// </summary>
		private bool ShouldSerializeText()
		{
			return
				!IsLoading() &&
				_text != string.Empty;
		}

		/// <summary>
		/// The text after CharacterCasing is applied. It is used for both measuring and rendering,
		/// so the size matches what is shown.
		/// </summary>
		internal virtual string RenderText
		{
			get
			{
				return TextUtils.ApplyCharacterCasing(Text, CharacterCasing);
			}
		}

		/// <summary>
		/// Gets or sets the <see cref="LabelPosition"/> for this label.
		/// </summary>
		[SRDescription(nameof(SR.LabelWrapperPositionDescr))]
		public LabelPosition Position
		{
			// Values equal to the default are kept out of the property store by SetProperty's
			// default argument, and HasProperty then reports them as not set.
			get { return this.GetProperty(_positionKey, LabelPosition.Top); }
			set
			{
				if (this.SetProperty(_positionKey, value, LabelPosition.Top))
				{
					Update(performLayout: false);
					Notify(nameof(Position));
					// Position changes the theme margin, padding and font lookups, so an
					// auto-sized owner must be laid out again.
					if (owner != null && owner.AutoSize)
					{
						PerformLayout();
					}
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.Position"/> to its default value.
		/// </summary>
		private void ResetPosition()
		{
			this.Position = LabelPosition.Top;
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.Position"/> should be serialized.
		/// </summary>
		private bool ShouldSerializePosition()
		{
			return
				!IsLoading() &&
				this.HasProperty(_positionKey);
		}

		/// <summary>
		/// Gets or sets the spacing around the label.
		/// </summary>
		[SRDescription(nameof(SR.LabelWrapperPaddingDescr))]
		public Padding Padding
		{
			// With no explicit value, the padding comes from the theme for the current Position,
			// so it changes when Position changes.
			get { return this.GetProperty(_paddingKey, () => { return GetThemeLabelPadding(); }); }
			set
			{
				if (this.SetProperty(_paddingKey, value, GetThemeLabelPadding()))
				{
					Update(performLayout: true);
					Notify(nameof(Padding));
					if (owner != null && owner.AutoSize)
					{
						PerformLayout();
					}
				}
			}
		}

		private Padding GetThemeLabelMargin()
		{
			var theme = GetTheme();
			// The lower-case position name picks the theme entry for top, bottom or inside.
			var index = Position.ToString().ToLower();

			// Without an owner, or without a theme, the margin and padding are zero.
			if (theme == null)
			{
				return Padding.Empty;
			}

			return ClientThemeReader.GetMargin(theme, AppearanceKey + "/label", index);
		}

		private Padding GetThemeLabelPadding()
		{
			var theme = GetTheme();
			var index = Position.ToString().ToLower();

			if (theme == null)
			{
				return Padding.Empty;
			}

			return ClientThemeReader.GetPadding(theme, AppearanceKey + "/label", index);
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.Padding"/> to its default value.
		/// </summary>
		private void ResetPadding()
		{
			// The stored value is removed rather than set to a value, so Padding goes back to
			// following the theme.
			this.RemoveProperty(_paddingKey);

			Update(performLayout: true);
			Notify(nameof(Padding));
			if (owner != null && owner.AutoSize)
			{
				PerformLayout();
			}
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.Padding"/> should be serialized.
		/// </summary>
		private bool ShouldSerializePadding()
		{
			return
				!IsLoading() &&
				this.HasProperty(_paddingKey);
		}

		/// <summary>
		/// Gets or sets the size of the label.
		/// </summary>
		[SRDescription(nameof(SR.LabelWrapperSizeDescr))]
		public int Size
		{
			get { return this.GetProperty(_sizeKey, 0); }
			set
			{
				if (this.SetProperty(_sizeKey, value, 0))
				{
					Update(performLayout: false);
					Notify(nameof(Size));
					if (owner != null && owner.AutoSize)
					{
						PerformLayout();
					}
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.Size"/> to its default value.
		/// </summary>
		private void ResetSize()
		{
			this.Size = 0;
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.Size"/> should be serialized.
		/// </summary>
		private bool ShouldSerializeSize()
		{
			return
				!IsLoading() &&
				this.HasProperty(_sizeKey);
		}

		/// <summary>
		/// Gets or sets the maximum size of the label.
		/// </summary>
		[SRDescription(nameof(SR.LabelWrapperMaxSizeDescr))]
		public int MaxSize
		{
			get { return this.GetProperty(_maxSizeKey, 0); }
			set
			{
				if (this.SetProperty(_maxSizeKey, value, 0))
				{
					Update(performLayout: false);
					Notify(nameof(MaxSize));
					if (owner != null && owner.AutoSize)
					{
						PerformLayout();
					}
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.MaxSize"/> to its default value.
		/// </summary>
		private void ResetMaxSize()
		{
			this.MaxSize = 0;
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.MaxSize"/> should be serialized.
		/// </summary>
		private bool ShouldSerializeMaxSize()
		{
			return
				!IsLoading() &&
				this.HasProperty(_maxSizeKey);
		}

		/// <summary>
		/// Gets or sets the minimum size of the label.
		/// </summary>
		[SRDescription(nameof(SR.LabelWrapperMinSizeDescr))]
		public int MinSize
		{
			get { return this.GetProperty(_minSizeKey, 0); }
			set
			{
				if (this.SetProperty(_minSizeKey, value, 0))
				{
					Update(performLayout: false);
					Notify(nameof(MinSize));
					if (owner != null && owner.AutoSize)
					{
						PerformLayout();
					}
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.MinSize"/> to its default value.
		/// </summary>
		private void ResetMinSize()
		{
			this.MinSize = 0;
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.MinSize"/> should be serialized.
		/// </summary>
		private bool ShouldSerializeMinSize()
		{
			return
				!IsLoading() &&
				this.HasProperty(_minSizeKey);
		}

		/// <summary>
		/// Gets or sets the type of size/width of the label.
		/// </summary>
		[SRDescription(nameof(SR.LabelWrapperSizeTypeDescr))]
		public SizeType SizeType
		{
			get { return this.GetProperty(_sizeTypeKey, SizeType.AutoSize); }
			set
			{
				if (this.SetProperty(_sizeTypeKey, value, SizeType.AutoSize))
				{
					Update(performLayout: false);
					Notify(nameof(SizeType));
					if (owner != null && owner.AutoSize)
					{
						PerformLayout();
					}
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.SizeType"/> to its default value.
		/// </summary>
		private void ResetSizeType()
		{
			this.SizeType = SizeType.AutoSize;
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.SizeType"/> should be serialized.
		/// </summary>
		private bool ShouldSerializeSizeType()
		{
			return this.HasProperty(_sizeTypeKey);
		}

		/// <summary>
		/// Gets or sets the foreground color of the label.
		/// </summary>
		[SRDescription(nameof(SR.LabelWrapperForeColorDescr))]
		public Color ForeColor
		{
			// Without an explicit colour the theme colour is returned, or Color.Empty when there
			// is no theme.
			get { return this.GetProperty(_foreColorKey, () => { return GetThemeForeColor(); }); }
			set
			{
				if (this.SetProperty(_foreColorKey, value, GetThemeForeColor()))
				{
					Update(performLayout: false);
					Notify(nameof(ForeColor));
				}
			}
		}

		/// <summary>
		/// Gets the fore color of the label from the <see cref="ClientTheme"/>.
		/// </summary>
		private Color GetThemeForeColor()
		{
			var theme = GetTheme();
			if (theme == null)
			{
				return Color.Empty;
			}

			return ClientThemeReader.GetTextColor(theme, AppearanceKey);
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.ForeColor"/> to its default value.
		/// </summary>
		private void ResetForeColor()
		{
			// Removing the entry makes the colour follow the theme again.
			this.RemoveProperty(_foreColorKey);

			Update(performLayout: false);
			Notify(nameof(ForeColor));
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.ForeColor"/> should be serialized.
		/// </summary>
		private bool ShouldSerializeForeColor()
		{
			return !IsLoading() && this.HasProperty(_foreColorKey);
		}

		/// <summary>
		/// Gets or sets the text align for this control rendering.
		/// </summary>
		[SRDescription(nameof(SR.LabelWrapperTextAlignDescr))]
		public ContentAlignment TextAlign
		{
			get { return this.GetProperty(_textAlignKey, ContentAlignment.MiddleLeft); }
			set
			{
				if (this.SetProperty(_textAlignKey, value, ContentAlignment.MiddleLeft))
				{
					Update(performLayout: true);
					Notify(nameof(TextAlign));
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.TextAlign"/> property to its default value.
		/// </summary>
		private void ResetTextAlign()
		{
			this.TextAlign = ContentAlignment.MiddleLeft;
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.TextAlign"/> should be serialized.
		/// </summary>
		private bool ShouldSerializeTextAlign()
		{
			return
				!IsLoading() &&
				this.HasProperty(_textAlignKey);
		}

		/// <summary>
		/// Gets or sets whether the label can be rendered using the ampersand as the mnemonic key.
		/// </summary>
		[SRDescription(nameof(SR.LabelWrapperUseMnemonicDescr))]
		public bool UseMnemonic
		{
			// The boolean options live in the bit field, all false by default; Reset and new
			// instances clear them together.
			get { return state[LABELSTATE_USEMNEMONIC]; }
			set
			{
				if (UseMnemonic != value)
				{
					state[LABELSTATE_USEMNEMONIC] = value;
					Update(performLayout: true);
					Notify(nameof(UseMnemonic));
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.UseMnemonic"/> property to its default value.
		/// </summary>
		private void ResetUseMnemonic()
		{
			this.UseMnemonic = false;
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.UseMnemonic"/> should be serialized.
		/// </summary>
		private bool ShouldSerializeUseMnemonic()
		{
			return !IsLoading() && UseMnemonic == true;
		}

		/// <summary>
		/// Gets whether the owner control should automatically wrap the text adding an ellipsis automatically when the label does not fit.
		/// </summary>
		[SRDescription(nameof(SR.LabelWrapperAutoEllipsisDescr))]
		public bool AutoEllipsis
		{
			get { return state[LABELSTATE_AUTOELLIPSIS]; }
			set
			{
				if (AutoEllipsis != value)
				{
					state[LABELSTATE_AUTOELLIPSIS] = value;
					Update(performLayout: true);
					Notify(nameof(AutoEllipsis));
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.AutoEllipsis"/> property to its default value.
		/// </summary>
		private void ResetAutoEllipsis()
		{
			this.AutoEllipsis = false;
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.AutoEllipsis"/> should be serialized.
		/// </summary>
		private bool ShouldSerializeAutoEllipsis()
		{
			return !IsLoading() && AutoEllipsis == true;
		}

		/// <summary>
		/// Gets or sets whether the label accepts HTML markups to be rendered.
		/// </summary>
		[SRDescription(nameof(SR.LabelWrapperAllowHtmlDescr))]
		public bool AllowHtml
		{
			get { return state[LABELSTATE_ALLOWHTML]; }
			set
			{
				if (AllowHtml != value)
				{
					state[LABELSTATE_ALLOWHTML] = value;
					Update(performLayout: true);
					Notify(nameof(AllowHtml));
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.AllowHtml"/> property to its default value.
		/// </summary>
		private void ResetAllowHtml()
		{
			this.AllowHtml = false;
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.AllowHtml"/> should be serialized.
		/// </summary>
		private bool ShouldSerializeAllowHtml()
		{
			return !IsLoading() && AllowHtml == true;
		}

		/// <summary>
		/// Gets the character casing of the label text.
		/// </summary>
		[SRDescription(nameof(SR.CharacterCasingDescr))]
		public CharacterCasing CharacterCasing
		{
			// The default is stored through the property store like the other keyed values, so
			// only Upper or Lower counts as set.
			get { return this.GetProperty(_characterCasing, () => { return CharacterCasing.Normal; }); }
			set
			{
				if (this.SetProperty(_characterCasing, value, CharacterCasing.Normal))
				{
					Update(performLayout: true);
					Notify(nameof(CharacterCasing));
				}
			}
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.CharacterCasing"/> to its default value.
		/// </summary>
		private void ResetCharacterCasing()
		{
			this.CharacterCasing = CharacterCasing.Normal;
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.CharacterCasing"/> should be serialized.
		/// </summary>
		private bool ShouldSerializeCharacterCasing()
		{
			return !IsLoading() && this.HasProperty(_characterCasing);
		}

		/// <summary>
		/// Gets or sets the font for the label.
		/// </summary>
		[SRDescription(nameof(SR.LabelWrapperFontDescr))]
		public Font Font
		{
			get
			{
				// A null stored font means the theme's label font for the current position. When
				// there is no theme, measuring falls back to the owner's font.
				return
					this.GetProperty(_font, () => { return GetThemeLabelFont(); });
			}
			set
			{
				// Null is the default, so setting null removes the explicit font.
				if (this.SetProperty(_font, value, (Font)null))
				{
					Update(performLayout: true);
					Notify(nameof(Font));
				}
			}
		}

		/// <summary>
		/// Gets the font from the <see cref="ClientTheme"/>.
		/// </summary>
		private Font GetThemeLabelFont()
		{
			var theme = GetTheme();
			var index = Position.ToString().ToLower();

			var font = theme?.GetFont(AppearanceKey + "/label", index, "default");

			return font;
		}

		/// <summary>
		/// Resets the <see cref="LabelWrapper.Font"/> to its default value.
		/// </summary>
		private void ResetFont()
		{
			this.Font = null;
		}

		/// <summary>
		/// Checks whether the <see cref="LabelWrapper.Font"/> should be serialized.
		/// </summary>
		private bool ShouldSerializeFont()
		{
			return
				!IsLoading() &&
				this.HasProperty(_font);
		}

		/// <summary>
		/// update the owner by performing the layout and update.
		/// </summary>
		private void Update(bool performLayout)
		{
			if (owner != null)
			{
				// Layout runs only for auto-sized owners, whose height depends on the label. The
				// client update always follows.
				if (performLayout && owner.AutoSize)
				{
					PerformLayout();
				}

				owner.Update();
			}
		}

		/// <summary>
		/// Resets the LabelWrapper to its original state.
		/// </summary>
		internal void Reset()
		{
			// Checked before _text is cleared: only a label that was rendered needs the owner
			// recreated.
			if (!string.IsNullOrEmpty(_text))
			{
				owner?.Recreate();
			}

			// Null rather than empty. Text reads and ShouldSerialize still treat it as having no
			// label.
			_text = null;
			state = new BitState32();

			this.RemoveProperty(_font);
			this.RemoveProperty(_sizeKey);
			this.RemoveProperty(_maxSizeKey);
			this.RemoveProperty(_minSizeKey);
			this.RemoveProperty(_paddingKey);
			this.RemoveProperty(_sizeTypeKey);
			this.RemoveProperty(_positionKey);
			this.RemoveProperty(_foreColorKey);
			this.RemoveProperty(_textAlignKey);
			this.RemoveProperty(_characterCasing);
			Update(performLayout: true);

			// Set after Update so the next preferred size pass runs once even though there is no
			// text, which shrinks the owner back.
			state[LABELSTATE_PENDINGLAYOUT] = true;
			PerformLayout();
		}

		internal bool ShouldSerialize()
		{
			// A label is rendered, measured and serialized only when it has text; every other
			// property is ignored while Text is empty.
			return !string.IsNullOrEmpty(Text);
		}

		/// <summary>
		/// Returns the ClientTheme for the owner control.
		/// </summary>
		private ClientTheme GetTheme()
		{
			var control = owner;
			if (control == null)
			{
				return null;
			}

			return control.GetTheme();
		}

		private void PerformLayout()
		{
			// The parent lays out only the owner, with "Label" given as the reason; a control
			// without a parent gets no layout.
			owner?.Parent?.PerformLayout(owner, "Label");
		}

		/// <summary>
		/// Gets the key to find the appearance settings in the theme.
		/// </summary>
		internal string AppearanceKey { get { return "label-wrapper"; } }
		#endregion

		#region implements

		/// <summary>
		/// Handles the web render event of the owner control.
		/// </summary>
		private void OnOwnerWebRender(dynamic config)
		{
			// Without text the owner renders as itself, without the wrapper.
			if (!ShouldSerialize())
			{
				return;
			}

			var designMode = owner?.Site?.DesignMode ?? false;

			// move the owner's configuration to the editor object and keep the basic properties in the label configuration.
			config.editor = TransferProperties(config, designMode);

			// add the class name so that the client will create it.
			config.className = "wisej.web.LabelWrapper";

			config.size = this.Size;
			config.maxSize = this.MaxSize;
			config.minSize = this.MinSize;
			config.sizeType = this.SizeType;
			config.position = this.Position;
			config.textAlign = this.TextAlign;
			config.autoEllipsis = this.AutoEllipsis;
			// Escaping follows AllowHtml and UseMnemonic, so the mnemonic ampersand is handled the
			// same way the text was measured.
			config.text = TextUtils.EscapeTextInternal(this.RenderText, this.AllowHtml, this.UseMnemonic, true);
			// A mnemonic key is sent only for plain text; with HTML allowed there is none.
			config.mnemonic = this.UseMnemonic && !AllowHtml ? TextUtils.GetMnemonicInternal(this.Text) : null;
			// Colour, padding and font are sent only when set explicitly. Null leaves the client
			// to apply the theme values.
			if (ShouldSerializeForeColor())
			{
				config.textColor = this.ForeColor;
			}
			else
			{
				config.textColor = null;
			}

			if (ShouldSerializePadding())
			{
				config.contentPadding = this.Padding;
			}
			else
			{
				config.contentPadding = null;
			}

			if (ShouldSerializeFont())
			{
				config.labelFont = Font;
			}
			else
			{
				config.labelFont = null;
			}

			// in design time, use the background color of the parent.
			if (designMode && owner != null)
			{
				// At design time the label takes the parent's background so that it blends with
				// the design surface.
				config.backgroundColor = owner.Parent?.BackColor;
			}

		}

		/// <summary>
		/// Moves the basic properties from the owner's configuration object to the <see cref="LabelWrapper"/>'s configuration object
		/// and returns the remaining owner's configuration.
		/// </summary>
		private object TransferProperties(dynamic config, bool designMode)
		{
			// clone the owner configuration.
			var ownerConfig = config.Clone();

			// clear the configuration that becomes the label configuration.
			config.Clear();

			// Identity, position, size and state move to the label, so the wrapper is the element
			// placed in the parent. A name that is not present is skipped.
			foreach (var property in PROPERTY_NAMES)
			{
				// move the property from the owner configuration to the Label configuration.
				if (ownerConfig.Contains(property))
				{
					config[property] = ownerConfig[property];
					ownerConfig.Delete(property);
				}
			}

			var ownerConfigEditor = ((IWisejComponent)Owner).Configuration?.editor;
			// When the owner's own colours or font are not set explicitly, they are cleared from
			// the editor, so the theme for the editor inside the wrapper applies instead.
			if (!designMode && ownerConfigEditor != null)
			{
				if (!Owner.ShouldSerializeForeColor() && ownerConfigEditor.textColor != null)
				{
					ownerConfig.textColor = null;    // do not apply owner textColor
				}

				if (!Owner.ShouldSerializeBackColor() && ownerConfigEditor.backgroundColor != null)
				{
					ownerConfig.backgroundColor = null;
				}

				if (!Owner.ShouldSerializeFont() && ownerConfigEditor.font != null)
				{
					ownerConfig.font = null;   // do not apply owner font
				}
			}

			return ownerConfig;
		}

		/// <summary>
		/// Filters the owner's configuration object and applies only the editor configuration if set.
		/// </summary>
		private object GetOwnerConfiguration(DynamicObject config)
		{
			// Without a label the owner's configuration is returned unchanged.
			if (!ShouldSerialize())
			{
				return config;
			}

			if (config != null)
			{
				// With a label, the owner's properties live under editor. The whole config is the
				// fallback when no editor entry exists yet.
				return config["editor"] ?? config;
			}

			return null;
		}

		internal void CloneFrom(LabelWrapper value)
		{
			// Copying from null is the same as clearing the label.
			if (value == null)
			{
				Reset();
				return;
			}

			_text = value._text;
			// The bit field is a copied value, so flags are shared as a snapshot, including a
			// pending layout. The owner is not copied.
			state = value.state;
			this.CloneProperties(value);
		}

		/// <summary>
		/// Create a shallow copy of this label.
		/// </summary>
		object ICloneable.Clone()
		{
			// The copy has no owner, so it cannot lay out, render or read a theme until its values
			// are copied into a bound wrapper.
			var copy = new LabelWrapper();

			copy._text = this._text;
			copy.state = this.state;

			copy.CloneProperties(this);

			return copy;
		}

		/// <summary>
		/// Restores a serialized LabelWrapper object instance.
		/// </summary>
		internal LabelWrapper(SerializationInfo si, StreamingContext context) : this()
		{
			// Text and the other entries are matched by name, and any name not listed is
			// ignored.

			var e = si.GetEnumerator();

			while (e.MoveNext())
			{
				var entry = e.Current;
				switch (entry.Name)
				{
					case "Text":
						_text = (string)entry.Value ?? string.Empty;
						break;

					case "AllowHtml":
						state[LABELSTATE_ALLOWHTML] = (bool)entry.Value;
						break;

					case "AutoEllipsis":
						state[LABELSTATE_AUTOELLIPSIS] = (bool)entry.Value;
						break;

					case "UseMnemonic":
						state[LABELSTATE_USEMNEMONIC] = (bool)entry.Value;
						break;

					case "ForeColor":
						// Each value is stored with its own default, so a value equal to the
						// default leaves the property unset.
						this.SetProperty(_foreColorKey, (Color)entry.Value, Color.Empty);
						break;

					case "MinSize":
						this.SetProperty(_minSizeKey, (int)entry.Value, 0);
						break;

					case "MaxSize":
						this.SetProperty(_maxSizeKey, (int)entry.Value, 0);
						break;

					case "Padding":
						this.SetProperty(_paddingKey, (Padding)entry.Value, Padding.Empty);
						break;

					case "Position":
						this.SetProperty(_positionKey, (LabelPosition)entry.Value, LabelPosition.Top);
						break;

					case "Size":
						this.SetProperty(_sizeKey, (int)entry.Value, 0);
						break;

					case "SizeType":
						this.SetProperty(_sizeTypeKey, (SizeType)entry.Value, SizeType.AutoSize);
						break;

					case "TextAlign":
						this.SetProperty(_textAlignKey, (ContentAlignment)entry.Value,ContentAlignment.MiddleLeft);
						break;

					case "Font":
						this.SetProperty(_font, (Font)entry.Value, (Font)null);
						break;

					case "CharacterCasing":
						this.SetProperty(_characterCasing, (CharacterCasing)entry.Value, CharacterCasing.Normal);
						break;
				}
			}
		}

		/// <summary>
		/// Serializes the LabelWrapper object data for this instance.
		/// </summary>
		void ISerializable.GetObjectData(SerializationInfo si, StreamingContext context)
		{
			// Nothing is written for a label without text, and then only properties set explicitly
			// are written.
			if (ShouldSerialize())
			{
				si.AddValue("Text", Text);

				if (ShouldSerializeForeColor())
				{
					si.AddValue("ForeColor", ForeColor);
				}

				if (ShouldSerializeMinSize())
				{
					si.AddValue("MinSize", MinSize);
				}

				if (ShouldSerializeMaxSize())
				{
					si.AddValue("MaxSize", MaxSize);
				}

				if (ShouldSerializePadding())
				{
					si.AddValue("Padding", Padding);
				}

				if (ShouldSerializePosition())
				{
					si.AddValue("Position", Position);
				}

				if (ShouldSerializeSize())
				{
					si.AddValue("Size", Size);
				}

				if (ShouldSerializeSizeType())
				{
					si.AddValue("SizeType", SizeType);
				}

				if (ShouldSerializeTextAlign())
				{
					si.AddValue("TextAlign", TextAlign);
				}

				if (ShouldSerializeFont())
				{
					si.AddValue("Font", Font);
				}

				if (ShouldSerializeCharacterCasing())
				{
					si.AddValue("CharacterCasing", CharacterCasing);
				}

				if (ShouldSerializeAllowHtml())
				{
					si.AddValue("AllowHtml", AllowHtml);
				}

				if (ShouldSerializeAutoEllipsis())
				{
					si.AddValue("AutoEllipsis", AutoEllipsis);
				}

				if (ShouldSerializeUseMnemonic())
				{
					si.AddValue("UseMnemonic", UseMnemonic);
				}
			}
		}

		#endregion

		#region IDisposable

		/// <summary>
		///  Disposes of the resources (other than memory) used by
		///  the <see cref='Wisej.Web.LabelWrapper'/> 
		/// </summary>
		void IDisposable.Dispose()
		{
		}
		#endregion

		#region IHasPropertyStore

		PropertyStore IHasPropertyStore.Properties { get; set; }

		#endregion

		#region INotifyPropertyChanged

		/// <summary>
		///  Notifies the PropertyChanged listeners when a property value changes.
		/// </summary>
		private void Notify([System.Runtime.CompilerServices.CallerMemberName] string name = "")
		{
			_propertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
		}

		/// <summary>
		/// Event triggered when a property value changes.
		/// </summary>
		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add
			{
				_propertyChanged += value;
			}
			remove
			{
				_propertyChanged -= value;
			}
		}

		#endregion
	}
}
