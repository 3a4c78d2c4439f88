using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Base;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a Windows combo box that can expand down to show details similar to a full ListView.
	/// </summary>
	/// <remarks>
	/// A ListViewComboBox is like a ComboBox, except that the items portion of the combo box can be displayed in different ways. 
	///  To specify how the items are displayed, use the View property.
	/// </remarks>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(ListViewComboBox))]
	[SRDescription("DescriptionListViewComboBox")]
	[DefaultEvent("SelectedItemChanged")]
	[DefaultProperty("Items")]
	[Designer("Wisej.Web.Design.ListViewComboBoxDesigner, Wisej.Web.Design")]
	public class ListViewComboBox : UserComboBox {

		/// <summary>
		/// Held separately from the base text and never null, so the Text getter needs no null
		/// check.
		/// </summary>
		private string _text = string.Empty;

		/// <summary>
		///  Initializes a new instance of the ListViewComboBox class.
		/// </summary>
		public ListViewComboBox() {

			// Assigning through the overridden setter wires the key, double-click and selection
			// handlers. The base control is still null at this point, so there is nothing to
			// detach. Details view with fixed headers makes the drop-down behave as a multi-column
			// list.
			this.DropDownControl = new ListView() {
				View = View.Details,
				LiveResize = true,
				MultiSelect = false,
				HeaderStyle = ColumnHeaderStyle.NonClickable
			};

			// force this.
			base.DropDownStyle = ComboBoxStyle.DropDownList;
		}

		/// <summary>
		/// Gets the instance of the <see cref="ListView"/> control used in the <see cref="DropDownControl"/>.
		/// </summary>
		[Browsable(false)]
		public ListView ListView {
			get {
				// A direct cast, which is valid because the DropDownControl setter only stores a
				// ListView. It is null only before the first assignment.
				return (ListView)this.DropDownControl;
			}
		}

		/// <summary>
		/// Sets the <see cref="ListView"/> control used in the <see cref="DropDownControl"/>.
		/// </summary>
		/// <exception cref="ArgumentNullException">
		/// the value is null.
		/// </exception>
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override Control DropDownControl {
			get {
				return base.DropDownControl;
			}
			set {
				// A null drop-down would leave the combo with nothing to show, and every member
				// that reads ListView would fail.
				if (value == null)
					throw new ArgumentNullException("value");

				// Assigning the same control again returns early, so its handlers are not attached
				// twice.
				if (base.DropDownControl != value) {
					// This reads the list view that is still current, so the handlers come off the
					// old control before the new one is wired.
					var newListView = this.ListView;
					if (newListView != null) {
						newListView.KeyDown -= NewListView_KeyDown;
						newListView.ItemDoubleClick -= NewListView_ItemDoubleClick;
						newListView.ItemSelectionChanged -= ListView_ItemSelectionChanged;
					}

					// Any value that is not a ListView throws InvalidCastException here, before
					// the base is changed.
					newListView = (ListView)value;
					// The new list is sized to the current DropDownHeight. Later changes to
					// DropDownHeight are not applied by this setter.
					newListView.Height = DropDownHeight;
					newListView.KeyDown += NewListView_KeyDown;
					newListView.ItemDoubleClick += NewListView_ItemDoubleClick;
					newListView.ItemSelectionChanged += ListView_ItemSelectionChanged;

					// Stored last, so the old control's handlers are already removed and the new
					// one's attached when the base takes it.
					base.DropDownControl = value;
				}
			}
		}

		/// <summary>
		/// Gets/sets the currently selected <see cref="ListViewItem"/>.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ListViewItem SelectedItem {
			// The focused item, not the selected set, stands for the combo's selection.
			get { return this.ListView.FocusedItem; }
			set { this.ListView.FocusedItem = value; }
		}

		/// <summary>
		/// Gets/sets the currently selected item index.
		/// </summary>
		[SRDescription("ComboBoxSelectedIndexDescr")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override int SelectedIndex {
			get {
				return this.ListView.SelectedIndex;
			}
			set {
				// Accepts -1 through ItemCount - 1. For example, with 3 items, -1, 0, 1 and 2 are
				// valid and 3 throws.
				if (value < -1 || value >= this.ListView.ItemCount)
					throw new ArgumentOutOfRangeException("SelectedIndex", SR.GetString("InvalidArgument", "SelectedIndex", value));

				// -1 clears the selection rather than focusing an item.
				if (value == -1) {
					this.ListView.ClearSelection();
					return;
				}

				// Focusing the item is how the selection is made. Selection events then come from
				// the list view's ItemSelectionChanged handler, not from here.
				this.ListView.Items[value].Focused = true;
			}
		}

		/// <summary>
		/// Gets/sets the currently selected text.
		/// </summary>
		[DefaultValue("")]
		[Browsable(false)]
		[Localizable(false)]
		[Bindable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Text {
			get {
				return _text;
			}
			set {
				// Null is stored as empty, so Text never returns null.
				value = value ?? string.Empty;
				// Update runs only when the text actually changes. Setting the same value again
				// does no redraw.
				if (_text != value) {
					_text = value;
					Update();
				}
			}
		}

		/// <summary>
		/// Gets/sets the watermark text of the editable text portion of the combo box.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string Watermark {
			get {
				// These members always return a fixed value and their setters ignore the input, so
				// designer or code assignments leave the control unchanged.
				return null;
			}
			set {
			}
		}

		/// <summary>
		/// The DataSource is not supported on a ListViewComboBox.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override object DataSource {
			get {
				return null;
			}
			set {
			}
		}

		/// <summary>
		/// The DisplayMember is not supported on a ListViewComboBox.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string DisplayMember {
			get {
				return null;
			}
			set {
			}
		}

		/// <summary>
		/// The ValueMember is not supported on a ListViewComboBox.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string ValueMember {
			get {
				return null;
			}
			set {
			}
		}

		/// <summary>
		/// The AllowHtml option is not supported on a ListViewComboBox.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool AllowHtml {
			get { return false; }
			set { }
		}

		/// <summary>
		/// The SpellCheck option is not supported on a ListViewComboBox. 
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override bool SpellCheck {
			get { return false; }
			set { }
		}

		/// <summary>
		/// Gets/sets the AutoComplete mode of the editable text portion of the combo box.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override AutoCompleteMode AutoCompleteMode {
			get {
				return AutoCompleteMode.None;
			}
			set {
			}
		}

		/// <summary>
		/// The DropDownStyle is readonly on a ListViewComboBox.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(ComboBoxStyle.DropDownList)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ComboBoxStyle DropDownStyle {
			get {
				// The style is fixed to DropDownList. The constructor also sets it on the base, so
				// the base state matches this getter.
				return ComboBoxStyle.DropDownList;
			}
			set {
				// readonly.
			}
		}

		/// <summary>
		/// Returns no item collection: the items are held by the <see cref="ListView"/>.
		/// </summary>
		/// <returns>null.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected override ComboBox.ObjectCollection CreateItemCollection() {
			// Items live in the ListView's collection, so the base ComboBox collection is never
			// created.
			return null;
		}

		///<summary>
		///Closes the drop down when the Enter key is pressed.
		///</summary>
		void NewListView_KeyDown(object sender, KeyEventArgs e) {
			// Only Enter closes the list. Other keys reach the ListView unchanged.
			if (e.KeyCode == Keys.Return) {
				this.DroppedDown = false;
			}
		}

		///<summary>
		///Closes the drop down when an item is double clicked.
		///</summary>
		void NewListView_ItemDoubleClick(object sender, ItemClickEventArgs e) {
			// Closes on any item double-click. The selection has already been updated through
			// ItemSelectionChanged.
			this.DroppedDown = false;
		}

		///<summary>
		///Updates the text and fires the selection events.
		///</summary>
		void ListView_ItemSelectionChanged(object sender, ItemSelectionChangedEventArgs e) {
			// Text is refreshed before the events are raised, so handlers read the new text.
			// SelectedItemChanged is raised before SelectedIndexChanged.
			UpdateText();
			this.OnSelectedItemChanged(EventArgs.Empty);
			this.OnSelectedIndexChanged(EventArgs.Empty);
		}

		private void UpdateText() {
			// With no focused item, the text becomes empty.
			Text = this.ListView.FocusedItem?.Text ?? string.Empty;
		}

		/// <summary>
		/// Gets the collection of <seealso cref="ListViewItem"/> objects.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewItemsDescr")]
		[Localizable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[MergableProperty(false)]
		public ListView.ListViewItemCollection Items {
			get {
				return this.ListView.Items;
			}
		}

		/// <summary>
		/// Gets the collection of <seealso cref="ColumnHeader"/> objects.
		/// </summary>
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewColumnsDescr")]
		[Localizable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[MergableProperty(false)]
		public ListView.ColumnHeaderCollection Columns {
			get {
				return this.ListView.Columns;
			}
		}

		/// <summary>
		/// Gets/sets the small icons list.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewSmallImageListDescr")]
		public ImageList SmallImageList {

			get {
				return this.ListView.SmallImageList;
			}
			set {
				this.ListView.SmallImageList = value;
			}
		}

		/// <summary>
		/// Gets/sets the large icons list.
		/// </summary>
		[DefaultValue(null)]
		[SRCategory("CatBehavior")]
		[SRDescription("ListViewLargeImageListDescr")]
		public ImageList LargeImageList {
			get {
				return this.ListView.LargeImageList;
			}
			set {
				this.ListView.LargeImageList = value;
			}
		}

		/// <summary>
		/// Gets/sets the view of the drop down list.
		/// </summary>
		[DefaultValue(View.Details)]
		[SRCategory("CatAppearance")]
		[SRDescription("ListViewViewDescr")]
		public View View {
			get {
				return this.ListView.View;
			}
			set {
				this.ListView.View = value;
			}
		}
	}
}
