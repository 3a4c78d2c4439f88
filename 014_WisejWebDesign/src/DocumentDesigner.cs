/*
 * Root designer for Wisej documents. It limits the toolbox to the filter strings its class
 * attributes mark as Allow, and accepts a parent only when the parent is an IWisejControl. When
 * properties are filtered, the Parent property is swapped for a hidden one typed as Control. The
 * two autoscale properties are then re-registered on this designer, and their private properties
 * relay values to the underlying ContainerControl.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Design;
using System.Drawing.Design;
using System.Drawing;
using System.CodeDom;

namespace Wisej.Web.Design {
	/// <summary>
	/// These attributes are read back at runtime by Filters. GetToolSupported accepts a tool only
	/// when it matches an Allow entry, so the Custom and Prevent entries never make it accept a
	/// tool.
	/// </summary>
	[ToolboxItemFilter("", ToolboxItemFilterType.Custom)]
	[ToolboxItemFilter("Wisej.Web", ToolboxItemFilterType.Allow)]
	[ToolboxItemFilter("Wisej.Web.MainMenu", ToolboxItemFilterType.Prevent)]
	[ToolboxItemFilter("System.Windows.Forms", ToolboxItemFilterType.Custom)]
	[ToolboxItemFilter("System.Data.DataSet", ToolboxItemFilterType.Allow)]
	[ToolboxItemFilter("System.Messaging.MessageQueue", ToolboxItemFilterType.Allow)]
	[ToolboxItemFilter("System.Diagnostics.PerformanceCounter", ToolboxItemFilterType.Allow)]
	[ToolboxItemFilter("System.Diagnostics.EventLog", ToolboxItemFilterType.Allow)]

	public class DocumentDesigner : Core.Design.DocumentDesigner {
		/// <summary>
		/// Holds the filter attributes once Filters has collected them, so the attribute scan runs
		/// only once per designer.
		/// </summary>
		private ToolboxItemFilterAttribute[] _filter;


		/// <summary>
		/// A tool is accepted when any of its filter strings equals the FilterString of an Allow
		/// entry. For example, a tool filtered on "Wisej.Web" is accepted, while a tool whose only
		/// filter is "Wisej.Web.MainMenu" falls through to false because that entry is Prevent. A
		/// non-transient tool with no filters is also rejected.
		/// </summary>
		protected override bool GetToolSupported(ToolboxItem tool) {

			// transient tools are always supported.
			if (tool.IsTransient) return true;

			foreach (ToolboxItemFilterAttribute testFilter in tool.Filter) {
				foreach (ToolboxItemFilterAttribute designerFilter in this.Filters) {
					if (testFilter.FilterString == designerFilter.FilterString && designerFilter.FilterType == ToolboxItemFilterType.Allow) {
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Scans the attributes that TypeDescriptor reports for this designer instance and keeps
		/// only the ToolboxItemFilterAttribute entries.
		/// </summary>
		private ToolboxItemFilterAttribute[] Filters {
			get {
				if (this._filter == null) {
					List<ToolboxItemFilterAttribute> list = new List<ToolboxItemFilterAttribute>();
					foreach (object attr in TypeDescriptor.GetAttributes(this)) {
						if (attr is ToolboxItemFilterAttribute) {
							list.Add((ToolboxItemFilterAttribute)attr);
						}
					}
					this._filter = list.ToArray();
				}
				return this._filter;
			}
		}

		/// <summary>
		/// The base check runs first, so parentDesigner.Component is read only when the base has
		/// already accepted the parent.
		/// </summary>
		public override bool CanBeParentedTo(IDesigner parentDesigner) {
			return base.CanBeParentedTo(parentDesigner) && (parentDesigner.Component is Core.IWisejControl);
		}

		/// <summary>
		/// These descriptors are captured before the base call, so the entries re-added below are
		/// the ones the dictionary held on entry.
		/// </summary>
		protected override void PreFilterProperties(IDictionary properties) {
			// keep the autoscale properties from the base class.
			PropertyDescriptor autoScaleMode = (PropertyDescriptor)properties["AutoScaleMode"];
			PropertyDescriptor autoScaleDimensions = (PropertyDescriptor)properties["AutoScaleDimensions"];

			base.PreFilterProperties(properties);

			PropertyDescriptor parent = (PropertyDescriptor)properties["Parent"];
			if (parent != null) {
				// changing the type from IComponent to Control causes the property grid to treat it differently 
				// (displaying a hierarchy of controls) for which we don't have a converter.
				parent = TypeDescriptor.CreateProperty(typeof(System.Windows.Forms.Control), parent.Name, typeof(System.Windows.Forms.Control),
					new Attribute[]{
						BrowsableAttribute.No,
						new EditorBrowsableAttribute(EditorBrowsableState.Never), }
				);

				// The hidden replacement is stored under the original name, which overwrites the
				// base entry.
				properties[parent.Name] = parent;
			}

			// keep the autoscale properties from the base class.
			if (autoScaleDimensions != null) {
				// The descriptor is rebuilt with DocumentDesigner as its component type, which
				// shadows it onto this designer's private AutoScaleDimensions. Visible
				// serialization keeps the value written into the generated code.
				properties["AutoScaleDimensions"] = TypeDescriptor.CreateProperty(typeof(DocumentDesigner), autoScaleDimensions,
						DesignerSerializationVisibilityAttribute.Visible);
			}

			// AutoScaleMode is handled the same way, and is additionally marked Browsable so that
			// it shows in the property grid.
			if (autoScaleMode != null) {
				properties["AutoScaleMode"] = TypeDescriptor.CreateProperty(typeof(DocumentDesigner), autoScaleMode,
						DesignerSerializationVisibilityAttribute.Visible, BrowsableAttribute.Yes);
			}

		}

		/// <summary>
		/// Returns CurrentAutoScaleDimensions, the live value rather than the stored one. A control
		/// that is not a ContainerControl reads as SizeF.Empty and ignores writes.
		/// </summary>
		private SizeF AutoScaleDimensions {
			get {
				if (this.Control is ContainerControl)
					return (this.Control as ContainerControl).CurrentAutoScaleDimensions;
				return SizeF.Empty;
			}
			set {
				if (this.Control is ContainerControl)
					(this.Control as ContainerControl).AutoScaleDimensions = value;
			}
		}

		/// <summary>
		/// A control that is not a ContainerControl reads as Dpi. The setter always records the
		/// value in ShadowProperties, but it touches the control only when the mode actually
		/// changes.
		/// </summary>
		private AutoScaleMode AutoScaleMode {
			get {
				if (this.Control is ContainerControl)
					return (this.Control as ContainerControl).AutoScaleMode;
				return AutoScaleMode.Dpi;
			}
			set {
				this.ShadowProperties["AutoScaleMode"] = value;

				if (this.Control is ContainerControl) {
					if ((this.Control as ContainerControl).AutoScaleMode != value) {
						(this.Control as ContainerControl).AutoScaleMode = value;

						// Because we set the AutoScaleMode on a newly loaded forms while the base 
						// designer is still loading, in many cases the current dimensions will be different
						// from the loaded dimensions so we need to set AutoScaleDimensions.
						IDesignerHost host = this.GetService(typeof(IDesignerHost)) as IDesignerHost;
						// While the host is still loading nothing is copied, so the deserialized
						// AutoScaleDimensions are left as they were loaded.
						if (host != null && !host.Loading) {
							ContainerControl container = this.Control as ContainerControl;
							container.AutoScaleDimensions = container.CurrentAutoScaleDimensions;
						}
					}
				}
			}
		}
	}
}
