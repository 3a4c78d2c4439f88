using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Drawing;
using System.Drawing.Design;
using System.Reflection;
using Wisej.Base;
using Wisej.Core;

namespace Wisej.Web
{
	/// <summary>
	/// Represents a JavaScript extender component. 
	/// </summary>
	[SRDescription("DescriptionJavaScript")]
	[ToolboxItem(true), ToolboxBitmap(typeof(JavaScript))]
	[ProvideProperty("JavaScript", typeof(Control))]
	[ProvideProperty("JavaScriptSource", typeof(Control))]
	[ProvideProperty("JavaScriptEvents", typeof(Control))]
	public class JavaScript : Component, IExtenderProvider
	{
		#region Entry class

		class Entry
		{
			public Control Control;
			public string SourceFile = string.Empty;
			public string SourceCode = string.Empty;
			public ClientEventCollection Events = null;
		}
		#endregion

		Dictionary<Control, Entry> scripts;
		Assembly assembly;
		object _tag;

		/// <summary>
		/// Initializes a new instance of the <see cref="JavaScript"/> class.
		/// </summary>
		public JavaScript()
		{
			// GetCallingAssembly is read here, so resources load from the assembly that created
			// the component. ResourceManager.GetResourceContent uses it later.
			this.assembly = Assembly.GetCallingAssembly();
			this.scripts = new Dictionary<Control, Entry>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="JavaScript"/>  with the specified container.
		/// </summary>
		public JavaScript(IContainer container)
		{
			if (container == null)
				throw new ArgumentNullException(nameof(container));

			container.Add(this);

			this.assembly = Assembly.GetCallingAssembly();
			this.scripts = new Dictionary<Control, Entry>();
		}

		/// <summary>
		/// Gets or sets an object that contains data about the extender component.
		/// </summary>
		[SRDescription("ControlTagDescr")]
		[SRCategory("CatData")]
		[Localizable(false)]
		[DefaultValue(null)]
		[TypeConverter(typeof(StringConverter))]
		public object Tag
		{
			get
			{
				return this._tag;
			}
			set
			{
				this._tag = value;
			}
		}

		/// <summary>
		/// Indicates whether this component can extend the specified target.
		/// </summary>
		public bool CanExtend(object target)
		{
			return target is Control;
		}

		/// <summary>
		/// Releases the unmanaged resources used by the <see cref="JavaScript"/> and optionally releases the managed resources.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Clear detaches the Disposed and ControlCreated handlers from every tracked control,
			// so controls that outlive this component no longer call back into it.
			if (disposing)
			{
				this.Clear();
				this.assembly = null;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Gets the JavaScript code for the specified control.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		[SRDescription("JavaScriptJavaScriptDescr")]
		[DefaultValue("")]
		[Localizable(true)]
		[DisplayName("JavaScript")]
		[Editor("Wisej.Design.CodeEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
		public string GetJavaScript(Control control)
		{
			if (!this.HasScriptEntry(control))
				return string.Empty;

			var entry = this.GetScriptEntry(control);
			return entry.SourceCode;
		}

		/// <summary>
		/// Removes the JavaScript code from all controls.
		/// </summary>
		public void Clear()
		{
			lock (this.scripts)
			{
				// The dictionary is copied with ToList before the handlers are detached, and Clear
				// runs only after the loop finishes.
				this.scripts.ToList().ForEach(o =>
				{
					o.Key.Disposed -= this.Control_Disposed;
					o.Key.ControlCreated -= Control_Created;
				});
				this.scripts.Clear();

				// Update runs while the lock is held, so a render reached through it re-enters the
				// lock on the same thread. C# locks allow that re-entry.
				this.Update();
			}
		}

		/// <summary>
		/// Sets the JavaScript code of the specified control.
		/// </summary>
		public void SetJavaScript(Control control, string script)
		{
			// Setting inline code clears the source file, so an entry holds at most one of the
			// two. The last setter called wins.
			var entry = this.GetScriptEntry(control);
			entry.SourceCode = script;
			entry.SourceFile = string.Empty;

			this.Update();
		}

		/// <summary>
		/// Gets the JavaScript file name for the specified control.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		[SRDescription("JavaScriptJavaScriptSourceDescr")]
		[DefaultValue("")]
		[Localizable(true)]
		[DisplayName("JavaScriptSource")]
		[Editor("Wisej.Design.JsFileSourceEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
		public string GetJavaScriptSource(Control control)
		{
			if (!this.HasScriptEntry(control))
				return string.Empty;

			var entry = this.GetScriptEntry(control);
			return entry.SourceFile;
		}

		/// <summary>
		/// Sets the path of the JavaScript file for the specified control.
		/// </summary>
		public void SetJavaScriptSource(Control control, string file)
		{
			// Setting a file clears the inline code, matching SetJavaScript. This matters because
			// OnWebRender prefers inline code whenever it is not empty.
			var entry = this.GetScriptEntry(control);
			entry.SourceFile = file;
			entry.SourceCode = string.Empty;

			this.Update();
		}

		#region Events

		/// <summary>
		/// Gets the clien-side javascript events.
		/// </summary>
		/// <param name="control"></param>
		/// <returns></returns>
		[SRDescription("JavaScriptJavaScriptEventsDescr")]
		[DefaultValue(null)]
		[DisplayName("JavaScriptEvents")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ClientEventCollection GetJavaScriptEvents(Control control)
		{
			// Unlike the other getters, this one always creates an entry and an empty collection,
			// so reading the events registers the control and hooks its disposal. With that
			// collection in place, OnWebRender sends an item for the control even when no script
			// is set.
			var entry = this.GetScriptEntry(control);
			if (entry.Events == null)
			{
				entry.Events = new ClientEventCollection();
				// Any change to the collection, including an item replaced by index, causes a new
				// Update of the whole component.
				entry.Events.CollectionChanged += Events_CollectionChanged;
			}
			return entry.Events;
		}

		private void Events_CollectionChanged(object sender, CollectionChangeEventArgs e)
		{
			this.Update();
		}

		#region ClientEvent

		/// <summary>
		/// Represets a client-side event.
		/// </summary>
		public class ClientEvent
		{
			private string _event = null;
			private string _javaScript = string.Empty;

			/// <summary>
			/// Gets or sets the event name.  The events that begin with 'on' are related to mobile-specific events.
			/// </summary>
			[SRDescription("JavaScriptClientEventEventDescr")]
			[DefaultValue(null)]
			[TypeConverter(typeof(EventConverter))]
			public string Event
			{
				get { return this._event; }
				// An empty string is stored as null, so ToString shows the "none" text both for an
				// unset event and for an empty one.
				set { this._event = value == string.Empty ? null : value; }
			}

			/// <summary>
			/// Gets or sets the javascript code to execute for the event.
			/// </summary>
			[SRDescription("JavaScriptClientEventJavaScriptDescr")]
			[DefaultValue("")]
			[Editor("Wisej.Design.CodeEditor, Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171", typeof(UITypeEditor))]
			public string JavaScript
			{
				get { return this._javaScript; }
				// Null is stored as an empty string, so JavaScript never returns null.
				set { this._javaScript = value ?? string.Empty; }
			}

			/// <summary>
			/// Returns the name of the event.
			/// </summary>
			/// <returns></returns>
			public override string ToString()
			{
				return this.Event ?? SR.GetString("toStringNone");
			}

			#region EventConverter

			class EventConverter : TypeConverter
			{
				public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
				{
					return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
				}

				public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
				{
					// Strings pass through unchanged. Any other type falls back to the base
					// TypeConverter.
					if (!(value is string))
						return base.ConvertFrom(context, culture, value);

					return value;
				}

				public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
				{
					return true;
				}

				public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
				{
					return false;
				}

				public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
				{
					return new StandardValuesCollection(new[] {
						"tap",
						"execute",
						"dbltap",
						"appear",
						"disappear",
						"resize",
						"move",
						"pointerover",
						"pointerout",
						"focusin",
						"focusout",
						"focus",
						"blur",
						"longtap",
						"roll",
						"keydown",
						"keyup",
						"keypress",
						"activate",
						"deactivate",
						"touchstart",
						"touchend",
						"touchcancel",
						"touchmove",
						"pinch",
						"swipe",
						"rotate",
					});
				}
			}
			#endregion
		}

		/// <summary>
		/// Represents a collection of <see cref="ClientEvent"/> events.
		/// </summary>
		public class ClientEventCollection : IList, System.Collections.Generic.IList<ClientEvent>
		{
			List<ClientEvent> list = new List<ClientEvent>();

			/// <summary>
			/// Returns the client event at the specified index.
			/// </summary>
			public ClientEvent this[int index]
			{
				get
				{
					return this.list[index];
				}
				set
				{
					// Replacing an item raises Refresh with the new value, not Remove and Add.
					this.list[index] = value;
					this.Update(CollectionChangeAction.Refresh, value);
				}
			}

			/// <summary>
			/// Returns the client event at the specified index.
			/// </summary>
			object IList.this[int index]
			{
				get { return this[index]; }
				set { this[index] = (ClientEvent)value; }
			}

			/// <summary>
			/// Adds an item at the end of the collection.
			/// </summary>
			int IList.Add(object value)
			{
				// Returns the index of the appended item, which is Count - 1 after the add.
				this.Add((ClientEvent)value);
				return this.list.Count - 1;
			}

			/// <summary>
			/// Adds the specified <see cref="ClientEvent"/> at the end of the collection.
			/// </summary>
			public void Add(ClientEvent item)
			{
				this.list.Add(item);
				this.Update(CollectionChangeAction.Add, item);
			}

			/// <summary>
			/// Clears all elements in the collection.
			/// </summary>
			public void Clear()
			{
				this.list.Clear();
				// Clear raises Refresh with a null element, not one Remove for each item.
				this.Update(CollectionChangeAction.Refresh, null);
			}

			/// <summary>
			/// Determines whether the collection contains the specified element.
			/// </summary>
			bool IList.Contains(object value)
			{
				return this.Contains((ClientEvent)value);
			}

			/// <summary>
			/// Determines whether the collection contains the specified element.
			/// </summary>
			public bool Contains(ClientEvent item)
			{
				return this.list.Contains(item);
			}

			/// <summary>
			/// Copies the elements of the ICollection to an Array, starting at a particular Array index.
			/// </summary>
			/// <param name="array">The one-dimensional Array that is the destination of the elements copied from ICollection. The Array must have zero-based indexing.</param>
			/// <param name="index">The zero-based index in array at which copying begins.</param>
			void ICollection.CopyTo(Array array, int index)
			{
				((ICollection)this.list).CopyTo(array, index);
			}

			/// <summary>
			/// Copies the elements of the ICollection to an Array, starting at a particular Array index.
			/// </summary>
			/// <param name="array">The one-dimensional Array that is the destination of the elements copied from ICollection. The Array must have zero-based indexing.</param>
			/// <param name="arrayIndex">The zero-based index in array at which copying begins.</param>
			void System.Collections.Generic.ICollection<ClientEvent>.CopyTo(ClientEvent[] array, int arrayIndex)
			{
				this.list.CopyTo(array, arrayIndex);
			}

			/// <summary>
			/// Gets an <see cref="System.Collections.IEnumerator"/> object that iterates through the collection.
			/// </summary>
			public System.Collections.Generic.IEnumerator<ClientEvent> GetEnumerator()
			{
				return this.list.GetEnumerator();
			}

			/// <summary>
			/// Gets the index of the specified item.
			/// </summary>
			/// <returns>The index if the item is found in the collection, otherwise -1.</returns>
			int IList.IndexOf(object value)
			{
				return this.IndexOf((ClientEvent)value);
			}

			/// <summary>
			/// Gets the index of the specified item.
			/// </summary>
			/// <returns>The index if the item is found in the collection, otherwise -1.</returns>
			public int IndexOf(ClientEvent item)
			{
				return this.list.IndexOf(item);
			}

			/// <summary>
			/// Inserts an item to the collection at the specified index.
			/// </summary>
			void IList.Insert(int index, object value)
			{
				this.Insert(index, (ClientEvent)value);
			}

			/// <summary>
			/// Inserts an item to the collection at the specified index.
			/// </summary>
			public void Insert(int index, ClientEvent item)
			{
				this.list.Insert(index, item);
				this.Update(CollectionChangeAction.Add, item);
			}

			/// <summary>
			/// Returns an enumerator that can iterate through the collection.
			/// </summary>
			/// <returns></returns>
			IEnumerator IEnumerable.GetEnumerator()
			{
				return ((IEnumerable)this.list).GetEnumerator();
			}

			/// <summary>
			/// Gets a value indicating whether the System.Collections.IList has a fixed size.
			/// </summary>
			/// <returns>true if the System.Collections.IList has a fixed size; otherwise, false.</returns>
			bool IList.IsFixedSize
			{
				get { return false; }
			}

			/// <summary>
			/// Gets a value indicating whether the collection is read-only.
			/// </summary>
			bool IList.IsReadOnly
			{
				get { return false; }
			}

			/// <summary>
			/// Gets a value indicating whether the collection is read-only.
			/// </summary>
			bool System.Collections.Generic.ICollection<ClientEvent>.IsReadOnly
			{
				get { return false; }
			}

			/// <summary>
			/// Gets an object that can be used to synchronize access to the ICollection.
			/// </summary>
			object ICollection.SyncRoot
			{
				get { return this; }
			}

			/// <summary>
			/// Gets a value indicating whether access to the ICollection is synchronized (thread safe).
			/// </summary>
			/// <returns>true if access to the ICollection is synchronized (thread safe); otherwise, false.</returns>
			bool ICollection.IsSynchronized
			{
				get { return false; }
			}

			/// <summary>
			/// Removes the first occurrence of a specific object from the IList.
			/// </summary>
			/// <param name="value">The object to remove from the IList.</param>
			void IList.Remove(object value)
			{
				this.Remove((ClientEvent)value);
			}

			/// <summary>
			/// Removes the first occurrence of a specific object from the IList.
			/// </summary>
			public bool Remove(ClientEvent item)
			{
				bool result = this.list.Remove(item);

				// CollectionChanged fires only when something was actually removed.
				if (result)
					this.Update(CollectionChangeAction.Remove, item);

				return result;
			}

			/// <summary>
			/// Removes the collection element at the specified index.
			/// </summary>
			public void RemoveAt(int index)
			{
				// An index out of range is ignored without an exception, unlike the indexer and
				// Insert, which rely on List<T> bounds checks.
				if (index > -1 && index < this.Count)
				{
					var item = this[index];
					this.list.RemoveAt(index);
					this.Update(CollectionChangeAction.Remove, item);
				}
			}

			/// <summary>
			/// Occurs when the collection changes.
			/// </summary>
			[SRDescription("collectionChangedEventDescr")]
			public event System.ComponentModel.CollectionChangeEventHandler CollectionChanged;

			/// <summary>
			/// Gets the number of elements contained in the collection.
			/// </summary>
			public int Count
			{
				get { return this.list.Count; }
			}

			private void Update(CollectionChangeAction action, object element)
			{
				CollectionChanged?.Invoke(this, new CollectionChangeEventArgs(action, element));
			}
		}

		#endregion

		#endregion

		#region Privates

		private bool HasScriptEntry(Control control)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			lock (this.scripts)
			{
				return this.scripts.ContainsKey(control);
			}
		}

		/// <summary>
		/// Creates the entry on first use. The getters for code and file check HasScriptEntry
		/// first, so reading them never adds a control to the dictionary.
		/// </summary>
		private Entry GetScriptEntry(Control control)
		{
			if (control == null)
				throw new ArgumentNullException(nameof(control));

			lock (this.scripts)
			{
				Entry entry = null;

				if (!this.scripts.TryGetValue(control, out entry))
				{
					entry = new Entry { Control = control };
					this.scripts.Add(control, entry);

					// watch for control disposal.
					control.Disposed -= Control_Disposed;
					control.Disposed += Control_Disposed;
				}
				return entry;
			}
		}

		/// <summary>
		/// Removes the entry of a disposed control so the dictionary does not keep the control
		/// alive, and detaches both handlers this class may have attached.
		/// </summary>
		private void Control_Disposed(object sender, EventArgs e)
		{
			var control = (Control)sender;
			control.Disposed -= Control_Disposed;
			control.ControlCreated -= Control_Created;

			lock (this.scripts)
			{
				this.scripts.Remove(control);
			}
		}

		private void Control_Created(object sender, EventArgs e)
		{
			((Control)sender).ControlCreated -= this.Control_Created;
			this.Update();
		}

		#endregion

		#region IWisejSerializable

		protected override void OnWebRender(object config)
		{
			base.OnWebRender(config);

			// add the javascript configuration.
			dynamic jconfig = config;
			jconfig.className = "wisej.web.extender.JavaScript";

			lock (this.scripts)
			{
				if (scripts.Count > 0)
				{
					var items = new List<object>();

					foreach (var script in this.scripts)
					{
						var control = script.Key;
						var entry = script.Value;

						// only serialize the scripts on created controls.
						if (control.Created)
						{
							// Inline code takes priority over a source file. A control with no
							// code and no file still gets an item when it has events, so its event
							// bindings reach the client with empty code.
							if (!string.IsNullOrEmpty(entry.SourceCode) || (string.IsNullOrEmpty(entry.SourceFile) && entry.Events != null))
							{
								items.Add(new { id = ((IWisejComponent)control).Id, code = entry.SourceCode, events = entry.Events });
								continue;
							}

							// Reached only when there is no inline code and either a file is set
							// or the events are null. With no file and null events,
							// GetJavaScriptFromFile returns null and the item is still added with
							// null code and null events.
							if (!string.IsNullOrEmpty(entry.SourceFile) || entry.Events != null)
							{
								// load the sourcecode from the file and still keep the event bindings so that they can be attached.
								var code = GetJavaScriptFromFile(entry.SourceFile);
								items.Add(new { id = ((IWisejComponent)control).Id, code = code, events = entry.Events });
							}
						}
					}
					// send the list of client events.
					jconfig.scripts = items.ToArray();

					// monitor any changes in creation state in case the control has been moved to another container.
					this.scripts.Where(o => o.Key.Created == false).ToList().ForEach(o =>
					{
						o.Key.ControlCreated -= this.Control_Created;
						o.Key.ControlCreated += this.Control_Created;
					});
				}
			}
		}

		private string GetJavaScriptFromFile(string fileName)
		{
			// Any failure, including a path the resource manager cannot resolve, returns null so
			// rendering can go on.
			try
			{
				if (string.IsNullOrEmpty(fileName))
					return null;

				// Relative paths are resolved against the project folder only at design time. At
				// run time the path goes to the resource manager unchanged, split into file name
				// and directory.
				if (((IWisejComponent)this).DesignMode && !(System.IO.Path.IsPathRooted(fileName)))
					fileName = System.IO.Path.Combine(this.GetProjectPath(), fileName);

				string name = System.IO.Path.GetFileName(fileName);
				string path = System.IO.Path.GetDirectoryName(fileName);

				return global::Wisej.Core.ResourceManager.GetResourceContent(name, path, assembly);
			}
			catch
			{
			}

			return null;
		}

		#endregion
	}
}
