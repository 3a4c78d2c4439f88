namespace Wisej.Web
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Linq;
	using System.Reflection;
	using Wisej.Base;
	using Wisej.Core;

	/// <summary>
	/// Represents a text box that allows multiple tags to be specified as input in a textbox.
	/// </summary>
	[ApiCategory("Editors")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(TagTextBox))]
	[SRDescription("DescriptionTagTextBox")]
	[System.ComponentModel.Designer("Wisej.Design.TagTextBoxDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171")]
	public class TagTextBox : TextBoxBase, IWisejControl
	{
		private int _maxTagCount;
		private int _maxTagWidth = 100;
		private int _minFieldLength = 10;
		private char _separatorChar = ',';
		private int _selectedIndex = -1;
		private int _preferredHeight;
		private bool _editable = true;

		/// <summary>
		/// Initializes a new instance of the <see cref="TagTextBox"/> class.
		/// </summary>
		public TagTextBox()
		{
		}

		/// <summary>
		/// Occurs when the <see cref="SeparatorChar"/> property value changes.
		/// </summary>
		public event EventHandler SeparatorCharChanged
		{
			add { this.AddHandler(nameof(SeparatorCharChanged), value); }
			remove { this.RemoveHandler(nameof(SeparatorCharChanged), value); }
		}

		/// <summary>
		/// Raises the <see cref="SeparatorCharChanged"/> event.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnSeparatorCharChanged(EventArgs e)
		{
			(this.Events[nameof(SeparatorCharChanged)] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a tag is added to the <see cref="Text"/>.
		/// </summary>
		public event TagTextBoxEventHandler TagAdded
		{
			add { this.AddHandler(nameof(TagAdded), value); }
			remove { this.RemoveHandler(nameof(TagAdded), value); }
		}

		/// <summary>
		/// Raises the <see cref="TagAdded"/> event.
		/// </summary>
		/// <param name="e"><see cref="TagTextBoxEventArgs"/> that contains the event data.</param>
		protected virtual void OnTagAdded(TagTextBoxEventArgs e)
		{
			(this.Events[nameof(TagAdded)] as TagTextBoxEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a tag is removed from the <see cref="Text"/>.
		/// </summary>
		public event TagTextBoxEventHandler TagRemoved
		{
			add { this.AddHandler(nameof(TagRemoved), value); }
			remove { this.RemoveHandler(nameof(TagRemoved), value); }
		}

		/// <summary>
		/// Raises the <see cref="TagRemoved"/> event.
		/// </summary>
		/// <param name="e"><see cref="TagTextBoxEventArgs"/> that contains the event data.</param>
		protected virtual void OnTagRemoved(TagTextBoxEventArgs e)
		{
			// Clears the selection when the removed tag is the selected one, so the selection
			// properties stop reporting it; a removal before the selected tag shifts its index.
			if (this._selectedIndex == e.Index)
				this._selectedIndex = -1;
			else if (e.Index > -1 && e.Index < this._selectedIndex)
				this._selectedIndex--;

			(this.Events[nameof(TagRemoved)] as TagTextBoxEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a tag is rejected.
		/// </summary>
		public event TagTextBoxEventHandler TagRejected
		{
			add { this.AddHandler(nameof(TagRejected), value); }
			remove { this.RemoveHandler(nameof(TagRejected), value); }
		}

		/// <summary>
		/// Raises the <see cref="TagRejected"/> event.
		/// </summary>
		/// <param name="e"><see cref="TagTextBoxEventArgs"/> that contains the event data.</param>
		protected virtual void OnTagRejected(TagTextBoxEventArgs e)
		{
			(this.Events[nameof(TagRejected)] as TagTextBoxEventHandler)?.Invoke(this, e);
		}


		/// <summary>
		/// Occurs when a tag is selected by clicking on it.
		/// </summary>
		public event TagTextBoxEventHandler TagSelected
		{
			add { this.AddHandler(nameof(TagSelected), value); }
			remove { this.RemoveHandler(nameof(TagSelected), value); }
		}

		/// <summary>
		/// Raises the <see cref="TagSelected"/> event.
		/// </summary>
		/// <param name="e"><see cref="TagTextBoxEventArgs"/> that contains the event data.</param>
		protected virtual void OnTagSelected(TagTextBoxEventArgs e)
		{
			// Recorded before handlers run so they can read SelectionStart, SelectionLength and
			// SelectedText for the new tag.
			this._selectedIndex = e.Index;
			(this.Events[nameof(TagSelected)] as TagTextBoxEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a tag changes and needs to be re-rendered.
		/// </summary>
		public event TagTextBoxRenderEventHandler TagRender
		{
			add { this.AddHandler(nameof(TagRender), value); }
			remove { this.RemoveHandler(nameof(TagRender), value); }
		}

		/// <summary>
		/// Raises the <see cref="TagRender"/> event.
		/// </summary>
		/// <param name="e"><see cref="TagTextBoxRenderEventArgs"/> that contains the event data.</param>
		protected virtual void OnTagRender(TagTextBoxRenderEventArgs e)
		{
			(this.Events[nameof(TagRender)] as TagTextBoxRenderEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a tag is clicked.
		/// </summary>
		public event TagTextBoxMousEventHandler TagClick
		{
			add { this.AddHandler(nameof(TagClick), value); }
			remove { this.RemoveHandler(nameof(TagClick), value); }
		}

		/// <summary>
		/// Raises the <see cref="TagClick"/> event.
		/// </summary>
		/// <param name="e"><see cref="TagTextBoxMousEventArgs"/> that contains the event data.</param>
		protected virtual void OnTagClick(TagTextBoxMousEventArgs e)
		{
			(this.Events[nameof(TagClick)] as TagTextBoxMousEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a tag is double-clicked.
		/// </summary>
		public event TagTextBoxMousEventHandler TagDoubleClick
		{
			add { this.AddHandler(nameof(TagDoubleClick), value); }
			remove { this.RemoveHandler(nameof(TagDoubleClick), value); }
		}

		/// <summary>
		/// Raises the <see cref="TagDoubleClick"/> event.
		/// </summary>
		/// <param name="e"><see cref="TagTextBoxMousEventArgs"/> that contains the event data.</param>
		protected virtual void OnTagDoubleClick(TagTextBoxMousEventArgs e)
		{
			(this.Events[nameof(TagDoubleClick)] as TagTextBoxMousEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raises the AutoSizeChanged event.
		/// </summary>
		protected override void OnAutoSizeChanged(EventArgs e)
		{
			if (!this.AutoSize)
			{
				// Clearing the stored client height first makes GetPreferredSize fall back to the
				// base calculation instead of the last auto-sized height.
				this._preferredHeight = 0;

				// reset the Height to prevent the control from growing 
				// when switching from autoSize true to false.
				this.Height = this.GetPreferredSize(this.Size).Height;
			}
			base.OnAutoSizeChanged(e);
		}

		/// <summary>
		/// Gets the number of tags in the <see cref="Text"/> property.
		/// </summary>
		/// <remarks>
		/// This is a read only property that counts the number of elements in the
		/// <see cref="Text"/> property without triggering the RenderTags event.
		/// </remarks>
		[Browsable(false)]
		[SRCategory(nameof(Wisej.Base.SR.CatBehavior))]
		[SRDescription(nameof(Wisej.Base.SR.TagTextBoxTagCountDescr))]
		public int TagCount
		{
			// Empty segments, including an empty Text, are not counted, matching RenderTags
			// which skips them.
			get { return this.Text.Split(new[] { this.SeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Length; }
		}

		/// <summary>
		/// Gets or sets the maximum number of tags allowed.
		/// </summary>
		/// <value>The default value is 0, meaning unlimited number of tags.</value>
		[DefaultValue(0)]
		[SRCategory(nameof(Wisej.Base.SR.CatBehavior))]
		[SRDescription(nameof(Wisej.Base.SR.TagTextBoxMaxTagCountDescr))]
		public int MaxTagCount
		{
			get { return this._maxTagCount; }
			set
			{
				if (this._maxTagCount != value)
				{
					this._maxTagCount = value;
					// Update re-renders the control so the client receives the new limit.
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the max width of the tag before it gets truncated.
		/// </summary>
		[DefaultValue(100)]
		[SRCategory(nameof(Wisej.Base.SR.CatLayout))]
		[SRDescription(nameof(Wisej.Base.SR.TagTextBoxMaxTagWidthDescr))]
		public int MaxTagWidth
		{
			get { return this._maxTagWidth; }
			set
			{
				if (this._maxTagWidth != value)
				{
					this._maxTagWidth = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the required minimun width of the input field before wrapping to the next row.
		/// </summary>
		[DefaultValue(10)]
		[SRCategory(nameof(Wisej.Base.SR.CatBehavior))]
		[SRDescription(nameof(Wisej.Base.SR.TagTextBoxMinFieldLengthDescr))]
		public int MinFieldLength
		{
			get { return this._minFieldLength; }
			set
			{
				if (this._minFieldLength != value)
				{
					this._minFieldLength = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the character used to terminate a tag.
		/// </summary>
		/// <value>
		/// The default value is ",".
		/// </value>
		[DefaultValue(',')]
		[SRCategory(nameof(Wisej.Base.SR.CatBehavior))]
		[SRDescription(nameof(Wisej.Base.SR.TagTextBoxSeparatorCharDescr))]
		public char SeparatorChar
		{
			get { return this._separatorChar; }
			set
			{
				if (this._separatorChar != value)
				{
					this._separatorChar = value;
					this.Update();
					// The change event is raised after the client update has been requested.
					this.OnSeparatorCharChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether rendered tags display the <see cref="RenderTags"/> value as tooltip.
		/// </summary>
		/// <value>
		/// The default value is <b>false</b>.
		/// </value>
		[DefaultValue(false)]
		[SRCategory(nameof(Wisej.Base.SR.CatBehavior))]
		[SRDescription(nameof(Wisej.Base.SR.TagTextBoxShowToolTipsDescr))]
		public bool ShowToolTips
		{
			get { return this.textBoxState[TextBoxStateFlags.ShowToolTips]; }
			set
			{
				if (this.ShowToolTips != value)
				{
					this.textBoxState[TextBoxStateFlags.ShowToolTips] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether the watermark remains visible while the tags are edited.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(Wisej.Base.SR.CatBehavior))]
		[SRDescription(nameof(Wisej.Base.SR.TagTextBoxKeepWatermarkDescr))]
		public bool KeepWatermark
		{
			get { return this.textBoxState[TextBoxStateFlags.KeepWatermark]; }
			set
			{
				if (this.KeepWatermark != value)
				{
					this.textBoxState[TextBoxStateFlags.KeepWatermark] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the same tag can be added multiple times.
		/// </summary>
		[DefaultValue(false)]
		[SRCategory(nameof(Wisej.Base.SR.CatBehavior))]
		[SRDescription(nameof(Wisej.Base.SR.TagTextBoxAllowDuplicateTagsDescr))]
		public bool AllowDuplicateTags
		{
			get { return this.textBoxState[TextBoxStateFlags.AllowDuplicateTags]; }
			set
			{
				if (this.AllowDuplicateTags != value)
				{
					this.textBoxState[TextBoxStateFlags.AllowDuplicateTags] = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the zero-based index of the first character selected in the text box.
		/// </summary>
		public override int SelectionStart
		{
			get
			{
				var index = this._selectedIndex;
				if (index <= -1)
					return 0;

				// The selection is derived from _selectedIndex, which is set by TagSelected and
				// cleared by TagRemoved; an index beyond the current tag count falls back to 0.
				var tags = this.Text.Split(this.SeparatorChar);
				if (index >= tags.Length)
					return 0;

				// The offset sums the preceding tag lengths plus one separator character after
				// each of them, so for "ab,cd" with index 1 this returns 3.
				return tags.Take(index).Sum(t => t.Length) + index;
			}
			// Setting is ignored; the selection can only change through a tag being selected on
			// the client.
			set
			{
			}
		}

		/// <summary>
		/// Gets or sets a value indicating the number of characters selected in the text box.
		/// </summary>
		public override int SelectionLength
		{
			get
			{
				var index = this._selectedIndex;
				if (index <= -1)
					return 0;

				var tags = this.Text.Split(this.SeparatorChar);
				if (index >= tags.Length)
					return 0;

				return tags[index].Length;
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets or sets the selected text within the text box.
		/// </summary>
		public override string SelectedText
		{
			get
			{
				var index = this._selectedIndex;
				if (index <= -1)
					return "";

				var tags = this.Text.Split(this.SeparatorChar);
				if (index >= tags.Length)
					return "";

				return tags[index];
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets or sets a value indicating if tags can be edited.
		/// </summary>
		[DefaultValue(true)]
		[SRCategory(nameof(Wisej.Base.SR.CatBehavior))]
		[SRDescription(nameof(Wisej.Base.SR.TagTextBoxEditableDescr))]
		public bool Editable
		{
			get { return this._editable; }
			set
			{
				if (this._editable != value)
				{
					this._editable = value;
					this.Update();
				}
			}
		}

		/// <summary>
		/// Always returns false.
		/// </summary>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool Multiline
		{
			// Always single line; the setter discards the value so designers and callers cannot
			// switch it.
			get { return false; }
			set
			{
				// ignore
			}
		}

		/// <summary>
		/// Selects a tag in the control.
		/// </summary>
		/// <param name="tag">Text of the tag to select.</param>
		/// <exception cref="ArgumentNullException">
		/// Thrown if the specified tag is null.
		/// </exception>
		public void SelectTag(string tag)
		{
			// Selection itself is done on the client, which reports back through the tagSelected
			// event.
			if (tag == null)
				throw new ArgumentNullException(nameof(tag));

			this.Call("selectTag", tag);
		}

		/// <summary>
		/// Gets the preferred size of the control.
		/// </summary>
		/// <param name="proposedSize">The currently allocated size for the control.</param>
		/// <returns>The preferred size of the control.</returns>
		internal override Size GetPreferredSizeCore(Size proposedSize)
		{
			var size = base.GetPreferredSizeCore(proposedSize);

			// when AutoSize is true the height is calculated on the client
			// and sent back with the resize event.

			if (this._preferredHeight > 0)
			{
				// The client height is applied only when the layout engine does not control the
				// height, so docking or anchoring that stretches the height still wins.
				var layout = !Wisej.Web.Layout.LayoutEngine.IsHeightDynamic(this);
				if (layout)
					size.Height = this._preferredHeight;
			}

			return size;
		}

		#region IWisejControl

		/// <summary>
		/// Gets the key that identifies the client-side CSS appearance to use.
		/// </summary>
		string IWisejControl.AppearanceKey { get { return this.AppearanceKey ?? "tagtextbox"; } }

		/// <summary>
		/// Processes the resize event raised on the client-side by the counterpart
		/// Web component of this control.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessResizeWebEvent(WisejEventArgs e)
		{
			dynamic args = e.Parameters;
			dynamic size = args.Size;

			// Resize events are honored only while AutoSize is on; otherwise the server-side size
			// stays authoritative.
			if (size != null && this.AutoSize)
			{
				// The client-measured height is kept so GetPreferredSizeCore reports it; if the
				// client sends no height the current Height is used instead.
				this._preferredHeight = Convert.ToInt32(size.height ?? this.Height);
				this.Size = new Size(
					Convert.ToInt32(size.width),
					Convert.ToInt32(size.height));
			}
		}

		/// <summary>
		/// Handles events sent by the component.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessTagWebEvent(WisejEventArgs e)
		{
			dynamic args = e.Parameters;
			dynamic data = args.Data;
			// Missing value or index from the client become an empty string and -1.
			string value = data.value ?? "";
			int index = data.index ?? -1;
			var ee = new TagTextBoxEventArgs(value, index);

			switch (e.Type)
			{
				case "tagAdded":
					this.OnTagAdded(ee);
					break;

				case "tagRemoved":
					this.OnTagRemoved(ee);
					break;

				case "tagRejected":
					this.OnTagRejected(ee);
					break;

				case "tagSelected":
					this.OnTagSelected(ee);
					break;
			}
		}

		/// <summary>
		/// Handles events sent by the component.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessTagClickWebEvent(WisejEventArgs e, int clicks)
		{
			dynamic args = e.Parameters;
			dynamic data = args.Data;
			string value = data.value ?? "";
			int index = data.index ?? -1;
			// clicks is 1 or 2 as passed by OnWebEvent; any other count raises no event.
			var ee = new TagTextBoxMousEventArgs(value, index, e.Pointer.Button, clicks);

			switch (clicks)
			{
				case 1:
					this.OnTagClick(ee);
					break;

				case 2:
					this.OnTagDoubleClick(ee);
					break;
			}
		}

		/// <summary>
		/// Dispatches client-side events to override in the derived controls.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnWebEvent(WisejEventArgs e)
		{
			switch (e.Type)
			{
				case "resize":
					this.ProcessResizeWebEvent(e);
					break;

				case "tagAdded":
				case "tagRemoved":
				case "tagRejected":
				case "tagSelected":
					this.ProcessTagWebEvent(e);
					break;

				case "tagClick":
					this.ProcessTagClickWebEvent(e, 1);
					break;

				case "tagDblClick":
					this.ProcessTagClickWebEvent(e, 2);
					break;

				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Renders the component into the config object to send via json.
		/// </summary>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);
            
			config.className = "wisej.web.TagTextBox";
			config.autoSize = this.AutoSize;
			config.maxTagCount = this.MaxTagCount;
			config.maxTagWidth = this.MaxTagWidth;
			config.separatorChar = this.SeparatorChar;
			config.minFieldLength = this.MinFieldLength;
			config.showToolTips = this.ShowToolTips;
			config.keepWatermark = this.KeepWatermark;
			config.allowDuplicateTags = this.AllowDuplicateTags;
			config.editable = this.Editable;
			config.tags = this.RenderTags();

			// removes support for the web 'value' property.
			// the client-side 'text' will be synchronized automatically.
			config.Delete("value");

			// client-side auto-sizing.
			if (this.AutoSize)
			{
				// Height is left to the client, which reports it back through the resize event
				// wired below.
				config.height = null;

				// add support for only the resize(size) event.
                
				config.wiredEvents.Add("resize(Size)");
			}

			config.wiredEvents.Add(
				"tagAdded(Data)", 
				"tagRemoved(Data)",
				"tagRejected(Data)",
				"tagSelected(Data)",
				"tagClick(Data)",
				"tagDblClick(Data)");
        }

        #endregion

		#region Tag Rendering

		/// <summary>
		/// Renders the Tags and their index in the Text.
		/// </summary>
		/// <returns>List of tags.</returns>
		private IList RenderTags()
		{
			// tagIndex counts only non-empty segments, so it can differ from the position in
			// Split; for "a,,b" tag "b" gets index 1.
			var tagIndex = 0;
			var tags = new List<object>();
			foreach (var tag in this.Text.Split(this.SeparatorChar))
			{
				// Empty segments from leading, trailing or doubled separators are not rendered.
				if (!string.IsNullOrEmpty(tag)) 
				{
					var ee = new TagTextBoxRenderEventArgs(tag, tagIndex++);
					this.OnTagRender(ee);
					// The display text is trimmed, but TagRender handlers and the escaped default
					// markup receive the untrimmed tag.
					tags.Add(new
					{
						text = tag.Trim(),
						fontColor = ee.ForeColor,
						backColor = ee.BackColor,
						html = ee.Html ?? TextUtils.EscapeText(tag, false)
					});
				}
			}
			return tags;
        }

		#endregion
    }
}
