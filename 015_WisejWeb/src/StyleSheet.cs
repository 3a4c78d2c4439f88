using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Provides style sheet functionalities.
	/// </summary>
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(StyleSheet))]
	[ProvideProperty("CssClass", typeof(Control))]
	[SRDescription("DescriptionStyleSheet")]
	public class StyleSheet : Component, IWisejExtenderProvider
	{
		#region Fields

		/// <summary>
		/// Maps each attached control to its CSS class; every access is locked because the map is
		/// read during rendering and changed from control events.
		/// </summary>
		Dictionary<Control, string> cssClasses;
		/// <summary>
		/// Kept so GetStyleSheetFromFile can load the embedded stylesheet from the caller's
		/// assembly; cleared on dispose.
		/// </summary>
		Assembly assembly;
		object _tag;
		string _styles = String.Empty;
		string _styleSheetSource = String.Empty;

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Creates a new instance of the class.
		/// </summary>
		public StyleSheet()
		{
			// reference the assembly that called this constructor 
			// because it will be used to get the embedded css file.
			assembly = Assembly.GetCallingAssembly();
			cssClasses = new Dictionary<Control, string>();
		}

		/// <summary>
		/// Creates and add itself to an <see cref="IContainer"/>
		/// </summary>
		public StyleSheet(IContainer container)
		{
			if (container == null)
			{
				throw new ArgumentNullException("container");
			}
			container.Add(this);

			// reference the assembly that called this constructor 
			// because it will be used to get the embedded css file.
			assembly = Assembly.GetCallingAssembly();
			cssClasses = new Dictionary<Control, string>();
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Gets or sets the tag.
		/// </summary>
		/// <returns>A <see cref="string"/> containing data about the control. The default value is null.</returns>
		[DefaultValue(null), Localizable(false), TypeConverter(typeof(System.ComponentModel.StringConverter))]
		[SRCategory("CatData")]
		[SRDescription("ControlTagDescr")]
		public object Tag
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
		/// Contains the style sheet information.
		/// </summary>
		[DefaultValue("")]
		[SRCategory("CatBehavior")]
		[SRDescription("StyleSheetStylesDesc")]
		[Editor("Wisej.Web.Design.CodeEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string Styles
		{
			get
			{
				return _styles;
			}
			set
			{
				// Setting the same value does nothing, avoiding a client update and a refresh of
				// every attached control.
				if (_styles != value)
				{
					_styles = value;

					// update the style sheet files to all the clients.
					Update();

					// force the refresh of the controls using this
					// style sheet.
					lock (cssClasses)
					{
						foreach (var key in cssClasses)
							((Control)key.Key).Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Contains the path to the style sheet source (*.css).
		/// </summary>
		[DefaultValue("")]
		[SRCategory("CatBehavior")]
		[SRDescription("StyleSheetStyleSheetSourceDesc")]
		[Editor("Wisej.Web.Design.CssFileSourceEditor, Wisej.Web.Design", typeof(System.Drawing.Design.UITypeEditor))]
		public string StyleSheetSource
		{
			get
			{
				return _styleSheetSource;
			}
			set
			{
				if (_styleSheetSource != value)
				{
					_styleSheetSource = value;

					// update the style sheet files to all the clients.
					Update();

					// force the refresh of the controls using this
					// style sheet.
					lock (cssClasses)
					{
						foreach (var key in cssClasses)
							((Control)key.Key).Invalidate();
					}
				}
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Returns whether the style sheet component can extend the specified target component.
		/// </summary>
		public bool CanExtend(object target)
		{
			return (target is Control);
		}

		/// <summary>
		/// See <see cref="Component.Dispose(bool)"/>
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// detach from controls and clear.
				Clear();

				// clear the assembly.
				assembly = null;
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets the CssClass property for the specified control.
		/// </summary>
		[DefaultValue((string)null)]
		[System.ComponentModel.DisplayName("CssClass")]
		[SRDescription("StyleSheetCssClassDescr")]
		[Localizable(true)]
		public string GetCssClass(Control control)
		{
			string cssClass = null;

			lock (cssClasses)
			{
				cssClasses.TryGetValue(control, out cssClass);
			}

			return cssClass;
		}

		/// <summary>
		/// Clears the CssClass property for all attached controls.
		/// </summary>
		public void Clear()
		{
			lock (cssClasses)
			{
				// ToList takes a snapshot so the handlers can be detached while looping; each
				// control is invalidated so it drops its class on the client.
				cssClasses.ToList().ForEach(o =>
				{
					o.Key.Invalidate();
					o.Key.Disposed -= Control_Disposed;
					o.Key.ControlCreated -= Control_Created;
				});

				cssClasses.Clear();
				// Update is called after clearing so the client receives an empty class list.
				Update();
			}
		}

		/// <summary>
		/// Sets the CssClass property for the specified control.
		/// </summary>
		public void SetCssClass(Control control, string cssClass)
		{
			lock (cssClasses)
			{
				// A null or empty class detaches the control instead of storing an empty entry.
				if (string.IsNullOrEmpty(cssClass))
				{
					cssClasses.Remove(control);

					// stop listening for the control's Disposed event.
					control.Disposed -= Control_Disposed;
				}
				else
				{
					cssClasses[control] = cssClass;

					// listen for the control's Disposed event.
					control.Disposed -= Control_Disposed;
					control.Disposed += Control_Disposed;
				}
			}

			// force the refresh of the controls using this
			// style sheet.
			control.Update();

			// update the style sheet files to all the clients.
			Update();
		}

		/// <summary>
		/// Detaches and cleanups a control when it gets disposed.
		/// </summary>
		private void Control_Disposed(object sender, EventArgs e)
		{
			// Both handlers are removed so the disposed control keeps no reference to this
			// component and the entry is dropped from the map.
			var control = (Control)sender;
			control.Disposed -= Control_Disposed;
			control.ControlCreated -= Control_Created;

			lock (cssClasses)
			{
				cssClasses.Remove(control);
			}
		}

		/// <summary>
		/// Handles when a control has been created by its handle.
		/// </summary>
		private void Control_Created(object sender, EventArgs e)
		{
			((Control)sender).ControlCreated -= Control_Created;
			Update();
		}

		#endregion

		#region IWisejExtenderProvider interface

		object IWisejExtenderProvider.RenderDesignMode(IWisejComponent component)
		{
			var control = (Control)component;
			var cssClass = GetCssClass(control);

			if (!string.IsNullOrEmpty(cssClass))
			{
				// Design-time output for a single control: the whole style sheet plus one pair of
				// that control's id and class.
				dynamic config = new DynamicObject(3);
				config.className = "wisej.web.extender.StyleSheet";
				// The file content comes first and the typed Styles are appended after it, so
				// typed rules override file rules of equal specificity.
				config.styleSheet = GetStyleSheetFromFile(StyleSheetSource) + Styles;
				config.classNames = new[] { new Pair<string, string>(component.Id, cssClass) };
				return config;
			}
			// A control without a class gets no design-time configuration.
			return null;
		}

		#endregion

		#region Helper

		/// <summary>
		/// Invoked when the <see cref="Component"/> is generated 
		/// by either a remote host or scripting.
		/// </summary>
		/// <param name="config">
		/// The configuration to send to the client.
		/// </param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender(config);

			// set the class name.
			config.className = "wisej.web.extender.StyleSheet";

			// send the style sheet information.
			config.styleSheet = GetStyleSheetFromFile(StyleSheetSource) + Styles;

			lock (cssClasses)
			{
				// send the css classes of the controls that are using this style sheet.
				if (cssClasses.Count > 0)
				{
					var classNames = new List<object>();
					foreach (var item in cssClasses)
					{
						var control = item.Key;
						var cssClass = item.Value;

						// Only created controls have a client-side widget, so only they are sent;
						// an empty class is never sent.
						if (control.Created && !string.IsNullOrEmpty(cssClass))
							classNames.Add(new Pair<string, string>(((IWisejComponent)control).Id, cssClass));
					}

					config.classNames = classNames.ToArray();

					// catch missing control.ControlCreated notifications.
					cssClasses.Where(o => !o.Key.Created).ToList().ForEach(o =>
					{
						o.Key.ControlCreated -= Control_Created;
						o.Key.ControlCreated += Control_Created;
					});
				}
			}
		}

		/// <summary>
		/// Get the style sheet from a .css file.
		/// </summary>
		/// <param name="fileName">
		/// The embedded resource name {file name without path}.
		/// </param>
		/// <returns>
		/// The content of the embedded css resource file.
		/// </returns>
		string GetStyleSheetFromFile(string fileName)
		{
			try
			{
				if (string.IsNullOrEmpty(fileName))
					return String.Empty;

				// In design mode a relative source path is resolved against the project folder,
				// since the file is read from there instead of from an embedded resource.
				if (((IWisejComponent)this).DesignMode && !System.IO.Path.IsPathRooted(fileName))
					fileName = System.IO.Path.Combine(this.GetProjectPath(), fileName);

				// get the directory from the relative path.
				string file = System.IO.Path.GetFileName(fileName);
				string path = System.IO.Path.GetDirectoryName(fileName);

				// Resources are looked up in the assembly captured by the constructor, so the .css
				// must be embedded in the assembly that created this component.
				return ResourceManager.GetResourceContent(file, path, assembly);
			}
			catch { }

			return String.Empty;
		}

		#endregion
	}
}
