using System;
using System.Text;
using Wisej.Base;

namespace Wisej.Web
{
	public partial class DataRepeater
	{
		/// <summary>
		/// A collection of <see cref="Control" /> objects that are the child controls of a <see cref="DataRepeaterItem" />.
		/// </summary>
		internal class DataRepeaterControlCollection : Control.ControlCollection
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="DataRepeaterControlCollection" /> class.
			/// </summary>
			/// <param name="owner">The owner.</param>
			public DataRepeaterControlCollection(Control owner) : base(owner)
			{
			}

			/// <summary>
			/// Adds the specified <see cref="Control" /> to the collection.
			/// </summary>
			/// <param name="value">The <see cref="Control" /> to add.</param>
			/// <exception cref="ArgumentException">When the <paramref name="value" /> is not a <see cref="DataRepeaterItem" />.</exception>
			public override void Add(Control value)
			{
				// Only DataRepeaterItem panels may be placed directly in the repeater; any other
				// control throws.
				if (!(value is DataRepeaterItem))
				{
					throw new ArgumentException(SR.GetString("DataRepeaterArgumentExceptionCannotAddControlToDataRepeater"));
				}
				base.Add(value);
			}
		}

	}
}
