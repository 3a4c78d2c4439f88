namespace Wisej.Core
{
	/// <summary>
	/// Two values sent to the client together.
	/// </summary>
	internal class Pair<T1, T2>
	{
		public Pair(T1 first, T2 second)
		{
			this.First = first;
			this.Second = second;
		}

		public T1 First { get; }

		public T2 Second { get; }
	}
}
