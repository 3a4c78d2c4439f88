using System.ComponentModel;
using System.Collections;
using System.Drawing.Design;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Web.Script.Serialization;
using System.Web.UI;
using Wisej.Core;
using System.Runtime.CompilerServices;

namespace Wisej.Web
{
	/// <summary>
	/// Defines objects you can use to display and edit data in a <see cref="DataGridView"/> control.
	/// </summary>
	public partial class DataGridViewColumn : DataGridViewBand, IWisejComponent
	{
		/// <summary>
		/// Forces an update to the specified property on the client.
		/// </summary>
		/// <param name="property">Name of the property to update.</param>
		/// <remarks>
		/// Use this method to force an update to the client-side instance for the property specified.
		/// This method also bypasses the value comparison check performed when setting a property.
		/// </remarks>
		[EditorBrowsable(EditorBrowsableState.Advanced)]
		protected void Update(string property)
		{
			// Drop any cached value for the property first, so the next update is not skipped by
			// the value comparison check; without a configuration there is nothing cached to
			// clear.
			if (((IWisejComponent)this).Configuration != null)
			{
				((IWisejComponent)this).Configuration.Delete(property);
			}

			this.Update();
		}

		/// <summary>
		/// Called when <see cref="OnAddReferences"/> is invoked on this column and adds itself to the list
		/// to have its references registered with the container.
		/// </summary>
		/// <remarks>Override this method to enlist any child objects to the references list.</remarks>
		/// <param name="list"></param>
		protected virtual void OnAddReferences(IList list)
		{
			// Only an editor that is a Wisej control is enlisted; any other editor, or none, is
			// not registered.
			if (EditorInternal is IWisejControl) {
				list.Add(EditorInternal);
			}

			// Checked first so that reading HeaderCell does not create a header cell just to look
			// for its control.
			if (HasHeaderCell)
			{
				var cell = HeaderCell.Control;
				if (cell != null) {
					list.Add(cell);
				}
			}
		}
	}
}
