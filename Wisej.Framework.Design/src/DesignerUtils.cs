/*
 * Collects static helpers for the Windows Forms design surface. They recolor the stock designer's
 * selection handles, hover brush and glyphs by swapping private fields through reflection, and
 * reach internal drag, selection and inheritance members through cached delegates. They also copy
 * dragged components through the serialization service and keep designer settings and dialog
 * bounds under one per-user registry key. The registry key, license info and reflection delegates
 * are created lazily on first use and then shared by every caller. Most helpers swallow their
 * exceptions and fall back to null, false or a default, so callers must handle those values.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Core;
using Wisej.Design.Wizards;
using Wisej.License;
using Wisej.Core.Design;
using Wisej.Base;

namespace Wisej.Design {

	/// <summary>
	/// Exposes designer helper methods.
	/// </summary>
	public static class DesignerUtils {
		/// <summary>
		/// Native GDI calls that build the raw pen and brush handles written into the stock
		/// designer's private fields, and free the handles that get replaced.
		/// </summary>
		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		static extern IntPtr CreatePen(int nStyle, int nWidth, int crColor);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		static extern IntPtr CreateSolidBrush(int crColor);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		static extern IntPtr CreateHatchBrush(int fnStyle, int crColor);

		[DllImport("gdi32.dll", CharSet = CharSet.Auto)]
		static extern bool DeleteObject(IntPtr hObject);

		/// <summary>
		/// Combined flags for the three top alignments; GetTextBaseline tests an alignment against
		/// them with a bitwise AND.
		/// </summary>
		public static readonly ContentAlignment AnyTopAlignment = ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight;
		/// <summary>
		/// Combined flags for the three middle alignments; an alignment matching neither this nor
		/// the top set is treated as a bottom one.
		/// </summary>
		public static readonly ContentAlignment AnyMiddleAlignment = ContentAlignment.MiddleLeft | ContentAlignment.MiddleCenter | ContentAlignment.MiddleRight;

		/// <summary>
		/// Opened on the first read of DesignerRegistryKey and kept open for the life of the
		/// process.
		/// </summary>
		private static RegistryKey _appRegistryKey = null;
		private static LicenseInfo _currentLicense = null;
		/// <summary>
		/// Nesting counter behind RedrawSuspended: each true assignment adds one and each false
		/// subtracts one, so redraw stays suspended until every suspension has been matched.
		/// </summary>
		private static int _redrawSuspendedCount = 0;

		/// <summary>
		/// Delegates bound lazily to internal designer members; null means they have not been built
		/// yet.
		/// </summary>
		private static Delegate _getSortedDragControls;
		private static Delegate _dragComponents;
		private static Delegate _refresh;

		private static Type _selectionManagerType;
		/// <summary>
		/// Set once the selection manager type fails to load, so RefreshSelection stops retrying
		/// the lookup.
		/// </summary>
		private static bool _selectionManagerNotFound = false;

		/// <summary>
		/// Optional replacement images and color; when unset, UpdateColors and UpdateGlyphs fall
		/// back to the embedded resources and a fixed color.
		/// </summary>
		internal static Image InheritanceGlyph { get; set; }
		internal static Image SelectedMoverGlyph { get; set; }
		internal static Image SelectedOpenLeftGlyph { get; set; }
		internal static Image SelectedCloseLeftGlyph { get; set; }
		internal static Color SelectedHighlightColor { get; set; }

		/// <summary>
		/// Creates or opens the designer subkey under the current user hive on first access; every
		/// registry read and write below goes through this one cached key.
		/// </summary>
		public static RegistryKey DesignerRegistryKey {
			get {
				if (_appRegistryKey == null) {
					_appRegistryKey = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\TalleLia\Wisej 4\Designer");
				}
				return _appRegistryKey;
			}
		}

		/// <summary>
		/// Reads the developer license once and caches it; a null result is read again on the next
		/// access.
		/// </summary>
		internal static LicenseInfo CurrentLicense {
			get {
				if (_currentLicense == null) {
					_currentLicense = Wisej.License.LicenseManager.Read(LicenseType.Developer);
				}
				return _currentLicense;
			}
		}

		public static bool RedrawSuspended {
			get { return _redrawSuspendedCount > 0; }
			set { _redrawSuspendedCount += value ? 1 : -1; }
		}

		/// <summary>
		/// The name is appended to the System.Windows.Forms.Design namespace of the framework
		/// design assembly; returns null when no such type exists, and Activator needs a public
		/// parameterless constructor.
		/// </summary>
		public static UITypeEditor CreateDefaultUITypeEditor(string name) {
			var type = Type.GetType("System.Windows.Forms.Design." + name + ", System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
			if (type != null)
				return (UITypeEditor)Activator.CreateInstance(type);
			return null;
		}

		/// <summary>
		/// Updates Windows Forms Designer selection, handle and markup colors.
		/// </summary>
		internal static void UpdateColors() {
			// The stock designer keeps its handle pens and brushes in private static fields; each
			// is swapped for one in the chosen color, and ReplaceObject frees the old value.
			var type = Type.GetType("System.Windows.Forms.Design.DesignerUtils, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");

			if (type != null) {
				var color = SelectedHighlightColor;
				// An empty color means none was configured, so a fixed default is used.
				color = color.IsEmpty ? Color.FromArgb(100, 149, 237) : color;

				// The first four values are raw GDI handles and the last two are managed brushes;
				// ReplaceObject frees each old value according to the kind it finds.
				ReplaceObject(type, "grabHandlePen", CreatePen(0, 1, ColorTranslator.ToWin32(color)));
				ReplaceObject(type, "grabHandleFillBrush", CreateSolidBrush(ColorTranslator.ToWin32(Color.White)));
				ReplaceObject(type, "grabHandlePenPrimary", CreatePen(0, 1, ColorTranslator.ToWin32(color)));
				ReplaceObject(type, "grabHandleFillBrushPrimary", CreateSolidBrush(ColorTranslator.ToWin32(color)));
				// Alpha 50 out of 255 keeps the hover fill mostly transparent over the control.
				ReplaceObject(type, "hoverBrush", new SolidBrush(Color.FromArgb(50, color)));
				ReplaceObject(type, "selectionBorderBrush", new System.Drawing.Drawing2D.HatchBrush(System.Drawing.Drawing2D.HatchStyle.Percent50, color, color));
			}

			type = Type.GetType("System.Windows.Forms.Design.InheritanceUI, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");

			if (type != null) {
				var glyph = InheritanceGlyph ?? Resources.inheritanceGlyph;
				// A new Bitmap is stored, so when a later call disposes the field's old value the
				// source image is untouched.
				ReplaceObject(type, "inheritanceGlyph", new Bitmap(glyph));
			}
		}

		/// <summary>
		/// Matches glyphs by runtime class name because those glyph classes are internal, then
		/// overwrites their private image fields; other glyphs pass unchanged, and the same
		/// collection is returned.
		/// </summary>
		internal static GlyphCollection UpdateGlyphs(GlyphCollection glyphs) {
			var selectionMoverGlyph = SelectedMoverGlyph ?? Resources.moverGlyph;
			var openLeftGlyph = SelectedOpenLeftGlyph ?? Resources.openLeftGlyph;
			var closeLeftGlyph = SelectedCloseLeftGlyph ?? Resources.closeLeftGlyph;

			foreach (Glyph glyph in glyphs) {
				switch (glyph.GetType().Name) {
				case "DesignerActionGlyph": // System.Windows.Forms.Design.Behavior.DesignerActionGlyph
					ReplaceImage(glyph, "glyphImageOpened", openLeftGlyph);
					ReplaceImage(glyph, "glyphImageClosed", closeLeftGlyph);
					break;
				case "ContainerSelectorGlyph": // System.Windows.Forms.Design.Behavior.ContainerSelectorGlyph
					ReplaceImage(glyph, "glyph", selectionMoverGlyph);
					break;
				}
			}
			return glyphs;
		}

		/// <summary>
		/// Writes only when the field exists and holds a different image; a missing field or a
		/// reflection failure leaves the glyph as it was.
		/// </summary>
		private static void ReplaceImage(Glyph glyph, string name, Image image) {
			try {
				var field = glyph.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic);
				var current = field?.GetValue(glyph);
				if (field != null && !Object.Equals(current, image))
					field.SetValue(glyph, image);
			}
			catch {
				// catch any exceptions and continue to the next glyph.
			}
		}

		/// <summary>
		/// Swaps a private static field and releases its previous value: a non-zero IntPtr is freed
		/// as a GDI object, and an IDisposable is disposed. The new value is set before the old one
		/// is freed, so the field never points at a freed object. Missing fields and failures are
		/// ignored.
		/// </summary>
		private static void ReplaceObject(Type type, string name, object value) {
			try {
				var field = type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic);
				if (field != null) {
					var current = field.GetValue(null);
					field.SetValue(null, value);
					if (current is IntPtr) {
						var ptr = (IntPtr)current;
						if (ptr != IntPtr.Zero)
							DeleteObject(ptr);
					}
					else if (current is IDisposable) {
						var disposable = (IDisposable)current;
						if (disposable != null)
							disposable.Dispose();
					}
				}
			}
			catch { }
		}

		#region Misc designer stuff.

		/// <summary>
		/// Measures the control's font through GDI text metrics and places the baseline by vertical
		/// alignment. For example, with a client top of 0 and height of 20, a font height of 13 and
		/// an ascent of 10 (11 after the added pixel), middle alignment gives 0 + 10 - 6 + 11 = 15.
		/// </summary>
		public static int GetTextBaseline(Control control, ContentAlignment alignment) {
			Rectangle renderBounds = control.ClientRectangle;
			int height = 0;
			int ascent = 0;
			using (Graphics g = control.CreateGraphics()) {
				IntPtr hdc = g.GetHdc();
				// ToHfont makes a new GDI font on each call, so the finally block deletes it and
				// releases the device context even if measuring fails.
				IntPtr hFont = control.Font.ToHfont();
				try {
					IntPtr oldFont = WinSDK.SelectObject(hdc, hFont);
					WinSDK.TEXTMETRIC tm = new WinSDK.TEXTMETRIC();
					WinSDK.GetTextMetricsW(hdc, out tm);
					height = tm.tmHeight;
					ascent = tm.tmAscent + 1;
					// The previous font is selected back before the handle is deleted in the
					// finally block.
					WinSDK.SelectObject(hdc, oldFont);
				}
				finally {
					WinSDK.DeleteObject(hFont);
					g.ReleaseHdc(hdc);
				}
			}

			if ((alignment & AnyTopAlignment) != 0) { // constant value for top
				return renderBounds.Top + ascent;
			}
			else if ((alignment & AnyMiddleAlignment) == 0) { // constant value for bottom
				return renderBounds.Bottom - height + ascent;
			}
			else {
				return renderBounds.Top + (renderBounds.Height / 2) - (height / 2) + ascent;
			}
		}
		#endregion

		#region UITypeEditor support.
		/// <summary>
		/// Shows the UITypeEditor registered for the specified property.
		/// </summary>
		public static void EditValue(IComponent component, string name) {
			// If the site, designer host or designer is missing, the call returns silently without
			// showing an editor.
			var site = component.Site;
			if (site == null)
				return;

			var host = (IDesignerHost)site.GetService(typeof(IDesignerHost));
			if (host == null)
				return;

			var designer = host.GetDesigner(component);
			if (designer == null)
				return;

			EditorServiceContext.EditValue(designer, component, name);
		}
		#endregion

		#region Drag/Drop support.

		/// <summary>
		/// Calls the internal GetSortedDragControls on the designer's private drag data object. The
		/// ref index is boxed into the argument array, so it is read back from the array after the
		/// call. Any failure, including a data object of another type, returns null and leaves
		/// index unchanged.
		/// </summary>
		public static ArrayList GetSortedDragControls(IDataObject dataObject, ref int index) {
			if (_getSortedDragControls == null) {
				// The delegate is looked up again on every call for as long as the lookup keeps
				// returning null.
				_getSortedDragControls = LambdaUtils.GetFunctionInvoker(typeof(System.Windows.Forms.Design.Behavior.Behavior).Assembly.GetType("System.Windows.Forms.Design.Behavior.DropSourceBehavior+BehaviorDataObject"), "GetSortedDragControls", new Type[] { typeof(int).MakeByRefType() });
			}
			if (_getSortedDragControls != null) {
				try {
					var parameters = new object[] { dataObject, index };
					var result = (ArrayList)_getSortedDragControls.DynamicInvoke(parameters);
					index = (int)parameters[1];
					return result;
				}
				catch {
					// swallow;
				}
			}
			return null;
		}

		/// <summary>
		/// Unlike GetSortedDragControls, this call does not catch exceptions thrown by the invoked
		/// property.
		/// </summary>
		public static ArrayList GetDragControls(IDataObject dataObject) {
			if (_dragComponents == null) {
				_dragComponents = LambdaUtils.GetPropertyReader(typeof(System.Windows.Forms.Design.Behavior.Behavior).Assembly.GetType("System.Windows.Forms.Design.Behavior.DropSourceBehavior+BehaviorDataObject"), "DragComponents");
			}
			if (_dragComponents != null) {
				return (ArrayList)_dragComponents.DynamicInvoke(dataObject);
			}
			return null;
		}

		/// <summary>
		/// Copies dragged components by serializing them, together with their associated
		/// components, into one store and deserializing it, all under the wait cursor, which the
		/// finally block restores. Returns null when either argument or either required service is
		/// missing.
		/// </summary>
		public static ICollection CopyDragObjects(ICollection objects, IServiceProvider svcProvider) {
			if (objects == null || svcProvider == null)
				return null;

			ICollection copiedObjects = null;
			Cursor currentCursor = Cursor.Current;
			try {
				Cursor.Current = Cursors.WaitCursor;
				ComponentSerializationService css = svcProvider.GetService(typeof(ComponentSerializationService)) as ComponentSerializationService;
				IDesignerHost dh = svcProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

				if (css == null || dh == null)
					return null;

				SerializationStore resultStore = css.CreateStore();
				foreach (IComponent c in GetCopySelection(objects, dh)) {
					css.Serialize(resultStore, c);
				}
				resultStore.Close();

				ICollection backupObjects = css.Deserialize(resultStore);
				ArrayList resultList = new ArrayList(objects.Count);
				// Only deserialized top-level controls, the copies of the dragged ones, are
				// returned. Plain components and nested child controls are left out.
				foreach (IComponent c in backupObjects) {
					Control childControl = c as Control;
					if (childControl != null && childControl.Parent == null) {
						resultList.Add(c);
					}
				}
				copiedObjects = resultList;
			}
			finally {
				Cursor.Current = currentCursor;
			}
			return copiedObjects;
		}

		/// <summary>
		/// Builds the flat list to serialize: each object followed by its associated components,
		/// depth first.
		/// </summary>
		private static ICollection GetCopySelection(ICollection objects, IDesignerHost host) {
			if (objects == null || host == null)
				return null;

			ArrayList allComponents = new ArrayList();
			foreach (IComponent obj in objects) {
				allComponents.Add(obj);
				GetAssociatedComponents(obj, host, allComponents);
			}
			return allComponents;
		}

		/// <summary>
		/// Recursively appends the sited components that a designer reports as associated,
		/// descending into each. A component without a ComponentDesigner adds nothing, and
		/// duplicates are not filtered.
		/// </summary>
		public static void GetAssociatedComponents(IComponent component, IDesignerHost host, ArrayList list) {
			if (host == null)
				return;

			ComponentDesigner designer = host.GetDesigner(component) as ComponentDesigner;
			if (designer == null)
				return;

			foreach (IComponent c in designer.AssociatedComponents) {
				if (c.Site != null) {
					list.Add(c);
					GetAssociatedComponents(c, host, list);
				}
			}
		}

		/// <summary>
		/// Falls back to the current time when the assembly is null, has no file location (as with
		/// one loaded from bytes), or its file can't be read.
		/// </summary>
		internal static DateTime GetAssemblyLastWriteTime(Assembly assembly) {
			try {
				if (assembly != null && !string.IsNullOrEmpty(assembly.Location)) {
					return File.GetLastWriteTime(assembly.Location);
				}
			}
			catch {
				// shh...
			}

			return DateTime.Now;
		}
		#endregion

		#region SelectionManager

		/// <summary>
		/// The selection manager type is internal to the design assembly, so it is loaded by name
		/// once and its Refresh method is bound to a cached delegate. A failed load is remembered,
		/// so later calls return at once. The manager instance comes from the host's services.
		/// </summary>
		public static void RefreshSelection(IDesignerHost host) {
			try {
				if (host == null)
					return;

				if (_refresh == null) {
					if (_selectionManagerNotFound)
						return;

					_selectionManagerType = Type.GetType("System.Windows.Forms.Design.Behavior.SelectionManager, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", false);
					if (_selectionManagerType == null) {
						_selectionManagerNotFound = true;
						return;
					}
					_refresh = LambdaUtils.GetActionInvoker(_selectionManagerType, "Refresh");
				}

				var manager = host.GetService(_selectionManagerType);
				if (manager == null)
					return;

				_refresh.DynamicInvoke(manager);
			}
			catch {
				// shh, no one will ever know..
			}
		}

		#endregion

		#region Property reading/writing.

		/// <summary>
		/// Looks the property up through TypeDescriptor, so descriptor-level properties are found,
		/// not only CLR ones. Returns defaultValue when no property has that name; the cast throws
		/// if the value is not a T.
		/// </summary>
		public static T ReadProperty<T>(object component, string name, T defaultValue) {
			var property = TypeDescriptor.GetProperties(component)[name];

			if (property != null) {
				return (T)property.GetValue(component);
			}

			return defaultValue;
		}

		/// <summary>
		/// Returns true only when the value was written; a missing property or an equal current
		/// value returns false and skips SetValue.
		/// </summary>
		public static bool WriteProperty<T>(object component, string name, T value) {
			var property = TypeDescriptor.GetProperties(component)[name];

			if (property == null || object.Equals(property.GetValue(component), value)) {
				return false;
			}

			property.SetValue(component, value);
			return true;
		}

		#endregion

		/// <summary>
		/// With a multi-selection the context instance is an array, and its first element stands
		/// for the whole; a designer action list is replaced by the component it serves.
		/// </summary>
		public static object FindDesignComponent(ITypeDescriptorContext context) {
			if (context == null)
				return null;

			var component = context.Instance;
			var instances = context.Instance as object[];
			if (instances != null && instances.Length != 0)
				component = instances[0];

			if (component is DesignerActionList)
				component = ((DesignerActionList)component).Component;

			return component;
		}

		/// <summary>
		/// A minimal site that forwards service requests to another provider, by default the
		/// component's own site. It has no container and no name, and it reports DesignMode as
		/// false.
		/// </summary>
		internal class PropertyGridSite : ISite, IServiceProvider {
			private IComponent component;
			private IServiceProvider provider;
			/// <summary>
			/// Guard against reentry: a GetService call made while another is being forwarded
			/// returns null instead of recursing.
			/// </summary>
			private bool __inGetService;

			public PropertyGridSite(IComponent component) {
				if (component != null) {
					this.component = component;
					provider = component.Site;
				}
			}

			public PropertyGridSite(IServiceProvider provider, IComponent component) {
				this.provider = provider;
				this.component = component;
			}

			public IComponent Component {
				get { return component; }
			}

			public IContainer Container {
				get { return null; }
			}

			public bool DesignMode {
				get { return false; }
			}

			public string Name {
				get { return null; }
				set { }
			}

			public object GetService(Type serviceType) {
				if (__inGetService)
					return null;

				if (provider != null) {
					try {
						__inGetService = true;
						return provider.GetService(serviceType);
					}
					finally {
						__inGetService = false;
					}
				}

				return null;
			}
		}

		/// <summary>
		/// Fits the image to bounds by its longer side, keeping its aspect ratio, then centers it.
		/// For example, a 200x100 image in 50x50 bounds at 0,0 has a ratio of 0.5, so its size
		/// becomes 50x25, placed at 0,12.
		/// </summary>
		public static Rectangle GetScaledImageBounds(Image image, Rectangle bounds) {
			var rc = new Rectangle(Point.Empty, image.Size);

			// scale to fit.				
			if (rc.Width > rc.Height) {
				var relation = (float)rc.Height / (float)rc.Width;
				rc.Width = bounds.Width;
				rc.Height = (int)Math.Round(rc.Width * relation);
			}
			else {
				var relation = (float)rc.Width / (float)rc.Height;
				rc.Height = bounds.Height;
				rc.Width = (int)Math.Round(rc.Height * relation);
			}

			// center.
			rc.X = Math.Max(0, bounds.X + (bounds.Width - rc.Width) / 2);
			// Both coordinates are clamped at zero, so the result never starts at a negative
			// offset.
			rc.Y = Math.Max(0, bounds.Y + (bounds.Height - rc.Height) / 2);

			return rc;
		}

		/// <summary>
		/// Stores size and location as invariant-culture strings under a subkey named after the
		/// dialog, so RestoreDialogBounds parses them the same way on any locale. Failures are
		/// ignored.
		/// </summary>
		public static void SaveDialogBounds(Form dialog) {
			try {
				var rk = GetDialogRegistryKey(dialog);
				var bounds = dialog.Bounds;

				var converter = TypeDescriptor.GetConverter(typeof(Size));
				rk.SetValue("size", converter.ConvertToString(null, CultureInfo.InvariantCulture, bounds.Size), RegistryValueKind.String);

				converter = TypeDescriptor.GetConverter(typeof(Point));
				rk.SetValue("location", converter.ConvertToString(null, CultureInfo.InvariantCulture, bounds.Location), RegistryValueKind.String);
			}
			catch {
				// rest in peace.
			}
		}

		/// <summary>
		/// Applies each saved value that exists, and moves the dialog only if some screen fully
		/// contains the result; otherwise the dialog keeps its current bounds.
		/// </summary>
		public static void RestoreDialogBounds(Form dialog) {
			try {
				var rk = GetDialogRegistryKey(dialog);

				var size = (string)rk.GetValue("size");
				var location = (string)rk.GetValue("location");
				var bounds = dialog.Bounds;

				if (size != null) {
					var converter = TypeDescriptor.GetConverter(typeof(Size));
					bounds.Size = (Size)converter.ConvertFromString(null, CultureInfo.InvariantCulture, size);
				}

				if (location != null) {
					var converter = TypeDescriptor.GetConverter(typeof(Point));
					bounds.Location = (Point)converter.ConvertFromString(null, CultureInfo.InvariantCulture, location);
				}

				// verify the screen. use the first screen that fully contains the window.
				// lose precision, but better than being off screen and having no way back.
				foreach (var screen in Screen.AllScreens) {
					if (screen.Bounds.Contains(bounds)) {
						dialog.Bounds = bounds;
						break;
					}
				}
			}
			catch {
				// good night.
			}
		}

		/// <summary>
		/// Uses one subkey per dialog Name, so dialogs sharing a name share their saved bounds.
		/// </summary>
		private static RegistryKey GetDialogRegistryKey(Form dialog) {
			return DesignerRegistryKey.CreateSubKey(dialog.Name);
		}

		/// <summary>
		/// Marks the accessibility improvement levels as already validated, so that
		/// controls are created with the accessibility features initialized.
		/// </summary>
		public static void ValidateAccessibilityLevel() {
			try {
				var t = Type.GetType("System.AccessibilityImprovements, System.Design, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a");
				if (t != null) {
					// The field is private and static, so it is set through reflection; a missing
					// type or field leaves everything as it was.
					var field = t.GetField("levelsValidated", BindingFlags.Static | BindingFlags.NonPublic);
					if (field != null) {
						field.SetValue(null, true);
					}
				}
			}
			catch { }
		}

		/// <summary>
		/// Returns null for an empty or invalid name, and the name unchanged when no name service
		/// exists or the name is free and valid. When the name is already taken, the loop tries the
		/// name, then name1, name2 and so on, and stops at the first one the service reports as
		/// valid.
		/// </summary>
		public static string GetUniqueSiteName(IDesignerHost host, string name) {
			if (string.IsNullOrEmpty(name)) {
				return null;
			}
			INameCreationService nameCreationService = (INameCreationService)host.GetService(typeof(INameCreationService));
			if (nameCreationService == null) {
				return name;
			}
			if (host.Container.Components[name] == null) {
				if (!nameCreationService.IsValidName(name)) {
					return null;
				}
				return name;
			}
			else {
				int suffix = 1;
				string uniqueName = name;
				while (!nameCreationService.IsValidName(uniqueName)) {
					uniqueName = name + suffix++;
				}

				return uniqueName;
			}
		}

		/// <summary>
		/// An image set directly wins; otherwise the source comes from the argument or
		/// settings.ImageSource, with any ?color= suffix split off. Sources starting with
		/// resource.wx are loaded from embedded resources, and SVGs among them are rendered at
		/// 32x32 in the requested theme color. Other sources are looked up in the theme's images.
		/// Errors are logged and return null.
		/// </summary>
		public static Image GetImage(Wisej.Web.ImagePropertySettings settings, ITypeDescriptorContext context, string source = null) {
			try {
				if (settings != null && settings.Image != null) {
					return settings.Image;
				}

				// Without a design component, nothing beyond a directly set image is resolved.
				if (DesignerUtils.FindDesignComponent(context) == null) {
					return null;
				}

				if (settings != null && string.IsNullOrEmpty(source)) {
					source = settings.ImageSource;
				}

				if (string.IsNullOrEmpty(source)) {
					return null;
				}

				if (source.StartsWith("resource.wx")) {
					var color = GetImageColor(source);
					var imageSource = GetImageSource(source);

					// Skips the prefix and the one separator after it; for resource.wx/a/b.png the
					// resource name is a/b.png.
					var data = EmbeddedResourceManager.GetEmbeddedResource(imageSource.Substring("resource.wx".Length + 1));
					if (data != null) {
						using (var memory = new MemoryStream(data)) {
							if (Path.GetExtension(imageSource) == ".svg") {
								// The color part, which may be null, is resolved through the
								// current theme, and its RGB parts become the fill passed to the
								// renderer.
								var hex = Wisej.Web.Application.Theme.GetColor(color);
								using (var reader = new StreamReader(memory)) {
									return SvgRenderer.Render(reader.ReadToEnd(), new Size(32, 32), $"rgb({hex.R},{hex.G},{hex.B})");
								}
							}
							else {
								return new Bitmap(memory);
							}
						}
					}
				}
				else {
					var color = GetImageColor(source);
					var imageSource = GetImageSource(source);

					// get it from the embedded wisej.web.dll resources.
					return ClientThemeReader.GetThemeImage(Wisej.Web.Application.Theme, imageSource, color);
				}
			}
			catch (Exception ex) {
				VisualStudio.Log((EnvDTE.DTE)context.GetService(typeof(EnvDTE.DTE)), ex.Message);
			}

			return null;
		}

		/// <summary>
		/// Strips a ?color= suffix, matched case-insensitively: icon.svg?color=primary yields
		/// icon.svg. Null or empty input yields an empty string.
		/// </summary>
		internal static string GetImageSource(string imageSource) {
			if (string.IsNullOrEmpty(imageSource)) {
				return string.Empty;
			}

			var i = imageSource.IndexOf("?color=", StringComparison.OrdinalIgnoreCase);
			if (i > -1) {
				return imageSource.Substring(0, i);
			}

			return imageSource;
		}

		/// <summary>
		/// Counterpart of GetImageSource: for icon.svg?color=primary it returns primary, and null
		/// when there is no suffix.
		/// </summary>
		internal static string GetImageColor(string imageSource) {
			if (string.IsNullOrEmpty(imageSource)) {
				return null;
			}

			var i = imageSource.IndexOf("?color=", StringComparison.OrdinalIgnoreCase);
			if (i > -1) {
				return imageSource.Substring(i + "?color=".Length);
			}

			return null;
		}

		/// <summary>
		/// Unpacks the low and high 16 bits of the message parameter as signed coordinates; the
		/// short casts keep negative values, so a low word of 65526 becomes an x of -10.
		/// </summary>
		internal static Point GetPositionFromLParam(IntPtr lParam) {
			int value = (int)lParam.ToInt64();
			return new Point((short)(value & ushort.MaxValue), (short)((value >> 16) & ushort.MaxValue));
		}

		/// <summary>
		/// Convert.ToString turns a missing value into an empty string, so callers get an empty
		/// string whether the value is unset or unreadable.
		/// </summary>
		public static string ReadDefaultColorFromRegistry() {
			var result = "";
			try {
				result = Convert.ToString(DesignerRegistryKey.GetValue("Color"));
			}
			catch {
				// never fail.
			}
			return result ?? "";
		}

		public static void SaveDefaultColorToRegistry(string color) {
			try {
				DesignerRegistryKey.SetValue("Color", color, RegistryValueKind.String);
			}
			catch {
				// never fail.
			}
		}

		/// <summary>
		/// A missing value counts as 1, so anchors show by default; any stored value other than 1
		/// hides them.
		/// </summary>
		public static bool ReadShowAnchorsFromRegistry() {
			var show = 1;
			try {
				show = Convert.ToInt32(DesignerRegistryKey.GetValue("ShowAnchors", 1));
			}
			catch {
				// never fail.
			}
			return show == 1;
		}

		public static void SaveShowAnchorsToRegistry(bool show) {
			try {
				DesignerRegistryKey.SetValue("ShowAnchors", show ? 1 : 0, RegistryValueKind.DWord);
			}
			catch {
				// never fail.
			}
		}

		/// <summary>
		/// Tries the theme file saved in ThemeLocation first and caches it under its name. If that
		/// fails it uses the built-in theme of the saved name, and then the configured default,
		/// before the mixins are applied.
		/// </summary>
		public static ClientTheme ReadDefaultThemeFromRegistry() {
			ClientTheme theme = null;
			try {
				var name = Convert.ToString(DesignerRegistryKey.GetValue("Theme"));
				if (!string.IsNullOrEmpty(name)) {
					var location = Convert.ToString(DesignerRegistryKey.GetValue("ThemeLocation"));
					if (!string.IsNullOrEmpty(location) && File.Exists(location)) {
						try {
							theme = new ClientTheme(name, File.ReadAllText(location));
							theme.FilePath = location;
							ClientTheme.ThemesCache[name] = theme;
						}
						catch { }
					}

					// fall back on the default one for the given name.
					if (theme == null) {
						theme = ClientTheme.GetInstance(name);
					}
				}
			}
			catch {
				// never fail.
			}

			// as last resort, use wisej-standard
			if (theme == null) {
				theme = ClientTheme.GetInstance(WisejConfiguration.DefaultTheme);
			}

			// always apply the mixins.
			theme.ApplyThemeMixins(true);

			return theme;
		}

		/// <summary>
		/// Saves the name and file path as the pair that ReadDefaultThemeFromRegistry reads back.
		/// </summary>
		public static void SaveDefaultThemeToRegistry(ClientTheme theme) {
			if (theme == null)
				return;
			try {
				DesignerRegistryKey.SetValue("Theme", theme.Name, RegistryValueKind.String);
				DesignerRegistryKey.SetValue("ThemeLocation", theme.FilePath, RegistryValueKind.String);
			}
			catch {
				// never fail.
			}
		}

		/// <summary>
		/// A stored 0 or 1 reads as false or true; an absent value or a read failure gives false.
		/// </summary>
		public static bool ReadDebugFlagFromRegistry() {
			try {
				return Convert.ToBoolean(DesignerRegistryKey.GetValue("Debug", false));
			}
			catch {
				// never fail.
			}
			return false;
		}

		public static void SaveDebugFlagToRegistry(bool value) {
			try {
				DesignerRegistryKey.SetValue("Debug", value ? 1 : 0, RegistryValueKind.DWord);
			}
			catch {
				// never fail.
			}
		}

		/// <summary>
		/// Defaults to 10000 and never returns less than 1000, so a stored 500 reads as 1000;
		/// saving applies the same floor.
		/// </summary>
		public static int ReadRenderingTimeout() {
			try {
				var interval = Convert.ToInt32(DesignerRegistryKey.GetValue("RenderingTimeout", 10000));
				return Math.Max(1000, interval);
			}
			catch {
				// never fail.
			}
			return 10000;
		}

		public static void SaveRenderingTimeout(int value) {
			try {
				DesignerRegistryKey.SetValue("RenderingTimeout", Math.Max(1000, value), RegistryValueKind.DWord);
			}
			catch {
				// never fail.
			}
		}

		/// <summary>
		/// Defaults to 60000, with a floor of 1.
		/// </summary>
		public static int ReadRendererPoolDisposeInterval() {
			try {
				var interval = Convert.ToInt32(DesignerRegistryKey.GetValue("RendererPoolDisposeInterval", 60000));
				return Math.Max(1, interval);
			}
			catch {
				// never fail.
			}
			return 60000;
		}

		/// <summary>
		/// The default scales with the processor count: with 8 processors it is 4 when ReadUseEdge
		/// returns true and 2 otherwise, and never below 1. A stored value overrides it, still
		/// clamped to at least 1.
		/// </summary>
		public static int ReadParallelRenderers() {
			try {
				var defaultValue = (ReadUseEdge()
						? Math.Max(1, Environment.ProcessorCount / 2)
						: Math.Max(1, Environment.ProcessorCount / 3));
				var number = Convert.ToInt32(DesignerRegistryKey.GetValue("ParallelRenderers", defaultValue));
				return Math.Max(1, number);
			}
			catch {
				// never fail.
			}
			return 1;
		}

		public static void SaveParallelRenderers(int value) {
			try {
				DesignerRegistryKey.SetValue("ParallelRenderers", Math.Max(1, value), RegistryValueKind.DWord);
			}
			catch {
				// never fail.
			}
		}

		/// <summary>
		/// A missing value reads as true; a read failure returns false.
		/// </summary>
		public static bool ReadUseEdge() {
			try {
				return Convert.ToBoolean(DesignerRegistryKey.GetValue("UseEdge", true));
			}
			catch {
				// never fail.
			}
			return false;
		}

		public static void SaveUseEdge(bool value) {
			try {
				DesignerRegistryKey.SetValue("UseEdge", value, RegistryValueKind.DWord);
			}
			catch {
				// never fail.
			}
		}

		/// <summary>
		/// Returns the stored path, or an empty string when unset; it returns null only after a
		/// read failure.
		/// </summary>
		public static string ReadRendererPluginLocation() {
			try {
				return Convert.ToString(DesignerRegistryKey.GetValue("RendererPlugin"));
			}
			catch {
				// never fail.
			}
			return null;
		}

		/// <summary>
		/// Shows the add-control dialog. On OK it creates a component of the chosen type through
		/// the designer host, so the component is sited in the container, parents it to the given
		/// control when it is a Wisej control, and selects it.
		/// </summary>
		internal static void AddControl(Wisej.Web.Control parent, Point location) {
			if (parent == null)
				return;

			using (var wizard = new AddControlEditorUI()) {
				if (wizard.ShowDialog(((System.ComponentModel.Component)parent).Site) == DialogResult.OK) {
					var host = (IDesignerHost)((System.ComponentModel.Component)parent).Site.GetService(typeof(IDesignerHost));
					if (host != null) {
						// Type.GetType resolves names outside the calling and core assemblies only
						// when they are assembly-qualified; a null result creates nothing.
						var type = Type.GetType(wizard.SelectedTypeFullName);
						if (type != null) {
							var child = host.CreateComponent(type);
							if (child is Wisej.Web.Control) {
								((Wisej.Web.Control)child).Parent = parent;
							}

							var selService = (ISelectionService)((System.ComponentModel.Component)parent).Site.GetService(typeof(ISelectionService));
							if (selService != null) {
								selService.SetSelectedComponents(new IComponent[] { child });
							}
						}
					}
				}
			}
		}

		// eats up exceptions on the inheritedProps in older IDEs.
		static Func<System.ComponentModel.Design.ComponentDesigner, Hashtable> _getInheritedProps;
		/// <summary>
		/// Bound once through reflection to the base designer's private inheritedProps field and
		/// InitializeInheritedProperties method; _inheritedSet is raised before binding, so a
		/// failed binding is not retried.
		/// </summary>
		static Action<System.ComponentModel.Design.ComponentDesigner, bool> _initializeInheritedProperties;
		static bool _inheritedSet = false;

		/// <summary>
		/// Skips components from the framework's own assembly and components without property
		/// inheritance enabled. Otherwise it runs the base designer's inherited-property setup and
		/// then removes Name from the resulting table, so Name is not treated as inherited. Errors
		/// are ignored.
		/// </summary>
		internal static void InitializeInheritedProperties(System.ComponentModel.Design.ComponentDesigner designer) {
			// fail fast if we are in an inherited form from wisej.web.dll.
			if (designer.Component.GetType().Assembly == typeof(Wisej.Web.Control).Assembly)
				return;

			if (!InheritPropertiesAttribute.IsPropertyInheritanceEnable(designer.Component))
				return;

			try {
				if (!_inheritedSet) {
					_inheritedSet = true;
					_getInheritedProps = LambdaUtils.GetFieldReader<System.ComponentModel.Design.ComponentDesigner, Hashtable>("inheritedProps");
					_initializeInheritedProperties = LambdaUtils.GetActionInvoker<System.ComponentModel.Design.ComponentDesigner, bool>("InitializeInheritedProperties");
				}

				_initializeInheritedProperties?.Invoke(designer, false);

				var props = _getInheritedProps?.Invoke(designer);
				if (props != null) {
					props.Remove("Name");
				}
			}
			catch {
			}
		}

		/// <summary>
		/// Closes all the designers before VSStd2K:createUniqueComponentNames consumes all the memory.
		/// </summary>
		internal static void CloseAllDesigners(IServiceProvider provider, bool cancel) {
			var dte = (EnvDTE.DTE)provider?.GetService(typeof(EnvDTE.DTE));
			if (dte != null) {
				VisualStudio.CloseAllDesigners(dte, cancel);
			}
		}

		/// <summary>
		/// Prefers the rendering service's type list and falls back to the type discovery service,
		/// which is asked to exclude global assembly cache types; returns null when neither service
		/// is available.
		/// </summary>
		internal static ICollection GetTypes(IServiceProvider provider, Type baseType) {
			if (provider == null)
				return null;

			HtmlRenderingService service1 = provider.GetService(typeof(IHtmlRenderingService)) as HtmlRenderingService;
			ITypeDiscoveryService service2 = provider.GetService(typeof(ITypeDiscoveryService)) as ITypeDiscoveryService;
			if (service1 != null)
				return service1.GetTypes(baseType);
			if (service2 != null)
				return service2.GetTypes(baseType, true);
			return null;
		}
	}
}
