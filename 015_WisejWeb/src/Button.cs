/*
 * A clickable button control that can also close a dialog with a result, respond to a keyboard
 * shortcut, auto-repeat, and show a dropdown menu of items. Clicking assigns the owning form's
 * DialogResult, if a form is found, before the Click event is raised. PerformClick validates the
 * active control first and uses the Pressed state to block re-entry. The menu is created lazily on
 * first access to MenuItems. Its item clicks are forwarded as ItemClicked, it is reported as a
 * reference during rendering, and it is disposed together with the button. Preferred size and the
 * rendered configuration both depend on whether the menu currently has items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
    [ToolboxItem(true)]
    [DefaultEvent("Click")]
    [ToolboxBitmap(typeof(System.Windows.Forms.Button))]
    [SRDescription("DescriptionButton")]
    [Designer("Wisej.Web.Design.ButtonDesigner, Wisej.Web.Design")]
    public class Button : ButtonBase, IButtonControl, IWisejControl
    {
        /// <summary>
        /// Turned into client text by TranslateShortcut when rendering.
        /// </summary>
        private Shortcut _shortcut;
        private DialogResult _dialogResult;
        private Menu _menu;
        private Display _display;

        public Button()
        {
            // Matches the DefaultValue declared on the AutoSizeMode property, so a new button does
            // not serialize this setting.
            this.SetAutoSizeMode(AutoSizeMode.GrowOnly);
        }

        [SRCategory("CatAction")]
        [SRDescription("ButtonOnItemClickedDescr")]
        public event MenuButtonItemClickedEventHandler ItemClicked
        {
            add { base.AddHandler("ItemClicked", value); }
            remove { base.RemoveHandler("ItemClicked", value); }
        }

        protected virtual void OnItemClick(MenuButtonItemClickedEventArgs e)
        {
            // Looked up under the same key that the ItemClicked add and remove accessors use. It
            // is null when no handler is attached, which is why the call uses ?.Invoke.
            var handler = (MenuButtonItemClickedEventHandler)Events["ItemClicked"];

            handler?.Invoke(this, e);
        }

        [Browsable(true)]
        [DefaultValue(AutoSizeMode.GrowOnly)]
        [Localizable(true)]
        [SRCategory("CatLayout")]
        [SRDescription("ControlAutoSizeModeDescr")]
        public AutoSizeMode AutoSizeMode
        {
            get => base.GetAutoSizeMode();
            set
            {
                if (this.AutoSizeMode != value)
                {
                    base.SetAutoSizeMode(value);
                    // The parent is asked to lay out again only on a real change. Parent can be
                    // null before the button is added to a container.
                    this.Parent?.PerformLayout(this, PropertyNames.AutoSize);
                }
            }
        }

        [DefaultValue(Shortcut.None)]
        [SRCategory("CatBehavior")]
        [SRDescription("ButtonShortCutDescr")]
        public Shortcut Shortcut
        {
            get => _shortcut;
            set
            {
                if (_shortcut != value)
                {
                    _shortcut = value;
                    // Update runs only when the value actually changes, so setting the same
                    // shortcut again does nothing.
                    Update();
                }
            }
        }

        [DefaultValue(DialogResult.None)]
        [SRCategory("CatBehavior")]
        [SRDescription("ButtonDialogResultDescr")]
        public virtual DialogResult DialogResult
        {
            get => _dialogResult;
            set
            {
                if (_dialogResult != value)
                {
                    // Only stored here; OnClick copies it to the form.
                    _dialogResult = value;
                }
            }
        }

        [MergableProperty(false)]
        [SRCategory("CatBehavior")]
        [SRDescription("MenuMenuItemsDescr")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public Menu.MenuItemCollection MenuItems
        {
            get
            {
                if (_menu == null)
                {
                    // Created on first read of MenuItems. The subscription made here is removed
                    // again in Dispose.
                    _menu = new ContextMenu { SourceControl = this };
                    _menu.MenuItemClicked += MenuItems_MenuItemClicked;
                }

                return _menu.MenuItems;
            }
        }

        private void MenuItems_MenuItemClicked(object sender, MenuItemEventArgs e)
        {
            this.OnItemClick(new MenuButtonItemClickedEventArgs(e.MenuItem));
        }

        /// <summary>
        /// Reading MenuItems alone creates _menu, so the dropdown also requires IsParent. The arrow
        /// width, the appearance key and the rendered menu id all depend on this value.
        /// </summary>
        private bool HasMenuItems => (_menu != null && _menu.IsParent);

        [DefaultValue(false)]
        [SRCategory("CatBehavior")]
        [SRDescription("ButtonRepeatDescr")]
        public bool Repeat
        {
            get => GetButtonState(BUTTONSTATE_ISREPEAT);
            set
            {
                if (this.Repeat != value)
                {
                    SetButtonState(BUTTONSTATE_ISREPEAT, value);
                    Update();
                }
            }
        }

        [DefaultValue(Display.Both)]
        [SRCategory("CatAppearance")]
        [SRDescription("ButtonDisplayDescr")]
        public virtual Display Display
        {
            get { return _display; }
            set
            {
                if (_display != value)
                {
                    _display = value;
                    Update();

                    // NoCaption is set only for Display.Icon and cleared for every other value.
                    this.SetState(ControlStates.NoCaption, value == Display.Icon);

                    // Preferred size depends on Display, because Display.Label excludes the image,
                    // so an autosized button must be measured again.
                    if (this.AutoSize)
                        this.PerformLayout(this, "Display");
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // After the base cleanup, the menu is unregistered, unsubscribed and disposed. It is
            // then nulled so that HasMenuItems returns false.
            base.Dispose(disposing);

            if (disposing && _menu != null)
            {
                ComponentManager.Unregister(_menu);

                _menu.MenuItemClicked -= MenuItems_MenuItemClicked;
                _menu.Dispose();
                _menu = null;
            }
        }

        protected override void OnClick(EventArgs e)
        {
            var form = this.FindForm();
            if (form != null)
            {
                // Assigned on every click, even when the value is DialogResult.None, and before
                // any Click handler runs.
                form.DialogResult = _dialogResult;
            }

            base.OnClick(e);
        }

        public override void PerformClick()
        {
            // Prevents a nested PerformClick, for example one triggered from inside a Click
            // handler, from clicking twice.
            if (this.GetState(ControlStates.Pressed))
                return;

            this.SetState(ControlStates.Pressed, true);
            try
            {
                bool validatesOnEnter;
                var isValid = this.ValidateActiveControl(out validatesOnEnter, true);
                // Click is raised when validation was not cancelled and either the active control
                // is valid or validatesOnEnter came back true.
                if (!this.ValidationCancelled && (isValid | validatesOnEnter))
                    this.OnClick(EventArgs.Empty);
            }
            finally
            {
                // Runs in finally so that an exception in a Click handler cannot leave the button
                // stuck in the Pressed state.
                this.SetState(ControlStates.Pressed, false);
            }

        }

        internal override Size GetPreferredSizeCore(Size proposedSize)
        {
            var size = base.GetPreferredSizeCore(proposedSize);

            // A fixed allowance is added on top of the base size before the theme-based additions.
            size.Width += 14;
            size.Height += 1;

            try
            {
                var theme = this.GetTheme();
                var appearanceKey = ((IWisejControl)this).AppearanceKey + "/icon";

                var insets = ClientThemeReader.GetPadding(theme, this, "default");
                size.Width += insets.Horizontal;
                size.Height += insets.Vertical;
                size.Width += GetDownArrowWidth();

                // Image space is added only when an Image source exists and Display is not Label.
                if (_imageSettings != null && this.Display != Display.Label && _imageSettings.GetSource("Image") != null)
                {
                    int imageWidth = 0, imageHeight = 0;
                    var imageSize = _imageSettings.GetImageSize();
                    if (imageSize == null)
                    {
                        // Without an explicit image size, the theme's icon size is used with a
                        // floor of 16. For example, a theme width of 12 yields 16.
                        imageWidth = Math.Max(16, ClientThemeReader.GetWidth(theme, appearanceKey, "default"));
                        imageHeight = Math.Max(16, ClientThemeReader.GetHeight(theme, appearanceKey, "default"));
                    }
                    else
                    {
                        imageWidth = ((Size)imageSize).Width;
                        imageHeight = ((Size)imageSize).Height;
                    }

                    var imageMargin = ClientThemeReader.GetMargin(theme, appearanceKey, "default");
                    var imagePadding = ClientThemeReader.GetPadding(theme, appearanceKey, "default");

                    // Image space is added to the width for side-by-side layouts and to the height
                    // for stacked ones. Overlay adds nothing because the image shares the text
                    // area.
                    switch (this.TextImageRelation)
                    {
                        case TextImageRelation.ImageBeforeText:
                        case TextImageRelation.TextBeforeImage:
                            size.Width += imageWidth + imageMargin.Horizontal + imagePadding.Horizontal;
                            break;
                        case TextImageRelation.ImageAboveText:
                        case TextImageRelation.TextAboveImage:
                            size.Height += imageHeight + imageMargin.Vertical + imagePadding.Vertical;
                            break;
                        case TextImageRelation.Overlay:
                            break;
                    }
                }
            }
            catch { }

            // If reading the theme throws, the exception is swallowed and whatever size has been
            // accumulated so far is returned.
            return size;
        }

        internal virtual int GetDownArrowWidth()
        {
            // add the size of the dropdown button
            if (!HasMenuItems)
                return 0;

            // Reached only when the button shows a dropdown, so the "menubutton" appearance key
            // applies.
            var theme = this.GetTheme();
            var appearanceKey = ((IWisejControl)this).AppearanceKey;

            var insets = ClientThemeReader.GetInsets(theme, appearanceKey + "/arrow", "default", true);
            var arrowWidth = Math.Max(ClientThemeReader.GetWidth(theme, appearanceKey + "/arrow", "default"),
                                      ClientThemeReader.GetWidth(theme, appearanceKey + "/arrow/icon", "default"));

            // The width is the larger of the arrow and arrow/icon widths, plus the horizontal
            // insets plus 2, with a floor of 24. For example, a width of 10 with insets of 4 gives
            // 16, which is raised to 24.
            return Math.Max(24, arrowWidth + insets.Horizontal + 2);
        }

        public override string ToString()
        {
            return base.ToString() + ", Text: " + this.Text;
        }

        /// <summary>
        /// An explicit AppearanceKey wins. Otherwise the key switches to "menubutton" while the
        /// menu has items.
        /// </summary>
        string IWisejControl.AppearanceKey => this.AppearanceKey ?? (this.HasMenuItems ? "menubutton" : "button");

        protected override void OnAddReferences(IList items)
        {
            base.OnAddReferences(items);

            if (_menu != null)
                items.Add(_menu);
        }

        protected override void OnWebRender(dynamic config)
        {
            base.OnWebRender(config);

            var control = (IWisejControl)this;

            config.className = "wisej.web.Button";
            config.textAlign = this.TextAlign;
            config.shortcut = this.TranslateShortcut(this.Shortcut);
            config.display = this.Display;

            // In design mode only the arrow flag is sent. Repeat and the menu id are sent only at
            // run time.
            if (control.DesignMode)
            {
                config.showArrow = this.HasMenuItems;
            }
            else
            {
                config.repeat = this.Repeat;
                config.buttonMenu = this.HasMenuItems ? ((IWisejComponent)_menu).Id : null;
            }

        }

        private string TranslateShortcut(Shortcut shortcut)
        {
            if (shortcut == Shortcut.None)
                return null;

            // Each modifier name gets a trailing plus. For example, CtrlShiftS becomes
            // "Ctrl+ShiftS" and then "Ctrl+Shift+S". A name without modifiers, such as F5, passes
            // through unchanged.
            return shortcut.ToString().Replace("Ctrl", "Ctrl+").Replace("Shift", "Shift+").Replace("Alt", "Alt+");
        }
    }
}
