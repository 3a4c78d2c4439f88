namespace Wisej.Web {

	/// <summary>
	/// Represents the method that will handle the <see cref="Animation.Start"/> and <see cref="Animation.End"/> events.
	/// </summary>
	public delegate void AnimationEventHandler(object sender, AnimationEventArgs e);

	/// <summary>
	/// Represents the method that will handle the events of a control added to or removed from a container.
	/// </summary>
	public delegate void ControlEventHandler(object sender, ControlEventArgs e);

	/// <summary>
	/// Represents the method that will handle the ItemClick and ItemDoubleClick events of a <see cref="Desktop"/>.
	/// </summary>
	public delegate void DesktopTaskBarItemClickEventHandler(object sender, DesktopTaskBarItemClickEventArgs e);

	/// <summary>
	/// Represents the method that will handle the ErrorChanged event of an <see cref="ErrorProvider"/>.
	/// </summary>
	public delegate void ErrorProviderErrorChangedHandler(object sender, ErrorProviderErrorChangedEventArgs e);

	/// <summary>
	/// Represents the method that will handle the LoadPath event of a file dialog.
	/// </summary>
	public delegate void FileDialogLoadPathEventHandler(object sender, FileDialogLoadPathEventArgs e);

	/// <summary>
	/// Represents the method that will handle the FormClosed event of a <see cref="Form"/>.
	/// </summary>
	public delegate void FormClosedEventHandler(object sender, FormClosedEventArgs e);

	/// <summary>
	/// Represents the method that will handle the FormClosing event of a <see cref="Form"/>.
	/// </summary>
	public delegate void FormClosingEventHandler(object sender, FormClosingEventArgs e);

	/// <summary>
	/// Represents the method that will handle the HashChanged event of the <see cref="Application"/>.
	/// </summary>
	public delegate void HashChangedEventHandler(object sender, HashChangedEventArgs e);

	/// <summary>
	/// Represents the method that will handle the ItemCheck event of a <see cref="CheckedListBox"/>.
	/// </summary>
	public delegate void ItemCheckEventHandler(object sender, ItemCheckEventArgs e);

	/// <summary>
	/// Represents the method that will handle the ItemClick event of a <see cref="ListView"/>.
	/// </summary>
	public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

	/// <summary>
	/// Represents the method that will handle the ItemDrag event of a <see cref="TreeNode"/>.
	/// </summary>
	public delegate void ItemDragEventHandler(object sender, ItemDragEventArgs e);

	/// <summary>
	/// Represents the method that will handle the ItemMouseHover event of a <see cref="ListView"/>.
	/// </summary>
	public delegate void ItemMouseHoverEventHandler(object sender, ItemMouseHoverEventArgs e);

	/// <summary>
	/// Represents the method that will handle the ItemSelectionChanged event of a <see cref="ListView"/>.
	/// </summary>
	public delegate void ItemSelectionChangedEventHandler(object sender, ItemSelectionChangedEventArgs e);

	/// <summary>
	/// Represents the method that will handle the KeyDown and KeyUp events of a control.
	/// </summary>
	public delegate void KeyEventHandler(object sender, KeyEventArgs e);

	/// <summary>
	/// Represents the method that will handle the KeyPress event of a control.
	/// </summary>
	public delegate void KeyPressEventHandler(object sender, KeyPressEventArgs e);

	/// <summary>
	/// Represents the method that will handle the LicenseError event of the <see cref="Application"/>.
	/// </summary>
	public delegate void LicenseErrorEventHandler(object sender, LicenseErrorEventArgs e);

	/// <summary>
	/// Represents the method that will handle the CacheVirtualItems event of a <see cref="ListView"/>.
	/// </summary>
	public delegate void CacheVirtualItemsEventHandler(object sender, CacheVirtualItemsEventArgs e);

	/// <summary>
	/// Represents the method that will handle the ColumnClick events of a <see cref="ListView"/>.
	/// </summary>
	public delegate void ColumnClickEventHandler(object sender, ColumnClickEventArgs e);

	/// <summary>
	/// Represents the method that will handle the ColumnReordered event of a <see cref="ListView"/>.
	/// </summary>
	public delegate void ColumnReorderedEventHandler(object sender, ColumnReorderedEventArgs e);

	/// <summary>
	/// Represents the method that will handle the ColumnWidthChanged event of a <see cref="ListView"/>.
	/// </summary>
	public delegate void ColumnWidthChangedEventHandler(object sender, ColumnWidthChangedEventArgs e);

	/// <summary>
	/// Represents the method that will handle the DateChanged, DateSelected and DisplayRangeChanged events of a <see cref="MonthCalendar"/>.
	/// </summary>
	public delegate void DateRangeEventHandler(object sender, DateRangeEventArgs e);

	/// <summary>
	/// Represents the method that will handle the ItemChecked event of a <see cref="ListView"/>.
	/// </summary>
	public delegate void ItemCheckedEventHandler(object sender, ItemCheckedEventArgs e);

	/// <summary>
	/// Represents the method that will handle the BeforeLabelEdit and AfterLabelEdit events of a <see cref="ListView"/>.
	/// </summary>
	public delegate void LabelEditEventHandler(object sender, LabelEditEventArgs e);

	/// <summary>
	/// Represents the method that will handle the LinkClicked event of a <see cref="LinkLabel"/>.
	/// </summary>
	public delegate void LinkLabelLinkClickedEventHandler(object sender, LinkLabelLinkClickedEventArgs e);
}
