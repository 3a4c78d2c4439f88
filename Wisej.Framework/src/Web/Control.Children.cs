/*
 * Builds the browser-side description of a control's children by writing into a dynamic config
 * object. In design mode each visible child is fully rendered, and extender-provider output is
 * added for this control and all its descendants. At runtime only the IDs of created child
 * controls are sent. The file also holds helpers for design-surface painting, web method
 * registration and data filtering, an IAsyncResult whose delegate runs only when Complete is
 * called, and a ControlCollection that routes its indexers and Clear through
 * IWisejSynchronizedImplementation.Lock.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Reflection;
using System.Text.Json.Serialization;
using System.Threading;
using System.Web;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.AspNetCore.Http;
using Wisej.Base;
using Wisej.Core;
using Wisej.Core.Design;
using Wisej.Design;

namespace Wisej.Web
{
	/// <summary>
	/// Implements a control that is rendered in the browser.
	/// </summary>
	public partial class Control : ControlBase, IWisejControl, IBindableComponent, IHasPropertyStore, IHasResponsiveProfiles, IDropTarget
	{
		#region Fields

		private static Font _defaultFont = SystemFonts.DefaultFont;
		private static Padding _defaultMargin = new Padding(3);
		/// <summary>
		/// Each key is taken from PropertyStore.NewKey once per type, giving these values their own
		/// slots in the property store.
		/// </summary>
		private static int _cssClassKey = PropertyStore.NewKey;
		private static int _statesKey = PropertyStore.NewKey;
		private static int _clientEventsKey = PropertyStore.NewKey;
		private static int _initScriptKey = PropertyStore.NewKey;
		private static int _cssStyleKey = PropertyStore.NewKey;

		/// <summary>
		/// With HotkeyPrefix.None, an '&amp;' in the text is measured as a literal character; the
		/// HotKey variant below treats it as a mnemonic prefix instead.
		/// </summary>
		internal static readonly StringFormat TypographicMeasuringFormat = new StringFormat(StringFormat.GenericTypographic)
		{
			Trimming = StringTrimming.None,
			HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None
		};

		internal static readonly StringFormat TypographicMeasuringFormatHotKey = new StringFormat(StringFormat.GenericTypographic)
		{
			Trimming = StringTrimming.None,
			HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show
		};

		#endregion Fields


		#region Methods

		/// <summary>
		/// Encodes the painter's overlapped background as base64 via ResourceManager, or returns
		/// null when there is none; the using block disposes the image after encoding.
		/// </summary>
		private string GetOverlappedBackground()
		{
			using (var image = Painter.GetOverlappedBackground())
			{
				return image == null ? null : ResourceManager.GetImageBase64(image);
			}
		}

		/// <summary>
		/// Setting OrderedControls to null on the designer's HTML rendering service drops its
		/// cached order; if there is no designer host, or any exception is raised, the call does
		/// nothing.
		/// </summary>
		internal void ResetOrderedControlsCollection()
		{
			try
			{
				var host = Wisej.Base.Extensions.GetDesignerHost(this);
				if (host != null)
				{
					var service = (IHtmlRenderingService)host.GetService(typeof(IHtmlRenderingService));
					if (service != null)
						service.OrderedControls = null;
				}
			}
			catch
			{
			}
		}

		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected void RegisterWebMethods(dynamic config)
		{
			// Web methods are written only while the component is new, so config.webMethods is set
			// at most on the first render and is left unset when no methods are found.
			if (((IWisejComponent)this).IsNew)
			{
				var methods = WebMethodAttribute.GetMethods(this);
				if (methods != null && methods.Count > 0)
					config.webMethods = methods;
			}
		}

		/// <summary>
		/// Nothing is written when the control has no children; otherwise the design and runtime
		/// paths are mutually exclusive.
		/// </summary>
		private void RenderChildren(dynamic config, bool designMode)
		{
			if (HasChildren)
			{
				if (designMode)
				{
					RenderDesignChildren(config);
					return;
				}

				RenderRuntimeChildren(config);
			}
		}

		private void RenderDesignChildren(dynamic config)
		{
			IWisejControl child;
			Control control = null;
			var controls = Controls;
			var items = new List<object>(controls.Count);
			// Taken from DesignMode once, so every child in the loop is judged against the same
			// flag.
			bool runtime = !DesignMode;

			for (int i = 0, count = controls.Count; i < count; i++)
			{
				try
				{
					control = controls[i];
					if (control.IsEmbedded)
						continue;
				}
				catch
				{
				}

				child = control;
				if (child != null && child.Visible)
				{
					// A child is rendered at runtime, or when it is unsited or sited outside
					// design mode.
					if (runtime || control.Site == null || !control.Site.DesignMode)
					{
						dynamic item = new DynamicObject(20);
						IWisejComponent component = control;
						// A child rendered this way for the first time is switched into design
						// mode and given a handle from its hash code and an ID of the form "id_"
						// plus that handle.
						if (!component.DesignMode)
						{
							component.DesignMode = true;
							component.Handle = component.GetHashCode();
							component.Id = "id_" + child.Handle.ToString();
						}

						component.Render(item);

						// Only items that received more than one entry from Render are kept.
						if (item.Count > 1)
							items.Add(item);
					}
				}
			}

			// Provider items are appended after the child items, so they come later in
			// config.controls.
			RenderDesignExtenderProviders(items, config);

			if (items != null && items.Count > 0)
				config.controls = items;
		}

		/// <summary>
		/// Reads the private "components" container by reflection. Each IWisejExtenderProvider in
		/// it renders for this control and for every descendant. The flattened descendant list is
		/// built on the first provider and reused for the rest.
		/// </summary>
		private void RenderDesignExtenderProviders(List<object> items, dynamic config)
		{
			var field = GetType().GetField("components", BindingFlags.Instance | BindingFlags.NonPublic);
			if (field != null)
			{
				var container = field.GetValue(this) as IContainer;
				if (container != null && container.Components.Count > 0)
				{
					dynamic item = null;
					IEnumerable<Control> children = null;
					IWisejExtenderProvider provider = null;

					foreach (var component in container.Components)
					{
						if (component is IWisejExtenderProvider)
						{
							provider = (IWisejExtenderProvider)component;

							item = provider.RenderDesignMode(this);
							if (item != null)
								items.Add(item);

							if (children == null)
								children = Controls.Flatten<Control>(o => o.HasChildren ? o.Controls : null);

							if (children != null)
							{
								foreach (var child in children)
								{
									item = provider.RenderDesignMode(child);
									if (item != null)
										items.Add(item);
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Unlike the design path, config.controls is assigned even when the list is empty, so an
		/// empty child list is still sent.
		/// </summary>
		private void RenderRuntimeChildren(dynamic config)
		{
			IWisejControl child;
			Control control = null;
			var controls = Controls;
			var ids = new List<string>(controls.Count);

			for (int i = 0, count = controls.Count; i < count; i++)
			{
				try
				{
					control = controls[i];
					if (control.IsEmbedded)
						continue;
				}
				catch
				{
				}

				child = control;
				// Only children already created are listed, so the client is not sent IDs of
				// controls it does not yet have.
				if (child != null && child.Created)
					ids.Add(child.Id);
			}

			config.controls = ids;
		}

		/// <summary>
		/// Paints the control for the design surface.
		/// </summary>
		/// <param name="g">The <see cref="Graphics"/> to paint on.</param>
		protected override void OnWebPaint(Graphics g)
		{
			// Runs OnPaint over the whole client size and logs any exception. In design mode the
			// exception message is drawn on the surface; otherwise the exception is rethrown.
			try
			{
				var e = new PaintEventArgs(g, new Rectangle(Point.Empty, Size));
				OnPaint(e);
			}
			catch (Exception ex)
			{
				LogManager.Log(ex);

				if (((IWisejComponent)this).DesignMode)
				{
					g.DrawString(ex.Message, Font, SystemBrushes.ControlText, DisplayRectangle, StringFormat.GenericDefault);
					return;
				}

				throw;
			}
		}

		/// <exclude />
		[EditorBrowsable(EditorBrowsableState.Never)]
		protected object InvokeFilter(object data, string type)
		{
			// When no filter is set, data is returned unchanged; otherwise the filter's result
			// replaces it.
			var filter = ((IWisejComponent)this).Filter;
			if (filter != null)
				return filter(this, data, type);

			return data;
		}

		#endregion Methods


		#region Private Classes

		/// <summary>
		/// CompletedSynchronously is always false, and IsCompleted stays false until Complete has
		/// run the stored delegate.
		/// </summary>
		private class BeginInvokeResult : IAsyncResult
		{
			private Delegate method;
			private object[] args;
			private bool completed;
			private ManualResetEvent resetEvent;
			private object syncObject = new object();

			~BeginInvokeResult()
			{
				resetEvent?.Close();
			}

			public BeginInvokeResult(Delegate method, object[] args)
			{
				this.method = method;
				this.args = args;
			}

			public object AsyncState
			{
				get { return null; }
			}

			public WaitHandle AsyncWaitHandle
			{
				get
				{
					// Double-checked creation of the wait handle. If Complete already ran, the
					// event is created signaled, so a waiter does not block.
					if (resetEvent == null)
					{
						lock (syncObject)
						{
							if (resetEvent == null)
							{
								resetEvent = new ManualResetEvent(false);
								if (completed)
									resetEvent.Set();
							}
						}
					}
					return resetEvent;
				}
			}

			public bool CompletedSynchronously
			{
				get { return false; }
			}

			public bool IsCompleted
			{
				get { return completed; }
			}

			/// <summary>
			/// Invokes the delegate at most once and stores its return value before marking
			/// completion and signaling any handle. An exception from DynamicInvoke propagates and
			/// leaves completed false.
			/// </summary>
			internal void Complete()
			{
				if (!completed)
				{
					lock (syncObject)
					{
						ReturnValue = method.DynamicInvoke(args);
						completed = true;

						if (resetEvent != null)
							resetEvent.Set();
					}
				}
			}

			internal object ReturnValue
			{
				get;
				set;
			}
		}

		/// <summary>
		/// Ordered control collection with methods to lock and synchronize access.
		/// </summary>
		[ApiCategory("General/Control")]
		[ListBindable(false)]
		public partial class ControlCollection : System.Windows.Forms.Control.ControlCollection, IList<Control>, IWisejSynchronized
		{
			private object _syncLock = new object();

			/// <summary>
			/// ControlCollection constructor
			/// </summary>
			public ControlCollection(Control owner) : base(owner)
			{
				// A null owner is rejected with ArgumentNullException, so Owner is never null for
				// a constructed collection.
				if (owner == null)
					throw new System.ArgumentNullException(nameof(owner));
			}

			/// <exclude />
			public Control Owner => (Control)base.Owner;

			/// <summary>
			/// Access to the control collection of <see cref="Control" /> items by their relative indices, in a thread safe manner.
			/// </summary>
			public new Control this[int index]
			{
				get
				{
					Control item = null;
					// The read happens inside the lock, and the result is handed out through the
					// captured local.
					IWisejSynchronizedImplementation.Lock(this, () =>
					{
						item = (Control)base[index];
					});

					return item;
				}
			}

			/// <summary>
			/// Access to the item accessible by the key accessor, in a thread safe manner.
			/// </summary>
			/// <value>
			/// The key value for the <see cref="Control" /> item.
			/// </value>
			public new Control this[string key]
			{
				get
				{
					Control control = null;
					IWisejSynchronizedImplementation.Lock(this, () =>
					{
						control = (Control)base[key];
					});

					return control;
				}
			}

			/// <summary>
			/// Clears the collection, in a thread safe manner.
			/// </summary>
			public override void Clear()
			{
				Clear(false);
			}

			/// <summary>
			/// Clears the collection, in a thread safe manner.
			/// </summary>
			/// <param name="dispose">If <b>true</b> calls Dispose() on all the controls.</param>
			public virtual void Clear(bool dispose)
			{
				// When dispose is true, the controls are copied inside the lock before clearing.
				// Owner.Update and Dispose then run after the lock is released, and controls that
				// are already disposed are skipped.
				Control[] controls = null;

				IWisejSynchronizedImplementation.Lock(this, () =>
				{
					if (dispose)
					{
						controls = new Control[Count];
						CopyTo(controls, 0);

						base.Clear();
					}
					else
						base.Clear();
				});

				// update the owner control.
				Owner?.Update();

				// finally dispose.
				if (controls != null && controls.Length > 0)
					foreach (var c in controls)
						if (c.IsDisposed == false)
							c.Dispose();
			}
		}


		#endregion Private Classes
	}
}
