using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Implements a textbox allowing to create tags (chips) out of multiple text items separated by a specific character,
	/// like a comma, a space or any other char that doesn't conflict with the content.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(TagTextBox))]
	[SRDescription("DescriptionTagTextBox")]
	public class TagTextBox : TextBoxBase, IWisejControl {

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="TagTextBox"/> class.
		/// </summary>
		public TagTextBox() {
		}

		#endregion

		#region Events

		/// <summary>
		/// Occurs when the value of the SeparatorChar property changes.
		/// </summary>
		public event EventHandler SeparatorCharChanged {
			add { AddHandler("SeparatorCharChanged", value); }
			remove { RemoveHandler("SeparatorCharChanged", value); }
		}

		/// <summary>
		/// Raises the SeparatorCharChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnSeparatorCharChanged(EventArgs e) {
			(Events["SeparatorCharChanged"] as EventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a tag is added.
		/// </summary>
		public event TagTextBoxEventHandler TagAdded {
			add { AddHandler("TagAdded", value); }
			remove { RemoveHandler("TagAdded", value); }
		}

		/// <summary>
		/// Raises the TagAdded event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnTagAdded(TagTextBoxEventArgs e) {
			(Events["TagAdded"] as TagTextBoxEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a tag is removed.
		/// </summary>
		public event TagTextBoxEventHandler TagRemoved {
			add { AddHandler("TagRemoved", value); }
			remove { RemoveHandler("TagRemoved", value); }
		}

		/// <summary>
		/// Raises the TagRemoved event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnTagRemoved(TagTextBoxEventArgs e) {
			(Events["TagRemoved"] as TagTextBoxEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a tag is rejected.
		/// </summary>
		public event TagTextBoxEventHandler TagRejected {
			add { AddHandler("TagRejected", value); }
			remove { RemoveHandler("TagRejected", value); }
		}

		/// <summary>
		/// Raises the TagRejected event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnTagRejected(TagTextBoxEventArgs e) {
			(Events["TagRejected"] as TagTextBoxEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a tag is selected.
		/// </summary>
		public event TagTextBoxEventHandler TagSelected {
			add { AddHandler("TagSelected", value); }
			remove { RemoveHandler("TagSelected", value); }
		}

		/// <summary>
		/// Raises the TagSelected event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnTagSelected(TagTextBoxEventArgs e) {
			(Events["TagSelected"] as TagTextBoxEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a tag is being rendered.
		/// </summary>
		public event TagTextBoxRenderEventHandler TagRender {
			add { AddHandler("TagRender", value); }
			remove { RemoveHandler("TagRender", value); }
		}

		/// <summary>
		/// Raises the TagRender event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected virtual void OnTagRender(TagTextBoxRenderEventArgs e) {
			(Events["TagRender"] as TagTextBoxRenderEventHandler)?.Invoke(this, e);
		}
		#endregion

		#region Properties
		int _maxTagWidth = 100;
		int _minFieldLength = 10;
		char _separatorChar = ',';

		/// <summary>
		/// Gets the number of tags in the collection.
		/// </summary>
		[Browsable(false)]
		[SRCategory("CatBehavior")]
		[SRDescription("TagTextBoxTagCountDescr")]
		public int TagCount
		{
			// Counts only non-empty pieces, so doubled or trailing separators are ignored: with
			// ',' the text "a,,b," gives 2, the same number of chips that RenderTags produces for
			// that text.
			get { return this.Text.Split(new[] { SeparatorChar }, StringSplitOptions.RemoveEmptyEntries).Length; }
		}

		/// <summary>
		/// Zero is the default; this class never checks the value itself and passes it straight to
		/// the client.
		/// </summary>
		int _maxTagCount = 0;

		/// <summary>
		/// Gets or sets the maximum amount of tags.
		/// </summary>
		[DefaultValue(0)]
		[SRCategory("CatBehavior")]
		[SRDescription("TagTextBoxMaxTagCountDescr")]
		public int MaxTagCount
		{
			get { return _maxTagCount; }
			set {
				if(_maxTagCount != value) {
					_maxTagCount = value;
					// Like the other layout and behaviour setters, it only updates the control
					// when the value actually changes.
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the maximum width of a tag expressed in characters.
		/// </summary>
		[DefaultValue(100)]
		[SRCategory("CatLayout")]
		[SRDescription("TagTextBoxMaxTagWidthDescr")]
		public int MaxTagWidth
		{
			get { return _maxTagWidth; }
			set {
				if(_maxTagWidth != value) {
					_maxTagWidth = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the minimum editable field length.
		/// </summary>
		[DefaultValue(10)]
		[SRCategory("CatBehavior")]
		[SRDescription("TagTextBoxMinFieldLengthDescr")]
		public int MinFieldLength
		{
			get { return _minFieldLength; }
			set {
				if(_minFieldLength != value) {
					_minFieldLength = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets or sets the character (comma by default) used to separate the tags.
		/// </summary>
		[DefaultValue(typeof(char), ",")]
		[SRCategory("CatBehavior")]
		[SRDescription("TagTextBoxSeparatorCharDescr")]
		public char SeparatorChar
		{
			get { return _separatorChar; }
			set {
				if(_separatorChar != value) {
					_separatorChar = value;
					// The control is updated before SeparatorCharChanged is raised, so handlers
					// already see the new separator.
					Update();
					OnSeparatorCharChanged(EventArgs.Empty);
				}
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Selects a tag and scrolls it into view.
		/// </summary>
		/// <param name="tag">The tag to select.</param>
		/// <exception cref="ArgumentNullException"><paramref name="tag" /> is <c>null</c>.</exception>
		public void SelectTag(string tag) {

			// Checked here so a null tag is never sent to the client.
			if(tag == null)
				throw new ArgumentNullException(nameof(tag));

			Call("selectTag", tag);
		}

		/// <summary>
		/// Returns the preferred size and location based on the current state of the object.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		public override Size GetPreferredSize(Size proposedSize) {

			var psz = base.GetPreferredSize(proposedSize);

			// Filling, left or right docking sets the height from the container, so the reported
			// height is not applied.
			if(Dock == DockStyle.Fill || Dock == DockStyle.Left || Dock == DockStyle.Right)
				return psz;

			// Anchored to both top and bottom, the height follows the parent, so the base size is
			// returned.
			if(Anchor.HasFlag(AnchorStyles.Top | AnchorStyles.Bottom))
				return psz;

			// Stays zero until a resize event arrives with AutoSize on, so before that the base
			// preferred height is used.
			if(_preferredHeight > 0)
				psz.Height = _preferredHeight;

			return psz;
		}
		#endregion

		#region IWisejControl Support

		/// <summary>
		/// Gets the name of the main appearance key used to look up for custom images in the application Theme.
		/// </summary>
		string IWisejControl.AppearanceKey
		{
			// Falls back to "tagtextbox" when no AppearanceKey is set.
			get { return AppearanceKey ?? "tagtextbox"; }
		}

		int _preferredHeight = 0;

		/// <summary>
		/// Processes a <see cref="WebEventType.Resize"/> event.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessResizeWebEvent(WisejEventArgs e) {

			var size = e.Parameters.Size;
			if (size != null && AutoSize) {

				// Keeps the height reported with the resize event and falls back to the current
				// Height when it is missing; GetPreferredSize returns it.
				_preferredHeight = Convert.ToInt32(size.height ?? Height);

				// Layout is run again so the parent picks up the new preferred height.
				PerformLayout();
			}
		}

		/// <summary>
		/// Processes a tag related WebEvent.
		/// </summary>
		/// <param name="e"></param>
		private void ProcessTagEvent(WisejEventArgs e) {
			// Every tag event carries the tag text as its only parameter, matching the "(Text)"
			// wiring in OnWebRender.
			var eventArgs = new TagTextBoxEventArgs((string)e.Parameters.Text);

			switch(e.Type) {
				case "tagAdded":
					OnTagAdded(eventArgs);
					break;
				case "tagRemoved":
					OnTagRemoved(eventArgs);
					break;
				case "tagRejected":
					OnTagRejected(eventArgs);
					break;
				case "tagSelected":
					OnTagSelected(eventArgs);
					break;
			}
		}

		/// <summary>
		/// Overridden. Processes events raised on the client controls.
		/// </summary>
		protected override void OnWebEvent(WisejEventArgs e) {

			// Resize and the four tag events are handled here and do not reach the base class;
			// every other event type is passed on.
			switch(e.Type) {
				case "resize":
					ProcessResizeWebEvent(e);
					break;

				// fire the tag events.
				case "tagAdded":
				case "tagRemoved":
				case "tagRejected":
				case "tagSelected":
					ProcessTagEvent(e);
					break;
				default:
					base.OnWebEvent(e);
					break;
			}
		}

		/// <summary>
		/// Overridden, called before the control is rendered.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(dynamic config) {
			base.OnWebRender((object)config);

			var w = ((IWisejControl)this);

			config.className = "wisej.web.TagTextBox";
			config.maxTagCount = MaxTagCount;
			config.maxTagWidth = MaxTagWidth;
			config.separatorChar = SeparatorChar;
			config.minFieldLength = MinFieldLength;
			config.tags = RenderTags();

			// Tags are sent through the "tags" config instead, so the plain text value is removed
			// and not rendered a second time.
			config.Delete("value");

			if(!AutoSize) {
				// if AutoSize=false, then set the "maxHeight" config only if not already set.
				if(this.MaximumSize.Height == 0) {
					config.maxHeight = Height;
				}
			}
			// With AutoSize the height follows the content through the resize event; once the
			// control exists, "height" is removed so a re-render does not override the height
			// reported back.
			if(AutoSize) {
				if(!w.IsNew)
					config.Delete("height");

				// we need the resize event to update the preferred height.
				config.wiredEvents.Add("resize(Size)");
			}
			// These names have to match the cases in OnWebEvent and ProcessTagEvent, or the server
			// events are never raised.
			config.wiredEvents.Add("tagAdded(Text)", "tagRemoved(Text)", "tagRejected(Text)", "tagSelected(Text)");
	    }

		/// <summary>
		/// Renders the tags from the Text property.
		/// </summary>
		private IList RenderTags() {

			var tags = new List<object>();
			// Split keeps empty entries here and they are skipped in the loop, so blank pieces
			// never become chips and never raise TagRender.
			var words = this.Text.Split(SeparatorChar);

			foreach (var word in words) {
				if (!string.IsNullOrEmpty(word)) {
					var e = new TagTextBoxRenderEventArgs(word);
					OnTagRender(e);
					// When no TagRender handler supplies markup, the word is escaped before it
					// goes out as html; markup set by a handler is sent unchanged.
					tags.Add(new { text = word, foreColor = e.ForeColor, backColor = e.BackColor, html = e.Html ?? TextUtils.EscapeText(word, false) });
				}
			}
			return tags;
		}

		#endregion

    }
}
