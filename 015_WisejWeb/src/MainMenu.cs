using System;
using System.ComponentModel;
using System.Drawing;
using Wisej.Core;
using Wisej.Base;

namespace Wisej.Web
{

	/// <summary>
	///    Represents the container for the menu structure of a Form.
	/// </summary>
	[ToolboxItem(true)]
	[System.Drawing.ToolboxBitmap(typeof(System.Windows.Forms.MainMenu))]
	[ToolboxItemFilter("Wisej.Web.MainMenu", ToolboxItemFilterType.Require)]
	[TypeConverter(typeof(MainMenuConverter))]
	[Designer("Wisej.Web.Design.MenuDesigner, Wisej.Web.Design")]
	public class MainMenu : Menu
	{
		//
		//
		//
		private Color _foreColor;
		private Color _backColor;
		private Font _font;
		private bool _causesValidation;
		private Form _form;
        private RightToLeft _rightToLeft = RightToLeft.Inherit;

		//
		//
		//
		/// <devdoc>
		///    <para>Initializes a new instance of the <see cref='Wisej.Web.MainMenu'/> class.</para>
		/// </devdoc>
		public MainMenu( ) : base(null)
		{
			// 385 is 256 + 128 + 1. This sets the Visible bit (1) and the AutoOverflow bit (128)
			// read below, which matches their DefaultValue(true), plus bit 256.
			SetMenuState(385u, true);

		}

		/// <devdoc>
		///    <para>Initializes a new instance of the <see cref='Wisej.Web.MainMenu'/> class with the
		///       specified container.</para>
		/// </devdoc>
		public MainMenu(System.ComponentModel.IContainer container) : this()
		{

			if (container == null)
			{
				throw new System.ArgumentNullException("container");
			}

			// The container owns disposal from here, which runs Dispose below and detaches this
			// menu from its form.
			container.Add(this);
			// This repeats a bit already set by this(), so the container overload adds nothing
			// beyond registering with the container.
			SetMenuState(128u, true);
		}

		/// <devdoc>
		///    <para>Initializes a new instance of the <see cref='Wisej.Web.MainMenu'/> class with the
		///       specified collection of <see cref='Wisej.Web.MenuItem'/>
		///       items.</para>
		/// </devdoc>
		public MainMenu(MenuItem[] items) : base(items)
		{
			// Like the default constructor, this sets the Visible bit (1), the AutoOverflow bit (128)
			// and bit 256.
			SetMenuState(385u, true);
		}


		[SRCategory("CatPropertyChanged"), SRDescription("MainMenuOnForeColorChangedDescr")]
		public event EventHandler ForeColorChanged
		{
			add
			{
				AddHandler("ForeColorChanged", value);
			}
			remove
			{
				RemoveHandler("ForeColorChanged", value);
			}
		}

		[SRCategory("CatPropertyChanged"), SRDescription("MainMenuOnBackColorChangedDescr")]
		public event EventHandler BackColorChanged
		{
			add
			{
				AddHandler("BackColorChanged", value);
			}
			remove
			{
				RemoveHandler("BackColorChanged", value);
			}
		}

		[SRCategory("CatPropertyChanged"), SRDescription("MainMenuOnFontChangedDescr")]
		public event EventHandler FontChanged
		{
			add
			{
				AddHandler("FontChanged", value);
			}
			remove
			{
				RemoveHandler("FontChanged", value);
			}
		}

		/// <devdoc>
		///    <para>A protected method that raises the <see langword='ForeColorChanged'/>
		///       event.</para>
		/// </devdoc>
		protected virtual void OnForeColorChanged(EventArgs e)
		{
			if (Events["ForeColorChanged"] != null)
			{
			   ((EventHandler)(Events["ForeColorChanged"]))(this, e);
			}
		}

		/// <devdoc>
		///    <para>A protected method that raises the <see langword='BackColorChanged'/>
		///       event.</para>
		/// </devdoc>
		protected virtual void OnBackColorChanged(EventArgs e)
		{
			if (Events["BackColorChanged"] != null)
			{
			   ((EventHandler)(Events["BackColorChanged"]))(this, e);
			}
		}

		/// <devdoc>
		///    <para>A protected method that raises the <see langword='FontChanged'/>
		///       event.</para>
		/// </devdoc>
		protected virtual void OnFontChanged(EventArgs e)
		{
			if (Events["FontChanged"] != null)
			{
			   ((EventHandler)(Events["FontChanged"]))(this, e);
			}
		}
                ///<summary>The fore color of MenuItems.</summary>
		[ SRCategory("CatAppearance"), SRDescription("MainMenuForeColorDescr")]
		public virtual Color ForeColor {
			get {
				return _foreColor;
			}
			set {
				if (_foreColor != value) {
					this._foreColor = value;
					OnForeColorChanged(EventArgs.Empty);
					// The event is raised before the refresh, so handlers see the new value and
					// can still change other settings before the form redraws.
					Update();
				}
			}
		}

		private void ResetForeColor() {
			ForeColor = Color.Empty;
		}

		private bool ShouldSerializeForeColor() {
			return !_foreColor.IsEmpty;
		}
                ///<summary>The background color of menu items.</summary>
		[ SRCategory("CatAppearance"), SRDescription("MainMenuBackColorDescr")]
		public virtual Color BackColor {
			get {
				return _backColor;
			}
			set {
				if (_backColor != value) {
					this._backColor = value;
					OnBackColorChanged(EventArgs.Empty);
					Update();
				}
			}
		}

		private void ResetBackColor() {
			BackColor = Color.Empty;
		}

		private bool ShouldSerializeBackColor() {
			return !_backColor.IsEmpty;
		}
                ///<summary>The font of MenuItems.</summary>
		[ SRCategory("CatAppearance"), SRDescription("MainMenuFontDescr")]
		public virtual Font Font {
			get {
				return _font;
			}
			set {
				// This compares Font references, so assigning an equal but distinct Font still
				// raises FontChanged and refreshes.
				if (_font != value) {
					_font = value;
					OnFontChanged(EventArgs.Empty);
					Update();
				}
			}
		}

		private void ResetFont() {
			// Null means no font of its own, so nothing is serialized and the rendered font is
			// null.
			Font = null;
		}

		private bool ShouldSerializeFont() {
			return (_font != null);
		}


		[DefaultValue(false), SRCategory("CatBehavior"), SRDescription("MainMenuCausesValidationDescr")]
		public bool CausesValidation
		{
			get
			{
				return _causesValidation;
			}
			set
			{
				// Only stored. Nothing shown here reads it, renders it or calls Update for it.
				if (CausesValidation != value)
				{
					_causesValidation = value;
				}
			}
		}

		internal Form Form {
			get {
				return _form;
			}
			set {
				// Assigning the same form is a no-op. Otherwise the previous form is first cleared
				// so it no longer points at this menu.
				if (value != _form) {
					if (_form != null) {
						// This may re-enter this setter if the form's Menu setter writes back
						// here. The guard above keeps that from recursing on an unchanged value.
						_form.Menu = null;
					}
					_form = value;
				}
			}
		}

		/// <devdoc>
		///    <para>Gets or sets a value indicating whether the control's elements are aligned to support locales using right-to-left fonts.</para>
		/// </devdoc>
		[
		AmbientValue(RightToLeft.Inherit),
		Localizable(true),
		SRDescription("MenuRightToLeftDescr")
		]
		public virtual RightToLeft RightToLeft {
			get {
				// Inherit is resolved on every read. Only Inherit with no form returns Inherit
				// itself.
				if ((_rightToLeft == RightToLeft.Inherit) && (this.Form != null)) {
					return this.Form.RightToLeft;
				}

				return _rightToLeft;
			}
			set {
				if (_rightToLeft != value) {
					this._rightToLeft = value;

					Update();
				}
			}
		}

		/// <summary>
		/// Only an explicit value is serialized. Inherit stays ambient so the form's value keeps
		/// flowing through.
		/// </summary>
		internal virtual bool ShouldSerializeRightToLeft() {
			return (_rightToLeft != RightToLeft.Inherit);
		}

		private void ResetRightToLeft() {
			this.RightToLeft = RightToLeft.Inherit;
		}

        /// <summary>
        /// Gets or sets whether the overflow button can display the menu items that overflow the size of the main menu bar.
        /// </summary>
		[DefaultValue(true), SRDescription("MainMenuAutoOverflowDescr")]
		public bool AutoOverflow {
			get {
				return GetMenuState(128u);
			}
			set {
				if (AutoOverflow != value) {
					SetMenuState(128u, value);
					Update();
				}
			}
		}

		[DefaultValue(true), Localizable(true), SRCategory("CatBehavior"), SRDescription("MainMenuVisibleDescr")]
		public bool Visible {
			get {
				return GetMenuState(1u);
			}
			set {
				if (Visible != value) {

                    SetMenuState(1u, value);
					Update();
				}
			}
		}


		/// <devdoc>
		///      Shows the main menu.
		/// </devdoc>
		public void Show() {
			Visible = true;
		}

		/// <devdoc>
		///      Hides the main menu.
		/// </devdoc>
		public void Hide() {
			Visible = false;
		}

		/// <devdoc>
		///    <para>
		///       Gets the <see cref='Wisej.Web.Form'/>
		///       that hosts the menu.
		///    </para>
		/// </devdoc>
		public Form GetForm() {
			return Form;
		}

		/// <devdoc>
		///     Creates a clone of 'this' MainMenu
		/// </devdoc>
		public virtual MainMenu CloneMenu() {
			// Returns a fresh default-state menu filled from this one. Its form is not copied, so
			// the clone starts unhosted.
			MainMenu newMenu = new MainMenu();
			newMenu.CloneMenu(this);
			return newMenu;
		}

		/// <devdoc>
		///      Updates the menu and refreshes the form that hosts it.
		/// </devdoc>
		public override void Update()
		{
			base.Update();
			// A menu with no form only updates itself. Nothing else is refreshed.
			if (Form != null)
				Form.Refresh();
		}

		/// <devdoc>
		/// Clean up any resources being used.
		/// </devdoc>
		protected override void Dispose(bool disposing)
		{
			// The base is disposed first, then the form link is cleared in both directions so the
			// form stops holding a disposed menu.
			base.Dispose(disposing);
			if (disposing)
			{
				if (Form != null)
				{
					Form.Menu = null;
				}

				Form = null;
			}
		}

        #region Web rendering
        protected override void OnWebRender(dynamic config)
        {
            base.OnWebRender((object)config);
            var isWisej = ((IWisejComponent)this);

            var isNew = isWisej.IsNew;
            var designMode = isWisej.DesignMode;

            config.className = "wisej.web.menu.MainMenu";
            config.name = Name;
            config.font = Font;
            config.textColor = ForeColor;
            config.backgroundColor = BackColor;
            config.overflowHandling = AutoOverflow;
            // Uses the resolved property, so Inherit sends the hosting form's setting, and Inherit
            // with no form sends false.
            config.rtl = (RightToLeft == RightToLeft.Yes);

            // In design mode visibility is never sent, so a hidden menu still draws on the
            // designer surface. At run time a hidden menu is "excluded", not merely invisible.
            if (!designMode)
                config.visibility = Visible ? "visible" : "excluded";

            // Items are sent only on the first render of a new component, or always in design
            // mode. Later renders leave the client's existing item list alone, so item changes
            // must reach the browser by another path.
            if (designMode || (isNew && ItemCount > 0))
                config.menuItems = MenuItems.Render();
        }
        #endregion
    }
}
