using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;
using Wisej.Base;
using Wisej.Web.Design;
using Wisej.Core.Design;

namespace Wisej.Web.Design
{
	/// <summary>
	/// Designer for the <see cref="ImageList"/> component.
	/// </summary>
	internal class ImageListDesigner : ComponentDesigner
	{
		/// <summary>
		/// Class constructor.
		/// </summary>
		public ImageListDesigner()
		{
		}

		DesignerActionListCollection actionLists;

		/// <summary>
		/// Returns the collection of <see cref="DesignerActionList"/>.
		/// </summary>
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (this.actionLists == null)
				{
					this.actionLists = new DesignerActionListCollection();
					this.actionLists.Add(new ActionList(this));
				}
				return this.actionLists;
			}
		}

		/// <summary>
		/// Builds and returns the collection of DesignerActionLists for this instance of the ImageList component.
		/// </summary>
		internal class ActionList : DesignerActionList
		{
			private ImageListDesigner owner;

			/// <summary>
			/// Class constructor.
			/// </summary>
			/// <param name="designer"></param>
			public ActionList(ImageListDesigner designer)
				: base(designer.Component)
			{
				this.owner = designer;
			}

			/// <summary>
			/// Overrides the AutoShow property value from the base class (which checks only for shift-F10 i.e. ContextMenu for launching Smart Tags
			/// </summary>
			public override bool AutoShow
			{
				get
				{
					return true;
				}
				set
				{
					base.AutoShow = value;
				}
			}

			/// <summary>
			/// Returns the collections of DesignerActionItems supported by this list.
			/// </summary>
			/// <returns></returns>
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// "ImageSize" and "EditImages" must match the member names in this class, since
				// the action items bind to them by name.
				return new DesignerActionItemCollection()
				{
					new DesignerActionPropertyItem("ImageSize", "ImageSize",  SR.GetString("CatAppearance"), SR.GetString("ImageListSizeDescr")),
					new DesignerActionMethodItem(this, "EditImages", SR.GetString("EditImages"), true)
				};
			}

			public void EditImages()
			{
				// Opens the registered UI type editor for the Images property.
				Wisej.Core.Design.DesignerUtils.EditValue(this.Component, "Images");
			}

			#region Properties

			/// <summary>
			/// Returns and sets the ImageSize property.
			/// </summary>
			public Size ImageSize
			{

				get
				{
					// Goes through the property descriptor so designer undo and serialization see
					// the change.
					return (Size)TypeDescriptor.GetProperties(this.Component)["ImageSize"].GetValue(this.Component);
				}
				set
				{
					var descriptor = TypeDescriptor.GetProperties(this.Component)["ImageSize"];
					descriptor.SetValue(this.Component, value);
				}
			}

			#endregion

		}
	}
}
