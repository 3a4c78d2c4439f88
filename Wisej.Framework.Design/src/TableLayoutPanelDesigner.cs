using System.ComponentModel;
using System.ComponentModel.Design;
using Wisej.Web;

namespace Wisej.Design
{
	/// <summary>
	/// Designer for the TableLayoutPanel. The row and column styles editor changes the styles through it.
	/// </summary>
	internal class TableLayoutPanelDesigner : PanelDesigner
	{
		private int ensureSuspendCount;

		private TableLayoutPanel Table
		{
			get { return (TableLayoutPanel)this.Control; }
		}

		/// <summary>
		/// Stops adding default styles for the rows and columns that have none.
		/// </summary>
		internal void SuspendEnsureAvailableStyles()
		{
			this.ensureSuspendCount++;
		}

		/// <summary>
		/// Resumes adding default styles; when <paramref name="performEnsure"/> is true, adds them now.
		/// </summary>
		internal void ResumeEnsureAvailableStyles(bool performEnsure)
		{
			if (this.ensureSuspendCount > 0)
				this.ensureSuspendCount--;

			if (performEnsure && this.ensureSuspendCount == 0)
				EnsureAvailableStyles();
		}

		/// <summary>
		/// Replaces the row or column styles and sets the row or column count to the number of styles.
		/// </summary>
		internal void SetStyles(bool isRowStyles, TableLayoutStyle[] styles)
		{
			var table = this.Table;
			var name = isRowStyles ? "RowStyles" : "ColumnStyles";
			var collection = isRowStyles ? (TableLayoutStyleCollection)table.RowStyles : table.ColumnStyles;

			ChangeProperty(name, () => {
				collection.Clear();
				foreach (var style in styles)
					collection.Add(style);
			});

			if (styles.Length > 0)
				SetCount(isRowStyles, styles.Length);
		}

		/// <summary>
		/// Removes the style from the row or column styles.
		/// </summary>
		internal void RemoveStyle(TableLayoutStyle style)
		{
			var table = this.Table;
			var isRowStyle = style is RowStyle;
			System.Collections.IList collection = isRowStyle ? (TableLayoutStyleCollection)table.RowStyles : table.ColumnStyles;
			if (!collection.Contains(style))
				return;

			ChangeProperty(isRowStyle ? "RowStyles" : "ColumnStyles", () => collection.Remove(style));
		}

		/// <summary>
		/// Moves the controls in the row or column at <paramref name="fromIndex"/> to <paramref name="toIndex"/>
		/// and the other way round, following the style that was moved.
		/// </summary>
		internal void MoveStyle(bool isRowStyles, int fromIndex, int toIndex)
		{
			var table = this.Table;
			var name = isRowStyles ? "Row" : "Column";
			foreach (Control child in table.Controls)
			{
				var index = isRowStyles ? table.GetRow(child) : table.GetColumn(child);
				int newIndex;
				if (index == fromIndex)
					newIndex = toIndex;
				else if (index == toIndex)
					newIndex = fromIndex;
				else
					continue;

				var property = TypeDescriptor.GetProperties(child)[name];
				if (property != null)
					property.SetValue(child, newIndex);
				else if (isRowStyles)
					table.SetRow(child, newIndex);
				else
					table.SetColumn(child, newIndex);
			}
		}

		/// <summary>
		/// Adds a default style for each row and column that has none.
		/// </summary>
		private void EnsureAvailableStyles()
		{
			var table = this.Table;
			if (table.ColumnStyles.Count < table.ColumnCount)
			{
				ChangeProperty("ColumnStyles", () => {
					while (table.ColumnStyles.Count < table.ColumnCount)
						table.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20));
				});
			}
			if (table.RowStyles.Count < table.RowCount)
			{
				ChangeProperty("RowStyles", () => {
					while (table.RowStyles.Count < table.RowCount)
						table.RowStyles.Add(new RowStyle(SizeType.Absolute, 20));
				});
			}
		}

		private void SetCount(bool isRowStyles, int count)
		{
			var property = TypeDescriptor.GetProperties(this.Component)[isRowStyles ? "RowCount" : "ColumnCount"];
			if (property != null && (int)property.GetValue(this.Component) != count)
				property.SetValue(this.Component, count);
		}

		/// <summary>
		/// Runs the change between the component change notifications, so that it is serialized and undone.
		/// </summary>
		private void ChangeProperty(string name, System.Action change)
		{
			var property = TypeDescriptor.GetProperties(this.Component)[name];
			var changeService = (IComponentChangeService)GetService(typeof(IComponentChangeService));
			changeService?.OnComponentChanging(this.Component, property);
			change();
			changeService?.OnComponentChanged(this.Component, property, null, null);
		}
	}
}
