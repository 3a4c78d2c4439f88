namespace Wisej.Core
{
	/// <summary>
	/// 64 boolean flags stored in one integer. The indexer reads true when any bit
	/// of the mask is set and sets or clears all the bits of the mask.
	/// </summary>
	internal struct BitState64
	{
		private ulong data;

		public bool this[ulong mask]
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

		public bool this[long mask]
		{
			get { return this[unchecked((ulong)mask)]; }
			set { this[unchecked((ulong)mask)] = value; }
		}
	}
}
