/*
 * Lets a type write itself to a TextWriter under the given serializer option flags.
 */
using System.IO;

namespace Wisej.Core {
	public interface IWisejSerializable {
		bool Serialize(TextWriter writer, WisejSerializerOptions options);
	}
}
