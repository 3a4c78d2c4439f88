using Wisej.Core;

namespace System {

	/// <summary>
	/// Implements the static System.Json class to parse and create JSON data.
	/// </summary>
	public static class JSON {

		/// <summary>
		/// Converts a .NET object to its JSON notation.
		/// </summary>
		/// <param name="obj">The .NET object to convert.</param>
		/// <param name="formatted">True to format the JSON string for readable viewing.</param>
		/// <returns></returns>
		public static string ToJSON(this object obj, bool formatted = true) {

			// Extension on any object, so it can be called on a null reference; Stringify then
			// throws ArgumentNullException.
			return Stringify(obj, formatted);
		}

		/// <summary>
		/// Converts a .NET object to its JSON notation.
		/// </summary>
		/// <param name="obj">The .NET object to convert.</param>
		/// <param name="formatted">True to format the JSON string for readable viewing.</param>
		/// <returns></returns>
		public static string Stringify(object obj, bool formatted = true) {
			if (obj == null) {
				// Null is rejected here rather than serialized.
				throw new ArgumentNullException("obj");
			}

			// The formatted flag only picks the serializer options. Formatted output is indented;
			// None output has no extra whitespace.
			return WisejSerializer.Serialize(obj, formatted ? WisejSerializerOptions.Formatted : WisejSerializerOptions.None);
		}

		/// <summary>
		/// Parses a JSON string and converts it to a JsonObject or a JsonArray.
		/// 
		/// If the input string is an empty string, returns a null.
		/// </summary>
		/// <param name="json">A JSON strings.</param>
		/// <returns>An instance of a JsonObject or a JsonArray.</returns>
		public static object Parse(string json) {
			if (json == null) {
				// Null throws, while an empty string returns null.
				throw new ArgumentNullException("json");
			}

			// Only an exactly empty string takes this shortcut. Whitespace-only text still goes to
			// the parser.
			if (json == string.Empty) {
				return null;
			}

			return WisejSerializer.Parse(json);
		}

		/// <summary>
		/// Parses a JSON string and converts it to a JsonObject or a JsonArray.
		/// </summary>
		/// <param name="stream">Stream containing the JSON data.</param>
		/// <returns>An instance of a JsonObject or a JsonArray.</returns>
		public static object Parse(IO.Stream stream) {
			if (stream == null) {
				throw new ArgumentNullException("stream");
			}

			return WisejSerializer.Parse(stream);
		}
	}
}
