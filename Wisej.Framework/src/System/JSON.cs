using System.IO;
using Wisej.Core;

namespace System
{
	/// <summary>
	/// Wrapper class around the Wisej.Core JSON serializer to provide JSON conversion facilities.
	/// </summary>
	[ApiCategory("Extensions")]
	public static class JSON
	{
		/// <summary>
		/// Serializes an object to a JSON string.
		/// </summary>
		public static string ToJSON(this object obj, bool formatted = true)
		{
			return JSON.Stringify(obj, formatted);
		}

		/// <summary>
		/// Serializes an object to a JSON string.
		/// </summary>
		public static string ToJSON(this object obj, WisejSerializerOptions options)
		{
			return JSON.Stringify(obj, options);
		}

		/// <summary>
		/// Serializes an object to a JSON string.
		/// </summary>
		/// <param name="obj">The object to serialize.</param>
		public static string Stringify(object obj, bool formatted = true)
		{
			// A null object gives null, not the JSON text "null".
			if (obj is null)
				return null;

			// The flag chooses between the Formatted and None option sets. For other combinations,
			// use the overload that takes options.
			return WisejSerializer.Serialize(obj, formatted ? WisejSerializerOptions.Formatted : WisejSerializerOptions.None);
		}

		/// <summary>
		/// Serializes an object to a JSON string.
		/// </summary>
		/// <param name="obj">The object to serialize.</param>
		/// <param name="options">The serialization options.</param>
		public static string Stringify(object obj, WisejSerializerOptions options)
		{
			if (obj is null)
				return null;

			return WisejSerializer.Serialize(obj, options);
		}

		/// <summary>
		/// Parses an object from a JSON string.
		/// </summary>
		public static object Parse(string json)
		{
			if (json is null)
				return null;

			// An empty string is treated like null, so the serializer never parses empty input.
			if (json == string.Empty)
				return null;

			return WisejSerializer.Parse(json);
		}

		/// <summary>
		/// Parses an object from a stream that represents a serialized JSON string.
		/// </summary>
		public static object Parse(Stream stream)
		{
			// Only a null stream is caught here. An empty stream goes on to the serializer.
			if (stream is null)
				return null;

			return WisejSerializer.Parse(stream);
		}
	}
}
