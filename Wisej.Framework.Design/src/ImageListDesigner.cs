/*
 * Adds a smart tag panel to an image list component at design time. The ActionLists getter appends
 * an action list that exposes the component's ImageSize and an EditImages command, which opens the
 * editor for Images. The action list reads and writes through property descriptors, so smart tag
 * edits act on the component itself.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using Wisej.Base;

namespace Wisej.Design {
	internal class ImageListDesigner :ComponentDesigner {

		private DesignerActionListCollection actionLists;

		public ImageListDesigner() {
		}

		public override DesignerActionListCollection ActionLists {
			get {
				// Built once and then cached, so the image list action list is added to the
				// collection a single time and later calls return the same collection.
				if (actionLists == null) {
					actionLists = base.ActionLists;

					actionLists.Add(new ActionList(this));
				}

				return actionLists;
			}
		}

		/// <summary>
		/// Creates a smart tag.
		/// </summary>
		internal class ActionList :DesignerActionList {
			private ImageListDesigner owner;

			public ActionList(ImageListDesigner designer)
				: base(designer.Component) {
				this.owner = designer;
			}

			public override bool AutoShow {
				get { return true; }
				set {
					base.AutoShow = value;
				}
			}

			public override DesignerActionItemCollection GetSortedActionItems() {
				return new DesignerActionItemCollection {
						new DesignerActionPropertyItem("ImageSize",
							SR.GetString("ImageSizeDisplayName"),
							SR.GetString("CatAppearance"),
							SR.GetString("ImageListSizeDescr")),
						new DesignerActionMethodItem(this, "EditImages",
							SR.GetString("EditImages"), true)};
			}

			public void EditImages() {
				DesignerUtils.EditValue(this.Component, "Images");
			}

			public Size ImageSize {
				get {
					var pds = TypeDescriptor.GetProperties(this.Component);
					return (Size)pds["ImageSize"].GetValue(this.Component);
				}
				set {
					var pds = TypeDescriptor.GetProperties(this.Component);
					pds["ImageSize"].SetValue(this.Component, value);
				}
			}
		}

	}
}
