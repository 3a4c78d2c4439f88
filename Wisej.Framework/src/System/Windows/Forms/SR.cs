/*
 * Supplies user-facing text by name. Each read-only property passes a fixed key to
 * GetResourceString, which asks a shared ResourceManager for that key under the optional Culture
 * override. The ResourceManager is built on the first lookup from the base name
 * System.Windows.Forms.SR in the assembly that holds SR, and it is reused for every later lookup.
 * Culture is static state shared by all callers, so setting it changes what every accessor returns
 * from the next read on. The accessors keep no text of their own, so the only order that matters
 * is to set Culture before the reads that are meant to see it.
 */
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

namespace Wisej.Base;
static partial class SR
{
    /// <summary>
    /// Created on first use by the ResourceManager property rather than in a static initializer, so
    /// the resource set is not loaded until some text is actually requested. Two threads may race
    /// on the first access and each build an instance; both are built from the same type, so
    /// whichever write lands last is equivalent to the other.
    /// </summary>
    private static ResourceManager? s_resourceManager;

    /// <summary>
    ///  Gets the cached <see cref="ResourceManager" /> instance used by this assembly.
    /// </summary>
    internal static ResourceManager ResourceManager => s_resourceManager ??= new("System.Windows.Forms.SR", typeof(SR).Assembly);

    /// <summary>
    ///  The culture to use when resolving string resources. Defaults to
    ///  <see langword="null"/>, representing the <see href="https://learn.microsoft.com/dotnet/core/extensions/globalization#current-culture">current culture</see>.
    /// </summary>
    internal static CultureInfo? Culture { get; set; }

    /// <summary>
    /// Every accessor below calls this, so inlining lets each accessor compile down to a direct
    /// lookup on the ResourceManager. Culture is read on every call, so changing it affects all
    /// later lookups, including strings already in use by code that fetches them again. When
    /// Culture is null, ResourceManager resolves against the current thread's UI culture. If
    /// resourceKey is not present in the resource set or any fallback culture,
    /// ResourceManager.GetString returns null, even though the declared return type is non-nullable
    /// string.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    internal static string GetResourceString(string resourceKey, string? defaultValue = null)
        => ResourceManager.GetString(resourceKey, Culture);

    /// <summary>
    /// Each accessor performs a fresh lookup on every read; the string is not stored here, so a
    /// Culture change is seen by the next read. The key passed in is always the same text as the
    /// property name. Renaming a property without renaming the matching resource entry, or the
    /// reverse, makes that lookup return null instead of text.
    /// </summary>
    internal static string AboutBoxDesc => GetResourceString("AboutBoxDesc");
    /// <summary>
    /// The AccDG keys form one run of related entries, but their shared prefix means nothing at
    /// runtime. Nothing looks up entries by prefix, so each accessor resolves one whole key, and a
    /// missing entry affects only that accessor.
    /// </summary>
    internal static string AccDGCollapse => GetResourceString("AccDGCollapse");
    internal static string AccDGEdit => GetResourceString("AccDGEdit");
    internal static string AccDGExpand => GetResourceString("AccDGExpand");
    internal static string AccDGNavigate => GetResourceString("AccDGNavigate");
    internal static string AccDGNavigateBack => GetResourceString("AccDGNavigateBack");
    internal static string AccDGNewRow => GetResourceString("AccDGNewRow");
    internal static string AccDGParentRow => GetResourceString("AccDGParentRow");
    internal static string AccDGParentRows => GetResourceString("AccDGParentRows");
    /// <summary>
    /// Each AccessibleAction entry is a separate resource, so a translation can supply some of them
    /// and not others. When a key is missing from the requested culture's set, the lookup falls
    /// back through the parent cultures to the neutral set before GetString gives null.
    /// </summary>
    internal static string AccessibleActionCheck => GetResourceString("AccessibleActionCheck");
    internal static string AccessibleActionClick => GetResourceString("AccessibleActionClick");
    internal static string AccessibleActionCollapse => GetResourceString("AccessibleActionCollapse");
    internal static string AccessibleActionExpand => GetResourceString("AccessibleActionExpand");
    internal static string AccessibleActionPress => GetResourceString("AccessibleActionPress");
    internal static string AccessibleActionUncheck => GetResourceString("AccessibleActionUncheck");
    /// <summary>
    /// With Culture left null, reading this property on two threads can give two different texts.
    /// The lookup uses the UI culture of whichever thread performs the read, not that of the thread
    /// that first built the ResourceManager.
    /// </summary>
    internal static string AddDifferentThreads => GetResourceString("AddDifferentThreads");
    /// <summary>
    /// This key and the next differ only in one word, Thread against Application. Swapping the two
    /// literals would still compile and still find text, so the wrong message would come back with
    /// no error. Only the literal inside each accessor ties it to its entry.
    /// </summary>
    internal static string ApplicationCannotChangeThreadExceptionMode => GetResourceString("ApplicationCannotChangeThreadExceptionMode");
    internal static string ApplicationCannotChangeApplicationExceptionMode => GetResourceString("ApplicationCannotChangeApplicationExceptionMode");
    /// <summary>
    /// ApplyCaption, CancelCaption and CloseCaption are spread through the list because the
    /// declarations are placed by name. The order of the properties has no effect on any lookup.
    /// </summary>
    internal static string ApplyCaption => GetResourceString("ApplyCaption");
    internal static string ArraysNotSameSize => GetResourceString("ArraysNotSameSize");
    internal static string AutoCompleteFailure => GetResourceString("AutoCompleteFailure");
    internal static string AutoCompleteFailureListItems => GetResourceString("AutoCompleteFailureListItems");
    internal static string AXAddInvalidEvent => GetResourceString("AXAddInvalidEvent");
    internal static string AXDuplicateControl => GetResourceString("AXDuplicateControl");
    internal static string AXEditProperties => GetResourceString("AXEditProperties");
    internal static string AXFontUnitNotPoint => GetResourceString("AXFontUnitNotPoint");
    /// <summary>
    /// This key is spelled Ax, while the other keys in this run use AX. Because the match is
    /// case-sensitive, AXInterfaceNotSupported and AxInterfaceNotSupported would be two distinct
    /// entries, and this accessor finds only the one spelled as in its literal.
    /// </summary>
    internal static string AxInterfaceNotSupported => GetResourceString("AxInterfaceNotSupported");
    internal static string AXInvalidArgument => GetResourceString("AXInvalidArgument");
    internal static string AXInvalidMethodInvoke => GetResourceString("AXInvalidMethodInvoke");
    internal static string AXInvalidPropertyGet => GetResourceString("AXInvalidPropertyGet");
    internal static string AXInvalidPropertySet => GetResourceString("AXInvalidPropertySet");
    internal static string AXMTAThread => GetResourceString("AXMTAThread");
    internal static string AXNoConnectionPoint => GetResourceString("AXNoConnectionPoint");
    internal static string AXNoConnectionPointContainer => GetResourceString("AXNoConnectionPointContainer");
    internal static string AXNoEventInterface => GetResourceString("AXNoEventInterface");
    /// <summary>
    /// The mixed casing inside AXNohWnd is part of the key and is not changed anywhere in this
    /// class. The literal is handed to GetString exactly as written.
    /// </summary>
    internal static string AXNohWnd => GetResourceString("AXNohWnd");
    internal static string AXNoLicenseToUse => GetResourceString("AXNoLicenseToUse");
    internal static string AXNoSinkAdvise => GetResourceString("AXNoSinkAdvise");
    internal static string AXNoSinkImplementation => GetResourceString("AXNoSinkImplementation");
    /// <summary>
    /// If the resource set named System.Windows.Forms.SR cannot be found in the assembly at all,
    /// the first read of an accessor such as this one throws MissingManifestResourceException from
    /// GetString. A null result happens only when a key is absent from a set that was found.
    /// </summary>
    internal static string AXNoThreadInfo => GetResourceString("AXNoThreadInfo");
    internal static string AXNotImplemented => GetResourceString("AXNotImplemented");
    internal static string AXNoTopLevelContainerControl => GetResourceString("AXNoTopLevelContainerControl");
    internal static string AXOcxStateLoaded => GetResourceString("AXOcxStateLoaded");
    internal static string AXProperties => GetResourceString("AXProperties");
    internal static string AXSingleThreaded => GetResourceString("AXSingleThreaded");
    internal static string AXTopLevelSource => GetResourceString("AXTopLevelSource");
    internal static string AXUnknownError => GetResourceString("AXUnknownError");
    internal static string AXUnknownImage => GetResourceString("AXUnknownImage");
    internal static string AXWindowlessControl => GetResourceString("AXWindowlessControl");
    internal static string BadDataSourceForComplexBinding => GetResourceString("BadDataSourceForComplexBinding");
    /// <summary>
    /// Every read of this property performs a fresh lookup. Holding the result in a local saves the
    /// repeated lookups, but it keeps the text of the culture in force when it was read, even after
    /// Culture changes.
    /// </summary>
    internal static string BindingManagerBadIndex => GetResourceString("BindingManagerBadIndex");
    /// <summary>
    /// The BindingNavigator entries come in pairs per toolbar button: "Text" is the label shown to
    /// the user, and "PropDescr" is the description shown for the matching designer property. Both
    /// members of a pair must exist as resources.
    /// </summary>
    internal static string BindingNavigatorAddNewItemPropDescr => GetResourceString("BindingNavigatorAddNewItemPropDescr");
    /// <summary>
    /// The value of the Text entry is returned as is. Nothing here appends, trims or escapes it, so
    /// whatever characters the resource holds reach the caller.
    /// </summary>
    internal static string BindingNavigatorAddNewItemText => GetResourceString("BindingNavigatorAddNewItemText");
    /// <summary>
    /// BindingNavigatorBindingSourcePropDescr has no matching Text entry. Not every
    /// BindingNavigator key belongs to a Text and PropDescr pair, so a missing partner is not an
    /// error for this one.
    /// </summary>
    internal static string BindingNavigatorBindingSourcePropDescr => GetResourceString("BindingNavigatorBindingSourcePropDescr");
    /// <summary>
    /// The text is a format string that is filled in with a count at the point of use, so
    /// translations have to keep the placeholder the caller supplies.
    /// </summary>
    internal static string BindingNavigatorCountItemFormat => GetResourceString("BindingNavigatorCountItemFormat");
    /// <summary>
    /// This description is a separate entry from the format text just above. If either key is
    /// missing, GetString returns null, and a caller that hands a null format to string.Format gets
    /// an ArgumentNullException, not empty text.
    /// </summary>
    internal static string BindingNavigatorCountItemFormatPropDescr => GetResourceString("BindingNavigatorCountItemFormatPropDescr");
    internal static string BindingNavigatorCountItemPropDescr => GetResourceString("BindingNavigatorCountItemPropDescr");
    /// <summary>
    /// CountItemTip and PositionItemTip are single entries outside the Text and PropDescr pairs.
    /// Either can be missing without affecting the pair lookups; the affected accessor simply
    /// returns null.
    /// </summary>
    internal static string BindingNavigatorCountItemTip => GetResourceString("BindingNavigatorCountItemTip");
    internal static string BindingNavigatorDeleteItemPropDescr => GetResourceString("BindingNavigatorDeleteItemPropDescr");
    internal static string BindingNavigatorDeleteItemText => GetResourceString("BindingNavigatorDeleteItemText");
    /// <summary>
    /// The Move keys come in four pairs, First, Last, Next and Previous, and each pair has a
    /// PropDescr and a Text entry. If one half of a pair is missing, only that accessor returns
    /// null, and the other half still resolves.
    /// </summary>
    internal static string BindingNavigatorMoveFirstItemPropDescr => GetResourceString("BindingNavigatorMoveFirstItemPropDescr");
    internal static string BindingNavigatorMoveFirstItemText => GetResourceString("BindingNavigatorMoveFirstItemText");
    internal static string BindingNavigatorMoveLastItemPropDescr => GetResourceString("BindingNavigatorMoveLastItemPropDescr");
    internal static string BindingNavigatorMoveLastItemText => GetResourceString("BindingNavigatorMoveLastItemText");
    internal static string BindingNavigatorMoveNextItemPropDescr => GetResourceString("BindingNavigatorMoveNextItemPropDescr");
    internal static string BindingNavigatorMoveNextItemText => GetResourceString("BindingNavigatorMoveNextItemText");
    internal static string BindingNavigatorMovePreviousItemPropDescr => GetResourceString("BindingNavigatorMovePreviousItemPropDescr");
    internal static string BindingNavigatorMovePreviousItemText => GetResourceString("BindingNavigatorMovePreviousItemText");
    /// <summary>
    /// This accessor does not check or replace its result, like the others here. An absent entry
    /// reaches the caller as null because GetString's return value is passed straight through.
    /// </summary>
    internal static string BindingNavigatorPositionAccessibleName => GetResourceString("BindingNavigatorPositionAccessibleName");
    internal static string BindingNavigatorPositionItemPropDescr => GetResourceString("BindingNavigatorPositionItemPropDescr");
    internal static string BindingNavigatorPositionItemTip => GetResourceString("BindingNavigatorPositionItemTip");
    internal static string BindingNavigatorRefreshItemsEventDescr => GetResourceString("BindingNavigatorRefreshItemsEventDescr");
    internal static string BindingNavigatorToolStripName => GetResourceString("BindingNavigatorToolStripName");
    /// <summary>
    /// The "1" and "2" suffixes are part of the resource keys themselves and select two distinct
    /// messages. They are not indexes computed at runtime.
    /// </summary>
    internal static string BindingsCollectionAdd1 => GetResourceString("BindingsCollectionAdd1");
    internal static string BindingsCollectionAdd2 => GetResourceString("BindingsCollectionAdd2");
    /// <summary>
    /// BindingsCollection, with an s, and BindingSource are different prefixes. Keys are matched
    /// character for character, so BindingCollectionBadIndex without the s would find no entry and
    /// would return null.
    /// </summary>
    internal static string BindingsCollectionBadIndex => GetResourceString("BindingsCollectionBadIndex");
    internal static string BindingsCollectionDup => GetResourceString("BindingsCollectionDup");
    internal static string BindingsCollectionForeign => GetResourceString("BindingsCollectionForeign");
    /// <summary>
    /// The BindingSource run repeats each property name as a string literal, and the compiler does
    /// not tie the two together. Renaming the property in an IDE leaves the literal unchanged, so
    /// the literal alone decides which entry is read.
    /// </summary>
    internal static string BindingSourceAddingNewEventHandlerDescr => GetResourceString("BindingSourceAddingNewEventHandlerDescr");
    internal static string BindingSourceAllowNewDescr => GetResourceString("BindingSourceAllowNewDescr");
    internal static string BindingSourceBadSortString => GetResourceString("BindingSourceBadSortString");
    internal static string BindingSourceBindingCompleteEventHandlerDescr => GetResourceString("BindingSourceBindingCompleteEventHandlerDescr");
    /// <summary>
    /// The BindingListWrapper keys nest one more name inside the BindingSource prefix. The lookup
    /// treats the whole string as one flat name, with no hierarchy or separator.
    /// </summary>
    internal static string BindingSourceBindingListWrapperAddToReadOnlyList => GetResourceString("BindingSourceBindingListWrapperAddToReadOnlyList");
    internal static string BindingSourceBindingListWrapperNeedAParameterlessConstructor => GetResourceString("BindingSourceBindingListWrapperNeedAParameterlessConstructor");
    internal static string BindingSourceBindingListWrapperNeedToSetAllowNew => GetResourceString("BindingSourceBindingListWrapperNeedToSetAllowNew");
    internal static string BindingSourceCurrentChangedEventHandlerDescr => GetResourceString("BindingSourceCurrentChangedEventHandlerDescr");
    internal static string BindingSourceCurrentItemChangedEventHandlerDescr => GetResourceString("BindingSourceCurrentItemChangedEventHandlerDescr");
    internal static string BindingSourceDataErrorEventHandlerDescr => GetResourceString("BindingSourceDataErrorEventHandlerDescr");
    internal static string BindingSourceDataMemberChangedEventHandlerDescr => GetResourceString("BindingSourceDataMemberChangedEventHandlerDescr");
    internal static string BindingSourceDataMemberDescr => GetResourceString("BindingSourceDataMemberDescr");
    internal static string BindingSourceDataSourceChangedEventHandlerDescr => GetResourceString("BindingSourceDataSourceChangedEventHandlerDescr");
    internal static string BindingSourceDataSourceDescr => GetResourceString("BindingSourceDataSourceDescr");
    internal static string BindingSourceFilterDescr => GetResourceString("BindingSourceFilterDescr");
    internal static string BindingSourceInstanceError => GetResourceString("BindingSourceInstanceError");
    internal static string BindingSourceItemChangedEventModeDescr => GetResourceString("BindingSourceItemChangedEventModeDescr");
    internal static string BindingSourceItemTypeIsValueType => GetResourceString("BindingSourceItemTypeIsValueType");
    internal static string BindingSourceItemTypeMismatchOnAdd => GetResourceString("BindingSourceItemTypeMismatchOnAdd");
    internal static string BindingSourceListChangedEventHandlerDescr => GetResourceString("BindingSourceListChangedEventHandlerDescr");
    internal static string BindingSourcePositionChangedEventHandlerDescr => GetResourceString("BindingSourcePositionChangedEventHandlerDescr");
    internal static string BindingSourceRecursionDetected => GetResourceString("BindingSourceRecursionDetected");
    internal static string BindingSourceRemoveCurrentNoCurrentItem => GetResourceString("BindingSourceRemoveCurrentNoCurrentItem");
    internal static string BindingSourceRemoveCurrentNotAllowed => GetResourceString("BindingSourceRemoveCurrentNotAllowed");
    internal static string BindingSourceSortDescr => GetResourceString("BindingSourceSortDescr");
    internal static string BindingSourceSortStringPropertyNotInIBindingList => GetResourceString("BindingSourceSortStringPropertyNotInIBindingList");
    /// <summary>
    /// The message states a rule that a value must be zero or more, but this accessor enforces
    /// nothing. It only fetches the text, and any range check belongs to the code that raises the
    /// message.
    /// </summary>
    internal static string BlinkRateMustBeZeroOrMore => GetResourceString("BlinkRateMustBeZeroOrMore");
    /// <summary>
    /// The key starts with a lowercase letter, and ResourceManager matches names case-sensitively
    /// by default. Changing the casing of either the property or the resource entry alone makes the
    /// lookup fail. The same applies to collectionChangedEventDescr and
    /// collectionChangingEventDescr.
    /// </summary>
    internal static string borderStyleDescr => GetResourceString("borderStyleDescr");
    internal static string ButtonAutoEllipsisDescr => GetResourceString("ButtonAutoEllipsisDescr");
    internal static string ButtonBorderColorDescr => GetResourceString("ButtonBorderColorDescr");
    internal static string ButtonBorderSizeDescr => GetResourceString("ButtonBorderSizeDescr");
    internal static string ButtonCheckedBackColorDescr => GetResourceString("ButtonCheckedBackColorDescr");
    /// <summary>
    /// Setting Culture to a specific culture before reading this property makes the lookup try that
    /// culture's satellite set first, then the parent and neutral sets. Setting Culture back to
    /// null returns to the calling thread's UI culture on the next read.
    /// </summary>
    internal static string ButtonDialogResultDescr => GetResourceString("ButtonDialogResultDescr");
    internal static string ButtonFlatAppearance => GetResourceString("ButtonFlatAppearance");
    /// <summary>
    /// ButtonFlatAppearance on the line above is a prefix of this key, but GetString compares whole
    /// names, so each accessor returns only its own entry. For example, removing this longer entry
    /// makes this property null and leaves the shorter key unaffected.
    /// </summary>
    internal static string ButtonFlatAppearanceInvalidBorderColor => GetResourceString("ButtonFlatAppearanceInvalidBorderColor");
    internal static string ButtonFlatStyleDescr => GetResourceString("ButtonFlatStyleDescr");
    internal static string ButtonImageAlignDescr => GetResourceString("ButtonImageAlignDescr");
    internal static string ButtonImageDescr => GetResourceString("ButtonImageDescr");
    internal static string ButtonImageIndexDescr => GetResourceString("ButtonImageIndexDescr");
    internal static string ButtonImageListDescr => GetResourceString("ButtonImageListDescr");
    internal static string ButtonMouseDownBackColorDescr => GetResourceString("ButtonMouseDownBackColorDescr");
    internal static string ButtonMouseOverBackColorDescr => GetResourceString("ButtonMouseOverBackColorDescr");
    internal static string ButtonTextAlignDescr => GetResourceString("ButtonTextAlignDescr");
    internal static string ButtonTextImageRelationDescr => GetResourceString("ButtonTextImageRelationDescr");
    internal static string ButtonUseMnemonicDescr => GetResourceString("ButtonUseMnemonicDescr");
    internal static string ButtonUseVisualStyleBackColorDescr => GetResourceString("ButtonUseVisualStyleBackColorDescr");
    internal static string CancelCaption => GetResourceString("CancelCaption");
    internal static string CannotActivateControl => GetResourceString("CannotActivateControl");
    internal static string CannotChangePrintedDocument => GetResourceString("CannotChangePrintedDocument");
    internal static string CannotConvertDoubleToDate => GetResourceString("CannotConvertDoubleToDate");
    internal static string CannotConvertIntToFloat => GetResourceString("CannotConvertIntToFloat");
    /// <summary>
    /// The Cant keys have no apostrophe. The key is the exact literal shown, so an entry named with
    /// an apostrophe would not match and the accessor would return null.
    /// </summary>
    internal static string CantNestMessageLoops => GetResourceString("CantNestMessageLoops");
    /// <summary>
    /// The two CantShowMBService keys differ only in their last word, WithHelp against WithOwner.
    /// Each needs its own entry, and neither accessor falls back to the other when its entry is
    /// missing.
    /// </summary>
    internal static string CantShowMBServiceWithHelp => GetResourceString("CantShowMBServiceWithHelp");
    internal static string CantShowMBServiceWithOwner => GetResourceString("CantShowMBServiceWithOwner");
    internal static string CantShowModalOnNonInteractive => GetResourceString("CantShowModalOnNonInteractive");
    /// <summary>
    /// The Cat entries supply category names that group properties and events in a designer
    /// property grid. Other code uses them as category labels rather than as error messages, so the
    /// same text should appear wherever one category is meant.
    /// </summary>
    internal static string CatAccessibility => GetResourceString("CatAccessibility");
    internal static string CatAction => GetResourceString("CatAction");
    internal static string CatAppearance => GetResourceString("CatAppearance");
    internal static string CatAsynchronous => GetResourceString("CatAsynchronous");
    internal static string CatBehavior => GetResourceString("CatBehavior");
    internal static string CatColors => GetResourceString("CatColors");
    internal static string CatData => GetResourceString("CatData");
    internal static string CatDisplay => GetResourceString("CatDisplay");
    internal static string CatDragDrop => GetResourceString("CatDragDrop");
    internal static string CatFocus => GetResourceString("CatFocus");
    internal static string CatFolderBrowsing => GetResourceString("CatFolderBrowsing");
    internal static string CatItems => GetResourceString("CatItems");
    internal static string CatKey => GetResourceString("CatKey");
    internal static string CatLayout => GetResourceString("CatLayout");
    internal static string CatMouse => GetResourceString("CatMouse");
    internal static string CatPrivate => GetResourceString("CatPrivate");
    internal static string CatPropertyChanged => GetResourceString("CatPropertyChanged");
    internal static string CatWindowStyle => GetResourceString("CatWindowStyle");
    /// <summary>
    /// The CD prefix is part of the resource key and is kept exactly as written, including the
    /// lowercase letter that follows it. The key has to match the resource entry character for
    /// character.
    /// </summary>
    internal static string CDallowFullOpenDescr => GetResourceString("CDallowFullOpenDescr");
    internal static string CDanyColorDescr => GetResourceString("CDanyColorDescr");
    internal static string CDcolorDescr => GetResourceString("CDcolorDescr");
    internal static string CDcustomColorsDescr => GetResourceString("CDcustomColorsDescr");
    internal static string CDfullOpenDescr => GetResourceString("CDfullOpenDescr");
    internal static string CDshowHelpDescr => GetResourceString("CDshowHelpDescr");
    internal static string CDsolidColorOnlyDescr => GetResourceString("CDsolidColorOnlyDescr");
    internal static string CheckBoxAppearanceDescr => GetResourceString("CheckBoxAppearanceDescr");
    internal static string CheckBoxAutoCheckDescr => GetResourceString("CheckBoxAutoCheckDescr");
    internal static string CheckBoxCheckAlignDescr => GetResourceString("CheckBoxCheckAlignDescr");
    internal static string CheckBoxCheckedDescr => GetResourceString("CheckBoxCheckedDescr");
    internal static string CheckBoxCheckStateDescr => GetResourceString("CheckBoxCheckStateDescr");
    internal static string CheckBoxOnAppearanceChangedDescr => GetResourceString("CheckBoxOnAppearanceChangedDescr");
    internal static string CheckBoxOnCheckedChangedDescr => GetResourceString("CheckBoxOnCheckedChangedDescr");
    internal static string CheckBoxOnCheckStateChangedDescr => GetResourceString("CheckBoxOnCheckStateChangedDescr");
    internal static string CheckBoxThreeStateDescr => GetResourceString("CheckBoxThreeStateDescr");
    /// <summary>
    /// This key and the next differ only in Index against Item. Each returns its own entry, and
    /// swapped literals would compile and return the other text without any error.
    /// </summary>
    internal static string CheckedListBoxCheckedIndexCollectionIsReadOnly => GetResourceString("CheckedListBoxCheckedIndexCollectionIsReadOnly");
    internal static string CheckedListBoxCheckedItemCollectionIsReadOnly => GetResourceString("CheckedListBoxCheckedItemCollectionIsReadOnly");
    internal static string CheckedListBoxCheckOnClickDescr => GetResourceString("CheckedListBoxCheckOnClickDescr");
    internal static string CheckedListBoxInvalidSelectionMode => GetResourceString("CheckedListBoxInvalidSelectionMode");
    internal static string CheckedListBoxItemCheckDescr => GetResourceString("CheckedListBoxItemCheckDescr");
    internal static string CheckedListBoxThreeDCheckBoxesDescr => GetResourceString("CheckedListBoxThreeDCheckBoxesDescr");
    internal static string CircularOwner => GetResourceString("CircularOwner");
    /// <summary>
    /// The underscore belongs to the resource key. It is not a separator added by this accessor, so
    /// the entry has to be named with it.
    /// </summary>
    internal static string Clipboard_InvalidPath => GetResourceString("Clipboard_InvalidPath");
    /// <summary>
    /// The neighbouring Clipboard_InvalidPath uses an underscore, but this key does not. Both
    /// spellings are separate exact names, so a literal of ClipboardInvalidPath would find nothing
    /// and return null.
    /// </summary>
    internal static string ClipboardOperationFailed => GetResourceString("ClipboardOperationFailed");
    internal static string ClipboardSecurityException => GetResourceString("ClipboardSecurityException");
    internal static string CloseCaption => GetResourceString("CloseCaption");
    internal static string ClosingWhileCreatingHandle => GetResourceString("ClosingWhileCreatingHandle");
    internal static string collectionChangedEventDescr => GetResourceString("collectionChangedEventDescr");
    internal static string collectionChangingEventDescr => GetResourceString("collectionChangingEventDescr");
    /// <summary>
    /// When Culture is set to the invariant culture, GetString reads the neutral resources
    /// directly. This accessor and every other one then return the base text, whatever the thread's
    /// UI culture is.
    /// </summary>
    internal static string CollectionEmptyException => GetResourceString("CollectionEmptyException");
    internal static string ColumnAlignment => GetResourceString("ColumnAlignment");
    internal static string ColumnCaption => GetResourceString("ColumnCaption");
    /// <summary>
    /// ColumnHeaderBadDisplayIndex and ColumnHeaderDisplayIndexDescr two lines down are fetched
    /// independently. Translating one of them does not translate the other.
    /// </summary>
    internal static string ColumnHeaderBadDisplayIndex => GetResourceString("ColumnHeaderBadDisplayIndex");
    internal static string ColumnHeaderCollectionInvalidArgument => GetResourceString("ColumnHeaderCollectionInvalidArgument");
    internal static string ColumnHeaderDisplayIndexDescr => GetResourceString("ColumnHeaderDisplayIndexDescr");
    internal static string ColumnHeaderNameDescr => GetResourceString("ColumnHeaderNameDescr");
    internal static string ColumnWidth => GetResourceString("ColumnWidth");
    /// <summary>
    /// COM2 is a literal part of these keys and has to match the resource names exactly.
    /// </summary>
    internal static string COM2BadHandlerType => GetResourceString("COM2BadHandlerType");
    internal static string COM2NamesAndValuesNotEqual => GetResourceString("COM2NamesAndValuesNotEqual");
    internal static string COM2ReadonlyProperty => GetResourceString("COM2ReadonlyProperty");
    internal static string COM2UnhandledVT => GetResourceString("COM2UnhandledVT");
    /// <summary>
    /// The ComboBox run is the longest in the class. Each of its accessors costs one GetString call
    /// per read, so reading them inside a loop repeats the full lookup on every pass.
    /// </summary>
    internal static string ComboBoxAutoCompleteCustomSourceDescr => GetResourceString("ComboBoxAutoCompleteCustomSourceDescr");
    internal static string ComboBoxAutoCompleteModeDescr => GetResourceString("ComboBoxAutoCompleteModeDescr");
    internal static string ComboBoxAutoCompleteModeOnlyNoneAllowed => GetResourceString("ComboBoxAutoCompleteModeOnlyNoneAllowed");
    internal static string ComboBoxAutoCompleteSourceDescr => GetResourceString("ComboBoxAutoCompleteSourceDescr");
    internal static string ComboBoxAutoCompleteSourceOnlyListItemsAllowed => GetResourceString("ComboBoxAutoCompleteSourceOnlyListItemsAllowed");
    /// <summary>
    /// ComboBoxDataSourceWithSort here and ComboBoxSortWithDataSource further down use the same
    /// words in a different order. They are two distinct keys, and the property a caller chooses is
    /// what selects the message.
    /// </summary>
    internal static string ComboBoxDataSourceWithSort => GetResourceString("ComboBoxDataSourceWithSort");
    internal static string ComboBoxDrawModeDescr => GetResourceString("ComboBoxDrawModeDescr");
    internal static string ComboBoxDropDownHeightDescr => GetResourceString("ComboBoxDropDownHeightDescr");
    internal static string ComboBoxDropDownStyleChangedDescr => GetResourceString("ComboBoxDropDownStyleChangedDescr");
    internal static string ComboBoxDropDownWidthDescr => GetResourceString("ComboBoxDropDownWidthDescr");
    internal static string ComboBoxDroppedDownDescr => GetResourceString("ComboBoxDroppedDownDescr");
    /// <summary>
    /// A caller that formats this text, joins it to other text or measures its length must allow
    /// for null. A missing key is not replaced by empty text.
    /// </summary>
    internal static string ComboBoxEditDefaultAccessibleName => GetResourceString("ComboBoxEditDefaultAccessibleName");
    internal static string ComboBoxFlatStyleDescr => GetResourceString("ComboBoxFlatStyleDescr");
    internal static string ComboBoxIntegralHeightDescr => GetResourceString("ComboBoxIntegralHeightDescr");
    internal static string ComboBoxItemHeightDescr => GetResourceString("ComboBoxItemHeightDescr");
    internal static string ComboBoxItemOverflow => GetResourceString("ComboBoxItemOverflow");
    internal static string ComboBoxItemsDescr => GetResourceString("ComboBoxItemsDescr");
    internal static string ComboBoxMaxDropDownItemsDescr => GetResourceString("ComboBoxMaxDropDownItemsDescr");
    internal static string ComboBoxMaxLengthDescr => GetResourceString("ComboBoxMaxLengthDescr");
    internal static string ComboBoxOnDropDownClosedDescr => GetResourceString("ComboBoxOnDropDownClosedDescr");
    internal static string ComboBoxOnDropDownDescr => GetResourceString("ComboBoxOnDropDownDescr");
    internal static string ComboBoxOnTextUpdateDescr => GetResourceString("ComboBoxOnTextUpdateDescr");
    internal static string ComboBoxPreferredHeightDescr => GetResourceString("ComboBoxPreferredHeightDescr");
    /// <summary>
    /// The SelectedIndex, SelectedItem and SelectedText keys differ only in the word before Descr.
    /// Each literal must keep that word, or the accessor returns null or another entry's text.
    /// </summary>
    internal static string ComboBoxSelectedIndexDescr => GetResourceString("ComboBoxSelectedIndexDescr");
    internal static string ComboBoxSelectedItemDescr => GetResourceString("ComboBoxSelectedItemDescr");
    internal static string ComboBoxSelectedTextDescr => GetResourceString("ComboBoxSelectedTextDescr");
    internal static string ComboBoxSelectionLengthDescr => GetResourceString("ComboBoxSelectionLengthDescr");
    internal static string ComboBoxSelectionStartDescr => GetResourceString("ComboBoxSelectionStartDescr");
    internal static string ComboBoxSortedDescr => GetResourceString("ComboBoxSortedDescr");
    /// <summary>
    /// This key reverses the word order of ComboBoxDataSourceWithSort above. Neither accessor falls
    /// back to the other when its own entry is missing.
    /// </summary>
    internal static string ComboBoxSortWithDataSource => GetResourceString("ComboBoxSortWithDataSource");
    internal static string ComboBoxStyleDescr => GetResourceString("ComboBoxStyleDescr");
    internal static string CommandIdNotAllocated => GetResourceString("CommandIdNotAllocated");
    internal static string CommonDialogHelpRequested => GetResourceString("CommonDialogHelpRequested");
    /// <summary>
    /// ComponentEditorFormProperties and ComponentEditorFormPropertiesNoName are separate entries.
    /// This class does not derive the NoName text from the other, so both must be present in the
    /// resource set.
    /// </summary>
    internal static string ComponentEditorFormBadComponent => GetResourceString("ComponentEditorFormBadComponent");
    internal static string ComponentEditorFormProperties => GetResourceString("ComponentEditorFormProperties");
    /// <summary>
    /// A new entry is added by declaring another property whose literal matches the resource name
    /// exactly. No registration step is needed, because the lookup resolves the name when the
    /// property is read.
    /// </summary>
    internal static string ComponentEditorFormPropertiesNoName => GetResourceString("ComponentEditorFormPropertiesNoName");
}
