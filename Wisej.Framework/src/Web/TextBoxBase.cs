using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using Wisej.Base;
using Wisej.Core;
using Catalog = Wisej.Base.SR;
using Msg = Wisej.Base.SR;

namespace Wisej.Web
{
	/// <summary>
	/// Implements the basic functionality common to the TextBox and <see cref="RichTextBox"/> controls.
	/// </summary>
	[ApiCategory("Editors")]
	[Designer("Wisej.Design.TextBoxBaseDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	[DefaultEvent(nameof(TextBoxBase.TextChanged))]
	[DefaultBindingProperty("Text")]
	public abstract class TextBoxBase : Control, IWisejControl, IModified, ILabel, IReadOnly, IValidation
	{
		/// <summary>
		/// The size requested by the user.
		/// </summary>
		internal Size requestedSize;

		internal BitState32 textBoxState;

		internal const int TEXTBOXSTATE_MODIFIED = 0x0001;
		internal const int TEXTBOXSTATE_ACCEPTSTAB = 0x0002;
		internal const int TEXTBOXSTATE_ACCEPTSRETURN = 0x0004;
		internal const int TEXTBOXSTATE_MULTILINE = 0x0010;
		internal const int TEXTBOXSTATE_WORDWRAP = 0x0020;
		internal const int TEXTBOXSTATE_SPELLCHECK = 0x0040;
		internal const int TEXTBOXSTATE_HIDEPROMPTONLEAVE = 0x0100;
		internal const int TEXTBOXSTATE_UPDATESELECTION = 0x10000;
		internal const int TEXTBOXSTATE_REJECTFIRSTFAILURE = 0x20000;
		internal const int TEXTBOXSTATE_INWEBUPDATE = 0x40000;
		internal const int TEXTBOXSTATE_CHECKED = 0x80000;
		internal const int TEXTBOXSTATE_KEEPWATERMARK = 0x100000;
		internal const int TEXTBOXSTATE_SHOWTOOLTIPS = 0x200000;
		internal const int TEXTBOXSTATE_ALLOWDUPLICATETAGS = 0x400000;
		internal const int TEXTBOXSTATE_KEEPFORMATONENTER = 0x800000;

		ComponentToolCollection _tools;
		int _selectionStart = -1;
		int _selectionLength;
		int _maxLength;
		string _invalidMessage;
		BorderStyle _borderStyle = BorderStyle.Solid;
		string _watermark;
		AutoComplete _autoComplete;
		string[] _autoCompleteList;
		LabelWrapper _label;

		/// <summary>
		/// Creates an instance of the class.
		/// </summary>
		public TextBoxBase()
        {
			this.requestedSize = this.Size;
			this.AutoSize = true;
			this.state[STATE_SELECTABLE] = true;
			this.textBoxState[TEXTBOXSTATE_WORDWRAP] = true; 
			this.SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
		}

		/// <summary>
		/// Occurs when the value of the <see cref="P:Wisej.Web.TextBoxBase.Multiline" /> property has changed.
		/// </summary>
		[SRCategory(nameof(Catalog.CatPropertyChanged))]
		[SRDescription(nameof(Msg.TextBoxBaseOnMultilineChangedDescr))]
		public event EventHandler MultilineChanged
		{
			add { this.AddHandler(nameof(MultilineChanged), value); }
			remove { this.RemoveHandler(nameof(MultilineChanged), value); }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="P:Wisej.Web.TextBoxBase.AcceptsTab" /> property has changed.
		/// </summary>
		[SRCategory(nameof(Catalog.CatPropertyChanged))]
		[SRDescription(nameof(Msg.TextBoxBaseOnAcceptsTabChangedDescr))]
		public event EventHandler AcceptsTabChanged
		{
			add { this.AddHandler(nameof(AcceptsTabChanged), value); }
			remove { this.RemoveHandler(nameof(AcceptsTabChanged), value); }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="P:Wisej.Web.TextBoxBase.Modified" /> property has changed.
		/// </summary>
		[SRCategory(nameof(Catalog.CatPropertyChanged))]
		[SRDescription(nameof(Msg.TextBoxBaseOnModifiedChangedDescr))]
		public event EventHandler ModifiedChanged
		{
			add { this.AddHandler(nameof(ModifiedChanged), value); }
			remove { this.RemoveHandler(nameof(ModifiedChanged), value); }
		}

		/// <summary>
		/// Occurs when the value of the <see cref="P:Wisej.Web.TextBoxBase.ReadOnly" /> property has changed.
		/// </summary>
		[SRCategory(nameof(Catalog.CatPropertyChanged))]
		[SRDescription(nameof(Msg.TextBoxBaseOnReadOnlyChangedDescr))]
		public event EventHandler ReadOnlyChanged
		{
			add { this.AddHandler(nameof(ReadOnlyChanged), value); }
			remove { this.RemoveHandler(nameof(ReadOnlyChanged), value); }
		}

		/// <summary>
		/// Occurs when a tool is clicked.
		/// </summary>
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.ToolClickDescr))]
		public event ToolClickEventHandler ToolClick
		{
			add { this.AddHandler(nameof(ToolClick), value); }
			remove { this.RemoveHandler(nameof(ToolClick), value); }
		}

		/// <summary>
		/// Calls the event handler of the ToolClick event.
		/// </summary>
		/// <param name="e"></param>
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.ToolClickDescr))]
		protected virtual void OnToolClick(ToolClickEventArgs e)
		{
			(this.Events[nameof(ToolClick)] as ToolClickEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="E:Wisej.Web.TextBoxBase.MultilineChanged" /> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected virtual void OnMultilineChanged(EventArgs e)
		{
			(this.Events[nameof(MultilineChanged)] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="E:Wisej.Web.TextBoxBase.AcceptsTabChanged" /> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected virtual void OnAcceptsTabChanged(EventArgs e)
		{
			(this.Events[nameof(AcceptsTabChanged)] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="E:Wisej.Web.TextBoxBase.ModifiedChanged" /> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected virtual void OnModifiedChanged(EventArgs e)
		{
			(this.Events[nameof(ModifiedChanged)] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the <see cref="E:Wisej.Web.Validation.Validating" /> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected override void OnValidating(CancelEventArgs e)
		{
			base.OnValidating(e);

			// Invalid is set when validation cancels, and cleared only if validity was already
			// being tracked (STATE_INVALID_CHANGED). This keeps a first successful validation from
			// marking the state dirty for no reason.
			if (e.Cancel || this.state[STATE_INVALID_CHANGED])
				this.Invalid = e.Cancel;
		}

		/// <summary>
		/// Raises the <see cref="E:Wisej.Web.TextBoxBase.ReadOnlyChanged" /> event.
		/// </summary>
		/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
		protected virtual void OnReadOnlyChanged(EventArgs e)
		{
			(this.Events[nameof(ReadOnlyChanged)] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Returns the collection of tools.
		/// </summary>
		[Browsable(true)]
		[MergableProperty(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.ToolsDescr))]
		public ComponentToolCollection Tools => this._tools ?? (this._tools = new ComponentToolCollection(this));

		/// <summary>
		/// Gets or sets a value indicating whether pressing the TAB key inserts a tab character into the editing text or moves
		/// the focus to the next control.
		/// </summary>
		/// <remarks>
		/// If acceptsTab is true, then pressing the TAB key positions the cursor to the next tab stop.
		/// The default is false.
		/// </remarks>
		[DefaultValue(false)]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.TextBoxAcceptsTabDescr))]
		public bool AcceptsTab
		{
			get => this.textBoxState[TEXTBOXSTATE_ACCEPTSTAB];
			set
			{
				if (this.AcceptsTab != value)
				{
					this.textBoxState[TEXTBOXSTATE_ACCEPTSTAB] = value;
					this.Update();
					this.OnAcceptsTabChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Specifies editability of a <see cref="T:Wisej.Web.TextBox" />.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.TextBoxReadOnlyDescr))]
		public bool ReadOnly
		{
			get => this.state[STATE_READONLY];
			set
			{
				if (this.ReadOnly != value)
				{
					this.state[STATE_READONLY] = value;
					this.Update();
					this.OnReadOnlyChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Select the text in the control upon entering.
		/// </summary>
		/// <remarks>
		/// This is useful for controls like <see cref="DateBox" />, <see cref="DateRangeBox" />,
		/// <see cref="NumericUpDown" /> for which it's easier to overwrite the value than
		/// editing it.
		/// </remarks>
		[DefaultValue(false)]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.ControlSelectOnEnterDescr))]
		public bool SelectOnEnter
		{
			get => this.state[STATE_SELECTONENTER];
			set
			{
				if (this.SelectOnEnter != value)
				{
					this.state[STATE_SELECTONENTER] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Enables or disables the built-in context menu of the control.
		/// </summary>
		[DefaultValue(true)]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.ControlEnableNativeContextMenuDescr))]
		public override bool EnableNativeContextMenu
		{
			get => base.EnableNativeContextMenu;
			set => base.EnableNativeContextMenu = value;
		}

		/// <summary>
		/// Gets or sets the number of characters selected in the text box.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(Catalog.CatAppearance))]
		[SRDescription(nameof(Msg.TextBoxSelectionLengthDescr))]
		public virtual int SelectionLength
		{
			get => _selectionLength;
			set
			{
				// Allowing -ve values to be set is a backward compatible change, but it causes us 
				// to behave incorrectly if the developer forgets to check the value before setting it.
				// So we throw here.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(SelectionLength), SR.GetString("InvalidArgument", nameof(SelectionLength), value));
				}

				if (this._selectionLength != value)
				{
					this._selectionLength = value;

					// Marks the selection for sending to the client on the next render; see
					// OnWebRender.
					this.textBoxState[TEXTBOXSTATE_UPDATESELECTION] = true;

					// make sure all is verified...
					this.AdjustSelectionRange();

					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the starting point of text selected in the text box.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(Catalog.CatAppearance))]
		[SRDescription(nameof(Msg.TextBoxSelectionStartDescr))]
		public virtual int SelectionStart
		{
			// A field value of -1 means "unset" and is shown to callers as 0.
			get => Math.Max(_selectionStart, 0);
			set
			{
				// Allowing -ve values to be set is a backward compatible change, but it causes us 
				// to behave incorrectly if the developer forgets to check the value before setting it.
				// So we throw here.
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(SelectionStart), SR.GetString("InvalidArgument", nameof(SelectionStart), value));
				}

				if (_selectionStart != value)
				{
					_selectionStart = value;

					this.textBoxState[TEXTBOXSTATE_UPDATESELECTION] = true;

					// do the verification thing...
					this.AdjustSelectionRange();

					// force a snapshot
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of characters the user can type or paste into the text box.
		/// </summary>
		[DefaultValue(0)]
		[System.ComponentModel.Localizable(true)]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.TextBoxMaxLengthDescr))]
		public virtual int MaxLength
		{
			get => _maxLength;
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException(nameof(MaxLength), SR.GetString("InvalidLowBoundArgumentEx", nameof(MaxLength), value, 0));
				}

				if (this._maxLength != value)
				{
					this._maxLength = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the currently selected text in the text box.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(Catalog.CatAppearance))]
		[SRDescription(nameof(Msg.TextBoxSelectedTextDescr))]
		public virtual string SelectedText
		{
			get
			{
				var text = this.Text;
				var length = text.Length;
				if (length == 0)
				{
					return string.Empty;
				}

				var start = this.SelectionStart;
				start = Math.Max(0, Math.Min(length, start));
				var len = this.SelectionLength;

				// A length that runs past the text is cut back: text "abc", start 2, length 5
				// gives "c".
				if ((len + start) > length)
				{
					len = length - start;
				}

				return text.Substring(start, len);
			}
			set
			{
				if (value == null)
				{
					value = string.Empty;
				}

				var text = this.Text;
				var textLen = this.TextLength;
				// Clamps start to the text so Substring never throws; the end is clipped too. With
				// "hello", start 3 and length 9, the result is "hel" + value.
				var start = Math.Min(textLen, Math.Max(0, this.SelectionStart));
				var end = start + this.SelectionLength;

				if (end > textLen)
				{
					end = textLen;
				}

				text = text.Substring(0, start) + value + text.Substring(end);
				this.Text = text;
				// The caret moves to the end of the inserted text with the length unchanged; the
				// field is written directly, so the selection is not marked for the client.
				this._selectionStart = start + value.Length;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether to automatically resize the control to accommodate its contents.
		/// </summary>
		[System.ComponentModel.Localizable(true)]
		[Browsable(true)]
		[DefaultValue(true)]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.TextBoxAutoSizeDescr))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override bool AutoSize
		{
			get => base.AutoSize;
			set => base.AutoSize = value;
		}

		/// <summary>
		/// Gets or sets a value indicating whether this is a multiline Windows TextBoxBase control.
		/// </summary>
		/// <value>
		/// true if this is a multiline textbox; otherwise, false.
		/// </value>
		[DefaultValue(false)]
		[System.ComponentModel.Localizable(true)]
		[RefreshProperties(RefreshProperties.All)]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.TextBoxMultilineDescr))]
		public virtual bool Multiline
		{
			get => this.textBoxState[TEXTBOXSTATE_MULTILINE];
			set
            {
				if (this.Multiline != value)
                {
					// Only recreate if we are not in designmode and the handle is already
					// created.
					if (!DesignMode && !((IWisejComponent)this).IsNew)
						this.Recreate();

					this.textBoxState[TEXTBOXSTATE_MULTILINE] = value;

					// Multiline keeps at least the user's requested height; single-line takes the
					// preferred height from the base class.
					Size size = this.GetPreferredSizeCore(requestedSize);
					if (value)
                    {
						this.Height = Math.Max(this.requestedSize.Height, size.Height);
					}
                    else
                    {
						this.Height = size.Height;
                    }

					this.Update();
					this.OnMultilineChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Indicates the border style for the control.
		/// </summary>
		/// <value>
		/// One of <see cref="T:Wisej.Web.BorderStyle" /> values. The default is <see cref="F:Wisej.Web.BorderStyle.Solid" />.
		/// </value>
		[DefaultValue(BorderStyle.Solid)]
		[SRCategory(nameof(Catalog.CatAppearance))]
		[SRDescription(nameof(Msg.TextBoxBorderDescr))]
		public BorderStyle BorderStyle
        {
			get => this._borderStyle;
			set
            {
                if (_borderStyle != value)
                {
					this._borderStyle = value;
					this.Update();
					if (this.AutoSize)
						this.Parent?.PerformLayout(this, nameof(this.BorderStyle));
				}
            }
        }

		/// <summary>
		/// Gets a value indicating whether there are changes available to undo in the text box.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.TextBoxCanUndoDescr))]
		public bool CanUndo
		{
			get
			{
				// In this version you cannot undo.
				return false;
			}
		}

		/// <summary>
		/// Gets or sets the lines of text in a text box control.
		/// </summary>
		[Browsable(false)]
		[SRCategory(nameof(Catalog.CatAppearance))]
		[SRDescription(nameof(Msg.TextBoxLinesDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string[] Lines
        {
			get
			{
				var index = 0;
				var text = Text;
				var lines = new List<string>();

				while (index < text.Length)
				{
					var start = index;

					// scroll thru the chars until we encounter a new line.
					for (; index < text.Length; index++)
					{
						char c = text[index];

						if (c == '\r' || c == '\n')
							break;
					}

					// capture the line.
					string line = text.Substring(start, index - start);
					lines.Add(line);

					// skip over the new line chars
					if (index < text.Length && text[index] == '\r')
						++index;

					if (index < text.Length && text[index] == '\n')
						++index;
				}

				// add an extra empty line is the last chars are new lines.
				if (text.Length > 0 &&
					(text[text.Length - 1] == '\r' || text[text.Length - 1] == '\n'))
				{
					lines.Add(string.Empty);
				}

				return lines.ToArray();
            }

			set
            {
				if (value == null || value.Length == 0)
                {
					Text = string.Empty;
					return;
                }

				var text = new StringBuilder();
				text.Append(value[0]);

                for (int i = 1; i < value.Length; i++)
                {
					// Lines are always joined with CRLF, whatever breaks the text held before.
					text.Append("\r\n");
					text.Append(value[i]);
                }

				Text = text.ToString();
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text has been modified in the text box control.
		/// </summary>
		[Browsable(false)]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.TextBoxModifiedDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool Modified
        {
			get => this.textBoxState[TEXTBOXSTATE_MODIFIED];
			set
            {
                if (this.Modified != value)
                {
					this.textBoxState[TEXTBOXSTATE_MODIFIED] = value;
					this.OnModifiedChanged(EventArgs.Empty);
					this.Update("modified");
				}
			}
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		[System.ComponentModel.Localizable(true)]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public override string Text
        {
			get => base.Text;
			set
			{
				if (value == null)
					value = string.Empty;

				// allow the inherited class to do some processing on the text (e.g. mask)
				value = this.PreProcessValue(value);

				// Reset the modified stated, can only be set by a user's action
				// or by a webUpdate.
				this.Modified = false;

				// Set the text without marking it as modified
				if (this.TextInternal != value)
				{
					this.TextInternal = value;

					// Clamps the selection to the new length before handlers run; for example
					// start 8 with length 4 on a new 5-char text becomes start 5 with length 0.
					this.AdjustSelectionRange();
					this.OnTextChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets the length of the text in the control.
		/// </summary>
		[Browsable(false)]
		public virtual int TextLength => this.Text.Length;

		/// <summary>
		/// Gets or sets a message to be displayed when the user tries to change the value enters an invalid value.
		/// </summary>
		[System.ComponentModel.Localizable(true)]
		[DefaultValue("")]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.InvalidMessageDescr))]
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public virtual string InvalidMessage
        {
			get => this._invalidMessage ?? string.Empty;
			set
			{
				// An empty string is stored as null, so "" and null count as the same value.
				if (value == string.Empty)
					value = null;

				if (this._invalidMessage != value)
				{
					this._invalidMessage = value;
					// Only an invalid control shows the message, so a change while valid needs no
					// client update.
					if (this.Invalid)
					{
						this.state[STATE_INVALID_CHANGED] = true;
						this.Update();
					}
				}
			}
		}

		/// <summary>
		/// Indicates that the response in this control is not valid.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual bool Invalid
        {
			get => this.state[STATE_INVALID];
			set
            {
                if (this.Invalid != value)
                {
					this.state[STATE_INVALID] = value;
					this.state[STATE_INVALID_CHANGED] = true;
					this.Update();
				}
            }
        }

		/// <summary>
		/// Returns the default size for the control when created through a designer.
		/// </summary>
		protected override Size DefaultSize => new Size(100, this.GetDefaultHeight());

		/// <summary>
		/// Gets or sets a value indicating whether the controls automatically wraps words to the beginning of the next line 
		/// when necessary.
		/// </summary>
		[DefaultValue(true)]
		[System.ComponentModel.Localizable(true)]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.TextBoxWordWrapDescr))]
		public bool WordWrap
		{
			get =>(this.textBoxState[TEXTBOXSTATE_WORDWRAP]); 
			set
			{
				if (this.WordWrap != value)
				{
					this.textBoxState[TEXTBOXSTATE_WORDWRAP] = value;
					this.Update();
				}
			}
		}

		#region IEditableControl

		/// <summary>
		/// Gets or sets a value that represents a watermark for the control.
		/// </summary>
		/// <value>
		/// Default value: null
		/// </value>
		[Browsable(true)]
		[DefaultValue(null)]
		[System.ComponentModel.Localizable(true)]
		[SRCategory(nameof(Catalog.CatAppearance))]
		[SRDescription(nameof(Msg.ControlWatermarkDescr))]
		public string Watermark
		{
			get => this._watermark;
			set
            {
				if (value == string.Empty)
					value = null;

                if (this._watermark != value)
                { 
					this._watermark = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Specifies the client-side support for text input completion scenarios.
		/// </summary>
		[DefaultValue(AutoComplete.Default)]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.AutoCompleteDescr))]
		public AutoComplete AutoComplete
		{
			get => this._autoComplete;
			set
			{
                if (this._autoComplete != value)
                { 
					this._autoComplete = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Defines the collection of values for the AutoCompleteList.
		/// </summary>
		[DefaultValue(null)]
		[System.ComponentModel.Localizable(true)]
		[MergableProperty(false)]
		[SRCategory(nameof(Catalog.CatBehavior))]
		[SRDescription(nameof(Msg.AutoCompleteListDescr))]
		[Editor("System.Windows.Forms.Design.StringArrayEditor, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string[] AutoCompleteList
		{
			get => this._autoCompleteList;
			set
			{
                if (this._autoCompleteList != value)
                { 
					this._autoCompleteList = value;
					this.Update();
				}
			}
		}

		#endregion

		#region ILabel

		/// <summary>
		/// Gets or sets a reference to the LabelWrapper component.
		/// </summary>
		[SRCategory(nameof(Catalog.CatAppearance))]
		[SRDescription(nameof(Msg.LabelWrapperDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public LabelWrapper Label
		{
			get => this._label ?? (this._label = new LabelWrapper(this));
			set
			{
				// A non-null value is copied into the owned wrapper; the instance passed in is
				// never kept.
				if (!object.Equals(this._label, value))
				{
					if (value != null)
						this.Label.CloneFrom(value);
					else
						this._label = null;

					this.Update();
				}
			}
		}

		/// <summary>
		/// Resets the label properties to the default and releases the property itself.
		/// </summary>
		private void ResetLabel()
		{
			this._label?.Reset();
			this._label = null;
		}

		internal bool ShouldSerializeLabel()
		{
			return this._label?.ShouldSerialize() ?? false;
		}

		/// <summary>
		/// Gets or sets the caption text of the Label component.
		/// </summary>
		[Browsable(false)]
		[DefaultValue("")]
		[System.ComponentModel.Localizable(true)]
		public string LabelText
		{
			get => this._label?.Text ?? string.Empty;
			set
			{
				// An empty text drops the whole label, so ShouldSerializeLabel returns false
				// afterwards.
				if (string.IsNullOrEmpty(value))
				{
					this.ResetLabel();
					return;
				}

				this.Label.Text = value;
			}
		}

		#endregion

		#region ISelectable

        /// <summary>
        /// Indicates whether the control can be selected.
		/// It always returns true.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public bool Selectable
		{ 
			get => true;
			set { }
		}

		#endregion

		/// <summary>
		/// Releases the resources used by the control.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// unregister the ownership.
			Core.ComponentManager.Unregister(this._tools);

			if (disposing)
			{
				this._tools?.Clear(true);
				this._tools = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Retrieves the size of a rectangular area into which a text box can be fitted.
		/// </summary>
		/// <param name="proposedSize">The proposed size.</param>
		/// <returns>An ordered pair of type <see cref="T:System.Drawing.Size" /> representing the width and height of a rectangle.</returns>
		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			// Starts from the size the user last set, so auto-sizing never loses the height chosen
			// for multiline.
			Size autoSize = this.requestedSize;

			// if the layout control is offering the entire width and the control is not anchored to
			// both left and right, then expand to whatever width offered.
			if (proposedSize.Width != int.MaxValue && Wisej.Web.Layout.LayoutEngine.IsWidthDynamic(this))
			{
				autoSize.Width = proposedSize.Width;
			}

			if (Multiline && proposedSize.Height != int.MaxValue && Wisej.Web.Layout.LayoutEngine.IsHeightDynamic(this))
			{
				autoSize.Height = proposedSize.Height;
			}

			// Single-line height is always decided by the base class, whatever the proposed size.
			if (!Multiline)
			{
				autoSize.Height = base.GetPreferredSizeCore(proposedSize).Height;
			}

			return autoSize;
		}

		/// <summary>
		/// Sets the bounds of the control using the requested bounds.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="specified"></param>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
			// Only the dimensions named in specified are stored as the requested size, so a layout
			// pass that changes just the width keeps the stored height.
			if ((specified & BoundsSpecified.Height) != 0)
				requestedSize.Height = height;
			if ((specified & BoundsSpecified.Width) != 0)
				requestedSize.Width = width;

			base.SetBoundsCore(x, y, width, height, specified);
		}


		/// <summary>
		/// Scroll the textbox to a specific X position.
		/// </summary>
		public void ScrollToX(int x)
        {
			this.Call("scrollToX", x);
        }

		/// <summary>
		/// Scroll the textbox to a specific Y position.
		/// </summary>
		public void ScrollToY(int y)
        {
			this.Call("scrollToY", y);
        }

		/// <summary>
		/// Appends the specified text to the current text of the text box.
		/// </summary>
		/// <param name="text">The text to add.</param>
		public void AppendText(string text)
		{
			if (string.IsNullOrEmpty(text))
				return;

			this.Text = this.Text + text;
			this.Update();
		}

		/// <summary>
		/// Clears all text from the text box control.
		/// </summary>
		public void Clear()
		{
			Text = string.Empty;
		}

		/// <summary>
		/// Moves the current selection in the text box to the Clipboard.
		/// </summary>
		public void Cut()
		{
			this.Copy();
			this.SelectedText = string.Empty;
		}

		/// <summary>
		/// Copies the current selection in the text box to the Clipboard.
		/// </summary>
		public void Copy()
		{
			Clipboard.SetText(this.SelectedText);
		}

		/// <summary>
		/// Replaces the current text in the text box with the text in the Clipboard.
		/// </summary>
		public void Paste()
		{
			this.SelectedText = Clipboard.GetText();
		}

		/// <summary>
		/// Sets the selection length to zero so that no characters are selected.
		/// </summary>
		public void DeselectAll()
		{
			this.SelectionLength = 0;
		}

		/// <summary>
		/// Selects a range of text in the control.
		/// </summary>
		/// <param name="start">The position of the first character in the current text selection within the text box. </param>
		/// <param name="length">The number of characters to select.</param>
		public void Select(int start, int length)
		{
			if (start < 0)
			{
				throw new ArgumentOutOfRangeException(nameof(start), SR.GetString("InvalidArgument", nameof(start), start));
			}

			int textLen = this.TextLength;

			start = Math.Min(start, textLen);

			// Select clamps the requested range to the text instead of throwing on it; a negative
			// length still reaches SelectionLength, which throws.
			if (length + start > textLen)
			{
				length = textLen - start;
			}

			this.SelectionStart = start;
			this.SelectionLength = length;
		}

		/// <summary>
		/// Selects all text in the <see cref="P:Control.Text" /> property.
		/// </summary>
		public void SelectAll()
		{
			int textLen = this.TextLength;
			// Fields are set directly so that AdjustSelectionRange is skipped, because
			// 0..TextLength is already in range.
			this._selectionStart = 0;
			this._selectionLength = textLen;

			this.textBoxState[TEXTBOXSTATE_UPDATESELECTION] = true;
			this.Update();
		}

		/// <summary>
		/// Forces the selection of text as dictated by the selectionStart, selectionLength, and caretPosition values.
		/// </summary>
		private void AdjustSelectionRange()
		{
			int textLen = this.TextLength;

			if (_selectionStart < 0)
			{
				_selectionStart = 0;
			}

			if (_selectionStart > textLen)
			{
				_selectionStart = textLen;
			}

			// Runs after start has been clamped, so the resulting length is never negative.
			if (_selectionStart + _selectionLength > textLen)
			{
				_selectionLength = textLen - _selectionStart;
			}
		}

		/// <summary>
		/// Overriden by a control to take a string value (from the user) and formats it according to the current settings.
		/// So the mask can be put on at runtime, with the text input into the control and masked if need be.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected virtual string PreProcessValue(string value)
		{
			return value;
		}

		/// <summary>
		/// Returns the ThemeBackColor of the control.
		/// </summary>
		internal override Color GetThemeBackColor()
		{
			IWisejControl control = this;
			return control.Theme.GetColor(control.AppearanceKey, "backgroundColor", this.ReadOnly ? "readonly" : "default");
		}

		/// <summary>
		/// Shows of Text simplifies the debugging by adding the Text of the textbox 
		/// to the representation.
		/// </summary>
		public override string ToString()
		{
			string txt = this.Text;
			// Long text is cut to 40 chars plus "...", so debugger views stay short.
			if (txt.Length > 40)
				txt = txt.Substring(0, 40) + "...";

			return base.ToString() + ", Text: " + txt;
		}

		internal virtual void ProcessTextWebUpdate(dynamic state)
        {
			if (!CanUpdate)
				return;

			// MaxLength is passed along so the incoming value is cut to the limit here as well; a
			// MaxLength of 0 means no limit.
			string text = TextUtils.ConvertToText(this, state.value, this.MaxLength);

			if (text != null)
			{
				// due to the \n issues in the other environments.
				if (Multiline)
					text = text.Replace("\n", "\r\n");

				// allow the inherited class to do some processing on the text (e.g. mask)
				text = this.PreProcessValue(text);

				// The client owns the caret after typing, so the stored selection is reset to
				// "unset" (-1); SelectionStart still reads 0, and OnWebRender sends no selection
				// back until code sets one again.
				this._selectionStart = -1;
				this._selectionLength = 0;

				// Set the text without marking it as modified
				if (this.TextInternal != text)
				{
					this.TextInternal = text;
					this.Modified = true;

					this.OnTextChanged(EventArgs.Empty);
					// The state cache records the LF-normalized form, so the next render of the
					// same text is not seen as a change to send back to the browser.
					this.UpdateState("value", this.NormalizeCRLF(text));
				}
			}
		}

		/// <summary>
		/// Runs after ProcessTextWebUpdate in OnWebUpdate, so a selection sent in the same update
		/// replaces the -1 reset and is clamped to the new text length. Missing start or length
		/// fields default to 0.
		/// </summary>
		private void ProcessTextSelectionWebUpdate(dynamic state)
        {
			var selection = state.selection;
			if (selection != null)
			{
				int start = selection.start ?? 0;
				int length = selection.length ?? 0;

				this._selectionStart = start;
				this._selectionLength = length;

				this.AdjustSelectionRange();
			}
		}

		private void ProcessToolClickWebEvent(WisejEventArgs e)
        {
			ComponentTool tool = e.Parameters.Tool;
			if (tool != null)
				this.OnToolClick(new ToolClickEventArgs(tool));
		}

		#region IWisejControl

		/// <summary>
		/// Gets the key used to retrieve the appearance attributes from theme definitions.
		/// </summary>
		string IWisejControl.AppearanceKey => this.AppearanceKey ?? "textbox";

		#endregion

		#region Web Methods

		/// <summary>
		/// Handles updates from the client.
		/// </summary>
		protected override void OnWebUpdate(dynamic state)
		{
			try
			{
				// The flag stays set for the whole client update, base processing included, and
				// the finally block clears it even if a handler throws.
				this.textBoxState[TEXTBOXSTATE_INWEBUPDATE] = true;
				this.ProcessTextWebUpdate(state);
				this.ProcessTextSelectionWebUpdate(state);
				base.OnWebUpdate((object)state);
			}
			finally
			{
				this.textBoxState[TEXTBOXSTATE_INWEBUPDATE] = false;
			}
		}

		/// <summary>
		/// Handles events from the client.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "copy":
					this.Copy();
					break;

				case "toolClick":
					ProcessToolClickWebEvent(e);
					break;

				// With a label set the reported size includes the label, so it is not passed to
				// the base resize handling.
				case "resize":
					if (!ShouldSerializeLabel())
						base.OnWebEvent(e);

					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Sets the client properties with the server values.
		/// </summary>
		/// <param name="config">Configuration object containing the client properties.</param>
		/// <remarks>
		/// Override this method to sync up your client with the server.
		/// If you override this method you must call the base class to 
		/// write all the Wisej.Web.Control properties (Text, Location, Size, ...).
		/// </remarks>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			IWisejControl ui = this;

			config.value = this.NormalizeCRLF(this.Text);
			config.modified = this.Modified;
			config.readOnly = this.ReadOnly;
			config.maxLength = this.MaxLength;
			config.placeholder = this.Watermark;
			config.borderStyle = this.BorderStyle;
			config.autoComplete = this.AutoComplete;
			config.contentPadding = this.Padding;
			config.selectOnEnter = this.SelectOnEnter;
			// Validity is sent only after Invalid or InvalidMessage has changed, so a render does
			// not reset a state the client shows on its own.
			if (state[STATE_INVALID_CHANGED])
            {
				config.valid = !this.Invalid;
				config.invalidMessage = this.InvalidMessage;
			}

			// send down the autocomplete list if autocomplete is on, or if a list was already sent.
			if ((AutoCompleteList != null && this.AutoComplete != AutoComplete.Off) || (ui.Configuration != null && ui.Configuration.autoCompleteList != null))
				config.autoCompleteList = this.AutoCompleteList;

			// always latest selection position
			if (_selectionStart > -1 && this.Focused && (this.textBoxState[TEXTBOXSTATE_UPDATESELECTION]))
			{
				this.textBoxState[TEXTBOXSTATE_UPDATESELECTION] = false;
				config.selection = new Pair<int, int>(this.SelectionStart, this.SelectionLength);
			}

			// serialize tools only if the collection is instantiated.
			if (this._tools != null)
				config.tools = this._tools.Render();

			if (!ui.DesignMode)
			{
				if (this.Events[nameof(ModifiedChanged)] != null)
					config.wiredEvents.Add("changeModified");

				// Copy and paste are always wired; changeModified is wired only when a
				// ModifiedChanged handler exists, which keeps unneeded round trips away.
				config.wiredEvents.Add("copy", "paste", "toolClick(Tool)");
			}
		}

		/// <summary>
		/// Converts CRLF from the server into LF for the client.
		/// </summary>
		private string NormalizeCRLF(string text)
		{
			if (!this.Multiline)
				return text;

			// A stray CR that is not part of a CRLF pair is removed from the text sent to the
			// client.
			return text.Replace("\r\n", "\n").Replace("\r", "");
		}

		#endregion
	}
}
