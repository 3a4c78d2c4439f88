using System;
using System.Collections.Generic;
using System.Reflection;
using System.Linq;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Wisej.Base;

namespace Wisej.Design {
	using Wisej.Web;
	/// <summary>
	/// Base class to return the interface members.
	/// </summary>
	public abstract class CollectionEditorBase<TItem, TCollection> : CollectionEditor {
		private System.Windows.Forms.Control control;

		public CollectionEditorBase()
			: base(typeof(TCollection)) {
		}

		public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value) {
			// The owning control, if any, is captured so SetItems can freeze its layout and
			// drawing while items are replaced.
			control = context.Instance as System.Windows.Forms.Control;
			return base.EditValue(context, provider, value);
		}

		protected override object SetItems(object editValue, object[] value) {
			if (control != null) {
				// avoid any changes to the view while setting the values.
				control.SuspendLayout();
				// LockWindowUpdate locks one window at a time and is released with IntPtr.Zero in
				// the finally block, even when SetItems throws.
				WinSDK.LockWindowUpdate(control.Handle);
			}

			try {
				return base.SetItems(editValue, value);
			}
			finally {
				if (control != null) {
					control.ResumeLayout();
					WinSDK.LockWindowUpdate(IntPtr.Zero);
				}
			}
		}

		protected override Type CreateCollectionItemType() {
			// An interface cannot be created, so the first discovered concrete type in name order
			// is used; the interface itself is returned when none is found.
			if (typeof(TItem).IsInterface) {
				var types = CreateNewItemTypes();
				if (types != null && types.Length > 0)
					return types[0];
			}
			return typeof(TItem);
		}

		protected override Type[] CreateNewItemTypes() {
			ITypeDiscoveryService discoveryService = (ITypeDiscoveryService)(Context?.GetService(typeof(ITypeDiscoveryService)));

			if (discoveryService == null)
				return base.CreateNewItemTypes();

			var list = new List<Type>();
			var baseType = typeof(TItem);
			var ctorTypes = new Type[0];

			// retrieve all types that inherits from TItem and add them to the list
			// only if they have a default constructor.
			foreach (Type type in discoveryService.GetTypes(baseType, false)) {
				// Only public, top-level, concrete types with a parameterless constructor can be
				// offered; types marked Browsable(false) are hidden.
				if (type.IsPublic && !type.IsNested && !type.IsAbstract && !type.IsInterface) {
					if (type.GetConstructor(ctorTypes) != null) {
						var attrs = type.GetCustomAttributes(typeof(BrowsableAttribute), true);
						if (attrs == null || attrs.Length == 0 || ((BrowsableAttribute)attrs[0]).Browsable) {
							list.Add(type);
						}
					}
				}
			}

			// return a sorted array by type name.
			return list.OrderBy(t => t.Name).ToArray();
		}
	}

}
