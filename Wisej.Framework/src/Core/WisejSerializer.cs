using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Wisej.Core
{
	/// <summary>
	/// Provides JSON serialization.
	/// </summary>
	[ApiCategory("General")]
	public static class WisejSerializer
	{
		private const char INVALID_CHAR = '�'; // 0xFFFD

		private static readonly System.Globalization.CultureInfo InvariantCulture;
		private const string DOUBLE_FORMAT = "0.0################";

		[ThreadStatic]
		private static StringBuilder _tokenStringBuilder;
		private static readonly ConcurrentDictionary<Type, FieldInfo[]> _fieldCache = new ConcurrentDictionary<Type, FieldInfo[]>();
		private static readonly ConcurrentDictionary<Type, PropertyInfo[]> _propertyCache = new ConcurrentDictionary<Type, PropertyInfo[]>();
		private static readonly ConcurrentDictionary<Type, PropertyDescriptorCollection> _pdCache = new ConcurrentDictionary<Type, PropertyDescriptorCollection>();

		/// <summary>
		/// Initializes the <see cref="WisejSerializer"/> class.
		/// </summary>
		static WisejSerializer()
		{
			InvariantCulture = (System.Globalization.CultureInfo)System.Globalization.CultureInfo.InvariantCulture.Clone();
			InvariantCulture.NumberFormat.NaNSymbol = "null";
			InvariantCulture.NumberFormat.NegativeInfinitySymbol = "null";
			InvariantCulture.NumberFormat.PositiveInfinitySymbol = "null";
		}


		#region Internal Serializer


		/// <summary>
		/// Serializes a value using a JsonWriter.
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		private static string SerializeInternal(object value, WisejSerializerOptions options)
		{
			using (var jsonWriter = new JsonWriter(options))
			{
				SerializeValue(jsonWriter, value);
				jsonWriter.Flush();

				return jsonWriter.ToString();
			}
		}

		/// <summary>
		/// Serializes an IWisejSerializable object.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="value"></param>
		private static bool SerializeIWisejSerializable(JsonWriter writer, IWisejSerializable value)
		{
			using (var jsonWriter = new JsonWriter(writer.Options))
			{
				try
				{
					// give the object the chance to serialize itself.
					bool result = value.Serialize(jsonWriter, writer.Options);

					if (result)
					{
						jsonWriter.Flush();

						writer.Write(jsonWriter.ToString());
					}

					return result;
				}
				catch
				{
					// this can fail if the object doesn't return a valid json object.
					writer.Write("null");
					throw;
				}
			}
		}

		private static void SerializeObject(JsonWriter writer, object value)
		{
			if (value == null)
			{
				writer.Write("{}");
				return;
			}

			WriteBeginObject(writer);

			var addPrefix = true;

			if (value is DynamicObject dynain)
			{
				foreach (var member in dynain)
				{
					if (member.Name == null)
						break;

					if (SerializeField(writer, member.Name, member.Value, addPrefix, false))
						addPrefix = false;
				}
			}
			else
			{
				var type = value.GetType();

				// field serialization.
				var fields = GetFieldsFromCache(type);
				foreach (var field in fields)
				{
					if (SerializeField(writer, field.Name, field.GetValue(value), addPrefix, false))
						addPrefix = false;
				}

				// property descriptors are needed only to skip default values.
				var descriptors = writer.IgnoreDefaults ? GetPropertyDescriptorsFromCache(value) : null;

				foreach (var property in GetPropertiesFromCache(type))
				{
					if (writer.IgnoreDefaults)
					{
						var descriptor = descriptors[property.Name];
						if (descriptor != null && !descriptor.ShouldSerializeValue(value))
							continue;
					}

					if (SerializeField(writer, property.Name, property.GetValue(value), addPrefix, false))
						addPrefix = false;
				}
			}

			WriteEndObject(writer, !addPrefix);
		}

		private static bool SerializeField(JsonWriter writer, string name, object value, bool first, bool preserveCase = false)
		{
			if (writer.IgnoreNulls)
			{
				if (value == null || Convert.IsDBNull(value))
					return false;
			}

			if (!first)
			{
				writer.Write(',');
				if (writer.Formatted)
					writer.WriteNewLine();
			}

			if (writer.Formatted)
				writer.WriteTabs();

			writer.Write('"');

			if (preserveCase)
				writer.Write(name);
			else
				writer.WriteFieldName(name);

			writer.Write("\":");

			if (writer.Formatted)
				writer.Write(' ');

			SerializeValue(writer, value);

			return true;
		}

		private static void SerializeDictionary(JsonWriter writer, IEnumerable dictionary)
		{
			var enumerator = dictionary.GetEnumerator();
			if (enumerator == null)
			{
				writer.Write("null");
				return;
			}

			var first = true;
			writer.Write('{');

			while (enumerator.MoveNext())
			{
				dynamic entry = enumerator.Current;
				if (entry.Key is String key)
				{
					if (first && writer.Formatted)
					{
						writer.WriteNewLine();
					}

					if (SerializeField(writer, key, entry.Value, first, true))
						first = false;
				}
			}

			writer.Write('}');
		}

		private static void SerializeDictionary(JsonWriter writer, IDictionary dictionary)
		{
			var enumerator = dictionary.GetEnumerator();
			if (enumerator == null)
			{
				writer.Write("null");
				return;
			}

			var first = true;
			writer.Write('{');

			while (enumerator.MoveNext())
			{
				var entry = (DictionaryEntry)enumerator.Current;
				if (entry.Key is String key)
				{
					if (first && writer.Formatted)
					{
						writer.WriteNewLine();
					}

					if (SerializeField(writer, key, entry.Value, first, true))
						first = false;
				}
			}

			writer.Write('}');
		}

		private static void SerializeEnumerable(JsonWriter writer, IEnumerable list)
		{
			var enumerator = list.GetEnumerator();
			if (enumerator == null)
			{
				writer.Write("null");
				return;
			}

			var first = true;
			bool wrap = writer.Formatted && ((list is ICollection && ((ICollection)list).Count > 4));

			if (wrap && writer.Formatted)
			{
				writer.WriteNewLine();
				writer.WriteTabs();
				writer.Indent++;
			}

			writer.Write('[');

			if (!wrap && writer.Formatted)
				writer.Write(' ');

			if (wrap && writer.Formatted)
			{
				writer.WriteNewLine();
				writer.WriteTabs();
			}

			while (enumerator.MoveNext())
			{
				var value = enumerator.Current;

				if (!first)
				{
					writer.Write(',');

					if (writer.Formatted)
					{
						if (wrap)
						{
							writer.WriteNewLine();
							writer.WriteTabs();
						}
						else
						{
							writer.Write(' ');
						}
					}
				}

				first = false;
				SerializeValue(writer, value);
			}

			if (wrap && writer.Formatted)
			{
				writer.Indent--;
				writer.WriteNewLine();
				writer.WriteTabs();
			}

			if (!wrap && writer.Formatted)
				writer.Write(' ');

			writer.Write(']');
		}

		/// <summary>
		/// Serializes a value to a JSON token and literal.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="value"></param>
		private static void SerializeValue(JsonWriter writer, object value)
		{
			// null and DBNull
			if (value == null || Convert.IsDBNull(value))
			{
				writer.Write("null");
				return;
			}

			// strings need conversion.
			if (value is String str)
			{
				writer.Write('"');
				WriteStringValue(writer, str);
				writer.Write('"');
				return;
			}

			var type = value.GetType();
			if (type.IsPrimitive && !type.IsEnum)
			{
				switch (Type.GetTypeCode(type))
				{
					case TypeCode.Char:

						writer.Write('"');
						WriteStringValue(writer, Convert.ToString(value, InvariantCulture));
						writer.Write('"');
						return;

					case TypeCode.Boolean:

						writer.Write((bool)value ? "true" : "false");
						return;

					case TypeCode.Double:

						if (writer.Options.HasFlag(WisejSerializerOptions.PreserveDecimal))
						{
							writer.Write(((double)value).ToString(DOUBLE_FORMAT, InvariantCulture));
							return;
						}
						else
						{
							writer.Write(Convert.ToString(value, InvariantCulture));
							return;
						}

					case TypeCode.Single:

						if (writer.Options.HasFlag(WisejSerializerOptions.PreserveDecimal))
						{
							writer.Write(((float)value).ToString(DOUBLE_FORMAT, InvariantCulture));
							return;
						}
						else
						{
							writer.Write(Convert.ToString(value, InvariantCulture));
							return;
						}

					case TypeCode.SByte:
					case TypeCode.Byte:
					case TypeCode.Int16:
					case TypeCode.UInt16:
					case TypeCode.Int32:
					case TypeCode.UInt32:
					case TypeCode.Int64:
					case TypeCode.UInt64:
						writer.Write(((IFormattable)value).ToString(null, InvariantCulture));
						return;

					default:
						writer.Write(Convert.ToString(value, InvariantCulture));
						return;
				}
			}
			else
			{
				// check for serialization options.
				if (writer.UseOptionsAttribute)
				{
					var att = WisejSerializerOptionsAttribute.GetOptions(value);

					// apply the precednce rules when the Options attribute is set
					// and different from the current writer options.
					if (att != null && att.Options != writer.Options)
					{
						writer = new JsonWriter(writer, att.Options | WisejSerializerOptions.UseOptionsAttribute);
					}
				}
			}

			// enum.
			if (type.IsEnum)
			{
				str = value.ToString();

				writer.Write('"');
				writer.WriteFieldName(str);
				writer.Write('"');
				return;
			}

			// serialize common value types.
			if (type.IsValueType)
			{
				// convert TimeSpans to DateTimes.
				if (type == typeof(TimeSpan))
				{
					try
					{
						type = typeof(DateTime);
						var ts = (TimeSpan)value;
						value = new DateTime(1970, 1, 1, ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds);
					}
					catch
					{
						writer.Write("null");
						return;
					}
				}

				if (type == typeof(DateTime))
				{
					writer.Write('"');
					var date = (DateTime)value;
					writer.Write(date.ToString("yyyy-MM-ddTHH:mm:ss.fff", InvariantCulture));
					writer.Write('"');
					return;
				}

				if (type == typeof(decimal))
				{
					if (writer.Options.HasFlag(WisejSerializerOptions.PreserveDecimal))
					{
						writer.Write(((decimal)value).ToString(DOUBLE_FORMAT, InvariantCulture));
					}
					else
					{
						writer.Write(Convert.ToString(value, InvariantCulture));
					}
					return;
				}

				if (type == typeof(Guid))
				{
					writer.Write('"');
					writer.Write(((Guid)value).ToString());
					writer.Write('"');
					return;
				}

				if (type == typeof(Size))
				{
					var size = (Size)value;
					writer.Write("{\"width\":");
					writer.Write(size.Width);

					writer.Write(',');
					if (writer.Formatted)
						writer.Write(' ');

					writer.Write("\"height\":");
					writer.Write(size.Height);

					writer.Write('}');
					return;
				}

				if (type == typeof(Point))
				{
					var point = (Point)value;
					writer.Write("{\"x\":");
					writer.Write(point.X);

					writer.Write(',');
					if (writer.Formatted)
						writer.Write(' ');

					writer.Write("\"y\":");
					writer.Write(point.Y);

					writer.Write('}');
					return;
				}

				if (type == typeof(Rectangle))
				{
					var rect = (Rectangle)value;
					writer.Write("{\"x\":");
					writer.Write(rect.X);

					writer.Write(',');
					if (writer.Formatted)
						writer.Write(' ');

					writer.Write("\"y\":");
					writer.Write(rect.Y);

					writer.Write(',');
					if (writer.Formatted)
						writer.Write(' ');

					writer.Write("\"width\":");
					writer.Write(rect.Width);

					writer.Write(',');
					if (writer.Formatted)
						writer.Write(' ');

					writer.Write("\"height\":");
					writer.Write(rect.Height);

					writer.Write('}');
					return;
				}

				if (type == typeof(Color))
				{
					var color = (Color)value;
					if (color.IsEmpty)
					{
						writer.Write("null");
						return;
					}

					writer.Write('"');
					writer.Write(TranslateColor(color));
					writer.Write('"');
					return;
				}

				if (type == typeof(IntPtr))
				{
					var ptr = (IntPtr)value;
					writer.Write(ptr.ToInt64());
					return;
				}

				// check if the value can serialize itself.
				if (value is IWisejSerializable serializable
					&& SerializeIWisejSerializable(writer, serializable))
				{
					return;
				}

				// generic serialization, all remaining public properties and fields.
				SerializeObject(writer, value);
				return;
			}
			else
			{
				// dynamic objects are serialized as plain objects.
				if (value is DynamicObject)
				{
					SerializeObject(writer, value);
					return;
				}

				// check if the value can serialize itself.
				if (value is IWisejSerializable serializable
					&& SerializeIWisejSerializable(writer, serializable))
				{
					return;
				}

				// serialize byte array.
				if (value is byte[] ba)
				{
					SerializeByteArray(writer, ba);
					return;
				}

				// serialize DataSet.
				if (value is DataSet ds)
				{
					SerializeDataSet(writer, ds);
					return;
				}

				// serialize DataTable.
				if (value is DataTable dt)
				{
					SerializeDataTable(writer, dt);
					return;
				}

				// serialize DataRow.
				if (value is DataRow row)
				{
					SerializeDataRow(writer, row);
					return;
				}

				// duck types for standard collections.
				if (value is IDictionary dict)
				{
					SerializeDictionary(writer, dict);
					return;
				}

				// serialize dictionaries.
				if (value is System.Dynamic.ExpandoObject eo)
				{
					SerializeDictionary(writer, (IEnumerable)eo);
					return;
				}

				// serialize other dictionaries.
				if (value is IEnumerable ie && IsGenericIDictionary(type))
				{
					SerializeDictionary(writer, ie);
					return;
				}

				// serialize all enumerables.
				if (value is IEnumerable arr)
				{
					SerializeEnumerable(writer, arr);
					return;
				}

				// serialize images to a base64 string.
				if (value is Image image)
				{
					writer.Write('"');
					writer.Write(ResourceManager.GetImageBase64(image));
					writer.Write('"');
					return;
				}

				// serialize fonts.
				if (value is Font font)
				{
					SerializeValue(writer, TranslateFont(font));
					return;
				}
			}

			// generic serialization.
			SerializeObject(writer, value);
		}

		private static bool IsGenericIDictionary(Type type)
		{
			if (type == null)
				return false;

			// generic dictionary
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(IDictionary<,>))
				return true;

			// interface check
			foreach (var iface in type.GetInterfaces())
			{
				if (iface.IsGenericType && iface.GetGenericTypeDefinition() == typeof(IDictionary<,>))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Serializes a byte[] to a base64 encoded string.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="value"></param>
		private static void SerializeByteArray(JsonWriter writer, byte[] value)
		{
			writer.Write('"');
			writer.Write(Convert.ToBase64String(value));
			writer.Write('"');
		}

		/// <summary>
		/// Serializes a <see cref="DataSet"/> object.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="dataSet"></param>
		private static void SerializeDataSet(JsonWriter writer, DataSet dataSet)
		{
			WriteBeginObject(writer);

			var first = true;

			var tables = dataSet.Tables;
			foreach (DataTable table in tables)
			{
				if (SerializeField(writer, table.TableName, table, first, true))
					first = false;

			}

			WriteEndObject(writer, !first);
		}

		/// <summary>
		/// Serializes a <see cref="DataTable"/> object.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="dataTable"></param>
		private static void SerializeDataTable(JsonWriter writer, DataTable dataTable)
		{
			var rows = dataTable.Rows;

			SerializeEnumerable(writer, rows);
		}

		/// <summary>
		/// Serializes a <see cref="DataRow"/> object.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="dataRow"></param>
		private static void SerializeDataRow(JsonWriter writer, DataRow dataRow)
		{
			var dt = dataRow.Table;
			if (dt != null)
			{
				WriteBeginObject(writer);

				var first = true;
				var rowVal = dataRow.ItemArray;
				var columns = dt.Columns;
				for (int ct = 0, l = columns.Count; ct < l; ct++)
				{
					if (SerializeField(writer, columns[ct].ColumnName, rowVal[ct], first, true))
						first = false;

				}

				WriteEndObject(writer, !first);
			}
			else
			{
				SerializeEnumerable(writer, dataRow.ItemArray);
			}
		}

		/// <summary>
		/// Writes the string escaping all quotes and control chars.
		/// </summary>
		/// <param name="writer"></param>
		/// <param name="value"></param>
		private static void WriteStringValue(JsonWriter writer, string value)
		{
			if (string.IsNullOrEmpty(value))
				return;

			for (int ct = 0; ct < value.Length; ct++)
			{
				var c = value[ct];

				if (c < 32)
				{
					writer.Write("\\u");
					writer.Write(((int)c).ToString("x4"));
					continue;
				}

				if (c == 0x2028 || c == 0x2029)
				{
					writer.Write("\\u");
					writer.Write(((int)c).ToString("x4"));
					continue;
				}

				switch (c)
				{
					case '\b':
						writer.Write("\\b");
						continue;

					case '\f':
						writer.Write("\\f");
						continue;

					case '\n':
						writer.Write("\\n");
						continue;

					case '\r':
						writer.Write("\\r");
						continue;

					case '\t':
						writer.Write("\\t");
						continue;

					case '\"':
						writer.Write("\\\"");
						continue;

					case '\\':
						writer.Write("\\\\");
						continue;
				}

				writer.Write(c);
			}
		}

		private static void WriteBeginObject(JsonWriter writer)
		{
			writer.Write('{');
			if (writer.Formatted)
			{
				writer.WriteNewLine();
				writer.Indent++;
			}
		}

		private static void WriteEndObject(JsonWriter writer, bool wrap)
		{
			if (writer.Formatted)
			{
				writer.Indent--;

				if (wrap)
					writer.WriteNewLine();

				writer.WriteTabs();
			}
			writer.Write('}');
		}

		/// <summary>
		/// Returns the hex color or a named color if it is a CSS color or the rgb components comma separated.
		/// </summary>
		/// <param name="color"></param>
		/// <returns></returns>
		private static string TranslateColor(Color color)
		{
			if (color.IsEmpty)
				return null;

			// theme color.
			if (ClientThemeReader.IsThemeColor(color))
				return color.Name.Substring(1);

			// system color.
			if (color.IsSystemColor)
			{
				var name = color.Name;
				if (name != null && name.Length > 0)
					name = char.ToLowerInvariant(name[0]) + name.Substring(1);

				return name;
			}

			// lowercase named color.
			if (color.IsNamedColor)
				return color.Name.ToLowerInvariant();

			// hex or rgba color.
			if (color.A == 255)
				return ColorTranslator.ToHtml(color);

			return $"rgba({color.R},{color.G},{color.B},{Math.Round(color.A / 255d, 2).ToString("0.##", InvariantCulture)})";
		}

		private static string GetOriginalFontName(Font font)
		{
			string name = font?.OriginalFontName;

			// return quickly when it's empty.
			if (String.IsNullOrEmpty(name))
				return null;

			// keep only the first family name.
			int position = name.IndexOf(',');
			if (position >= 0)
			{
				// return the pure family name.
				return name.Substring(0, position);
			}
			else
				return name;
		}

		/// <summary>
		/// Translates a font to a theme font name, a system font name or an object describing the font.
		/// </summary>
		/// <param name="font"></param>
		/// <returns></returns>
		private static dynamic TranslateFont(Font font)
		{
			if (font == null)
				return null;

			// translate to css values.
			dynamic ret = null;
			string name = GetOriginalFontName(font) ?? font.Name;

			// CSS Font name always go first.
			if (ClientThemeReader.IsThemeFont(font))
			{
				name = name.Substring(1);
				return name;
			}

			if (font.IsSystemFont)
			{
				return font.SystemFontName.ToLowerInvariant();
			}

			ret = new DynamicObject(6);

			// add all fonts including the collection of fonts specified by the user,
			// the server will translate the names for the client.
			// when pure names are generated always output a string.
			ret.family = name.Split(new[] { ',' });

			ret.size = font.Unit == GraphicsUnit.Pixel ? font.Size : (font.Unit == GraphicsUnit.Point ? font.Size : font.SizeInPoints);
			ret.unit = font.Unit == GraphicsUnit.Pixel ? "px" : "pt";
			ret.bold = font.Bold;
			ret.italic = font.Italic;
			if (font.Underline || font.Strikeout)
				ret.decoration = ((font.Underline ? "underline " : "") + (font.Strikeout ? "line-through " : "")).Trim();

			return ret;
		}

		/// <summary>
		/// Compares two fonts for size, style, and whether they are the same object.
		/// </summary>
		/// <param name="font1"></param>
		/// <param name="font2"></param>
		/// <returns></returns>
		private static bool FontEquals(Font font1, Font font2)
		{
			// check against null and if two objects are identical handles system fonts too.
			// Font doesn't override equals
			if (font1 == null || font2 == null)
				return font1 == font2;

			// same object.
			if (font1 == font2)
				return true;

			return font1.Size == font2.Size
				&& font1.Unit == font2.Unit
				&& font1.Style == font2.Style
				&& GetOriginalFontName(font1) == GetOriginalFontName(font2)
				&& Equals(font1.FontFamily, font2.FontFamily);
		}

		#endregion

		#region Internal Parser


		/// <summary>
		/// Parses a JSON string into a DynamicObject.
		/// </summary>
		/// <param name="json"></param>
		/// <returns>The deserialized object.</returns>
		private static object ParseInternal(string json)
		{
			// no json.
			if (string.IsNullOrEmpty(json))
				return new DynamicObject();

			using (TextReader reader = new StringReader(json))
			{
				return ParseObject(reader);
			}

		}

		/// <summary>
		/// Parses a JSON stream into a DynamicObject.
		/// </summary>
		/// <param name="stream"></param>
		/// <returns>The deserialized object.</returns>
		private static object ParseInternal(Stream stream)
		{
			// no json.
			if (stream == null)
				return null;

			using (TextReader reader = new StreamReader(stream))
			{
				return ParseObject(reader);
			}
		}

		private static object ParseObject(TextReader reader)
		{
			string token = GetNextToken(reader);

			switch (token)
			{
				// object
				case "{":
					return ParseFields(reader);

				// array
				case "[":
					return ParseArray(reader);

				// literal
				case "null":
					return null;
			}

			// literal.
			try
			{
				string value = token + reader.ReadToEnd();
				return ParseValue(value);
			}
			catch
			{
				throw new Exception("Unexpected token: " + token + ". Looking for {.");
			}
		}

		private static object ParseValue(string value)
		{
			if (string.IsNullOrEmpty(value))
				return null;

			if (value.StartsWith("\"") || value.StartsWith("'"))
			{
				value = value.Substring(1, value.Length - 2);

				if (value.Length >= 23 && value[4] == '-' && value[7] == '-' && value[10] == 'T' && value[13] == ':' && value[16] == ':'
					&& DateTime.TryParse(value, DateTimeFormatInfo.InvariantInfo, System.Globalization.DateTimeStyles.None, out DateTime dt))
				{
					return dt;
				}
				return value;
			}
			else if (value == "true")
			{
				return true;
			}
			else if (value == "false")
			{
				return false;
			}
			else if (value == "null" || value == "undefined")
			{
				return null;
			}
			else if (int.TryParse(value, System.Globalization.NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out int intValue))
			{
				return intValue;
			}
			else if (long.TryParse(value, System.Globalization.NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out long longValue))
			{
				return longValue;
			}
			else if (double.TryParse(value, System.Globalization.NumberStyles.Float, NumberFormatInfo.InvariantInfo, out double doubleValue))
			{
				return doubleValue;
			}

			throw new Exception("Unexpected value: " + value);
		}

		private static DynamicObject ParseFields(TextReader reader)
		{
			var obj = new DynamicObject(32);
			string valueToken;

			while (true)
			{
				// comma or first field.
				var fieldToken = GetNextToken(reader);

				// skip commas.
				if (fieldToken == ",")
					continue;

				// end of the object.
				if (fieldToken == "}")
					return obj;

				// look for the colon after the field name.
				valueToken = GetNextToken(reader);

				// missing :
				if (valueToken != ":")
				{
					throw new Exception("Unexpected token: " + valueToken + ". Looking for :.");
				}

				// we have a field.
				if (fieldToken.StartsWith("\""))
					fieldToken = fieldToken.Substring(1, fieldToken.Length - 2);

				fieldToken = fieldToken.Trim();
				if (fieldToken.Length == 0)
					throw new Exception("Invalid field name: " + fieldToken + ".");

				// grab the value.
				object value = null;
				valueToken = GetNextToken(reader);
				switch (valueToken)
				{
					// object
					case "{":
						value = ParseFields(reader);
						break;

					// array
					case "[":
						value = ParseArray(reader);
						break;

					default:
						value = ParseValue(valueToken);
						break;
				}

				obj[fieldToken] = value;

				// next token could be a comma or }.
				valueToken = GetNextToken(reader);
				if (valueToken != ",")
					break;
			}

			if (valueToken == "}")
				return obj;

			throw new Exception("Unexpected token: " + valueToken + ". Looking for } or ,.");
		}

		private static Array ParseArray(TextReader reader)
		{
			var list = new ArrayList();

			string token;
			while (true)
			{
				token = GetNextToken(reader);
				switch (token)
				{
					case "]":
						return TypedArray(list);

					case "{":
						list.Add(ParseFields(reader));
						break;

					case "[":
						list.Add(ParseArray(reader));
						break;

					default:
						list.Add(ParseValue(token));
						break;
				}

				token = GetNextToken(reader);
				if (token != ",")
					break;
			}

			if (token == "]")
				return TypedArray(list);

			throw new Exception("Unexpected token: " + token + ". Looking for ] or ,.");
		}

		private static Array TypedArray(ArrayList list)
		{
			// empty arrays default to object[].
			if (list.Count == 0)
				return Array.Empty<object>();

			// determine the element type from the non-null items, promoting mixed numeric types.
			Type elementType = null;
			foreach (var item in list)
			{
				if (item == null) continue;

				if (elementType == null)
				{
					elementType = item.GetType();
				}
				else if (item.GetType() != elementType)
				{
					// if mixed types are numeric, promote to the most general numeric type.
					Type itemType = item.GetType();
					if (elementType.IsPrimitive && itemType.IsPrimitive)
					{
						// promote to the higher TypeCode if possible.
						if (Type.GetTypeCode(itemType) > Type.GetTypeCode(elementType))
						{
							elementType = itemType;
						}
						continue;
					}
					else
					{
						// mixed non-numeric -> use object[]
						elementType = null;
						break;
					}
				}
			}

			if (elementType != null)
			{
				try
				{
					// create a strongly-typed array
					var typed = Array.CreateInstance(elementType, list.Count);
					for (int i = 0; i < list.Count; i++)
					{
						typed.SetValue(Convert.ChangeType(list[i], elementType), i);
					}
					return typed;
				}
				catch
				{
					// fallback to object[] if conversion fails
				}
			}

			return list.ToArray();
		}

		/// <summary>
		/// Returns the next JSON token or literal from the reader.
		/// </summary>
		/// <param name="reader"></param>
		/// <returns></returns>
		private static string GetNextToken(TextReader reader)
		{
			var isQuoted = false;
			var isApostropheQuoted = false;
			var sb = GetStringBuilder();

			while (true)
			{
				var value = reader.Read();
				if (value == -1)
					break;

				switch ((char)value)
				{
					case '/':

						if (!isApostropheQuoted && !isQuoted)
						{
							var next = reader.Read();
							if (next == '/')
							{
								while (next != -1)
								{
									next = reader.Read();
									if (next == '\n')
										break;
								}
								continue;
							}

							if (next == '*')
							{
								var asterisk = false;
								while (next != -1)
								{
									next = reader.Read();

									if (asterisk && next == '/')
										break;

									asterisk = next == '*';
								}
								continue;
							}
						}
						break;

					case '\\':

						if (!isQuoted && !isApostropheQuoted)
						{
							throw new Exception("Unexpected char \\.");
						}

						value = reader.Read();
						switch ((char)value)
						{
							case 'r':
								value = '\r';
								break;

							case 'n':
								value = '\n';
								break;

							case 't':
								value = '\t';
								break;

							case 'b':
								value = '\b';
								break;

							case 'f':
								value = '\f';
								break;

							case 'u':
								var hex = new char[4];
								reader.ReadBlock(hex, 0, 4);
								value = int.Parse(new string(hex), NumberStyles.HexNumber, CultureInfo.InvariantCulture);
								break;

							default:
								value = (char)value;
								break;
						}

						break;

					case ',':
					case ':':
					case '[':
					case ']':
					case '{':
					case '}':

						if (!isApostropheQuoted && !isQuoted)
							return new string((char)value, 1);

						break;

					case '"':

						if (!isApostropheQuoted)
						{
							if (isQuoted)
							{
								sb.Append('"');
								return sb.ToString();
							}
							isQuoted = !isQuoted;
						}
						break;

					case '\'':

						if (!isQuoted)
						{
							if (isApostropheQuoted)
							{
								sb.Append("'");
								return sb.ToString();
							}
							isApostropheQuoted = !isApostropheQuoted;
						}
						break;

					default:

						if (!isApostropheQuoted && !isQuoted && !char.IsWhiteSpace((char)value))
						{
							while (value > -1)
							{
								sb.Append((char)value);

								char nextChar = (char)reader.Peek();

								switch (nextChar)
								{
									case ',':
									case ':':
									case ']':
									case '}':
										return sb.ToString().Trim();

									default:
										value = reader.Read();
										continue;
								}
							}
							return sb.ToString().Trim();
						}
						break;
				}

				if ((isApostropheQuoted || isQuoted) || !char.IsWhiteSpace((char)value))
					sb.Append((char)value);
			}

			var token = sb.ToString();
			sb.Clear();
			return token;
		}

		private static StringBuilder GetStringBuilder()
		{
			_tokenStringBuilder = _tokenStringBuilder ?? new StringBuilder();
			_tokenStringBuilder.Clear();

			return _tokenStringBuilder;
		}


		#endregion

		#region Public Serializer


		/// <summary>
		/// Serializes an object to a JSON string.
		/// </summary>
		/// <param name="value">The object to serialize.</param>
		/// <param name="options">Serialization options. By default, the library is initialized with <see cref="WisejSerializerOptions.CamelCase"/>.</param>
		/// <returns>A JSON string representation of the object.</returns>
		public static string Serialize(object value, WisejSerializerOptions options = WisejSerializerOptions.CamelCase)
		{
			if (value == null)
				return null;

			return SerializeInternal(value, options);
		}

		/// <summary>
		/// Parses a JSON string and converts it to a dynamic object.
		/// </summary>
		/// <param name="json">The JSON string to parse.</param>
		/// <returns>A dynamic object representing the JSON string.</returns>
		public static dynamic Parse(string json)
		{
			if (String.IsNullOrEmpty(json))
				return null;

			return ParseInternal(json);
		}

		/// <summary>
		/// Parses a JSON stream and converts it to a dynamic object.
		/// </summary>
		/// <param name="stream">The JSON stream to parse.</param>
		/// <returns>A dynamic object representing the JSON string.</returns>
		public static dynamic Parse(Stream stream)
		{
			if (stream == null)
				return null;

			return ParseInternal(stream);
		}


		#endregion

		#region Supporting Methods


		/// <summary>
		/// Returns a <see cref="PropertyDescriptorCollection"/> based on whether the object instance has instance-specific descriptor.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		private static PropertyDescriptorCollection GetPropertyDescriptorsFromCache(object obj)
		{
			if (HasInstanceSpecificDescriptor(obj))
				return TypeDescriptor.GetProperties(obj);

			return _pdCache.GetOrAdd(obj.GetType(), (t) => TypeDescriptor.GetProperties(t));
		}

		/// <summary>
		/// Return all the serializable fields from the cache or read them with reflection and cache them.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private static FieldInfo[] GetFieldsFromCache(Type type)
		{
			return _fieldCache.GetOrAdd(type, (t) =>
			{
				// group by name to avoid overrides, then select the first only.
				return t.GetFields(BindingFlags.Instance | BindingFlags.Public)
					.GroupBy(f => f.Name)
					.Select(g => g.First())
					.ToArray();
			});
		}

		/// <summary>
		/// Return all the serializable properties from the cache or read them with reflection and cache them.
		/// </summary>
		/// <param name="type"></param>
		/// <returns></returns>
		private static PropertyInfo[] GetPropertiesFromCache(Type type)
		{
			return _propertyCache.GetOrAdd(type, (t) =>
			{
				// group by name to avoid overrides, then select the first only.
				return t.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty)
					.Where(p => p.GetIndexParameters().Length == 0)
					.GroupBy(p => p.Name)
					.Select(g => g.First())
					.ToArray();
			});
		}

		private static bool HasInstanceSpecificDescriptor(object obj)
		{
			if (obj == null) return false;

			var provider = TypeDescriptor.GetProvider(obj);           // provider for the instance
			var typeProvider = TypeDescriptor.GetProvider(obj.GetType()); // provider for the type

			return !ReferenceEquals(provider, typeProvider); // different providers => instance-specific
		}

		#endregion

		/// <summary>
		/// Internal JSON Writer.
		/// </summary>
		private class JsonWriter : StringWriter
		{
			private const char TAB = '\t';
			private const string CRLF = "\r\n";

			/// <summary>
			/// Gets or sets the current indentation level.
			/// </summary>
			public int Indent { get; set; } = 0;

			/// <summary>
			/// Gets or sets whether the output should be indented and formatted.
			/// </summary>
			public bool Formatted { get; set; } = false;

			/// <summary>
			/// Gets or sets whether field names should be written with camel case.
			/// </summary>
			public bool CamelCase { get; set; }

			/// <summary>
			/// Gets or sets whether null values should be ignored.
			/// </summary>
			public bool IgnoreNulls { get; set; } = false;

			/// <summary>
			/// Gets or sets whether object fields with default values should be ignored.
			/// </summary>
			public bool IgnoreDefaults { get; set; } = false;

			/// <summary>
			/// Gets or sets the options used for serialization.
			/// </summary>
			public WisejSerializerOptions Options { get; set; }

			/// <summary>
			/// Gets or sets whether apply options set on objects.
			/// </summary>
			public bool UseOptionsAttribute { get; set; }

			/// <summary>
			/// Sets the formatting from the options.
			/// </summary>
			/// <param name="options"></param>
			public JsonWriter(WisejSerializerOptions options)
				: base(new StringBuilder())
			{
				this.Options = options;
				this.Formatted = options.HasFlag(WisejSerializerOptions.Formatted);
				this.CamelCase = options.HasFlag(WisejSerializerOptions.CamelCase);
				this.IgnoreNulls = options.HasFlag(WisejSerializerOptions.IgnoreNulls);
				this.IgnoreDefaults = options.HasFlag(WisejSerializerOptions.IgnoreDefaults);
				this.UseOptionsAttribute = options.HasFlag(WisejSerializerOptions.UseOptionsAttribute);
			}

			/// <summary>
			/// Creates a writer that writes to the same buffer as <paramref name="writer"/> using different options.
			/// </summary>
			/// <param name="writer"></param>
			/// <param name="options"></param>
			public JsonWriter(JsonWriter writer, WisejSerializerOptions options)
				: base(writer.GetStringBuilder())
			{
				this.Options = options;
				this.Formatted = options.HasFlag(WisejSerializerOptions.Formatted);
				this.CamelCase = options.HasFlag(WisejSerializerOptions.CamelCase);
				this.IgnoreNulls = options.HasFlag(WisejSerializerOptions.IgnoreNulls);
				this.IgnoreDefaults = options.HasFlag(WisejSerializerOptions.IgnoreDefaults);
				this.UseOptionsAttribute = options.HasFlag(WisejSerializerOptions.UseOptionsAttribute);
			}

			/// <summary>
			/// Writes a CRLF to the writer.
			/// </summary>
			internal void WriteNewLine()
			{
				this.Write(CRLF);
			}

			/// <summary>
			/// Writes the current indentation tabs to the writer.
			/// </summary>
			internal void WriteTabs()
			{
				for (int ct = 0; ct < this.Indent; ct++)
				{
					Write(TAB);
				}
			}

			/// <summary>
			/// Writes the field name using the CamelCase option.
			/// </summary>
			/// <param name="name"></param>
			internal void WriteFieldName(string name)
			{
				if (this.CamelCase)
				{
					// check length to avoid indexing issues.
					if (name.Length == 1)
					{
						this.Write(char.ToLowerInvariant(name[0]));
						return;
					}

					this.Write(char.ToLowerInvariant(name[0]) + name.Substring(1));
				}
				else
				{
					this.Write(name);
				}
			}
		}
	}
}
