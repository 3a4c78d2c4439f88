using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using Wisej.Base;
using Wisej.Core;
using System.IO;
using System.Drawing;
using Wisej.Design;

namespace Wisej.Web
{
	/// <summary>
	/// Provides stylesheet functionalities to controls that support it.
	/// </summary>
	/// <remarks>
	/// Use the StyleSheet component to add more sophisticated style options to the
	/// controls in your pages.  There are 2 ways to use the style sheets: you can write a set
	/// of CSS styles directly into the <see cref="StyleSheet;Styles"/> 
	/// property, or you can link your page to an external .CSS file using the <see cref="StyleSheet;StyleSheetSource"/> property.  
	/// You can use both properties along together and your page will load
	/// both styles each time it renders.
	/// To apply a CSS style to your controls, you need to set the CssClass property
	/// using the extended properties panel.
	/// NOTE: Place a StyleSheet control directly on the page (the form) and not inside another control container.
	/// </remarks>
	/// <seealso cref="Control;CssClass"/>
	/// <seealso cref="Control;CssClasses"/>
	/// <seealso cref="StyleSheet;StyleSheetSource"/>
	/// <seealso cref="StyleSheet;Styles"/>
	[ApiCategory("Extenders")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(StyleSheet))]
	[SRDescription(nameof(SR.DescriptionStyleSheet))]
	[ProvideProperty("CssClass", typeof(Control))]
	public class StyleSheet : Component, IWisejExtenderProvider, IExtenderProvider
    {
		/// <summary>
		/// The dictionary of cssClasses associated to the container controls. 
		/// </summary>
		Dictionary<Control, string> cssClasses;

		object _tag;
		string _styles = string.Empty;
		string _styleSheetSource = string.Empty;
		Assembly _assembly;
		
		/// <summary>
		/// Implements a new instance of StyleSheet.
		/// </summary>
		public StyleSheet()
		{
			this.cssClasses = new Dictionary<Control, string>();
		}

		/// <summary>
		/// Implements a new instance of StyleSheet.
		/// </summary>
		public StyleSheet(IContainer container) 
		{
			if (container == null) {
				throw new ArgumentNullException("container");
			}

			container.Add(this);

			this.cssClasses = new Dictionary<Control, string>();
		}

		/// <summary>
		/// Gets/Sets user defined data.
		/// </summary>
		[SRCategory(nameof(SR.CatData))]
		[SRDescription(nameof(SR.ControlTagDescr))]
		[DefaultValue(null)]
		[TypeConverter(typeof(StringConverter))]
		[Localizable(false)]
		public new object Tag
		{
			get
			{
				return _tag;
			}
			set
			{
				_tag = value;
			}
		}
		
		/// <summary>
		/// Gets/Sets the styles.
		/// </summary>
		/// <remarks>
		/// Manually type into this area the CSS styles you wish to create for your page.
		/// If you would rather link your page to an linked CSS source file, then you may set the
		/// <see cref="StyleSheet;StyleSheetSource"/> property.
		/// </remarks>
		/// <seealso cref="StyleSheet;StyleSheetSource"/>
		[SRCategory(nameof(SR.CatBehavior))]
		[DefaultValue("")]
		[SRDescription(nameof(SR.StyleSheetStylesDesc))]
		[Editor("Wisej.Design.CodeEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string Styles {
			get {
				return _styles;
				}
			set {
				if (_styles != value) {
					_styles = value;

					// Update re-renders the stylesheet itself. Every control holding a class is
					// then invalidated so it redraws with the new styles.
					this.Update();

					// All access to cssClasses is locked on the dictionary, because renders and
					// control events may run on other threads.
					if(this.cssClasses != null)
						lock(this.cssClasses)
						foreach (var keyValuePair in this.cssClasses)
							keyValuePair.Key.Invalidate();
				}
			}
		}

		/// <summary>
		/// Gets/Sets the path of the source for the CSS styles you wish to use. 
		/// </summary>
		/// <remarks>
		/// The source provided here is where your CSS styles are located in a .CSS file.
		/// If you wish to manually type in your CSS styles, you may use the 
		/// <see cref="StyleSheet;Styles"/>.
		/// </remarks>
		/// <seealso cref="StyleSheet;Styles"/>
		/// <seealso cref="Control;CssClass"/>
		/// <seealso cref="Control;CssClasses"/>
		[SRCategory(nameof(SR.CatBehavior))]
		[DefaultValue("")]
		[SRDescription(nameof(SR.StyleSheetStyleSheetSourceDesc))]
		[Editor("Wisej.Design.CssFileSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", "System.Drawing.Design.UITypeEditor, System.Drawing, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a")]
		public string StyleSheetSource {
			get {
				return _styleSheetSource;
			}
			set {
				if (_styleSheetSource != value) {
					_styleSheetSource = value;
					// The calling assembly is captured here because GetStyleSheetFromFile resolves
					// the file as a resource of that assembly; a null source also clears it.
					_assembly = value == null ? null : Assembly.GetCallingAssembly();

					this.Update();

					if (this.cssClasses != null)
						lock (this.cssClasses)
							foreach (var keyValuePair in this.cssClasses)
								keyValuePair.Key.Invalidate();
				}
			}
		}
				
		/// <summary>
		/// Determines if the component can extend properties from the target object.
		/// </summary>
		/// <param name="target">Target object.</param>
		/// <returns>true if the component can extend properties from the target object; otherwise false.</returns>
		public bool CanExtend(object target)
		{
            return target is Control;
		}

        /// <summary>
        /// Disposes of the resources used by the <see cref="StyleSheet"/>.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
	        // Clear unhooks and invalidates every control before the references are dropped.
	        if(disposing) {
				this.Clear();
				_assembly = null;
				_styleSheetSource = null;
	        }
			base.Dispose(disposing);
        }

		/// <summary>
		/// Gets the CSS class assigned to a target control.
		/// </summary>
        /// <param name="control">The <see cref="Control"/> to retrieve the CSS class for.</param>
		/// <returns>CSS class assigned to the target control</returns>
		/// <seealso cref="Control;CssClass"/>
		/// <seealso cref="Control;CssClasses"/>
		[DefaultValue(null)]
		[SRDescription(nameof(SR.StyleSheetCssClassDescr))]
		[Localizable(true)]
		[DisplayName("SytleSheetClass")]
		public string GetCssClass(Control control)
		{
			string cssClass = null;
			if (this.cssClasses != null) {
				lock (this.cssClasses) {
					this.cssClasses.TryGetValue(control, out cssClass);
				}
			}

			return cssClass;
		}

		/// <summary>
		/// Removes any CSS class associated with this stylesheet.
		/// </summary>
		/// <seealso cref="Control;CssClasses"/>
		/// <seealso cref="StyleSheet;GetCssClass"/>
		/// <seealso cref="StyleSheet;SetCssClass"/>
		public void Clear()
		{
			if (this.cssClasses != null) {
				lock (this.cssClasses) {
					// The dictionary is copied with ToList so the loop does not run over the
					// collection it later clears. Each control is invalidated and unhooked before
					// the entries are removed.
					foreach (var keyValuePair in this.cssClasses.ToList()) {
						keyValuePair.Key.Invalidate();
						keyValuePair.Key.Disposed -= Control_Disposed;
						keyValuePair.Key.ControlCreated -= Control_Created;
					}

					this.cssClasses.Clear();
					this.Update();
				}
			}

		}

		/// <summary>
		/// Assigns a CSS class to the target control.
		/// </summary>
        /// <param name="control">The <see cref="Control"/> to assign the CSS class to.</param>
		/// <param name="cssClass">CSS class to assign.</param>
		/// <remarks>
		/// When CssClass is a null or empty string, the method removes any CSS class assigned to the target
		/// control.
		/// </remarks>
		/// <seealso cref="Control;CssClass"/>
		/// <seealso cref="Control;CssClasses"/>
		/// <seealso cref="StyleSheet;GetCssClass"/>
		public void SetCssClass(Control control, string cssClass)
		{
			if (this.cssClasses != null) {
				lock (this.cssClasses) {
					// A null or empty class removes the entry, so the dictionary never holds an
					// empty value.
					if (string.IsNullOrEmpty(cssClass)) {
						this.cssClasses.Remove(control);
						control.Disposed -= Control_Disposed;
					}
					else {
						this.cssClasses[control] = cssClass;
						// The handler is removed before it is added, so a control that is assigned
						// a class twice ends up with only one Disposed subscription.
						control.Disposed -= Control_Disposed;
						control.Disposed += Control_Disposed;
					}
				}

				// Both the control and the stylesheet are updated: the control to drop or show its
				// class, and the stylesheet to resend the class list.
				control.Update();
				this.Update();
			}
		}

		void Control_Disposed(object sender, EventArgs e)
		{
			var control = (Control)sender;

			// Unhooking both events here keeps a disposed control from being held by this
			// component or notifying it again.
			control.Disposed -= Control_Disposed;
			control.ControlCreated -= Control_Created;

			if(this.cssClasses != null) {
				lock (this.cssClasses) {
					this.cssClasses.Remove(control);
				}
			}
		}

		void Control_Created(object sender, EventArgs e)
		{
			((Control)sender).ControlCreated -= Control_Created;
			this.Update();
		}

        /// <summary>
        /// Renders the design mode HTML.
        /// </summary>
		/// <param name="component">The <see cref="IWisejComponent"/> to render design mode HTML for.</param>
        /// <returns>Returns the design mode HTML.</returns>
		dynamic IWisejExtenderProvider.RenderDesignMode(IWisejComponent component)
		{
			var control = (Control)component;
			var className = this.GetCssClass(control);
			// Design mode renders only for controls that have a class. Any other control gets null
			// and needs no extender config.
			if(!string.IsNullOrEmpty(className)) {

				dynamic config = new DynamicObject(3);
				config.className = "wisej.web.extender.StyleSheet";
				// The file content comes first and the typed Styles follow, so rules in Styles
				// appear later in the combined sheet.
				config.styleSheet = this.GetStyleSheetFromFile(_assembly, _styleSheetSource) + this.Styles;
				config.classNames = new[] { new {
					id = component.Id,
					className = className
				} };

				return config;
			}
			return null;
		}

		/// <summary>
		/// Constructs the object that is serialized back to the client.
		/// </summary>
		/// <param name="config">Target object where the rendering engine sets the property values to be rendered to the client.</param>
		/// <remarks>
		/// Override this method to set properties on the target object passed in that will be sent to the 
		/// client for rendering.  The properties must match exactly the names of the properties in the client
		/// control, including their upper/lower case (camelCase).
		/// </remarks>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			config.className = "wisej.web.extender.StyleSheet";
			// The file is re-read on every render, so edits to the source file show up on the next
			// render without setting the property again.
			config.styleSheet = this.GetStyleSheetFromFile(_assembly, _styleSheetSource) + this.Styles;

			if (this.cssClasses != null) {
				lock (this.cssClasses) {
					if (this.cssClasses.Count > 0) {
						List<object> classNames = new List<object>();
						foreach (var keyValuePair in this.cssClasses) {
							var control = keyValuePair.Key;
							var cssClass = keyValuePair.Value;
							// Only created controls with a non-empty class are sent, because the
							// client needs a component Id that already exists.
							if(control.Created && !string.IsNullOrEmpty(cssClass)) {
								classNames.Add(new {
									id = ((IWisejComponent)control).Id,
									className = cssClass
								});
							}
						}

						config.classNames = classNames.ToArray();

						// Controls that are not yet Created get no class name in this render. They
						// are hooked to ControlCreated so that Update runs again once they exist.
						// The handler is removed first so that repeated renders never attach it
						// twice.
						this.cssClasses
							.Where(o => !o.Key.Created)
							.ToList()
							.ForEach(o => {
								// handle the controls that were not ready to receive
								// classames at this point and use their ControlCreated event
								// to retry the render.
								o.Key.ControlCreated -= this.Control_Created;
								o.Key.ControlCreated += this.Control_Created;
							});
					}
					else {
						// With no entries, classNames is sent as null so the client drops the
						// classes it received earlier.
						config.classNames = null;
					}
				}
			}
		}
		string GetStyleSheetFromFile(Assembly assembly, string fileName)
		{
			// Any failure to read the file, such as a missing file or a bad path, yields an empty
			// string, so rendering still goes on with Styles alone.
			try {
				if (string.IsNullOrEmpty(fileName))
					return string.Empty;

				// In design mode a relative path is taken from the project folder rather than the
				// process folder. For example, "styles/site.css" becomes ProjectPath plus
				// "styles/site.css".
				if (((IWisejComponent)this).DesignMode && !Path.IsPathRooted(fileName)) {
					fileName = Path.Combine(WisejConfiguration.ProjectPath, fileName);
				}

				var name = Path.GetFileName(fileName);
				var path = Path.GetDirectoryName(fileName);

				return ResourceManager.GetResourceContent(name, path, assembly);
			}
			catch { 
				// ignore issues.
			}
			return string.Empty;
		}
	}
}
