using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;

using Wisej.Base;
using Wisej.Core;

namespace Wisej.Core.Design
{
	/// <summary>
	/// DesignerUtils class provides essential methods and constants for WinForms designers.
	/// </summary>
	public class DesignerUtils
	{
		
		static Delegate _getSortedDragControls;
		static Delegate _dragComponents;

		internal DesignerUtils(){}

		//
		// Constants
		//
		public static readonly ContentAlignment AnyTopAlignment = ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight;
		public static readonly ContentAlignment AnyMiddleAlignment = ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight;

		/// <summary>
		/// Returns the baseline of the text of the control for the specified alignment.
		/// </summary>
		public static int GetTextBaseline(Control control, ContentAlignment alignment)
		{
			// Baseline is measured from the client area, so borders and caption are already
			// excluded.
			Rectangle face = control.ClientRectangle;
			int fontHeight = 0;
			int fontAscent = 0;

			using (Graphics g = control.CreateGraphics())
			{
				// GDI text metrics need a raw device context; the managed font is turned into an
				// HFONT that must be deleted, and the HDC released, even if a call fails.
				IntPtr dc = g.GetHdc();
				IntPtr hFont = control.Font.ToHfont();
				try
				{
					IntPtr oldFont = WinSDK.SelectObject(dc, hFont);
					WinSDK.TEXTMETRIC metrics = default(WinSDK.TEXTMETRIC);
					WinSDK.GetTextMetricsW(dc, ref metrics);
					fontHeight = metrics.tmHeight;
					// The extra pixel puts the baseline on the row just below the ascent rather
					// than on its last pixel.
					fontAscent = metrics.tmAscent + 1;
					// The previous font is selected back before the HFONT is deleted in the
					// finally block.
					WinSDK.SelectObject(dc, oldFont);
				}
				finally
				{
					WinSDK.DeleteObject(hFont);
					g.ReleaseHdc(dc);
				}
			}

			// Top alignments win over any other bits set in the value.
			if ((alignment & AnyTopAlignment) != 0)
				return face.Top + fontAscent;

			// Anything neither top nor middle is treated as bottom aligned.
			if ((alignment & AnyMiddleAlignment) == 0)
				return face.Bottom - fontHeight + fontAscent;

			// Middle: centre the text height in the face. Example: face Top 0, Height 20, font
			// height 13, ascent 11 gives 0 + 10 - 6 + 11 = 15.
			return face.Top + face.Height / 2 - fontHeight / 2 + fontAscent;
		}

		/// <summary>
		/// Opens the designer's type editor for the named property by going through the
		/// System.Design EditorServiceContext via reflection. It does nothing when the component is
		/// not sited or has no ComponentDesigner.
		/// </summary>
		public static void EditValue(IComponent component, string name)
		{
			ISite site = component.Site;
			if (site == null)
				return;

			IDesignerHost host = (IDesignerHost)site.GetService(typeof(IDesignerHost));
			if (host == null)
				return;

			ComponentDesigner designer = host.GetDesigner(component) as ComponentDesigner;
			if (designer == null)
				return;

			// get the type EditorServiceContext from System.Design
			Type esc = Type.GetType("System.Windows.Forms.Design.EditorServiceContext, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
			if (esc != null)
				esc.InvokeMember("EditValue", BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public,
					null, null, new object[] { designer, component, name });
		}

		/// <summary>
		///     Takes the given IDataObject and returns a list of Controls that the dataObject encapsulates.
		///     This will check the BehaviorDataObject only.
		/// </summary>
		public static ArrayList GetSortedDragControls(IDataObject dataObject, ref int index)
		{
			// The delegate is built once and cached in a static field; if the nested type cannot
			// be found it stays null and the lookup is tried again on the next call.
			if (_getSortedDragControls == null)
				_getSortedDragControls =
					Wisej.Core.LambdaUtils.GetFunctionInvoker(typeof(Behavior).Assembly.GetType("System.Windows.Forms.Design.Behavior.DropSourceBehavior+BehaviorDataObject"), "GetSortedDragControls", new Type[]{ typeof(int).MakeByRefType() });

			if (_getSortedDragControls != null)
			{
				try
				{
					// The by-ref index is passed in an argument array, and DynamicInvoke writes
					// the updated value back into that array.
					object[] objs = new object[] { dataObject, index };
					var result = (ArrayList)_getSortedDragControls.DynamicInvoke(objs);
					index = (int)objs[1];
					return result;
				}
				catch
				{

				}
			}
			return null;
		}


		public static ArrayList GetDragControls(IDataObject dataObject)
		{
			if (_dragComponents == null)
				_dragComponents = Wisej.Core.LambdaUtils.GetPropertyReader(typeof(Behavior).Assembly.GetType("System.Windows.Forms.Design.Behavior.DropSourceBehavior+BehaviorDataObject"), "DragComponents");

            if (_dragComponents != null)
            {
				// Unlike GetSortedDragControls, exceptions from the invocation are not caught
				// here.
				return (ArrayList)_dragComponents.DynamicInvoke(new object[] { dataObject });
			}
			return null;
		}

		/// <summary>
		/// Returns the dragged controls that still have a parent after a serialize/deserialize
		/// round trip, or null when an argument or a required service is missing. The wait cursor
		/// is always restored.
		/// </summary>
		public static ICollection CopyDragObjects(ICollection objects, IServiceProvider svcProvider)
		{
			if (objects == null || svcProvider == null)
				return null;

			ICollection validObjects = null;
			Cursor oldCursor = Cursor.Current;
			try
			{
				Cursor.Current = Cursors.WaitCursor;

				// We must serialize all the objects as controls are not serializable.
				//
				var serializationService = svcProvider.GetService( typeof( ComponentSerializationService ) ) as ComponentSerializationService;
				var host = svcProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

				if (serializationService == null || host == null)
					return null;

				SerializationStore store = serializationService.CreateStore();
				// Associated components are serialized too, so their links survive the round trip.
				foreach (IComponent control in GetCopySelection(objects, host))
				{
					serializationService.Serialize(store, control);
				}
				store.Close();

				// Now we need to deserialze. Since the controls exist already the 
				// ComponentSerializationService will return these existing controls 
				// instead of creating new instances.
				//
				ICollection deserializedComps = serializationService.Deserialize(store);

				// lastly check the serialized objects. Only the top-level copies, those of
				// the dragged controls, are returned; nested children stay in their copies.
				//
				var parented = new ArrayList(objects.Count);
				foreach (IComponent serializedObj in deserializedComps)
				{
					var serializedControl = serializedObj as Control;
					if (serializedControl != null && serializedControl.Parent == null)
						parented.Add(serializedObj);
				}

				validObjects = parented;
			}
			finally
			{
				Cursor.Current = oldCursor;
			}
			return validObjects;
		}

		/// <summary>
		/// Returns the original collection plus sited controls and their associated components.
		/// </summary>
		private static ICollection GetCopySelection( ICollection objects, IDesignerHost host )
		{
			if (objects == null || host == null)
				return null;

			var results = new ArrayList();
			foreach (IComponent component in objects)
			{
				results.Add(component);
				GetAssociatedComponents(component, host, results);
			}

			return results;
		}


		/// <summary>
		/// Recursively appends every sited component associated with the designer. Unsited ones and
		/// their descendants are skipped, and duplicates are not filtered out.
		/// </summary>
		public static void GetAssociatedComponents( IComponent component, IDesignerHost host, ArrayList list )
		{
			if (host == null)
				return;

			var designer = host.GetDesigner(component) as ComponentDesigner;
			if (designer == null)
				return;

			foreach (IComponent comp in designer.AssociatedComponents)
			{
				if (comp.Site != null)
				{
					list.Add(comp);
					GetAssociatedComponents(comp, host, list);
				}
			}
		}

		/// <summary>
		///     Refreshes the designer selection of the component.
		/// </summary>
		public static void RefreshSelection( IComponent component)
		{
			var control = component as Wisej.Base.ControlBase;
			if (control != null)
				control.RefreshDesignerSelection();
		}

		/// <summary>
		/// Reads a property value from a specified control.
		/// </summary>
		public static T ReadProperty<T>(object component, string name, T defaultValue)
		{
			var prop = TypeDescriptor.GetProperties(component)[name];
			if (prop != null)
				return (T)prop.GetValue(component);
			return defaultValue;
		}

		/// <summary>
		/// Writes a property value to a specified control.
		/// </summary>
		public static bool WriteProperty<T>(object component, string name, T value)
		{
			var prop = TypeDescriptor.GetProperties(component)[name];
			// The setter is only called when the value actually changes, so an unchanged value
			// raises no change notification; the return value reports whether a write happened.
			if (prop != null && !object.Equals(prop.GetValue(component), value))
			{
				prop.SetValue(component, value);
				return true;
			}

			return false;
		}

		/// <summary>
		///     Retrieves the design component from an ITypeDescriptorContext instance.
		/// </summary>
		/// <param name="context">The context instance.</param>
		/// <returns>The instance of the design component from within the given context.</returns>
		public static object FindDesignComponent(ITypeDescriptorContext context)
		{
			if (context == null)
				return null;

			object component = context.Instance;

			// Some smart tag lists return a collection, not the instance.
			object coll = context.Instance as object[];
			if ((coll != null) && (((object[])coll).Length > 0))
				component = ((object[])coll)[0];

			// Support for design-time DesignerActionLists.
			if (context.Instance is DesignerActionList)
				component = ((DesignerActionList)context.Instance).Component;

			return component;

		}

		/// <summary>
		/// Fits the image into bounds by matching its longer side and keeping the aspect ratio,
		/// then centres it, never placing it at a negative coordinate. Example: a 200x100 image in
		/// 50x50 bounds at 0,0 becomes 50x25 at 0,12.
		/// </summary>
		public static Rectangle GetScaledImageBounds(Image image, Rectangle bounds)
		{
            Rectangle rects = new Rectangle(System.Drawing.Point.Empty, image.Size);

            // A square image takes this branch, sizing to the bounds height.
            if (rects.Width > rects.Height)
            {
                float num1 = ((float)rects.Height) / ((float)rects.Width);
                rects.Width = bounds.Width;
                rects.Height = (int)Math.Round((double)(rects.Width * num1));
            }
            else
            {
                float num2 = ((float)rects.Width) / ((float)rects.Height);
                rects.Height = bounds.Height;
                rects.Width = (int)Math.Round((double)(rects.Height * num2));
            }

            rects.X = Math.Max(0, bounds.X + (bounds.Width - rects.Width) / 2);
            rects.Y = Math.Max(0, bounds.Y + (bounds.Height - rects.Height) / 2);

            return rects;
        }

		/// <summary>
		/// Failures such as registry access errors are ignored, so the dialog still closes
		/// normally.
		/// </summary>
		public static void SaveDialogBounds(Form dialog)
		{
			try
			{
				var regKey = GetDialogRegistryKey(dialog);
				Rectangle bounds = dialog.Bounds;

				// encode the rectangle into the registry
				var sizeConverter = TypeDescriptor.GetConverter(typeof(Size));
				// The invariant culture keeps the stored text parseable whatever the user's
				// locale.
				regKey.SetValue("size", sizeConverter.ConvertToString(null, CultureInfo.InvariantCulture, bounds.Size), Microsoft.Win32.RegistryValueKind.String);

				var pointConverter = TypeDescriptor.GetConverter(typeof(Point));
				regKey.SetValue("location", pointConverter.ConvertToString(null, CultureInfo.InvariantCulture, bounds.Location), Microsoft.Win32.RegistryValueKind.String);
			}
			catch
			{ }
		}

		public static void RestoreDialogBounds(Form dialog)
		{
			try
			{
				var regKey = GetDialogRegistryKey(dialog);

				// retrieve the saved size and location.
				var savedSize = (string)regKey.GetValue("size");
				var savedLocation = (string)regKey.GetValue("location");

				var bounds = dialog.Bounds;
				if (savedSize != null)
				{
					var sizeConverter = TypeDescriptor.GetConverter(typeof(Size));
					bounds.Size = (Size)sizeConverter.ConvertFromString(null, CultureInfo.InvariantCulture, savedSize);
				}
				if (savedLocation != null)
				{
					var pointConverter = TypeDescriptor.GetConverter(typeof(Point));
					bounds.Location = (Point)pointConverter.ConvertFromString(null, CultureInfo.InvariantCulture, savedLocation);
				}

				// make sure it's not off-scren.
				foreach (var screen in Screen.AllScreens)
				{
					// Saved bounds are applied only if a single screen fully contains them;
					// otherwise the dialog keeps its current bounds.
					if (screen.Bounds.Contains(bounds))
					{
						dialog.Bounds = bounds;
						break;
					}
				}
			}
			catch
			{ }
		}

		private static Microsoft.Win32.RegistryKey GetDialogRegistryKey(Form dialog)
		{
			// Each dialog gets its own per-user key, named after dialog.Name.
			return Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TalleLia\Wisej\IDE\" + dialog.Name);
		}

		/// <summary>
		/// Make sure the System.Drawing.Design is forced to ignore the App.config entry.
		/// </summary>
		public static void ValidateAccessibilityLevel()
		{
			try
			{
				var type = Type.GetType("System.AccessibilityImprovements, System.Drawing.Design");
				if (type != null)
				{
					// Marking the levels as already validated keeps System.Drawing.Design from
					// re-reading the accessibility settings from the configuration file.
					var field = type.GetField("levelsValidated", BindingFlags.NonPublic | BindingFlags.Static);
					if (field != null)
						field.SetValue(null, true);
				}
			}
			catch
			{
			}
		}

		/// <summary>
		/// Returns the generated name of the site if it's unique or makes it unique if possible (e.g. button1 -> button2).
		/// </summary>
		public static string GetUniqueSiteName(IDesignerHost host, string name)
		{
			if (string.IsNullOrEmpty(name))
				return null;

			var ns = (INameCreationService)host.GetService(typeof(INameCreationService));
			if (ns == null)
				return name;

			// A name not in the container is returned as is if valid, otherwise null.
			if (host.Container.Components[name] == null)
			{
				if (!ns.IsValidName(name))
					return null;
				return name;
			}

			// try making the name unique
			int count = 1;
			string uniqueName = name;
			// Appends an increasing counter until the name service accepts it, for example button1
			// becoming button11. Termination depends on IsValidName eventually returning true.
			while (!ns.IsValidName(uniqueName))
				uniqueName = name + count++;

			return uniqueName;
		}

		/// <summary>
		///  Site that exposes the specified component and forwards
		///  the service requests to the specified provider.
		/// </summary>
		internal class PropertyGridSite : ISite
		{
			IComponent component = null;
			IServiceProvider provider = null;

			public PropertyGridSite(IComponent component)
			{
				if (component != null)
				{
					this.component = component;
					this.provider = component.Site;
				}
			}

			public PropertyGridSite(IServiceProvider provider, IComponent component)
			{
				this.provider = provider;
				this.component = component;
			}

			public IComponent Component => component;

			public IContainer Container => null;

			public bool DesignMode => false;

			public string Name
			{
				get => null;
				set
				{
				}
			}

			bool __inGetService = false;
			public object GetService(Type serviceType)
			{
				// The reentrancy flag returns null to a nested request instead of recursing, for
				// example if the provider asks this site back.
				if (__inGetService || provider == null)
					return null;

				try
				{
					__inGetService = true;
					return provider.GetService(serviceType);
				}
				finally
				{
					__inGetService = false;
				}
			}
		}

	}
}
