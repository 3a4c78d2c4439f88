using System;
using System.Drawing;
using System.Drawing.Imaging;
using Wisej.Core;

namespace Wisej.Web {
	/// <summary>
	/// Displays data in a customizable grid: the cells painted on the server by the CellPaint event.
	/// </summary>
	public partial class DataGridView : IWisejHandler {

		/// <summary>
		/// The painted cells are images: they are not compressed.
		/// </summary>
		bool IWisejHandler.Compress => false;

		/// <summary>
		/// Returns the image of the cell requested by the url of <see cref="DataGridViewCell.GetUserPaintCellUrl"/>:
		/// "c" is the column index and "r" the row index (-1 for the column header).
		/// </summary>
		void IWisejHandler.ProcessRequest(HttpContext context) {
			var request = context.Request;
			var response = context.Response;

			if (!int.TryParse(request["c"], out var columnIndex) || !int.TryParse(request["r"], out var rowIndex))
				return;

			if (!IsValidColumn(columnIndex) || (rowIndex != -1 && !IsValidRow(rowIndex)))
				return;

			var column = this.Columns[columnIndex];
			var width = Math.Max(1, column.Width);
			var height = Math.Max(1, rowIndex == -1 ? this.ColumnHeadersHeight : this.Rows[rowIndex].Height);

			using (var image = new Bitmap(width, height)) {
				using (var g = Graphics.FromImage(image)) {
					OnCellPaint(new DataGridViewCellPaintEventArgs(columnIndex, rowIndex, g, new Rectangle(0, 0, width, height)));
				}

				response.ContentType = "image/png";
				response.AppendHeader("Cache-Control", "no-cache");
				response.TransmitImage(image, ImageFormat.Png);
			}
		}
	}
}
