using System.IO;

namespace Wisej.Core
{
	/// <summary>
	/// Holds a single value and serializes as the value itself.
	/// </summary>
	internal class Boxed<T> : IWisejSerializable
	{
		public Boxed(T value)
		{
			this.Value = value;
		}

		public T Value { get; }

		bool IWisejSerializable.Serialize(TextWriter writer, WisejSerializerOptions options)
		{
			writer.Write(WisejSerializer.Serialize(this.Value, options));
			return true;
		}
	}
}
