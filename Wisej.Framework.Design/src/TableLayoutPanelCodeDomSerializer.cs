using System;
using System.Windows.Forms;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Reflection;

namespace Wisej.Design {
	using Wisej.Web;
	/// <summary>
	/// Serializes the TableLayoutPanel
	/// </summary>
	class TableLayoutPanelCodeDomSerializer : CodeDomSerializer {

		/// <summary>
		/// Code DOM serializer for designer support
		/// </summary>
		public TableLayoutPanelCodeDomSerializer() {
		}

		#region Serialization

		/// <summary>
		/// Deserializes the specified code dom object into an object instance.
		/// </summary>
		/// <param name="manager">The serialization manager.</param>
		/// <param name="codeObject">The code dom object to deserialize.</param>
		/// <returns>
		/// An object based on the code dom object.
		/// </returns>
		public override object Deserialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object codeObject) {
			// Delegates to the serializer of the base type; the layout settings come back through
			// the resources written in Serialize.
			CodeDomSerializer baseSerializer = this.GetBaseSerializer(manager);
			return baseSerializer.Deserialize(manager, codeObject);
		}

		/// <summary>
		/// Gets the base code dom serializer.
		/// </summary>
		/// <param name="manager">The serialization manager.</param>
		/// <returns>
		/// A CodeDomSerializer.
		/// </returns>
		private CodeDomSerializer GetBaseSerializer(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager) {
			// Uses the base type's serializer so the call does not come back to this serializer.
			return (CodeDomSerializer)manager.GetSerializer(typeof(TableLayoutPanel).BaseType, typeof(CodeDomSerializer));
		}

		/// <summary>
		/// Is the IDesignerHost hosting a localizable root object?
		/// </summary>
		/// <param name="host">The IDesignerHost to test for root object localizability.</param>
		/// <returns>
		/// A boolean indicating whether the designer host holds a localziable root object.
		/// </returns>
		private bool IsLocalizable(IDesignerHost host) {
			if (host != null) {
				// find out if we're localizable - if so, we write the name of the control to the resource file instead of to code.
				PropertyDescriptor localizableProperty = TypeDescriptor.GetProperties(host.RootComponent)["Localizable"];
				// Only a Boolean Localizable property counts; otherwise the root is treated as not
				// localizable.
				if (localizableProperty != null && localizableProperty.PropertyType == typeof(Boolean)) {
					return (bool)localizableProperty.GetValue(host.RootComponent);
				}
			}
			return false;
		}

		/// <summary>
		/// Serializes the specified object to CodeDom.
		/// </summary>
		/// <param name="manager">The serialization manager.</param>
		/// <param name="value">The object instance on which to base the CodeDom object.</param>
		/// <returns>
		/// A CodeDom object based on the source object instance.
		/// </returns>
		public override object Serialize(System.ComponentModel.Design.Serialization.IDesignerSerializationManager manager, object value) {
			object retVal = null;

			CodeDomSerializer baseSerializer = this.GetBaseSerializer(manager);
			// The base output comes first, then the layout settings are added to the resources.
			retVal = baseSerializer.Serialize(manager, value);

			TableLayoutPanel tableLayout = value as TableLayoutPanel;

			if (tableLayout != null) {
				InheritanceAttribute attr = (InheritanceAttribute)TypeDescriptor.GetAttributes(tableLayout)[typeof(InheritanceAttribute)];
				// Read-only inherited panels cannot have their settings written from the derived
				// form.
				if (attr == null || attr.InheritanceLevel != InheritanceLevel.InheritedReadOnly) {
					if (this.IsLocalizable((IDesignerHost)manager.GetService(typeof(IDesignerHost)))) {
						PropertyDescriptor layoutSettingsProperty = TypeDescriptor.GetProperties(tableLayout)["LayoutSettings"];
						object layoutSettings = layoutSettingsProperty != null ? layoutSettingsProperty.GetValue(tableLayout) : null;

						if (layoutSettings != null) {
							// Resource key such as "tableLayoutPanel1.LayoutSettings".
							string name = manager.GetName(tableLayout) + "." + layoutSettingsProperty.Name;
							// Stored as an invariant resource, so a single copy is shared by all
							// cultures.
							this.SerializeResourceInvariant(manager, name, layoutSettings);
						}
					}
				}
			}

			return retVal;
		}

		#endregion
	}

}
