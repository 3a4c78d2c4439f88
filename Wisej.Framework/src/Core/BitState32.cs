namespace Wisej.Core
{
	/// <summary>
	/// 32 boolean flags stored in one integer. The indexer reads true when any bit
	/// of the mask is set and sets or clears all the bits of the mask.
	/// </summary>
	internal struct BitState32
	{
		private uint data;

		public bool this[uint mask]
		{
			get { return (this.data & mask) != 0; }
			set
			{
				if (value)
					this.data |= mask;
				else
					this.data &= ~mask;
			}
		}

		public bool this[int mask]
		{
			get { return this[unchecked((uint)mask)]; }
			set { this[unchecked((uint)mask)] = value; }
		}

		/// <summary>
		/// True when no flag is set.
		/// </summary>
		public bool IsEmpty
		{
			get { return this.data == 0; }
		}
	}
}
