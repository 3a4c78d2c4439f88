namespace Wisej.Web {
	using System;
	using System.IO;

	/// <summary>
	///  Provides a mechanism to trim the excessive rows in a Grid Control.
	///  As an example, a grid control that has a 1.2 million rows,
	///  can be trimmed down to contain 60 rows at a time, using this class.
	/// </summary>
	internal class DataGridViewDataStore : Wisej.Core.IWisejSerializable {

		/// <summary>
		///  the parent grid in which we are contained
		/// </summary>
		private DataGridView dataGrid = null;
		
		/// <summary>
		///  the minimum index that is stored
		/// </summary>
		private int firstIndex;

		/// <summary>
		///  the greatest index that is stored
		/// </summary>
		private int lastIndex;

		/// <summary>
		///  Constructor to set the members to initial values
		/// </summary>
		/// <param name="dataGrid">the grid data that this class represents</param>
		/// <param name="firstIndex">the minimum index that is stored</param>
		/// <param name="lastIndex">the greatest index that is stored</param>
		internal DataGridViewDataStore(DataGridView dataGrid, int firstIndex, int lastIndex) { 
			// save off members
			this.dataGrid = dataGrid;
			this.lastIndex = lastIndex;
            this.firstIndex = firstIndex;
        }

		// --------------------- IWisejSerializable ----------------------

		bool Wisej.Core.IWisejSerializable.Serialize(TextWriter writer, Wisej.Core.WisejSerializerOptions options) {

			var rows = dataGrid.Rows;
			// InDataRead is raised before the lock and cleared only in the finally, so it stays
			// true for the whole write, even when a row fails to render.
			dataGrid.InDataRead = true;
			lock (rows) {
				rows.TrimExcess();
				try {
					// prepare the json writer.
					writer.Write('[');

					// reuse the object dynamic as rendering container.
					dynamic item = new Core.DynamicObject();

					// loop through all the rows until we have less them what we need
					bool first = true;
					var count = rows.Count;
					// max counts visible rows written, not indexes scanned. With firstIndex 10 and
					// lastIndex 69, up to 60 visible rows are sent starting at index 10, and
					// hidden rows are skipped, so the scan can run past lastIndex.
					for (int i = firstIndex, max = lastIndex - firstIndex + 1
						; i < count && max > 0 && !dataGrid.IsDisposed
						; i++) {
						// check if the row was deleted and exit
						if (i >= rows.Count)
							break;

						var row = rows[i];
						if (row.Visible) {
							try {
								// clear the rendering container and render the data into it.
								item.Clear();
								// If Render throws, the error is logged and the partly filled item
								// is still written, so the row keeps its place in the array.
								row.Render(item);

							} catch (Exception ex) {
								Core.LogManager.Log(ex);
							}

							// write separators.
							if (!first)
								writer.Write(',');

							// write out the JSON
							--max;
							first = false;
							writer.Write(Core.WisejSerializer.Serialize(item, Core.WisejSerializerOptions.CamelCase));
						}
					}
				} catch (Exception ex) {
					// just log the exception, cannot act on it - data is sent to the client already.
					Core.LogManager.Log(ex);
				} finally {
					// The closing bracket is always written, so the output stays a complete JSON
					// array even after a failure.
					writer.Write(']');
					dataGrid.InDataRead = false;
				}
				return true;
            }
		}
	}
}
