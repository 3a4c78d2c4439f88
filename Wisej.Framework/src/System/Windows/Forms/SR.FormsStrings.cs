/*
 * Maps each property name to a resource string by passing that name, as a compile-time constant
 * from nameof, to GetResourceString and returning its result on every read. No field stores a
 * value, so each access performs a new lookup and no state is kept between calls. Callers read a
 * property such as SR.IndexOutOfRange and get back whatever GetResourceString yields for the key
 * "IndexOutOfRange". Because the key comes from the identifier, a property and its resource entry
 * stay linked only while their spellings match exactly.
 */
namespace Wisej.Base;

/// <summary>
/// Strongly-typed and parameterized string resources.
/// </summary>
static partial class SR {
    /// <summary>
    /// Expression-bodied getter: the lookup runs each time the property is read, and nothing is
    /// cached. nameof(HelpProviderShowHelpDescr) is resolved at compile time to the literal
    /// "HelpProviderShowHelpDescr", so this line makes the same call as passing that string by
    /// hand. Inside its own getter, nameof does not evaluate the property, so it causes no
    /// recursion.
    /// </summary>
    internal static string HelpProviderShowHelpDescr => GetResourceString(nameof(HelpProviderShowHelpDescr));
    /// <summary>
    /// Every entry follows the same pattern, so adding one means declaring a property whose
    /// identifier is the resource key. The compiler checks only that the identifier is valid. It
    /// does not check that GetResourceString can find a matching entry, so a spelling mismatch
    /// surfaces only when the property is read.
    /// </summary>
    internal static string HtmlDocumentInvalidDomain => GetResourceString(nameof(HtmlDocumentInvalidDomain));
    /// <summary>
    /// The three HtmlElement entries differ only in their middle word. Each still sends its own
    /// full identifier as the key, so they are separate lookups rather than one shared lookup.
    /// </summary>
    internal static string HtmlElementAttributeNotSupported => GetResourceString(nameof(HtmlElementAttributeNotSupported));
    internal static string HtmlElementMethodNotSupported => GetResourceString(nameof(HtmlElementMethodNotSupported));
    internal static string HtmlElementPropertyNotSupported => GetResourceString(nameof(HtmlElementPropertyNotSupported));
    internal static string ICurrencyManagerProviderDescr => GetResourceString(nameof(ICurrencyManagerProviderDescr));
    /// <summary>
    /// IllegalCrossThreadCall and IllegalCrossThreadCallWithStack are independent keys. Reading one
    /// never triggers a lookup of the other, and neither key is derived from the other at run time.
    /// </summary>
    internal static string IllegalCrossThreadCall => GetResourceString(nameof(IllegalCrossThreadCall));
    internal static string IllegalCrossThreadCallWithStack => GetResourceString(nameof(IllegalCrossThreadCallWithStack));
    internal static string IllegalState => GetResourceString(nameof(IllegalState));
    /// <summary>
    /// Entries are grouped by identifier prefix, here ImageList. Their order in the class has no
    /// effect on which key a property sends, so reordering or inserting lines changes no result.
    /// </summary>
    internal static string ImageListAddFailed => GetResourceString(nameof(ImageListAddFailed));
    internal static string ImageListAllowMirroringDescr => GetResourceString(nameof(ImageListAllowMirroringDescr));
    internal static string ImageListBadImage => GetResourceString(nameof(ImageListBadImage));
    internal static string ImageListBitmap => GetResourceString(nameof(ImageListBitmap));
    internal static string ImageListColorDepthDescr => GetResourceString(nameof(ImageListColorDepthDescr));
    internal static string ImageListCreateFailed => GetResourceString(nameof(ImageListCreateFailed));
    internal static string ImageListEntryType => GetResourceString(nameof(ImageListEntryType));
    internal static string ImageListGetFailed => GetResourceString(nameof(ImageListGetFailed));
    internal static string ImageListHandleCreatedDescr => GetResourceString(nameof(ImageListHandleCreatedDescr));
    internal static string ImageListHandleDescr => GetResourceString(nameof(ImageListHandleDescr));
    internal static string ImageListImagesDescr => GetResourceString(nameof(ImageListImagesDescr));
    internal static string ImageListImageStreamDescr => GetResourceString(nameof(ImageListImageStreamDescr));
    internal static string ImageListImageTooShort => GetResourceString(nameof(ImageListImageTooShort));
    internal static string ImageListOnRecreateHandleDescr => GetResourceString(nameof(ImageListOnRecreateHandleDescr));
    internal static string ImageListRemoveFailed => GetResourceString(nameof(ImageListRemoveFailed));
    internal static string ImageListReplaceFailed => GetResourceString(nameof(ImageListReplaceFailed));
    /// <summary>
    /// The key is the identifier in full, including its trailing segment. For example, this
    /// property sends "ImageListRightToLeftInvalidArgument", not a shorter or prefixed form.
    /// </summary>
    internal static string ImageListRightToLeftInvalidArgument => GetResourceString(nameof(ImageListRightToLeftInvalidArgument));
    internal static string ImageListSizeDescr => GetResourceString(nameof(ImageListSizeDescr));
    internal static string ImageListStreamerLoadFailed => GetResourceString(nameof(ImageListStreamerLoadFailed));
    internal static string ImageListStreamerSaveFailed => GetResourceString(nameof(ImageListStreamerSaveFailed));
    internal static string ImageListStripBadWidth => GetResourceString(nameof(ImageListStripBadWidth));
    internal static string ImageListTransparentColorDescr => GetResourceString(nameof(ImageListTransparentColorDescr));
    internal static string IndexOutOfRange => GetResourceString(nameof(IndexOutOfRange));
    /// <summary>
    /// Underscores and lowercase letters are part of the key exactly as written, so this property
    /// sends "Invalid_boolean_attribute". Changing its casing or removing the underscores would
    /// change the string handed to GetResourceString.
    /// </summary>
    internal static string Invalid_boolean_attribute => GetResourceString(nameof(Invalid_boolean_attribute));
    internal static string InvalidArgument => GetResourceString(nameof(InvalidArgument));
    /// <summary>
    /// InvalidBoundArgument, InvalidExBoundArgument and the High/Low pairs below each send their
    /// own identifier. Keys that share a stem are never merged or resolved by prefix.
    /// </summary>
    internal static string InvalidBoundArgument => GetResourceString(nameof(InvalidBoundArgument));
    internal static string InvalidCrossThreadControlCall => GetResourceString(nameof(InvalidCrossThreadControlCall));
    internal static string InvalidExBoundArgument => GetResourceString(nameof(InvalidExBoundArgument));
    internal static string InvalidFileFormat => GetResourceString(nameof(InvalidFileFormat));
    internal static string InvalidFileType => GetResourceString(nameof(InvalidFileType));
    internal static string InvalidGDIHandle => GetResourceString(nameof(InvalidGDIHandle));
    internal static string InvalidHighBoundArgument => GetResourceString(nameof(InvalidHighBoundArgument));
    /// <summary>
    /// The "Ex" suffix makes this a separate key from InvalidHighBoundArgument on the previous
    /// line. Each property returns the result of its own lookup only.
    /// </summary>
    internal static string InvalidHighBoundArgumentEx => GetResourceString(nameof(InvalidHighBoundArgumentEx));
    internal static string InvalidLowBoundArgument => GetResourceString(nameof(InvalidLowBoundArgument));
    /// <summary>
    /// Same rule as the high-bound pair: InvalidLowBoundArgument and InvalidLowBoundArgumentEx are
    /// two distinct keys.
    /// </summary>
    internal static string InvalidLowBoundArgumentEx => GetResourceString(nameof(InvalidLowBoundArgumentEx));
    internal static string InvalidNullArgument => GetResourceString(nameof(InvalidNullArgument));
    internal static string InvalidNullItemInCollection => GetResourceString(nameof(InvalidNullItemInCollection));
    internal static string InvalidPictureFormat => GetResourceString(nameof(InvalidPictureFormat));
    internal static string InvalidPictureType => GetResourceString(nameof(InvalidPictureType));
    internal static string InvalidResXBasePathOperation => GetResourceString(nameof(InvalidResXBasePathOperation));
    internal static string InvalidResXFile => GetResourceString(nameof(InvalidResXFile));
    internal static string InvalidResXFileReaderWriterTypes => GetResourceString(nameof(InvalidResXFileReaderWriterTypes));
    internal static string InvalidResXNoType => GetResourceString(nameof(InvalidResXNoType));
    internal static string InvalidResXResourceNoName => GetResourceString(nameof(InvalidResXResourceNoName));
    /// <summary>
    /// The three InvalidSendKeys entries share a prefix, but that prefix carries no meaning in this
    /// class. Only the whole identifier string reaches GetResourceString.
    /// </summary>
    internal static string InvalidSendKeysKeyword => GetResourceString(nameof(InvalidSendKeysKeyword));
    internal static string InvalidSendKeysRepeat => GetResourceString(nameof(InvalidSendKeysRepeat));
    internal static string InvalidSendKeysString => GetResourceString(nameof(InvalidSendKeysString));
    internal static string InvalidSingleMonthSize => GetResourceString(nameof(InvalidSingleMonthSize));
    internal static string InvalidWndClsName => GetResourceString(nameof(InvalidWndClsName));
    internal static string InvocationException => GetResourceString(nameof(InvocationException));
    internal static string IsMirroredDescr => GetResourceString(nameof(IsMirroredDescr));
    /// <summary>
    /// This entry sits after IsMirroredDescr, although a case-insensitive alphabetical order would
    /// place "ISupport" before "IsMirrored". Declaration order does not affect lookup, so the
    /// position only matters to someone searching the list by eye.
    /// </summary>
    internal static string ISupportInitializeDescr => GetResourceString(nameof(ISupportInitializeDescr));
    internal static string KeysConverterInvalidKeyCombination => GetResourceString(nameof(KeysConverterInvalidKeyCombination));
    internal static string KeysConverterInvalidKeyName => GetResourceString(nameof(KeysConverterInvalidKeyName));
    internal static string LabelAutoEllipsisDescr => GetResourceString(nameof(LabelAutoEllipsisDescr));
    internal static string LabelAutoSizeDescr => GetResourceString(nameof(LabelAutoSizeDescr));
    internal static string LabelBackgroundImageDescr => GetResourceString(nameof(LabelBackgroundImageDescr));
    internal static string LabelBorderDescr => GetResourceString(nameof(LabelBorderDescr));
    internal static string LabelOnTextAlignChangedDescr => GetResourceString(nameof(LabelOnTextAlignChangedDescr));
    internal static string LabelPreferredHeightDescr => GetResourceString(nameof(LabelPreferredHeightDescr));
    internal static string LabelPreferredWidthDescr => GetResourceString(nameof(LabelPreferredWidthDescr));
    internal static string LabelTextAlignDescr => GetResourceString(nameof(LabelTextAlignDescr));
    internal static string LabelUseMnemonicDescr => GetResourceString(nameof(LabelUseMnemonicDescr));
    /// <summary>
    /// Properties are internal, so only code in the same assembly can read them. Being members of a
    /// static class, they are read through the type name SR with no instance.
    /// </summary>
    internal static string LayoutEngineUnsupportedType => GetResourceString(nameof(LayoutEngineUnsupportedType));
    internal static string LinkLabelActiveLinkColorDescr => GetResourceString(nameof(LinkLabelActiveLinkColorDescr));
    internal static string LinkLabelAreaLength => GetResourceString(nameof(LinkLabelAreaLength));
    internal static string LinkLabelAreaStart => GetResourceString(nameof(LinkLabelAreaStart));
    internal static string LinkLabelBadLink => GetResourceString(nameof(LinkLabelBadLink));
    internal static string LinkLabelDisabledLinkColorDescr => GetResourceString(nameof(LinkLabelDisabledLinkColorDescr));
    internal static string LinkLabelLinkAreaDescr => GetResourceString(nameof(LinkLabelLinkAreaDescr));
    internal static string LinkLabelLinkBehaviorDescr => GetResourceString(nameof(LinkLabelLinkBehaviorDescr));
    internal static string LinkLabelLinkClickedDescr => GetResourceString(nameof(LinkLabelLinkClickedDescr));
    internal static string LinkLabelLinkColorDescr => GetResourceString(nameof(LinkLabelLinkColorDescr));
    internal static string LinkLabelLinkVisitedDescr => GetResourceString(nameof(LinkLabelLinkVisitedDescr));
    internal static string LinkLabelOverlap => GetResourceString(nameof(LinkLabelOverlap));
    internal static string LinkLabelVisitedLinkColorDescr => GetResourceString(nameof(LinkLabelVisitedLinkColorDescr));
    internal static string ListBindingBindField => GetResourceString(nameof(ListBindingBindField));
    internal static string ListBindingBindProperty => GetResourceString(nameof(ListBindingBindProperty));
    internal static string ListBindingBindPropertyReadOnly => GetResourceString(nameof(ListBindingBindPropertyReadOnly));
    internal static string ListBindingFormatFailed => GetResourceString(nameof(ListBindingFormatFailed));
    internal static string ListBoxBorderDescr => GetResourceString(nameof(ListBoxBorderDescr));
    /// <summary>
    /// Long identifiers such as this one are still passed unchanged. Here the key is
    /// "ListBoxCantInsertIntoIntegerCollection", character for character.
    /// </summary>
    internal static string ListBoxCantInsertIntoIntegerCollection => GetResourceString(nameof(ListBoxCantInsertIntoIntegerCollection));
    internal static string ListBoxColumnWidthDescr => GetResourceString(nameof(ListBoxColumnWidthDescr));
    internal static string ListBoxCustomTabOffsetsDescr => GetResourceString(nameof(ListBoxCustomTabOffsetsDescr));
    internal static string ListBoxDrawModeDescr => GetResourceString(nameof(ListBoxDrawModeDescr));
    internal static string ListBoxHorizontalExtentDescr => GetResourceString(nameof(ListBoxHorizontalExtentDescr));
    internal static string ListBoxHorizontalScrollbarDescr => GetResourceString(nameof(ListBoxHorizontalScrollbarDescr));
    internal static string ListBoxIntegralHeightDescr => GetResourceString(nameof(ListBoxIntegralHeightDescr));
    internal static string ListBoxInvalidSelectionMode => GetResourceString(nameof(ListBoxInvalidSelectionMode));
    internal static string ListBoxItemHeightDescr => GetResourceString(nameof(ListBoxItemHeightDescr));
    internal static string ListBoxItemOverflow => GetResourceString(nameof(ListBoxItemOverflow));
    internal static string ListBoxItemsDescr => GetResourceString(nameof(ListBoxItemsDescr));
    internal static string ListBoxMultiColumnDescr => GetResourceString(nameof(ListBoxMultiColumnDescr));
    internal static string ListBoxPreferredHeightDescr => GetResourceString(nameof(ListBoxPreferredHeightDescr));
    internal static string ListBoxScrollIsVisibleDescr => GetResourceString(nameof(ListBoxScrollIsVisibleDescr));
    /// <summary>
    /// ListBoxSelectedIndexCollectionIsReadOnly and ListBoxSelectedObjectCollectionIsReadOnly
    /// differ in one word. Each is looked up under its own name, and neither result depends on the
    /// other.
    /// </summary>
    internal static string ListBoxSelectedIndexCollectionIsReadOnly => GetResourceString(nameof(ListBoxSelectedIndexCollectionIsReadOnly));
    internal static string ListBoxSelectedIndexDescr => GetResourceString(nameof(ListBoxSelectedIndexDescr));
    internal static string ListBoxSelectedIndicesDescr => GetResourceString(nameof(ListBoxSelectedIndicesDescr));
    internal static string ListBoxSelectedItemDescr => GetResourceString(nameof(ListBoxSelectedItemDescr));
    internal static string ListBoxSelectedItemsDescr => GetResourceString(nameof(ListBoxSelectedItemsDescr));
    internal static string ListBoxSelectedObjectCollectionIsReadOnly => GetResourceString(nameof(ListBoxSelectedObjectCollectionIsReadOnly));
    internal static string ListBoxSelectionModeDescr => GetResourceString(nameof(ListBoxSelectionModeDescr));
    internal static string ListBoxSortedDescr => GetResourceString(nameof(ListBoxSortedDescr));
    internal static string ListBoxTopIndexDescr => GetResourceString(nameof(ListBoxTopIndexDescr));
    internal static string ListBoxUseTabStopsDescr => GetResourceString(nameof(ListBoxUseTabStopsDescr));
    internal static string ListBoxVarHeightMultiCol => GetResourceString(nameof(ListBoxVarHeightMultiCol));
    internal static string ListControlDataSourceDescr => GetResourceString(nameof(ListControlDataSourceDescr));
    internal static string ListControlDisplayMemberDescr => GetResourceString(nameof(ListControlDisplayMemberDescr));
    /// <summary>
    /// A property name must be unique within the class, so two entries cannot send the same key. A
    /// second declaration with this identifier would be a compile error rather than a silent
    /// override.
    /// </summary>
    internal static string ListControlEmptyValueMemberInSettingSelectedValue => GetResourceString(nameof(ListControlEmptyValueMemberInSettingSelectedValue));
    internal static string ListControlFormatDescr => GetResourceString(nameof(ListControlFormatDescr));
    internal static string ListControlFormatInfoChangedDescr => GetResourceString(nameof(ListControlFormatInfoChangedDescr));
    internal static string ListControlFormatStringChangedDescr => GetResourceString(nameof(ListControlFormatStringChangedDescr));
    internal static string ListControlFormatStringDescr => GetResourceString(nameof(ListControlFormatStringDescr));
    internal static string ListControlFormattingEnabledChangedDescr => GetResourceString(nameof(ListControlFormattingEnabledChangedDescr));
    internal static string ListControlFormattingEnabledDescr => GetResourceString(nameof(ListControlFormattingEnabledDescr));
    internal static string ListControlOnDataSourceChangedDescr => GetResourceString(nameof(ListControlOnDataSourceChangedDescr));
    internal static string ListControlOnDisplayMemberChangedDescr => GetResourceString(nameof(ListControlOnDisplayMemberChangedDescr));
    internal static string ListControlOnSelectedValueChangedDescr => GetResourceString(nameof(ListControlOnSelectedValueChangedDescr));
    internal static string ListControlOnValueMemberChangedDescr => GetResourceString(nameof(ListControlOnValueMemberChangedDescr));
    internal static string ListControlSelectedValueDescr => GetResourceString(nameof(ListControlSelectedValueDescr));
    internal static string ListControlValueMemberDescr => GetResourceString(nameof(ListControlValueMemberDescr));
    internal static string ListControlWrongDisplayMember => GetResourceString(nameof(ListControlWrongDisplayMember));
    internal static string ListControlWrongValueMember => GetResourceString(nameof(ListControlWrongValueMember));
    /// <summary>
    /// The ListEnum and ListManager entries below work like all the others. Each getter makes one
    /// GetResourceString call and returns its value without change.
    /// </summary>
    internal static string ListEnumCurrentOutOfRange => GetResourceString(nameof(ListEnumCurrentOutOfRange));
    internal static string ListEnumVersionMismatch => GetResourceString(nameof(ListEnumVersionMismatch));
    internal static string ListManagerBadPosition => GetResourceString(nameof(ListManagerBadPosition));
    internal static string ListManagerEmptyList => GetResourceString(nameof(ListManagerEmptyList));
    internal static string ListManagerNoValue => GetResourceString(nameof(ListManagerNoValue));
    internal static string ListManagerSetDataSource => GetResourceString(nameof(ListManagerSetDataSource));
    internal static string ListViewActivationDescr => GetResourceString(nameof(ListViewActivationDescr));
    /// <summary>
    /// Renaming a property with an IDE refactoring also renames its nameof argument, so the key
    /// sent at run time changes together with the identifier. The resource entry must be renamed to
    /// match, or the lookup will use a key it no longer knows.
    /// </summary>
    internal static string ListViewActivationMustBeOnWhenHotTrackingIsOn => GetResourceString(nameof(ListViewActivationMustBeOnWhenHotTrackingIsOn));
    internal static string ListViewAddColumnFailed => GetResourceString(nameof(ListViewAddColumnFailed));
    internal static string ListViewAddItemFailed => GetResourceString(nameof(ListViewAddItemFailed));
    internal static string ListViewAfterLabelEditDescr => GetResourceString(nameof(ListViewAfterLabelEditDescr));
    internal static string ListViewAlignmentDescr => GetResourceString(nameof(ListViewAlignmentDescr));
    internal static string ListViewAllowColumnReorderDescr => GetResourceString(nameof(ListViewAllowColumnReorderDescr));
    internal static string ListViewAutoArrangeDescr => GetResourceString(nameof(ListViewAutoArrangeDescr));
    internal static string ListViewBackgroundImageTiledDescr => GetResourceString(nameof(ListViewBackgroundImageTiledDescr));
    internal static string ListViewBadListViewSubItem => GetResourceString(nameof(ListViewBadListViewSubItem));
    internal static string ListViewBeforeLabelEditDescr => GetResourceString(nameof(ListViewBeforeLabelEditDescr));
    internal static string ListViewBeginEditFailed => GetResourceString(nameof(ListViewBeginEditFailed));
    internal static string ListViewCacheVirtualItemsEventDescr => GetResourceString(nameof(ListViewCacheVirtualItemsEventDescr));
    internal static string ListViewCantAccessCheckedItemsCollectionWhenInVirtualMode => GetResourceString(nameof(ListViewCantAccessCheckedItemsCollectionWhenInVirtualMode));
    internal static string ListViewCantAccessSelectedItemsCollectionWhenInVirtualMode => GetResourceString(nameof(ListViewCantAccessSelectedItemsCollectionWhenInVirtualMode));
    internal static string ListViewCantAddItemsToAVirtualListView => GetResourceString(nameof(ListViewCantAddItemsToAVirtualListView));
    internal static string ListViewCantGetEnumeratorInVirtualMode => GetResourceString(nameof(ListViewCantGetEnumeratorInVirtualMode));
    internal static string ListViewCantModifyTheItemCollInAVirtualListView => GetResourceString(nameof(ListViewCantModifyTheItemCollInAVirtualListView));
    internal static string ListViewCantRemoveItemsFromAVirtualListView => GetResourceString(nameof(ListViewCantRemoveItemsFromAVirtualListView));
    internal static string ListViewCantSetViewToTileViewInVirtualMode => GetResourceString(nameof(ListViewCantSetViewToTileViewInVirtualMode));
    internal static string ListViewCantSetVirtualModeWhenInTileView => GetResourceString(nameof(ListViewCantSetVirtualModeWhenInTileView));
    internal static string ListViewCheckBoxesDescr => GetResourceString(nameof(ListViewCheckBoxesDescr));
    internal static string ListViewCheckBoxesNotSupportedInTileView => GetResourceString(nameof(ListViewCheckBoxesNotSupportedInTileView));
    internal static string ListViewColumnClickDescr => GetResourceString(nameof(ListViewColumnClickDescr));
    internal static string ListViewColumnInfoSet => GetResourceString(nameof(ListViewColumnInfoSet));
    internal static string ListViewColumnReorderedDscr => GetResourceString(nameof(ListViewColumnReorderedDscr));
    internal static string ListViewColumnsDescr => GetResourceString(nameof(ListViewColumnsDescr));
    internal static string ListViewColumnWidthChangedDscr => GetResourceString(nameof(ListViewColumnWidthChangedDscr));
    internal static string ListViewColumnWidthChangingDscr => GetResourceString(nameof(ListViewColumnWidthChangingDscr));
    internal static string ListViewDrawColumnHeaderEventDescr => GetResourceString(nameof(ListViewDrawColumnHeaderEventDescr));
    internal static string ListViewDrawItemEventDescr => GetResourceString(nameof(ListViewDrawItemEventDescr));
    internal static string ListViewDrawSubItemEventDescr => GetResourceString(nameof(ListViewDrawSubItemEventDescr));
    internal static string ListViewFindNearestItemWorksOnlyInIconView => GetResourceString(nameof(ListViewFindNearestItemWorksOnlyInIconView));
    internal static string ListViewFocusedItemDescr => GetResourceString(nameof(ListViewFocusedItemDescr));
    internal static string ListViewFullRowSelectDescr => GetResourceString(nameof(ListViewFullRowSelectDescr));
    internal static string ListViewGetTopItem => GetResourceString(nameof(ListViewGetTopItem));
    internal static string ListViewGridLinesDescr => GetResourceString(nameof(ListViewGridLinesDescr));
    /// <summary>
    /// ListViewGroupDefaultGroup and ListViewGroupDefaultHeader are separate entries. Reading
    /// either runs exactly one lookup, for its own key.
    /// </summary>
    internal static string ListViewGroupDefaultGroup => GetResourceString(nameof(ListViewGroupDefaultGroup));
    internal static string ListViewGroupDefaultHeader => GetResourceString(nameof(ListViewGroupDefaultHeader));
    internal static string ListViewGroupNameDescr => GetResourceString(nameof(ListViewGroupNameDescr));
    internal static string ListViewGroupsDescr => GetResourceString(nameof(ListViewGroupsDescr));
    /// <summary>
    /// This entry follows ListViewGroupsDescr, which breaks alphabetical order within the
    /// ListViewGroup block. Order has no effect on lookup, so its position changes no behavior.
    /// </summary>
    internal static string ListViewGroupCollectionBadListViewGroup => GetResourceString(nameof(ListViewGroupCollectionBadListViewGroup));
    internal static string ListViewHeaderStyleDescr => GetResourceString(nameof(ListViewHeaderStyleDescr));
    internal static string ListViewHideSelectionDescr => GetResourceString(nameof(ListViewHideSelectionDescr));
    internal static string ListViewHotTrackingDescr => GetResourceString(nameof(ListViewHotTrackingDescr));
    internal static string ListViewHoverMustBeOnWhenHotTrackingIsOn => GetResourceString(nameof(ListViewHoverMustBeOnWhenHotTrackingIsOn));
    internal static string ListViewHoverSelectDescr => GetResourceString(nameof(ListViewHoverSelectDescr));
    internal static string ListViewIndentCountCantBeNegative => GetResourceString(nameof(ListViewIndentCountCantBeNegative));
    internal static string ListViewInsertionMarkDescr => GetResourceString(nameof(ListViewInsertionMarkDescr));
    internal static string ListViewItemCheckedDescr => GetResourceString(nameof(ListViewItemCheckedDescr));
    internal static string ListViewItemClickDescr => GetResourceString(nameof(ListViewItemClickDescr));
    internal static string ListViewItemDragDescr => GetResourceString(nameof(ListViewItemDragDescr));
    internal static string ListViewItemImageIndexDescr => GetResourceString(nameof(ListViewItemImageIndexDescr));
    internal static string ListViewItemImageKeyDescr => GetResourceString(nameof(ListViewItemImageKeyDescr));
    internal static string ListViewItemIndentCountDescr => GetResourceString(nameof(ListViewItemIndentCountDescr));
    internal static string ListViewItemMouseHoverDescr => GetResourceString(nameof(ListViewItemMouseHoverDescr));
    internal static string ListViewItemsDescr => GetResourceString(nameof(ListViewItemsDescr));
    internal static string ListViewItemSelectionChangedDescr => GetResourceString(nameof(ListViewItemSelectionChangedDescr));
    internal static string ListViewItemSorterDescr => GetResourceString(nameof(ListViewItemSorterDescr));
    internal static string ListViewItemStateImageIndexDescr => GetResourceString(nameof(ListViewItemStateImageIndexDescr));
    internal static string ListViewItemStateImageKeyDescr => GetResourceString(nameof(ListViewItemStateImageKeyDescr));
    internal static string ListViewItemSubItemsDescr => GetResourceString(nameof(ListViewItemSubItemsDescr));
    internal static string ListViewLabelEditDescr => GetResourceString(nameof(ListViewLabelEditDescr));
    internal static string ListViewLabelWrapDescr => GetResourceString(nameof(ListViewLabelWrapDescr));
    internal static string ListViewLargeImageListDescr => GetResourceString(nameof(ListViewLargeImageListDescr));
    internal static string ListViewMultiSelectDescr => GetResourceString(nameof(ListViewMultiSelectDescr));
    internal static string ListViewOwnerDrawDescr => GetResourceString(nameof(ListViewOwnerDrawDescr));
    internal static string ListViewRetrieveVirtualItemEventDescr => GetResourceString(nameof(ListViewRetrieveVirtualItemEventDescr));
    internal static string ListViewScrollableDescr => GetResourceString(nameof(ListViewScrollableDescr));
    internal static string ListViewSearchForVirtualItemDescr => GetResourceString(nameof(ListViewSearchForVirtualItemDescr));
    internal static string ListViewSelectedIndexChangedDescr => GetResourceString(nameof(ListViewSelectedIndexChangedDescr));
    internal static string ListViewSelectedItemsDescr => GetResourceString(nameof(ListViewSelectedItemsDescr));
    internal static string ListViewSetTopItem => GetResourceString(nameof(ListViewSetTopItem));
    internal static string ListViewShowGroupsDescr => GetResourceString(nameof(ListViewShowGroupsDescr));
    internal static string ListViewShowItemToolTipsDescr => GetResourceString(nameof(ListViewShowItemToolTipsDescr));
    internal static string ListViewSmallImageListDescr => GetResourceString(nameof(ListViewSmallImageListDescr));
    internal static string ListViewSortingDescr => GetResourceString(nameof(ListViewSortingDescr));
    internal static string ListViewSortNotAllowedInVirtualListView => GetResourceString(nameof(ListViewSortNotAllowedInVirtualListView));
    /// <summary>
    /// A property name describes only the resource key. No comparison of start and end indices
    /// takes place in this getter, which just returns the looked-up string.
    /// </summary>
    internal static string ListViewStartIndexCannotBeLargerThanEndIndex => GetResourceString(nameof(ListViewStartIndexCannotBeLargerThanEndIndex));
    internal static string ListViewStateImageListDescr => GetResourceString(nameof(ListViewStateImageListDescr));
    internal static string ListViewSubItemCollectionInvalidArgument => GetResourceString(nameof(ListViewSubItemCollectionInvalidArgument));
    internal static string ListViewTileSizeDescr => GetResourceString(nameof(ListViewTileSizeDescr));
    internal static string ListViewTileSizeMustBePositive => GetResourceString(nameof(ListViewTileSizeMustBePositive));
    internal static string ListViewTileViewDoesNotSupportCheckBoxes => GetResourceString(nameof(ListViewTileViewDoesNotSupportCheckBoxes));
    internal static string ListViewTopItemDescr => GetResourceString(nameof(ListViewTopItemDescr));
    internal static string ListViewViewDescr => GetResourceString(nameof(ListViewViewDescr));
    internal static string ListViewVirtualItemRequired => GetResourceString(nameof(ListViewVirtualItemRequired));
    internal static string ListViewVirtualItemsSelectionRangeChangedDescr => GetResourceString(nameof(ListViewVirtualItemsSelectionRangeChangedDescr));
    internal static string ListViewVirtualItemStateChangedDescr => GetResourceString(nameof(ListViewVirtualItemStateChangedDescr));
    internal static string ListViewVirtualListSizeDescr => GetResourceString(nameof(ListViewVirtualListSizeDescr));
    /// <summary>
    /// The last entry follows the same single-call pattern. Any property added after it works the
    /// same way as long as its identifier matches its resource key.
    /// </summary>
    internal static string ListViewVirtualListSizeInvalidArgument => GetResourceString(nameof(ListViewVirtualListSizeInvalidArgument));
}
