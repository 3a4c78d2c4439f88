using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using Wisej.Core;
using Wisej.Base;
using System.Linq;
using System.Windows.Forms;
using System.Web;
using Wisej.Core.Design;
using Wisej.Design;
using System.ComponentModel.Design;
using System.Reflection;
using System.IO;

namespace Wisej.Web
{
	/// <summary>
	/// Represents an empty container control to host custom widgets
	/// loaded by client-side javascript.
	/// </summary>
	/// <example>
	/// 
	///   	public partial class DateSelector : wisej.web.Widget {
	///		    public DateSelector() {
	///			    InitializeComponent();
	///		    }
	///	    }
	/// 
	///      protected override void OnFirstInit() {
	///			this.Packages.Add(new Widget.Package { Name = "DateSelector", Source = GetResourceURL("DateSelector.DateSelector.pkg.js")})
	///		    base.OnFirstInit();
	///	    }
	///
	/// </example>
	[ToolboxItem(true),
	ToolboxBitmap(typeof(Widget)),
	DefaultEvent(nameof(WidgetEvent)),
	Designer("Wisej.Design.ControlDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171"),
	Designer("Wisej.Design.UserControlDocumentDesigner, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(IRootDesigner))]
	public class Widget : Control, IWisejHandler
	{
		BorderStyle _borderStyle;
		[SRCategory(nameof(SR.CatAction)), SRDescription(nameof(SR.WidgetEventDescr))]
		public event WidgetEventHandler WidgetEvent
		{
			add { AddHandler(nameof(WidgetEvent), value); }
			remove { RemoveHandler(nameof(WidgetEvent), value); }
		}

		/// <summary>
		/// The event is raised through the Events list, so handlers added by derived classes and by
		/// users are all called in the order they were added.
		/// </summary>
		protected virtual void OnWidgetEvent(WidgetEventArgs e)
		{
			(Events[nameof(WidgetEvent)] as WidgetEventHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Raised when the browser make a POST request.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), SRCategory(nameof(SR.CatAction)), SRDescription(nameof(SR.WidgetWebRequestDescr))]
		new public event WebRequestHandler WebRequest
		{
			add { AddHandler(nameof(WebRequest), value); }
			remove { RemoveHandler(nameof(WebRequest), value); }
		}

		protected virtual void OnWebRequest(WebRequestEventArgs e)
		{
			(Events[nameof(WebRequest)] as WebRequestHandler)?.Invoke(this, e);
		}

		/// <summary>
		/// Overridden. Returns the default size.
		/// </summary>
		protected override System.Drawing.Size DefaultSize
		{
			get
			{
				return new Size(100, 100);
			}
		}
		/// <summary>
		/// Gets/Sets the border style to use when drawing the border.
		/// </summary>
		[DesignerActionList, DefaultValue(BorderStyle.None), SRCategory(nameof(SR.CatAppearance)), SRDescription(nameof(SR.PanelBorderStyleDescr))]
		public virtual BorderStyle BorderStyle
		{
			get { return this._borderStyle; }
			set
			{
				// The refresh and the style notification happen only on an actual change.
				if (this._borderStyle != value)
				{
					this._borderStyle = value;

					this.Refresh();
					this.OnStyleChanged(EventArgs.Empty);
				}
			}
		}

		List<Package> _packages;
		/// <summary>
		/// Gets the collection of javascript packages to load.
		/// </summary>
		[DesignerActionList, SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.WidgetPackagesDescr))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public virtual List<Package> Packages
		{
			get
			{
				// The list is created lazily, so Packages is never null.
				if (this._packages == null)
				{
					this._packages = new List<Package>();
				}
				return this._packages;
			}
		}

		string _initScript;
		/// <summary>
		/// Gets/Sets the javascript code to execute after the packages are loaded and the widget is ready for initialization.
		/// </summary>
		/// <remarks>
		/// When the InitScript is empty, during initialization the method 'init(Options)' is called or
		/// if Options is set the method 'update(Options)' is called, if it exists, in the context
		/// of the instance of the base wisej.web.Widget object. The client also provides a
		/// helper function 'getResourceURL(name)' that is used to get the URL of the embedded resources
		/// that need to be loaded with the packages, if any.
		/// </remarks>
		[Editor("Wisej.Design.CodeEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerActionList, SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.WidgetInitScriptDescr)), MergableProperty(false)]
		public virtual string InitScript
		{
			get
			{
				// In the designer, a null script is replaced by a template defining init and
				// update, so the code editor opens with a starting point. At runtime a null script
				// stays null.
				if (this.DesignMode)
				{
					if (this._initScript == null)
						return "\r\n\r\n//@ sourceURL=wisej.web.Widget.startup.js\r\n\r\n/**\r\n * Initializes the widget.\r\n *\r\n * This function is called when the InitScript property of\r\n * wisej.web.Widget changes.\r\n *\r\n * 'this' refers to the container which is a wisej.web.Widget instance.\r\n *\r\n * 'this.container' refers to the DOM element and can be used to initialize\r\n * the third party javascript widget.\r\n *\r\n * @param options {Map} Options map (optional).\r\n */\r\nthis.init = function(options) {\r\n\r\n\t// your initialization code.\r\n\r\n}\r\n/**\r\n * Updates the widget when the options object changes.\r\n *\r\n * @param options {Map} Options map (optional).\r\n * @param old {Map} Previous options map (optional).\r\n */\r\nthis.update = function(options, old) {\r\n\r\n\t// your update code.\r\n\r\n}\r\n";

					return this._initScript;
				}

				return this._initScript;
			}
			set
			{
				if (this._initScript != value)
				{
					this._initScript = value;
					this.Update();
				}
			}
		}

		private bool ShouldSerializeInitScript()
		{
			// The template shown in the designer is never serialized, because only a non-empty
			// stored script counts.
			return !string.IsNullOrEmpty(this._initScript);
		}

		private void ResetInitScript()
		{
			// Clearing the field brings back the designer template and refreshes the client.
			this._initScript = null;
			this.Update();
		}

		dynamic _options;
		/// <summary>
		/// Gets/Sets the option map to pass to the javascript custom control.
		/// LiveUpdate.
		/// </summary>
		[Editor("Wisej.Design.CodeEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(System.Drawing.Design.UITypeEditor))]
		[DesignerActionList, SRCategory(nameof(SR.CatBehavior)), SRDescription(nameof(SR.WidgetOptionsDescr)), MergableProperty(false)]
		[TypeConverter(typeof(DynamicObjectConverter))]
		public virtual object Options
		{
			get
			{
				// A DynamicObject is created on first read, so Options never returns null and
				// callers can set members on it directly.
				if (this._options == null)
				{
					this.AssignOptionsObject(new DynamicObject());
				}

				return this._options;
			}
			set
			{
				// Only a reference comparison is made; assigning the same instance after changing
				// it in place does not trigger an update by this path.
				if (this._options != value)
				{
					this.AssignOptionsObject(value);
					this.Update();
				}
			}
		}

		/// <summary>
		/// Assigns the options object and subscribes the PropertyChanged event if supported.
		/// </summary>
		/// <param name="options"></param>
		private void AssignOptionsObject(dynamic options)
		{
			// The handler is detached from the previous options object before it is replaced, so
			// an old object that is still alive cannot keep triggering updates of this widget.
			var target = this._options as INotifyPropertyChanged;
			if (target != null)
				target.PropertyChanged -= this.Notify_PropertyChanged;

			this._options = options;

			target = this._options as INotifyPropertyChanged;
			if (target != null)
				target.PropertyChanged += this.Notify_PropertyChanged;
		}

		/// <summary>
		/// Any property change on an options object that supports INotifyPropertyChanged updates
		/// the client's "options" value, so changes made in place reach the browser without
		/// reassigning Options.
		/// </summary>
		private void Notify_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Update("options");
		}

		protected string GetResourceURL(string name)
		{
			if (name == null)
				throw new System.ArgumentNullException(nameof(name));

			// GetCallingAssembly resolves the assembly of the derived widget that calls this
			// method, so the resource is looked up there and not in this library. Calling it from
			// a helper in another assembly would point at that assembly instead.
			var myAssembly = Assembly.GetCallingAssembly();
			// The file's last write time is appended as a version query, so a rebuilt assembly
			// yields a new URL and the browser does not reuse a cached copy. For example,
			// "resource.wx/MyWidgets/DateSelector.pkg.js?v=" followed by the ticks value.
			var date = File.GetLastWriteTime(myAssembly.Location);
			return string.Format("{0}/{1}/{2}?v={3}",
				"resource.wx",
				myAssembly.GetName().Name,
				name, date.Ticks);
		}

		protected string GetResourceString(string name)
		{
			if (name == null)
				throw new System.ArgumentNullException(nameof(name));

			// As in GetResourceURL, the resources searched belong to the assembly of the caller.
			var myAssembly = Assembly.GetCallingAssembly();
			var stream = myAssembly.GetManifestResourceStream(name);

			try
			{
				if (stream != null)
				{
					using (var reader = new StreamReader(stream))
					{
						return reader.ReadToEnd();
					}
				}
			}
			finally
			{
				if (stream != null)
				{
					stream.Close();
				}
			}

			// A missing resource yields an empty string, not null and not an exception.
			return string.Empty;
		}

		#region IWisejHandler

		/// <summary>
		/// Responses to these requests are not compressed.
		/// </summary>
		bool IWisejHandler.Compress
		{
			get { return false; }
		}

		/// <summary>
		/// POST requests sent to the postback URL rendered for this widget are passed on as the
		/// WebRequest event.
		/// </summary>
		void IWisejHandler.ProcessRequest(Wisej.Core.HttpContext context)
		{
			// raise the WebRequest event.
			OnWebRequest(new WebRequestEventArgs(context));
		}

		#endregion

		#region Events

		/// <summary>
		/// Rendered by the client when an element in the widget raises an event.
		/// </summary>
		/// <param name="args"></param>
		private void ProcessOnWidgetWebEvent(WisejEventArgs args)
		{
			var parameters = args.Parameters;
			// The event parameters are read without null checks; the client must send an Event
			// object with type and data.
			var ev = parameters.Event;
			this.OnWidgetEvent(new WidgetEventArgs(ev.type, ev.data));
		}

		protected override void OnWebEvent(WisejEventArgs e)
		{
			var type = e.Type;
			// Only "widgetEvent" is handled here; every other event type goes to the base control.
			switch (type)
			{
				case "widgetEvent":
					ProcessOnWidgetWebEvent(e);
					break;
				default:

					// raise the event.
					base.OnWebEvent(e);
					break;
			}
		}
		#endregion

		#region Rendering

		/// <summary>
		/// Called just before the client object is created and configured.
		/// </summary>
		/// <param name="config"></param>
		protected override void OnWebRender(dynamic config)
		{
			base.OnWebRender((object)config);

			IWisejComponent control = this;

			// setup the widget.
			config.className = "wisej.web.Widget";

			// init script.
			config.initScript = InitScript;

			// padding.
			config.padding = this.Padding;

			// border style.
			config.borderStyle = this.BorderStyle;

			// postback url.
			config.postbackUrl = (this as IWisejHandler).GetPostbackURL();

			// options.
			config.options = WisejSerializer.Serialize(this.Options);

			// packages.
			var packages = this.Packages?.ToArray();
			// Packages are sent only when the client object is first created or in the designer;
			// later re-renders omit them so the browser does not load the same scripts again.
			if (control.IsNew || control.DesignMode)
			{
				if (packages?.Length > 0)
				{
					config.packages = packages;
				}
			}

			// This registers the client's widgetEvent so that it comes back to OnWebEvent with its
			// Event parameter.
			config.wiredEvents.Add("widgetEvent(Event)");
		}
		#endregion

		/// <summary>
		/// Describes a javascript package to load.
		/// </summary>
		public class Package
		{
			/// <summary>
			/// Gets/Sets the name of the package.
			/// </summary>
			public string Name { get; set; }

			/// <summary>
			/// Gets/Sets the source URL of the package.
			/// </summary>
			public string Source { get; set; }

			/// <summary>
			/// Gets/Sets the integrity hash the browser checks the package against.
			/// </summary>
			public string Integrity { get; set; }
		}
	}
}
