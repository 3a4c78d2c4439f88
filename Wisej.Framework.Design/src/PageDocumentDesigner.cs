using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms.Design;

using Wisej.Base;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Custom Designer for PageDocument controls.
	/// </summary>
	class PageDocumentDesigner : UserControlDocumentDesigner
	{
		public override SelectionRules SelectionRules
		{
			get
			{
				// doesn't allow to move the control.
				return SelectionRules.None;
			}
		}

		/// <summary>
		/// Returns true to indicate that the designer needs 
		/// to display full screen / maximized. 
		/// </summary>
		public override bool IsFullScreen
		{
			get
			{
				// Makes the document fill the design surface instead of appearing as a sized
				// control.
				return true;
			}
		}

		public override bool CanBeParentedTo(IDesigner parentDesigner)
		{
			// can't be parented.
			return false;
		}

		bool _autoScroll;

		protected override void PreFilterProperties(IDictionary properties)
		{
			base.PreFilterProperties(properties);

			// overrides AutoScroll property.
			PropertyDescriptor propertyInfo = (PropertyDescriptor)properties["AutoScroll"];
			// The shadow keeps AutoScroll serialized as Visible while the control's own value is
			// not touched at design time.
			properties["AutoScroll"] = TypeDescriptor.CreateProperty(typeof(PageDocumentDesigner), propertyInfo,
																	 DesignerSerializationVisibilityAttribute.Visible);
		}

		private bool AutoScroll
		{
			get
			{
				// Reads and writes only the designer field, so the control never scrolls on the
				// surface.
				return _autoScroll;
			}
			set
			{
				_autoScroll = value;
			}
		}
	}
}
