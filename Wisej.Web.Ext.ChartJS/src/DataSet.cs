using System;
using System.Collections.ObjectModel;

namespace Wisej.Web.Ext.ChartJS
{
	/// <summary>
	/// A named series of values drawn by a <see cref="ChartJS"/> chart.
	/// </summary>
	public class DataSet
	{
		/// <summary>
		/// Creates a data set named <paramref name="label"/>.
		/// </summary>
		public DataSet(string label)
		{
			this.Label = label;
		}

		/// <summary>
		/// Gets the name of the data set.
		/// </summary>
		public string Label { get; }

		/// <summary>
		/// Gets or sets the values of the data set, one for each label of the chart.
		/// </summary>
		public Array Data { get; set; }
	}

	/// <summary>
	/// The data sets of a <see cref="ChartJS"/> chart.
	/// </summary>
	public class DataSetCollection : Collection<DataSet>
	{
		private readonly ChartJS _owner;

		internal DataSetCollection(ChartJS owner)
		{
			_owner = owner;
		}

		/// <summary>
		/// Adds a new data set named <paramref name="label"/> and returns it.
		/// </summary>
		public DataSet Add(string label)
		{
			var dataSet = new DataSet(label);
			Add(dataSet);
			return dataSet;
		}

		internal DataSet[] ToArray()
		{
			var list = new DataSet[Count];
			CopyTo(list, 0);
			return list;
		}

		protected override void InsertItem(int index, DataSet item)
		{
			base.InsertItem(index, item);
			_owner.Update();
		}
	}
}
