using System;
using System.Linq;
using System.ComponentModel;
using System.Drawing;

namespace Wisej.Web
{
	/// <summary>
	/// Hidden from IntelliSense by EditorBrowsable(Never), but still public and usable. Visited is
	/// 4 rather than 3, and the enum is not marked Flags.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum LinkState
	{
		Normal = 0,
		Hover = 1,
		Active = 2,
		Visited = 4,
	}

	[ApiCategory("Lists & Grids/ListControl")]
	public delegate void ListControlConvertEventHandler(object sender, ListControlConvertEventArgs e);

	[ApiCategory("Lists & Grids/ListView")]
	public delegate void ListViewBindingCompleteEventEventHandler(object sender, ListViewBindingCompleteEventArgs e);

	[ApiCategory("Lists & Grids/ListView")]
	public delegate void ListViewDataUpdatedEventHandler(object sender, ListViewDataUpdatedEventArgs e);

	[ApiCategory("Lists & Grids/ListView")]
	public delegate void ListViewItemDragEventHandler(object sender, ListViewItemDragEventArgs e);

	[ApiCategory("Lists & Grids/ListView")]
	public delegate void ListViewVirtualItemsSelectionRangeChangedEventHandler(object sender, ListViewVirtualItemsSelectionRangeChangedEventArgs e);

	/// <summary>
	/// A Flags enum, so states combine with bitwise OR. For example, Selected | Checked = 1 | 8 =
	/// 9. Value 4 is unassigned, so it is free for a future state bit.
	/// </summary>
	[ApiCategory("Lists & Grids/ListView")]
	[Flags()]
	public enum ListViewItemStates
	{
		/// <summary>
		/// Default is zero, so HasFlag(Default) is true for every value. Test for "no state" with
		/// equality to Default instead.
		/// </summary>
		Default = 0,
		Selected = 1,
		Disabled = 2,
		Checked = 8
	}

	[ApiCategory("Enumerations")]
	public enum MaskFormat
	{
		/// <summary>
		/// Excludes prompt characters and literals.
		/// </summary>
		/// <remarks>
		/// This is the default value.
		/// </remarks>
		ExcludePromptAndLiterals = 0,
		/// <summary>
		/// Includes prompt characters, but not literals.
		/// </summary>
		IncludePrompt = 1,
		/// <summary>
		/// Includes literals, but not prompt characters.
		/// </summary>
		IncludeLiterals = 2,
		/// <summary>
		/// Includes prompt characters and literals.
		/// </summary>
		IncludePromptAndLiterals = 3
	}

	/// <summary>
	/// Hidden from IntelliSense by EditorBrowsable(Never), yet public, so changing these values
	/// still affects callers.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public enum MdiLayout
	{
		Cascade = 0,
		TileHorizontal = 1,
		TileVertical = 2,
		ArrangeIcons = 3,
	}

	/// <summary>
	/// Hidden from IntelliSense by EditorBrowsable(Never), but the delegate signature stays part of
	/// the public API.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public delegate void QuestionEventHandler(object sender, QuestionEventArgs e);

	[ApiCategory("Buttons/Button")]
	public delegate void MenuButtonItemClickedEventHandler(object sender, MenuButtonItemClickedEventArgs e);


	[ApiCategory("Menus")]
	public delegate void MenuItemEventHandler(object sender, MenuItemEventArgs e);

	[ApiCategory("Menus")]
	public enum MenuItemSizeMode
	{
		/// <summary>
		/// Auto is 0, so menu items size to their content unless Fill is chosen.
		/// </summary>
		Auto = 0,
		Fill = 1,
	}

	[ApiCategory("Menus")]
	public enum MenuMerge
	{
		/// <summary>
		/// Add is 0, so an unset merge type adds items.
		/// </summary>
		Add = 0,
		Replace = 1,
		MergeItems = 2,
		Remove = 3
	}

	[ApiCategory("Notifications/MessageBox")]
	public enum MessageBoxButtons
	{
		/// <summary>
		/// The message box message contains an OK button.
		/// </summary>
		OK = 0,
		/// <summary>
		/// The message box message contains OK and Cancel buttons.
		/// </summary>
		OKCancel = 1,
		/// <summary>
		/// The message box message contains Abort, Retry, and Ignore buttons.
		/// </summary>
		AbortRetryIgnore = 2,
		/// <summary>
		/// The message box message contains Yes, No, and Cancel buttons.
		/// </summary>
		YesNoCancel = 3,
		/// <summary>
		/// The message box message contains Yes and No buttons.
		/// </summary>
		YesNo = 4,
		/// <summary>
		/// The message box message contains Retry and Cancel buttons.
		/// </summary>
		RetryCancel = 5,
		/// <summary>
		/// The message box contains Yes
		/// </summary>
		Yes = 6,
		/// <summary>
		/// The message box contains No
		/// </summary>
		No = 7,
		/// <summary>
		/// The message box contains Cancel
		/// </summary>
		Cancel = 8
	}
	

	/// <summary>
	/// Values sit at 256 and 512, above every MessageBoxButtons value (0 to 8) and every
	/// MessageBoxIcon value (0 to 64). A combined number therefore keeps each part in separate
	/// bits. For example, YesNo | Question | Button2 = 4 + 32 + 256 = 292.
	/// </summary>
	[ApiCategory("Notifications/MessageBox")]
	public enum MessageBoxDefaultButton
	{
		/// <summary>
		/// The first button on the message box is the default button.
		/// </summary>
		Button1 = 0,
		/// <summary>
		/// The second button on the message box is the default button.
		/// </summary>
		Button2 = 256,
		/// <summary>
		/// The third button on the message box is the default button.
		/// </summary>
		Button3 = 512
	}

	/// <summary>
	/// Error, Stop and Hand share one number (16), so code that switches on the value
	/// sees them as one case, matching their shared description.
	/// </summary>
	[ApiCategory("Notifications/AlertBox")]
	[ApiCategory("Notifications/MessageBox")]
	public enum MessageBoxIcon
	{
		/// <summary>
		/// The message box message contains no symbols.
		/// </summary>
		None = 0,
		/// <summary>
		/// The message box message contains a symbol consisting of white X in a circle with a red background.
		/// </summary>
		Stop = 16,
		/// <summary>
		/// The message box message contains a symbol consisting of white X in a circle with a red background.
		/// </summary>
		Hand = 16,
		/// <summary>
		/// The message box message contains a symbol consisting of white X in a circle with a red background.
		/// </summary>
		Error = 16,
		/// <summary>
		/// The message box message contains question mark in a circle.  The use of a question-mark message box icon is no longer 
		/// recommended because it does not clearly represent a specific type of message and because the phrasing of a message as a 
		/// question could apply to any message type. In addition, users can confuse the message symbol question mark with Help information.  
		/// Therefore, do not use this question mark message symbol in your message boxes.  The system continues to support its inclusion only 
		/// for backward compatibility.
		/// </summary>
		Question = 32,
		/// <summary>
		/// The message box contains a warning symbol.
		/// </summary>
		Warning = 48,
		/// <summary>
		/// The message box contains an information symbol.
		/// </summary>
		Information = 64
	}

	/// <summary>
	/// A Flags enum whose buttons occupy bits 20 to 22. For example, Left | Right = 0x100000 |
	/// 0x200000 = 0x300000. None is zero, so HasFlag(None) is always true.
	/// </summary>
	[ApiCategory("Enumerations")]
	[Flags()]
	public enum MouseButtons
	{
		None = 0,
		Left = 0x100000,
		Right = 0x200000,
		Middle = 0x400000,
		Wheel = 0x400000
	}

	[ApiCategory("General/Control")]
	public delegate void MouseEventHandler(object sender, MouseEventArgs e);

	[ApiCategory("Lists & Grids/TreeView")]
	public delegate void NodeLabelEditEventHandler(object sender, NodeLabelEditEventArgs e);


	[ApiCategory("Enumerations")]
	public enum ObjectFit
	{
		/// <summary>
		/// Indicates that the image is resized to fill the destination without preserving the aspect ratio.
		/// </summary>
		Fill = 0,
		/// <summary>
		/// Indicates that the image is resized to fit in the destination while preserving the aspect ratio.
		/// </summary>
		Contain = 1,
		/// <summary>
		/// Indicates that the image is resized to fill the destination while preserving the aspect ratio.
		/// </summary>
		Cover = 2,
		/// <summary>
		/// Indicates that the image scale down to fit in the destination while preserving the aspect ratio.
		/// </summary>
		ScaleDown = 3,
		/// <summary>
		/// Indicates that the image keeps original aspect ratio and size, cropping the image if it's too big to fit.
		/// </summary>
		None = 4
	}

	[ApiCategory("Enumerations")]
	public enum Orientation
	{
		/// <summary>
		/// Horizontal is 0, so an unset orientation is horizontal.
		/// </summary>
		Horizontal = 0,
		Vertical = 1,
	}

	[ApiCategory("General/Control")]
	public delegate void PaintEventHandler(object sender, PaintEventArgs e);


	[ApiCategory("Enumerations")]
	public enum PanelAutoShowMode
	{
		/// <summary>
		/// Never is 0, so an uninitialized setting defaults to never showing.
		/// </summary>
		Never = 0,
		OnClick = 1,
		OnPointerOver = 2,
	}


	[ApiCategory("Content/PdfViewer")]
	public enum PdfViewerType
	{
		/// <summary>
		/// Auto is 0, so it is the value an unset field holds.
		/// </summary>
		Auto = 0,
		Google = 1,
		Mozilla = 2,
		Custom = 3,
	}


	/// <summary>
	/// Maintains the ordinal position with System.Windows.Forms.
	/// </summary>
	[ApiCategory("Enumerations")]
	public enum PictureBoxSizeMode
	{
		/// <summary>
		/// unchanged.
		/// </summary>
		Normal,
		/// <summary>
		/// stretch to fit control with no preserved aspect ratio.
		/// </summary>
		StretchImage,
		/// <summary>
		/// stretch to actual size of picture.
		/// </summary>
		AutoSize,
		/// <summary>
		/// center in the control.
		/// </summary>
		CenterImage,
		/// <summary>
		/// stretch to fit control while still preserving the aspect ratio.
		/// Equivalent to css object-fit: contain.
		/// </summary>
		Zoom,
		/// <summary>
		/// equivalent to css object-fit: cover.
		/// </summary>
		Cover
	}

	[ApiCategory("General/Control")]
	public delegate void PinchEventHandler(object sender, PinchEventArgs e);
	

	[ApiCategory("Enumerations")]
	public enum PlacementMode
	{
		/// <summary>
		/// Members carry implicit values 0, 1 and 2, so reordering or inserting a member changes
		/// the stored numbers.
		/// </summary>
		Direct,
		KeepAlign,
		BestFit
	}


	[ApiCategory("Enumerations")]
	public enum Position
	{
		/// <summary>
		/// Values run clockwise from Top, 0 to 3.
		/// </summary>
		Top = 0,
		Right = 1,
		Bottom = 2,
		Left = 3,
	}

	[ApiCategory("General/Control")]
	public delegate void PreviewKeyDownEventHandler(object sender, PreviewKeyDownEventArgs e);

	[ApiCategory("Enumerations")]
	public enum ProgressBarStyle
	{
		/// <summary>
		/// Blocks is 0, so an unset progress bar style draws blocks.
		/// </summary>
		Blocks = 0,
		Continuous = 1,
		Marquee = 2,
	}

	[ApiCategory("Lists & Grids/PropertyGrid")]
	public enum PropertySort
	{
		/// <summary>
		/// NoSort is 0, so an unset sort shows properties unsorted.
		/// </summary>
		NoSort = 0,
		Alphabetical = 1,
		Categorized = 2,
		CategorizedAlphabetical = 3,
	}


	[ApiCategory("Lists & Grids/PropertyGrid")]
	public delegate void PropertyValueChangedEventHandler(object sender, PropertyValueChangedEventArgs e);

	[ApiCategory("Lists & Grids/PropertyGrid")]
	public delegate void PropertyValueDataErrorEventHandler(object sender, PropertyValueDataErrorEventArgs e);


	[ApiCategory("Lists & Grids/PropertyGrid")]
	public delegate void PropertyValueFormattingEventHandler(object sender, PropertyValueFormattingEventArgs e);

	[ApiCategory("General/Control")]
	public delegate void QueryContinueDragEventHandler(object sender, QueryContinueDragEventArgs e);


	[ApiCategory("General/Application")]
	public delegate void RequestEventHandler(object sender, RequestEventArgs e);

	[ApiCategory("General/Control")]
	[ApiCategory("General/Application")]
	public delegate void ResponsiveProfileChangedEventHandler(object sender, ResponsiveProfileChangedEventArgs e);

	[ApiCategory("Lists & Grids/ListView")]
	public delegate void RetrieveVirtualItemEventHandler(object sender, RetrieveVirtualItemEventArgs e);

	[ApiCategory("Enumerations")]
	public enum RightToLeft
	{
		/// <summary>
		/// Inherit is 2 rather than 0, so an uninitialized value means No, not Inherit.
		/// </summary>
		No = 0,
		Yes = 1,
		Inherit = 2,
	}

	[ApiCategory("General/Control")]
	public delegate void RotateEventHandler(object sender, RotateEventArgs e);

	/// <summary>
	/// Not marked Flags, yet Both (3) equals Horizontal | Vertical (1 | 2). Hidden (4) uses its own
	/// bit and does not overlap either axis.
	/// </summary>
	[ApiCategory("Enumerations")]
	public enum ScrollBars
	{
		None = 0,
		Horizontal = 1,
		Vertical = 2,
		Both = 3,
		Hidden = 4
	}


	[ApiCategory("Lists & Grids/DataGridView")]
	[ApiCategory("Containers/ScrollableControl")]
	[ApiCategory("Content/ScrollBar")]
	public delegate void ScrollEventHandler(object sender, ScrollEventArgs e);


	[ApiCategory("Enumerations")]
	public enum ScrollEventType
	{
		/// <summary>
		/// Decrement is 0, so an uninitialized event type reads as Decrement.
		/// </summary>
		Decrement = 0,
		Increment = 1,
		First = 2,
		Last = 3,
	}

	[ApiCategory("Enumerations")]
	public enum ScrollOrientation
	{
		/// <summary>
		/// HorizontalScroll is 0, so an unset orientation reads as horizontal.
		/// </summary>
		HorizontalScroll = 0,
		VerticalScroll = 1,
	}

	[ApiCategory("Lists & Grids/ListView")]
	public delegate void SearchForVirtualItemEventHandler(object sender, SearchForVirtualItemEventArgs e);

	[ApiCategory("Lists & Grids/PropertyGrid")]
	public delegate void SelectedGridItemBeginEditEventHandler(object sender, SelectedGridItemBeginEditEventArgs e);
		

	[ApiCategory("Lists & Grids/PropertyGrid")]
	public delegate void SelectedGridItemChangedEventHandler(object sender, SelectedGridItemChangedEventArgs e);

	[ApiCategory("Lists & Grids/PropertyGrid")]
	public delegate void SelectedGridItemEndEditEventHandler(object sender, SelectedGridItemEndEditEventArgs e);


	[ApiCategory("Enumerations")]
	public enum SelectionMode
	{
		/// <summary>
		/// None is 0, so an unset selection mode disables selection.
		/// </summary>
		None = 0,
		One = 1,
		MultiSimple = 2,
		MultiExtended = 3
	}

	[ApiCategory("Enumerations")]
	public enum SizeType
	{
		/// <summary>
		/// AutoSize is 0, so an unset SizeType is AutoSize.
		/// </summary>
		AutoSize = 0,
		Absolute = 1,
		Percent = 2,
	}

	[ApiCategory("Enumerations")]
	public enum SortOrder
	{
		/// <summary>
		/// None is 0, so an unset sort order means unsorted.
		/// </summary>
		None = 0,
		Ascending = 1,
		Descending = 2,
	}

	[ApiCategory("Containers/SplitContainer")]
	public delegate void SplitterCancelEventHandler(object sender, SplitterCancelEventArgs e);


	[ApiCategory("Containers/SplitContainer")]
	public delegate void SplitterEventHandler(object sender, SplitterEventArgs e);


	/// <summary>
	/// Specifies the styles of automatic resizing that a Panel can have.
	/// </summary>
	[ApiCategory("Containers/StatusBar")]
	public enum StatusBarPanelAutoSize
	{
		None = 0,
		Spring = 1,
		Contents = 2,
	}

	[ApiCategory("Containers/StatusBar")]
	public enum StatusBarPanelBorderStyle
	{
		None = 0,
		Solid = 1,
		Dotted = 2,
		Dashed = 3,
		Double = 4,
	}

	[ApiCategory("Containers/StatusBar")]
	public delegate void StatusBarPanelClickEventHandler(object sender, StatusBarPanelClickEventArgs e);

	[ApiCategory("Lists & Grids/DataGridView")]
	public enum SummaryRowPosition
	{
		/// <summary>
		/// Above and Below place the summary row next to its group. Parent (2) is a third placement
		/// option, not a direction.
		/// </summary>
		Above = 0,
		Below = 1,
		Parent = 2,
	}

	[ApiCategory("Lists & Grids/DataGridView")]
	public enum SummaryType
	{
		/// <summary>
		/// None is zero, so an unset summary type computes nothing. Custom is the last value (7).
		/// </summary>
		None = 0,
		Sum = 1,
		Count = 2,
		Average = 3,
		Min = 4,
		Max = 5,
		Std = 6,
		Custom = 7,
	}

	/// <summary>
	/// X and Y name the gesture axis only. The sense of movement is carried separately by
	/// SwipeDirection.
	/// </summary>
	[ApiCategory("General/Control")]
	public enum SwipeAxis
	{
		X = 0,
		Y = 1
	}

	[ApiCategory("General/Control")]
	public enum SwipeDirection
	{
		/// <summary>
		/// Up and Down come first (0, 1), then Left and Right (2, 3), so a value below 2 is
		/// vertical movement.
		/// </summary>
		Up = 0,
		Down = 1,
		Left = 2,
		Right = 3
	}

	[ApiCategory("General/Control")]
	public delegate void SwipeEventHandler(object sender, SwipeEventArgs e);


	[ApiCategory("Containers/TabControl")]
	public enum TabAlignment
	{
		/// <summary>
		/// Top is 0, so an unset alignment places tabs on top.
		/// </summary>
		Top = 0,
		Bottom = 1,
		Left = 2,
		Right = 3,
	}

	[ApiCategory("Containers/TabControl")]
	public enum TabControlAction
	{
		/// <summary>
		/// Members come in before/after pairs: Selecting/Selected, Deselecting/Deselected,
		/// Closing/Closed. VisibilityChanged and Moved stand alone.
		/// </summary>
		Selecting = 0,
		Selected = 1,
		Deselecting = 2,
		Deselected = 3,
		Closing = 4,
		Closed = 5,
		VisibilityChanged = 6,
		Moved = 7,
	}

	[ApiCategory("Containers/TabControl")]
	public delegate void TabControlCancelEventHandler(object sender, TabControlCancelEventArgs e);


	[ApiCategory("Containers/TabControl")]
	public delegate void TabControlEventHandler(object sender, TabControlEventArgs e);


	[ApiCategory("Enumerations")]
	public enum TabOrderManagerDirection
	{
		/// <summary>
		/// No manager.
		/// </summary>
		Default = 0,
		/// <summary>
		/// Inherit the direction from the container, or parent.
		/// </summary>
		Inherit = 1,
		/// <summary>
		/// Horizontal - Across first, bottom to top.
		/// </summary>
		AcrossFirst = 2,
		/// <summary>
		/// Vertical - Down first, left to right.
		/// </summary>
		DownFirst = 3
	}

	[ApiCategory("Containers/TabControl")]
	public enum TabSizeMode
	{
		/// <summary>
		/// Normal is 0, so an unset tab size mode uses normal sizing.
		/// </summary>
		Normal = 0,
		Fill = 1,
		Fixed = 2,
		Center = 3,
	}


	[ApiCategory("Containers/TableLayoutPanel")]
	public enum TableLayoutPanelGrowStyle
	{
		/// <summary>
		/// The panel's dimensions are fixed and cannot enlarge themselves to accommodate more cells.
		/// </summary>
		FixedSize = 0,
		/// <summary>
		/// A new row is added when existing cells are filled.
		/// </summary>
		AddRows = 1,
		/// <summary>
		/// A new column is added when existing cells are filled.
		/// </summary>
		AddColumns,
	}


	[ApiCategory("Editors/TagTextBox")]
	public delegate void TagTextBoxEventHandler(object sender, TagTextBoxEventArgs e);
	[ApiCategory("Editors/TagTextBox")]
	public delegate void TagTextBoxMousEventHandler(object sender, TagTextBoxMousEventArgs e);
	[ApiCategory("Editors/TagTextBox")]
	public delegate void TagTextBoxRenderEventHandler(object sender, TagTextBoxRenderEventArgs e);


	[ApiCategory("Lists & Grids/DataGridView")]
	[ApiCategory("Editors")]
	public enum TextBoxMode
	{
		/// <summary>
		/// None is 0 and so is the default for an unset field.
		/// </summary>
		None = 0,
		Text = 1,
		Decimal = 2,
		Numeric = 3,
		Tel = 4,
		Search = 5,
		Email = 6,
		Url = 7,
	}


	[ApiCategory("Lists & Grids/DataGridView")]
	[ApiCategory("Editors")]
	public enum TextBoxType
	{
		/// <summary>
		/// Every member has an explicit value, so new types must be appended with new numbers
		/// rather than inserted, or stored values would shift.
		/// </summary>
		Text = 0,
		Button = 1,
		Color = 2,
		Checkbox = 3,
		Radio = 4,
		Date = 5,
		DatetimeLocal = 6,
		Email = 7,
		Month = 8,
		Number = 9,
		Password = 10,
		Range = 11,
		Search = 12,
		Tel = 13,
		Time = 14,
		Url = 15,
		Week = 16,
	}


	[ApiCategory("Enumerations")]
	public enum TextDataFormat
	{
		/// <summary>
		/// Text is 0, so an unset format is plain text.
		/// </summary>
		Text = 0,
		UnicodeText = 1,
		Rtf = 2,
		Html = 3,
		CommaSeparatedValue = 4,
	}

	[ApiCategory("Enumerations")]
	public enum TextImageRelation
	{
		/// <summary>
		/// Overlay is 0, so an unset relation draws the image and text on top of each other.
		/// </summary>
		Overlay = 0,
		ImageBeforeText = 1,
		TextBeforeImage = 2,
		ImageAboveText = 3,
		TextAboveImage = 4,
	}

	[ApiCategory("Enumerations")]
	public enum TickStyle
	{
		/// <summary>
		/// None is 0, so an unset tick style draws no ticks.
		/// </summary>
		None = 0,
		TopLeft = 1,
		BottomRight = 2,
		Both = 3,
	}

	[ApiCategory("Editors/TimeUpDown")]
	public enum TimeUpDownFormat
	{
		/// <summary>
		/// Formats with hours and minutes using 12-hour clock.
		/// </summary>
		HM = 0,
		/// <summary>
		/// Formats with hours, minutes and seconds with 12-hour clock.
		/// </summary>
		HMS = 1,
		/// <summary>
		/// Formats  with trailing zeros to hours and minutes using 12-hour clock.
		/// </summary>
		HHMM = 2,
		/// <summary>
		/// Formats hours, minutes and seconds with trailing hours using 12-hour clock.
		/// </summary>
		HHMMSS = 3,
	}

	[ApiCategory("Containers/ToolBar")]
	public delegate void ToolBarButtonClickEventHandler(object sender, ToolBarButtonClickEventArgs e);

	[ApiCategory("Containers/ToolBar")]
	public enum ToolBarButtonSizeMode
	{
		/// <summary>
		/// Auto is 0, so new toolbar buttons size to their content unless Fill is chosen.
		/// </summary>
		Auto = 0,
		Fill = 1
	}

	[ApiCategory("Containers/ToolBar")]
	public enum ToolBarButtonStyle
	{
		/// <summary>
		/// PushButton is 0, so an unset style is a push button.
		/// </summary>
		PushButton = 0,
		ToggleButton = 1,
		Separator = 2,
		DropDownButton = 3,
	}

	[ApiCategory("Containers/ToolBar")]
	public enum ToolBarTextAlign
	{
		/// <summary>
		/// Underneath is 0, so text goes below the image unless Right is chosen.
		/// </summary>
		Underneath = 0,
		Right = 1,
	}


	[ApiCategory("Editors")]
	public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

	[ApiCategory("Extenders")]
	public enum ToolTipIcon
	{
		/// <summary>
		/// In the browsers that support it chrome will render an "i" circle in the top-right.
		/// </summary>
		Default = 0,
		/// <summary>
		/// Do not show any icon in the top-right corner.
		/// </summary>
		None = 1,
		/// <summary>
		/// Show a blue/turquoise "i" like icon.
		/// </summary>
		Info = 2,
		/// <summary>
		/// Shows a triangle with the "!" exclamation icon in yellow color.
		/// </summary>
		Warning = 3,
		/// <summary>
		/// Shows a red rounded icon with the eror "!" exclamation icon.
		/// </summary>
		Error = 4
	}

	[ApiCategory("General/Control")]
	public delegate void TouchEventHandler(object sender, TouchEventArgs e);
	[ApiCategory("General/Control")]
	public delegate void TrackEventHandler(object sender, TrackEventArgs e);
	[ApiCategory("Lists & Grids/TreeView")]
	public delegate void TreeNodeMouseClickEventHandler(object sender, TreeNodeMouseClickEventArgs e);
	[ApiCategory("Lists & Grids/TreeView")]
	public delegate void TreeNodeMouseHoverEventHandler(object sender, TreeNodeMouseHoverEventArgs e);


	[ApiCategory("Lists & Grids/TreeView")]
	public enum TreeViewAction
	{
		/// <summary>
		/// The members mix how an action was caused (ByKeyboard, ByMouse) with what happened
		/// (Collapse, Expand, Removed). A single value reports only one of these.
		/// </summary>
		Unknown = 0,
		ByKeyboard = 1,
		ByMouse = 2,
		Collapse = 3,
		Expand = 4,
		Removed = 5
	}

	[ApiCategory("Lists & Grids/TreeView")]
	public delegate void TreeViewCancelEventHandler(object sender, TreeViewCancelEventArgs e);


	[ApiCategory("Lists & Grids/TreeView")]
	public delegate void TreeViewEventHandler(object sender, TreeViewEventArgs e);


	[ApiCategory("Lists & Grids/TreeView")]
	public delegate void TreeViewNodeDragEventHandler(object sender, TreeViewNodeDragEventArgs e);

	[ApiCategory("Editors/MaskedTextBox")]
	public delegate void TypeValidationEventHandler(object sender, TypeValidationEventArgs e);


	/// <summary>
	/// Numbering starts at 1, so default(UITypeEditorEditStyle), which is 0, matches no named
	/// member. Uninitialized fields and zero-filled values land outside the list.
	/// </summary>
	public enum UITypeEditorEditStyle
	{
		/// <summary>
		/// The lowest named value here is 1.
		/// </summary>
		None = 1,
		Modal = 2,
		DropDown = 3
	}


	[ApiCategory("Content/Upload")]
	public delegate void UploadErrorEventHandler(object sender, UploadErrorEventArgs e);

	[ApiCategory("Content/Upload")]
	public enum UploadErrorType
	{
		/// <summary>
		/// Indicates a general upload error.
		/// </summary>
		Upload,
		/// <summary>
		/// Indicates a file size error: the selectd file is too large.
		/// </summary>
		FileTooLarge
	}


	[ApiCategory("Content/Upload")]
	public delegate void UploadProgressEventHandler(object sender, UploadProgressEventArgs e);


	[ApiCategory("Content/Upload")]
	public delegate void UploadedEventHandler(object sender, UploadedEventArgs e);


	[ApiCategory("Content/Upload")]
	public delegate void UploadingEventHandler(object sender, UploadingEventArgs e);


	/// <summary>
	/// A Flags enum meant for combining. For example, Enabled | Visible = 2 | 4 = 6. None is zero,
	/// so HasFlag(None) is always true.
	/// </summary>
	[ApiCategory("Enumerations")]
	[Flags()]
	public enum ValidationConstraints
	{
		None = 0,
		Selectable = 1,
		Enabled = 2,
		Visible = 4,
		TabStop = 8,
		/// <summary>
		/// ImmediateChildren is bit 16, separate from the control-state bits 1 to 8, so it can be
		/// added to any of them.
		/// </summary>
		ImmediateChildren = 16,
	}

	[ApiCategory("Extenders/Validation")]
	public delegate void ValidationEventHandler(object sender, ValidationEventArgs e);


	[ApiCategory("Enumerations")]
	public enum VerticalAlignment
	{
		/// <summary>
		/// Middle is 2, after Bottom, so the numeric order does not follow the vertical order.
		/// Compare by member, not by magnitude.
		/// </summary>
		Top = 0,
		Bottom = 1,
		Middle = 2,
	}

	[ApiCategory("Lists & Grids/ListView")]
	public enum View
	{
		/// <summary>
		/// LargeIcon is 0, so an unset view shows large icons.
		/// </summary>
		LargeIcon = 0,
		Details = 1,
		SmallIcon = 2,
		Tile = 3,
	}

	[ApiCategory("Content/WebBrowser")]
	public delegate void WebBrowserDocumentCompletedEventHandler(object sender, WebBrowserDocumentCompletedEventArgs e);
	/// <summary>
	/// Carries no ApiCategory attribute, unlike the surrounding delegates, so no category is
	/// attached to it.
	/// </summary>
	public delegate void WebEventHandler(object sender, WebEventArgs e);

	/// <summary>
	/// CLSCompliant(false) excludes this delegate from CLS compliance checks. Languages limited to
	/// the CLS may not be able to consume it.
	/// </summary>
	[ApiCategory("Content/Widget")]
	[CLSCompliant(false)]
	public delegate void WebRequestHandler(object sender, WebRequestEventArgs e);

	[ApiCategory("Content/Control")]
	public delegate void WidgetEventHandler(object sender, WidgetEventArgs e);

}
