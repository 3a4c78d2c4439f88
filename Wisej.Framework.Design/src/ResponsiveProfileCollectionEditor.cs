/*
 * Lets the designer remove or reorder ResponsiveProfile items one at a time but never add them.
 * The Add button is disabled, and CreateInstance returns null.
 */
using Wisej.Web;
using System;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing.Design;

namespace Wisej.Design
{
	/// <summary>
	/// <see cref="CollectionEditor"/> for <see cref="ResponsiveProfile"/>.
	/// </summary>
	internal class ResponsiveProfileCollectionEditor : CollectionEditor
	{
		public ResponsiveProfileCollectionEditor(Type type) : base(type)
		{

		}

		protected override string HelpTopic
		{
			get { return "https://docs.example/docs/concepts/designer#client-profiles"; }
		}

		protected override void ShowHelp()
		{
			Process.Start(new ProcessStartInfo() { UseShellExecute = true, FileName = this.HelpTopic });
		}

		protected override bool CanRemoveInstance(object value)
		{
			return true;
		}

		protected override bool CanSelectMultipleInstances()
		{
			return false;
		}

		protected override object CreateInstance(Type itemType)
		{
			return null;
		}

		protected override CollectionForm CreateCollectionForm()
		{
			var form = base.CreateCollectionForm();
			// Searches the form's child controls recursively by name. If the button is missing,
			// the form is returned as is.
			var ctl = form.Controls.Find("addButton", true);
			if (ctl.Length > 0)
			{
				var addButton = ctl[0];
				addButton.Enabled = false;
				// Any later re-enable of the button is undone at once.
				addButton.EnabledChanged += (s, e) =>
				{
					addButton.Enabled = false;
				};
			}

			return form;
		}
	}
}
