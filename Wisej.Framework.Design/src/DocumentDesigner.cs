using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Data;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.Design.Behavior;
using Wisej.Web;
using Wisej.Core.Design;

namespace Wisej.Design {
	/// <summary>
	/// Provides the Wisej designer.
	/// </summary>
	[ToolboxItemFilter("Wisej.Web", ToolboxItemFilterType.Custom)]
	[ToolboxItemFilter("System.Data.DataSet", ToolboxItemFilterType.Allow)]
	[ToolboxItemFilter("Wisej.Web.MainMenu", ToolboxItemFilterType.Prevent)]
	[ToolboxItemFilter("System.Windows.Forms", ToolboxItemFilterType.Custom)]
	[ToolboxItemFilter("Wisej.Web.DataGridColumn", ToolboxItemFilterType.Prevent)]
	public class DocumentDesigner : System.Windows.Forms.Design.DocumentDesigner, IWisejDesigner {

		private const int WM_LBUTTONDOWN = 0x0201;

		private IDesignerHost host;
		private DesignSurfaceBar designerBar;
		private ResponsiveProfileService profileService;
		private HtmlRenderingService htmlRenderingService;
		private RulerSnapLinesService rulerSnapLineService;
		private DesignerActionListCollection actionLists;

		static DocumentDesigner() {
			// ensure that the designer is able to access System.Web.
			DesignerUtils.ValidateAccessibilityLevel();
		}

		/// <summary>
		///  Creates a new DocumentDesigner.
		/// </summary>
		public DocumentDesigner() {
			// register the font editor.
			this.InstallFontEditor();

			// register the color editor.
			this.InstallColorEditor();

			// overriding the decimal.TypeConverter with our custom one.
			this.InstallDecimalConverter();
		}

		/// <summary>
		///  Gets a reference to the site's designer host.
		/// </summary>
		protected IDesignerHost Host {
			get {
				return this.host;
			}
		}

		/// <summary>
		/// Gets the designer action collection.
		/// </summary>
		public override DesignerActionListCollection ActionLists {
			get {
				if (this.actionLists == null) {
					this.actionLists = new DesignerActionListCollection();
					this.actionLists.Add(new ActionList(this));
				}
				return this.actionLists;
			}
		}

		/// <summary>
		///  This is called immediately after the designer instance is created and
		///  it associates the designer with a component.  At this point the component
		///  property is set.  
		/// </summary>
		public override void Initialize(IComponent component) {

			// The site's container is cast straight to IDesignerHost, so this designer requires a
			// component already sited in a designer host; every later service registration goes
			// through this reference.
			this.host = (IDesignerHost)component.Site.Container;

			// update the designer colors.
			DesignerUtils.UpdateColors();

			// Both services are registered before base.Initialize so that anything the base
			// designer sets up can already resolve them from the host.
			this.RegisterHtmlRenderingService();
			this.RegisterDataSourceProviderService();

			// designer must be initialized after the host components have been loaded
			// otherwise the custom properties wouldn't be filtered.
			base.Initialize(component);

			// register the bottom and right ruler snap lines service.
			this.RegisterRulerSnapLinesService();

			// install the property value ui handler.
			this.RegisterPropertyValueUIHandler();

			// always visible.
			this.ShadowProperties["Visible"] = true;

			// location always at 0,0
			this.ShadowProperties["Location"] = Point.Empty;
			// Created after base.Initialize, which has by then attached the designer to its
			// control.
			this.designerBar = new DesignSurfaceBar(this);

			// Full-screen layout needs the final overlay and page location, which exist only once
			// loading completes; the handler is unhooked in Dispose.
			this.host.LoadComplete += host_LoadComplete;
		}

		/// <summary>
		/// Disposes the designer. Called when the design is being disposed.
		/// </summary>
		protected override void Dispose(bool disposing) {

			if (disposing) {
				// The designer created these services, so it disposes and removes them here; a
				// later designer would otherwise find a stale service when it calls AddService for
				// the same type.
				this.htmlRenderingService.Dispose();
				this.host.LoadComplete -= host_LoadComplete;
				this.host.RemoveService(typeof(IHtmlRenderingService));
				this.host.RemoveService(typeof(RulerSnapLinesService));
				this.host.RemoveService(typeof(DataSourceProviderService));
			}

			base.Dispose(disposing);
		}

		void host_LoadComplete(object sender, EventArgs e) {
			// Non-full-screen documents keep the overlay's default scrolling and sizing.
			if(IsFullScreen) {
				// find the overlay and remove the autoscroll.
				var page = this.Control;
				// Assumes the page is parented directly by a scrollable overlay; any other parent
				// makes this cast throw.
				var overlay = (System.Windows.Forms.ScrollableControl)page.Parent;
				overlay.AutoScroll = false;

				// the offset to apply to keep the page left and top aligned with the overlay.
				var offset = page.Location;

				// handle the resize.
				overlay.SizeChanged += (s, a) => {
					var size = overlay.Size;

					// Shrinks the page by its own offset so it ends flush with the overlay, e.g.
					// an 800x600 overlay with a 10,10 offset gives a 790x590 page.
					size.Width -= offset.X;
					size.Height -= offset.Y;

					// Redraw is suspended around SetBounds and restored in finally, so an
					// exception cannot leave redraws off; the selection is refreshed afterwards so
					// glyphs follow the new bounds.
					DesignerUtils.RedrawSuspended = true;
					try {
						page.SetBounds(offset.X, offset.Y, size.Width, size.Height);
					} finally {
						DesignerUtils.RedrawSuspended = false;
						DesignerUtils.RefreshSelection(host);
					}
				};
			}
		}

		/// <summary>
		/// Adjusts the set of properties the component exposes through a TypeDescriptor.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties) {
			// ContextMenu, BackColor and Location are taken out before the base filter and put
			// back after it, so the base designer's own handling cannot replace these descriptors.
			var contextMenuDescriptor = (PropertyDescriptor)properties["ContextMenu"];
			if (contextMenuDescriptor != null)
				properties.Remove(contextMenuDescriptor.Name);

			var backColorDescriptor = (PropertyDescriptor)properties["BackColor"];
			if (backColorDescriptor != null)
				properties.Remove(backColorDescriptor.Name);

			var locationDescriptor = (PropertyDescriptor)properties["Location"];
			if (locationDescriptor != null)
				properties.Remove(locationDescriptor.Name);

			// These are captured before the base filter because it may remove them; they are
			// re-added below as visible and serialized.
			var autoScaleModePropertyDescriptor = (PropertyDescriptor)properties["AutoScaleMode"];
			var autoScaleDimensionsPropertyDescriptor = (PropertyDescriptor)properties["AutoScaleDimensions"];

			base.PreFilterProperties(properties);

			// ContextMenu is shadowed as null so the designer's own value takes over from the
			// control's menu.
			this.ShadowProperties["ContextMenu"] = null;

			if (contextMenuDescriptor != null)
				properties[contextMenuDescriptor.Name] = contextMenuDescriptor;

			// proxy the Location through the designer.
			if (locationDescriptor != null)
				properties[locationDescriptor.Name] = TypeDescriptor.CreateProperty(typeof(DocumentDesigner), locationDescriptor);

			if (backColorDescriptor != null)
				properties[backColorDescriptor.Name] = backColorDescriptor;

			// hide the DoubleBuffered property.
			properties["DoubleBuffered"] = TypeDescriptor.CreateProperty(typeof(Wisej.Web.Control), "DoubleBuffered", typeof(bool), new Attribute[] { BrowsableAttribute.No, DesignerSerializationVisibilityAttribute.Hidden });


			// hide the Parent property.
			var parentDescriptor = (PropertyDescriptor)properties["Parent"];
			// Parent stays in the collection but becomes non-browsable and hidden from
			// IntelliSense, so it cannot be edited.
			if (parentDescriptor != null) {
				parentDescriptor = TypeDescriptor.CreateProperty(
					typeof(System.Windows.Forms.Control),
					parentDescriptor.Name,
					typeof(System.Windows.Forms.Control),
					new Attribute[] { new BrowsableAttribute(false), new EditorBrowsableAttribute(EditorBrowsableState.Never) });

				properties[parentDescriptor.Name] = parentDescriptor;
			}

			// filter in AutoScaleDimensions if it has been filtered out.
			if (autoScaleDimensionsPropertyDescriptor != null)
				properties["AutoScaleDimensions"] = TypeDescriptor.CreateProperty(
					typeof(DocumentDesigner),
					autoScaleDimensionsPropertyDescriptor,
					new Attribute[] { DesignerSerializationVisibilityAttribute.Visible });

			// filter in AutoScaleMode if it has been filtered out.
			if (autoScaleModePropertyDescriptor != null)
				properties["AutoScaleMode"] = TypeDescriptor.CreateProperty(
					typeof(DocumentDesigner), autoScaleModePropertyDescriptor,
					new Attribute[] { DesignerSerializationVisibilityAttribute.Visible, BrowsableAttribute.Yes });

			// add the RulersSnapLines containing the array of x/y coordinates of all the
			// snap lines added to the designer.
			properties["RulerSnapLines"] = new RulerSnapLinesPropertyDescriptor(
				this,
				"RulerSnapLines",
				new Attribute[] { DesignOnlyAttribute.Yes, BrowsableAttribute.No });

			// add the design-only ShowDesignerTransparency property.
			properties["ShowDesignerTransparency"] = TypeDescriptor.CreateProperty(typeof(DocumentDesigner),
				"ShowDesignerTransparency", typeof(bool),
				new Attribute[] {
					BrowsableAttribute.Yes,
					DesignOnlyAttribute.Yes,
					CategoryAttribute.Design,
					new DefaultValueAttribute(false),
					new Base.SRDescriptionAttribute("ShowDesignerTransparencyDescr")});

			// proxy Size, Width and Height through the designer.
			var sizeDescriptor = (PropertyDescriptor)properties["Size"];
			// Size, Width and Height go through the designer's proxies, which the snap line code
			// needs.
			if (sizeDescriptor != null) {
				properties["Size"] = TypeDescriptor.CreateProperty(
					typeof(DocumentDesigner),
					sizeDescriptor);
			}

			var widthDescriptor = (PropertyDescriptor)properties["Width"];
			if (widthDescriptor != null) {
				properties["Width"] = TypeDescriptor.CreateProperty(
					typeof(DocumentDesigner),
					widthDescriptor);
			}

			var heightDescriptor = (PropertyDescriptor)properties["Height"];
			if (heightDescriptor != null) {
				properties["Height"] = TypeDescriptor.CreateProperty(
					typeof(DocumentDesigner),
					heightDescriptor);
			}

		}

		/// <summary>
		/// Modifies the exposed properties of the component by merging two already filtered PropertyDescriptor collections.
		/// </summary>
		protected override void PostFilterProperties(IDictionary properties) {
			base.PostFilterProperties(properties);

			// The profile service is created lazily on the first filter pass after Initialize has
			// set the host; any service of the same type already in the host is removed first,
			// since AddService fails when one is already registered.
			if(profileService == null && host != null) {
				profileService = new ResponsiveProfileService(this);
				this.host.RemoveService(typeof(ResponsiveProfileService));
				this.host.AddService(typeof(ResponsiveProfileService), profileService);
			}

			if(profileService != null) {
				// Assumes the designed control implements IHasResponsiveProfiles; the cast throws
				// if it does not.
				profileService.PostFilterProperties((Wisej.Base.IHasResponsiveProfiles)this.Control, properties);
			}

			// Uses Add, not the indexer, so it throws if an ActiveProfile entry already exists; it
			// is hidden and design-only, and ShouldSerializeActiveProfile keeps it out of
			// generated code.
			properties.Add("ActiveProfile", TypeDescriptor.CreateProperty(typeof(DocumentDesigner), "ActiveProfile", typeof(string),
				new Attribute[] { DesignOnlyAttribute.Yes, BrowsableAttribute.No }));

		}

		/// <summary>
		/// Called when the designed component is being initialized.
		/// </summary>
		public override void InitializeNewComponent(IDictionary defaultValues) {

			if(profileService != null) {
				// The flag is set only for the base call and cleared in finally, so a failing base
				// initialization does not leave the profile service thinking initialization is
				// still running.
				profileService.InInitializeNewComponent = true;
			}

			try {
				base.InitializeNewComponent(defaultValues);
			}
			finally {

				if(profileService != null) {
					profileService.InInitializeNewComponent = false;
				}
			}
		}

		/// <summary>
		/// Gets a value that indicates whether the parent control can contain the child control.
		/// </summary>
		public override bool CanParent(System.Windows.Forms.Control control) {
			// Only controls that implement IWisejControl may be dropped onto the document.
			return control is Wisej.Core.IWisejControl;
		}

		/// <summary>
		/// Gets a value indicating whether this designer's component can be parented to the specified designer's component.
		/// </summary>
		public override bool CanBeParentedTo(IDesigner parentDesigner) {
			return parentDesigner.Component is Wisej.Core.IWisejControl;
		}

		/// <summary>
		///  The current size, proxied from the control's size (needed for snaplines).
		/// </summary>
		Size Size {
			get {
				return this.Control.Size;
			}

			set {
				this.Control.Size = value;
			}
		}

		/// <summary>
		///  The current width, proxied from the control's width (needed for snaplines).
		/// </summary>
		int Width {
			get {
				return this.Control.Width;
			}

			set {
				this.Control.Width = value;
			}
		}

		/// <summary>
		///  The current height, proxied from the control's height (needed for snaplines).
		/// </summary>
		int Height {
			get {
				return this.Control.Height;
			}

			set {
				this.Control.Height = value;
			}
		}

		/// <summary>
		///  The current location, proxied from the shadow properties (needed for snaplines).
		/// </summary>
		[DefaultValue(typeof(Point), "0, 0")]
		Point Location {
			get {
				return (Point)this.ShadowProperties["Location"];
			}

			set {
				this.ShadowProperties["Location"] = value;
			}
		}

		/// <summary>
		///  The current active profile, proxied from the responsive profile service.
		/// </summary>
		string ActiveProfile {
			get {
				return this.profileService?.ActiveProfile;
			}

			set {
				// An empty string means no active profile and is stored as null; the setter throws
				// if no profile service has been created yet.
				if(value == string.Empty)
					value = null;

				this.profileService.ActiveProfile = value;
			}
		}

		/// <summary>
		///  Controls designer serialization of the ActiveProfile property.
		/// </summary>
		/// <returns>
		///	 Returns true to serialize the ActiveProfile property. Or false to prevent the default serializer from serializing the value.
		/// </returns>
		bool ShouldSerializeActiveProfile() {
			return false;
		}

		/// <summary>
		///  Registers a html rendering service.
		/// </summary>
		void RegisterHtmlRenderingService() {
			htmlRenderingService = new HtmlRenderingService(this.host.RootComponent);
			this.host.AddService(typeof(IHtmlRenderingService), htmlRenderingService);
		}

		/// <summary>
		///  Registers the snap lines service for the rulers.
		/// </summary>
		void RegisterRulerSnapLinesService() {
			this.rulerSnapLineService = new RulerSnapLinesService(host);
			this.host.AddService(typeof(RulerSnapLinesService), rulerSnapLineService);
		}

		/// <summary>
		///  Add the custom data source provider to the item.
		/// </summary>
		void RegisterDataSourceProviderService() {
			// Wraps the host's existing provider once; when the provider is missing or already
			// wrapped, nothing is done, so repeated calls never wrap a wrapper.
			var service = (DataSourceProviderService)host.GetService(typeof(DataSourceProviderService));

			if( service == null || service is WisejDataSourceProviderService)
				return;

			this.host.RemoveService(typeof(DataSourceProviderService));
			this.host.AddService(typeof(DataSourceProviderService), new WisejDataSourceProviderService(service));

		}

		/// <summary>
		///  Registeres the PropertyValueUIHandler to show additional information in the propertygrid.
		/// </summary>
		void RegisterPropertyValueUIHandler() {

			var service = (IPropertyValueUIService)this.GetService(typeof(IPropertyValueUIService));

			if(service != null) {

				// Removing first means a second registration leaves just one handler attached, so
				// the badges are not shown twice.
				service.RemovePropertyValueUIHandler(PropertyValueUIHandler);
					
				var background = VisualStudioUtils.GetVisualStudioToolboxBackgroundColor();
				// Themed badge images are static and rebuilt only when there are none yet or the
				// toolbox color has changed; an empty color falls back to the plain resources.
				if(background != vs_tinyColor || vs_tinyUndo == null) {
					vs_tinyUndo = background.IsEmpty ? Resources.tinyUndo : VisualStudioUtils.GetThemedBitmap(Resources.tinyUndo, background);
					vs_tinyFlag = background.IsEmpty ? Resources.tinyFlag : VisualStudioUtils.GetThemedBitmap(Resources.tinyFlag, background);
					vs_tinyStorage = background.IsEmpty ? Resources.tinyStorage : VisualStudioUtils.GetThemedBitmap(Resources.tinyStorage, background);
					vs_tinyResponsive =background.IsEmpty ? Resources.tinyResponsive : VisualStudioUtils.GetThemedBitmap(Resources.tinyResponsive, background);
				}

				var dialogBackground = VisualStudioUtils.GetVisualStudioDialogColor();
				// A separate set is kept for property grids inside dialogs, whose background can
				// differ from the tool window's.
				if(dialogBackground != dlg_tinyColor || dlg_tinyUndo == null) {
					dlg_tinyUndo = dialogBackground.IsEmpty ? Resources.tinyUndo : VisualStudioUtils.GetThemedBitmap(Resources.tinyUndo, dialogBackground);
					dlg_tinyFlag = dialogBackground.IsEmpty ? Resources.tinyFlag : VisualStudioUtils.GetThemedBitmap(Resources.tinyFlag, dialogBackground);
					dlg_tinyStorage = dialogBackground.IsEmpty ? Resources.tinyStorage : VisualStudioUtils.GetThemedBitmap(Resources.tinyStorage, dialogBackground);
					dlg_tinyResponsive = dialogBackground.IsEmpty ? Resources.tinyResponsive : VisualStudioUtils.GetThemedBitmap(Resources.tinyResponsive, dialogBackground);
				}

				service.AddPropertyValueUIHandler(PropertyValueUIHandler);
			}
		}

		static Color vs_tinyColor;
		static Image vs_tinyUndo;
		static Image vs_tinyFlag;
		static Image vs_tinyStorage;
		static Image vs_tinyResponsive;

		static Color dlg_tinyColor;
		static Image dlg_tinyUndo;
		static Image dlg_tinyFlag;
		static Image dlg_tinyStorage;
		static Image dlg_tinyResponsive;

		/// <summary>
		/// Evaluates the property to determine which tooltip to display in the banner bar.
		/// </summary>
		static void PropertyValueUIHandler(ITypeDescriptorContext context, PropertyDescriptor propDesc, ArrayList itemList) {
			// Order sets the order of the badges shown next to each property.
			AddTinyLocalizableToolTip(context, propDesc, itemList);
			AddTinyResponsiveToolTip(context, propDesc, itemList);
			AddTinyDataBoundToolTip(context, propDesc, itemList);
			AddTinyUndoToolTip(context, propDesc, itemList);
		}

		/// <summary>
		///  Evaluates whether to show the databound flag in the tooltip for each property.
		/// </summary>
		static void AddTinyDataBoundToolTip(ITypeDescriptorContext context, PropertyDescriptor propDesc, ArrayList itemList) {
			// The empty catches keep a failing property from breaking the property grid paint;
			// such a property simply shows no badge.
			try {
				var component = context.Instance as Wisej.Web.Control;
				if(component != null) {
					// The null-conditional leaves databoundMember null when the property has no
					// binding, so no badge is added.
					var databoundMember = component.DataBindings[propDesc.Name]?.BindingMemberInfo;
					if(databoundMember != null ) {
						var icon = InModalDialog(context)? dlg_tinyStorage : vs_tinyStorage;

						// add the item to the property list
						itemList.Add(new PropertyValueUIItem(
							icon,
							new PropertyValueUIItemInvokeHandler((ctx, desc, invokedItem) => {
							}),
							string.Format(Design.Resources.DataBoundTooltip, databoundMember.Value.BindingMember)));
					}
				}
			}
			catch { }
		}

		/// <summary>
		///  Evaluates whether to show the responsive tooltip in the responsive properties.
		/// </summary>
		static void AddTinyResponsiveToolTip(ITypeDescriptorContext context, PropertyDescriptor propDesc, ArrayList itemList) {

			try {
				if(propDesc is ResponsivePropertyDescriptor) {
					var icon = InModalDialog(context)? dlg_tinyResponsive : vs_tinyResponsive;

					// add the item to the property list
					itemList.Add(new PropertyValueUIItem(
						icon,
						new PropertyValueUIItemInvokeHandler((ctx, desc, invokedItem) => {
						}),
						Design.Resources.ResponsiveTooltip));
				}
			}
			catch { }
		}

		/// <summary>
		///  Evaluates whether to show the flag tooltip for all localizable properties.
		/// </summary>
		static void AddTinyLocalizableToolTip(ITypeDescriptorContext context, PropertyDescriptor propDesc, ArrayList itemList) {

			try {
				if(propDesc.IsLocalizable) {
					var icon = InModalDialog(context)? dlg_tinyFlag : vs_tinyFlag;

					// add the item to the property list
					itemList.Add(new PropertyValueUIItem(
						icon,
						new PropertyValueUIItemInvokeHandler((ctx, desc, invokedItem) => {
						}),
						Design.Resources.LocalizableTooltip));
				}
			}
			catch { }
		}

		/// <summary>
		///  Evaluates whether to show the undo tooltip in each property.
		/// </summary>
		static void AddTinyUndoToolTip(ITypeDescriptorContext context, PropertyDescriptor propDesc, ArrayList itemList) {

			try {
				if(propDesc.CanResetValue(context.Instance)) {
					var icon = InModalDialog(context)? dlg_tinyUndo : vs_tinyUndo;

					// add the item to the property list
					itemList.Add(new PropertyValueUIItem(
						icon,
						new PropertyValueUIItemInvokeHandler((ctx, desc, invokedItem) => {
							// Reset failures are swallowed so clicking the badge never throws into
							// the property grid.
							try {
								desc.ResetValue(ctx.Instance);
							}
							catch { }
						}),
						Design.Resources.UndoTooltip));
				}
			}
			catch { }
		}

		/// <summary>
		///  Returns true when the property grid of the context is hosted in a form.
		/// </summary>
		static bool InModalDialog(object context) {
			// OwnerGrid is read by reflection because the context type does not expose it
			// publicly; any missing member leads to false.
			var form = ((System.Windows.Forms.Control)context?.GetType().GetProperty("OwnerGrid")?.GetValue(context))?.FindForm();
			return form != null;
		}

		/// <summary>
		/// Registers the DecimalTypeConverter to convert decimal instances.
		/// </summary>
		void InstallDecimalConverter() {
			Type objectType = typeof(decimal);
			Type converterType = typeof(DecimalTypeConverter);

			AttributeCollection attrs = TypeDescriptor.GetAttributes(objectType);
			var attr = (TypeConverterAttribute)attrs[typeof(TypeConverterAttribute)];
			// Adds the attribute only when decimal does not already carry this converter, so
			// repeated designer instances don't stack duplicate attributes.
			if(attr == null || attr.ConverterTypeName != converterType.AssemblyQualifiedName)
				TypeDescriptor.AddAttributes(objectType,
				new Attribute[] {
					new TypeConverterAttribute(converterType)
				});
		}

		/// <summary>
		/// Registers the FontEditor to edit System.Drawing.Font instances.
		/// </summary>
		void InstallFontEditor() {
			Type objectType = typeof(System.Drawing.Font);
			Type editorType = typeof(FontEditor);
			Type converterType = typeof(FontConverter);
			Type serializerType = typeof(FontSerializer);
			Type providerType = typeof(FontTypeDescriptorProvider);

			AttributeCollection attrs = TypeDescriptor.GetAttributes(objectType);
			EditorAttribute attr = (EditorAttribute)attrs[typeof(EditorAttribute)];
			// Registration is keyed on the editor attribute; if it already matches, none of the
			// four attributes are added again.
			if(attr == null || attr.EditorTypeName != editorType.AssemblyQualifiedName)
				TypeDescriptor.AddAttributes(objectType,
				new Attribute[] {
					new TypeConverterAttribute(converterType),
					new EditorAttribute(editorType, typeof(UITypeEditor)),
					new TypeDescriptionProviderAttribute(providerType),
					new DesignerSerializerAttribute(serializerType, typeof(CodeDomSerializer))
				});
		}

		/// <summary>
		/// Registers the ColorEditor to edit System.Drawing.Colors instances.
		/// </summary>
		void InstallColorEditor() {
			Type objectType = typeof(Color);
			Type editorType = typeof(ColorEditor);
			Type converterType = typeof(ColorConverter);

			AttributeCollection attrs = TypeDescriptor.GetAttributes(objectType);
			EditorAttribute attr = (EditorAttribute)attrs[typeof(EditorAttribute)];
			if(attr == null || attr.EditorTypeName != editorType.AssemblyQualifiedName)
				TypeDescriptor.AddAttributes(objectType,
				new Attribute[] {
					new TypeConverterAttribute(converterType),
					new EditorAttribute(editorType, typeof(UITypeEditor))
				});
		}

		/// <summary>
		///  Lets the design target handle left mouse clicks before the default processing.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message m) {
			if(m.Msg == WM_LBUTTONDOWN) {
				var target = this.Control as IWisejDesignTarget;
				// When the target reports the click handled, the message never reaches the base
				// designer.
				if(target != null && target.DesignerWndProc(ref m))
					return;
			}
			base.WndProc(ref m);
		}

		/// <summary>
		/// Allows the designer to filter the tools in the Toolbox based on the attributes of its component.
		/// </summary>
		protected override bool GetToolSupported(ToolboxItem tool) {
			// Only toolbox items that carry the "Wisej.Web" filter string are supported, whatever
			// the class-level filter attributes say.
			return tool.Filter.Cast<ToolboxItemFilterAttribute>().Any(f => f.FilterString == "Wisej.Web");
		}

		/// <summary>
		///  Returns the collection of glyphs for the current selection. The base designer
		///  returns glyphs for each selected component.
		/// </summary>
		public override GlyphCollection GetGlyphs(GlyphSelectionType selectionType) {
			GlyphCollection glyphs = base.GetGlyphs(selectionType);

			// skip empty selections.
			if(glyphs.Count > 0) {
				// Skipped for an empty selection so no glyph post-processing happens when nothing
				// is selected.
				glyphs = DesignerUtils.UpdateGlyphs(glyphs);
			}

			return glyphs;
		}

		ToolboxItemFilterAttribute[] _filter;
		ToolboxItemFilterAttribute[] Filters {

			get {
				// The attribute scan is done once and cached for the life of this designer.
				if(_filter == null) {
					List<ToolboxItemFilterAttribute> attrs = new List<ToolboxItemFilterAttribute>();
					foreach(Attribute attr in TypeDescriptor.GetAttributes(this)) {
						ToolboxItemFilterAttribute filterAttrMatch = attr as ToolboxItemFilterAttribute;
						if(filterAttrMatch != null) {
							attrs.Add(filterAttrMatch);
						}
					}
					_filter = attrs.ToArray();
				}
				return _filter;
			}
		}

		/// <summary>
		/// Gets the current scale dimensions used by the layout engine.
		/// </summary>
		SizeF AutoScaleDimensions {
			get {
				return (this.Control as Wisej.Web.ContainerControl)?.CurrentAutoScaleDimensions ?? SizeF.Empty;
			}

			set {
				if(this.Control is Wisej.Web.ContainerControl cc)
					cc.AutoScaleDimensions = value;
			}
		}

		/// <summary>
		/// Gets or sets the AutoScaleMode
		/// </summary>
		Wisej.Web.AutoScaleMode AutoScaleMode {
			get {
				// Without a container control, Dpi is reported as the mode.
				return (this.Control as Wisej.Web.ContainerControl)?.AutoScaleMode ?? Wisej.Web.AutoScaleMode.Dpi;
			}

			set {
				// The shadow value is always stored, even when the control is not a container or
				// the mode is unchanged.
				this.ShadowProperties[nameof(AutoScaleMode)] = value;

				var container = this.Control as Wisej.Web.ContainerControl;
				if(container != null && container.AutoScaleMode != value) {
					container.AutoScaleMode = value;

					// If the host has fully loaded we need to explicitly specify
					// the new dimensions, otherwise leave it alone so the layout
					// engine computes a decent one.
					if(!host.Loading)
						container.AutoScaleDimensions = container.CurrentAutoScaleDimensions;
				}

			}
		}

		/// <summary>
		///  True if the responsive profile service is currently changing the active profile.
		/// </summary>
		public bool ChangingProfile {
			get {
				return this.profileService?.ChangingProfile ?? false;
			}
		}

		/// <summary>
		///  Gets the snap lines supplied by the designer.
		/// </summary>
		public override IList SnapLines {
			get {
				var snapLines = base.SnapLines;
				// Adds the ruler lines to the base list; this assumes Initialize has created the
				// ruler service.
				this.rulerSnapLineService.AddSnapLines(snapLines);
				return snapLines;
			}
		}

		/// <summary>
		///  Gets or sets the list of snap lines in the RulerSnapLinesService.
		/// </summary>
		internal Point[] RulerSnapLines {
			get {
				return this.rulerSnapLineService.SnapLines;
			}

			set {
				this.rulerSnapLineService.SnapLines = value;
			}
		}

		/// <summary>
		///  Forces an notification of controls move/size to update snap lines.
		/// </summary>
		internal void NotifyRulerSnapLinesUpdated() {
			try {
				var changeService = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
				// A root change notification with no member makes the designer re-read the layout
				// and recompute the snap lines; failures are ignored.
				changeService.OnComponentChanged(host.RootComponent, null, null, null);
			}
			catch {
			}
		}

		/// <summary>
		/// Show or hide the designer transparency.
		/// </summary>
		bool ShowDesignerTransparency {
			get {
				return showDesignerTransparency;
			}
			set {
				if(showDesignerTransparency != value) {
					showDesignerTransparency = value;

					// invalidate the control asynchronously.
					this.Control.BeginInvoke(new Action(() => {
						((Wisej.Web.Control)this.Control).Invalidate(true);
					}));
				}
			}
		}

		bool showDesignerTransparency;

		public virtual bool IsFullScreen {
			// The base document is never full screen; subclasses override this to enable the
			// overlay sizing at load.
			get { return false; }
		}

		/// <summary>
		/// Occurs when the user selects the AddControl action from the smart tasks.
		/// </summary>
		void OnAddControl(object sender, EventArgs args) {
			DesignerUtils.AddControl((Wisej.Web.Control)this.Control,  Point.Empty);
		}

		private object _userData;
		object IWisejDesigner.UserData {
			get {
				// Created on first access and kept for the designer's lifetime.
				return _userData ?? (_userData = new Core.DynamicObject());
			}
		}

		/// <summary>
		/// Collection used to implement the DesignerActionPanel context menu. 
		/// </summary>
		internal class ActionList : DesignerActionList {

			DocumentDesigner designer;

			/// <summary>
			/// Creates a new ActionList
			/// </summary>
			public ActionList(DocumentDesigner designer)
				: base(designer.Component) {
				this.designer = designer;
			}

			/// <summary>
			/// Fills the DesignerActionItemCollection..
			/// </summary>
			public override DesignerActionItemCollection GetSortedActionItems() {
				var items = new DesignerActionItemCollection() {
					new DesignerActionMethodItem(this, "AddControl", Wisej.Base.SR.GetString("AddControl"), true)
				};
				return items;
			}

			/// <summary>
			/// Add a new control to the current container.
			/// </summary>
			public void AddControl() {
				designer.OnAddControl(this, EventArgs.Empty);
			}
		}
	}
}
