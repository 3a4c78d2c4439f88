/*
 * Adds Minimum and Maximum entries to the smart-tag panel that the up-down base designer already
 * provides. ActionLists builds its collection once and returns the cached one on later calls. The
 * nested list takes the base items first and appends the two numeric entries, so they appear after
 * AutoSize and the alignment settings. Both properties read and write through the component's
 * property descriptors, the usual way to let the design environment see a change rather than
 * setting the control directly.
 */
using Wisej.Web.Design;
using System.Windows.Forms;
using SR = Wisej.Base.SR;
using Wisej.Core.Design;
using Wisej.Design;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Design;
using Wisej.Base;

namespace Wisej.Web.Design
{
	/// <include file='doc\NumericUpDownDesigner.uex' path='docs/doc[@for="NumericUpDownDesigner"]/*' />
	internal class NumericUpDownDesigner : UpDownBaseDesigner
	{
		/// <summary>
		/// Stays null until ActionLists is first read, then holds the one collection returned from
		/// then on.
		/// </summary>
		private DesignerActionListCollection actionLists;

		/// <include file='doc\NumericUpDownDesigner.uex' path='docs/doc[@for="NumericUpDownDesigner.ActionLists"]/*' />
		public override DesignerActionListCollection ActionLists
		{
			get
			{
				if (actionLists == null)
				{
					actionLists = new DesignerActionListCollection();
					// Inside this class ActionList resolves to the nested numeric list, which
					// hides the base class's list, so the panel gets a single list holding both
					// the base items and the Minimum/Maximum pair.
					actionLists.Add(new ActionList(this));
				}
				return actionLists;
			}
		}

		/// <include file='doc\NumericUpDownDesigner.uex' path='docs/doc[@for="NumericUpDownDesigner.ActionList"]/*' />
		internal new class ActionList : UpDownBaseDesigner.ActionList
		{
			public ActionList(UpDownBaseDesigner designer) : base(designer) { }

			/// <include file='doc\NumericUpDownDesigner.uex' path='docs/doc[@for="NumericUpDownDesigner.ActionList.GetSortedActionItems"]/*' />
			public override DesignerActionItemCollection GetSortedActionItems()
			{
				// The base builds a new collection on every call, so appending here never alters
				// what the base returns later.
				var items = base.GetSortedActionItems();
				items.Add(new DesignerActionPropertyItem("Minimum", "Minimum", SR.GetString("CatData"), SR.GetString("NumericUpDownMinimumDescr")));
				items.Add(new DesignerActionPropertyItem("Maximum", "Maximum", SR.GetString("CatData"), SR.GetString("NumericUpDownMaximumDescr")));
				return items;
			}

			/// <include file='doc\NumericUpDownDesigner.uex' path='docs/doc[@for="NumericUpDownDesigner.ActionList.Minimum"]/*' />
			public decimal Minimum
			{
				get
				{
					PropertyDescriptor minimumProperty = TypeDescriptor.GetProperties(Component)["Minimum"];
					// The descriptor returns the current value boxed; the cast unboxes it as
					// decimal.
					return (decimal)minimumProperty.GetValue(Component);
				}
				set
				{
					PropertyDescriptor minimumProperty = TypeDescriptor.GetProperties(Component)["Minimum"];
					// Writing through the descriptor instead of the control property lets the
					// design environment register the change.
					minimumProperty.SetValue(Component, value);
				}
			}

			/// <include file='doc\NumericUpDownDesigner.uex' path='docs/doc[@for="NumericUpDownDesigner.ActionList.Maximum"]/*' />
			public decimal Maximum
			{
				get
				{
					PropertyDescriptor maximumProperty = TypeDescriptor.GetProperties(Component)["Maximum"];
					// Same descriptor pattern as Minimum; no ordering between Minimum and Maximum
					// is checked here.
					return (decimal)maximumProperty.GetValue(Component);
				}
				set
				{
					PropertyDescriptor maximumProperty = TypeDescriptor.GetProperties(Component)["Maximum"];
					maximumProperty.SetValue(Component, value);
				}
			}
		}
	}
}
