/*
 * Lets the property grid expand theme tree nodes, theme objects and grouped arrays, and edit their
 * values as text. GetPropertiesSupported decides which grid values expand. GetProperties then
 * builds ThemePropertyDescriptors, choosing each entry's ThemePropertyType from the node type or
 * the member name, so that states, styles and properties can be listed as their own sections.
 * ConvertTo gives the text shown for a value. ConvertFrom parses edited text back into the value's
 * type, splitting arrays on commas and keeping any text that fails to convert.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Wisej.Core;
using Wisej.ThemeBuilder.Descriptors;

namespace Wisej.ThemeBuilder
{
	/// <summary>
	/// Shows theme tree nodes and theme objects in the property grid: lists their entries as
	/// <see cref="ThemePropertyDescriptor"/>s, expands a grouped value (e.g. the four sides of a
	/// padding) into its named members, and turns edited text back into the type of the value.
	/// </summary>
	internal class ThemePropertyConverter : TypeConverter
	{
		public override bool GetPropertiesSupported(ITypeDescriptorContext context)
		{
			// the selected object itself.
			if (context?.PropertyDescriptor == null)
				return true;

			// A grid item expands only when its value is a tree node, a dynamic object, or an
			// array whose definition names a group.
			var value = context.Instance == null ? null : context.PropertyDescriptor.GetValue(context.Instance);
			return value is ThemeTreeNode || value is DynamicObject || GetGroup(context, value) != null;
		}

		public override PropertyDescriptorCollection GetProperties(ITypeDescriptorContext context, object value, Attribute[] attributes)
		{
			var properties = new List<PropertyDescriptor>();

			if (value is ThemeTreeNode node)
			{
				AddNodeProperties(properties, node);
			}
			else if (value is DynamicObject obj)
			{
				// The descriptor's type picks how the object's members are typed; without a
				// ThemePropertyDescriptor they are listed untyped as None.
				var type = (context?.PropertyDescriptor as ThemePropertyDescriptor)?.Type ?? ThemePropertyType.None;
				AddObjectProperties(properties, obj, type);
			}
			else
			{
				var group = GetGroup(context, value);
				if (group != null)
				{
					var values = (Array)value;
					for (var i = 0; i < group.Length; i++)
					{
						var name = Convert.ToString(group.GetValue(i));
						// Each group name takes the value at the same index, and a shorter array
						// repeats its last value: a padding [2, 4] with four group names gives 2,
						// 4, 4, 4. An empty array gives null members.
						var member = ThemePropertyDescriptor.CreateProperty(ThemePropertyType.None, name, values.Length > 0 ? values.GetValue(Math.Min(i, values.Length - 1)) : null);
						member.PropertyGroup = new ThemePropertyGroup(context);
						properties.Add(member);
					}
				}
			}

			return new PropertyDescriptorCollection(properties.ToArray());
		}

		/// <summary>
		/// Entries of the section, appearance, state or container held by a tree node.
		/// </summary>
		private static void AddNodeProperties(List<PropertyDescriptor> properties, ThemeTreeNode node)
		{
			// A node whose Property is not a DynamicObject lists no entries.
			DynamicObject property = node.Property as DynamicObject;
			if (property == null)
				return;

			// Node types not handled here, such as the Appearances section, add no entries.
			switch (node.PropertyType)
			{
				case ThemePropertyType.Colors:
					AddMembers(properties, property, ThemePropertyType.Color);
					break;

				case ThemePropertyType.Images:
					AddMembers(properties, property, ThemePropertyType.Image);
					break;

				case ThemePropertyType.Fonts:
					AddMembers(properties, property, ThemePropertyType.Font);
					break;

				case ThemePropertyType.Stylesheet:
					foreach (var member in property)
						properties.Add(ThemePropertyDescriptor.CreateProperty(member.Name == "rules" ? ThemePropertyType.StylesheetRules : ThemePropertyType.None, member.Name, member.Value));
					break;

				case ThemePropertyType.Appearance:
				case ThemePropertyType.Component:
					foreach (var member in property)
					{
						// components are edited in the tree.
						if (member.Name == "components")
							continue;

						// The states object is flattened: each state becomes an entry of the
						// appearance itself, typed State so that it expands.
						if (member.Name == "states")
						{
							if (member.Value is DynamicObject states)
								AddMembers(properties, states, ThemePropertyType.State);
						}
						else
						{
							properties.Add(ThemePropertyDescriptor.CreateProperty(ThemePropertyType.None, member.Name, member.Value));
						}
					}
					break;

				case ThemePropertyType.State:
					AddObjectProperties(properties, property, ThemePropertyType.State);
					break;

				case ThemePropertyType.Styles:
					AddMembers(properties, property, ThemePropertyType.Style);
					break;

				case ThemePropertyType.Properties:
					AddMembers(properties, property, ThemePropertyType.Property);
					break;
			}
		}

		/// <summary>
		/// Entries of an object shown as the expanded value of a grid item.
		/// </summary>
		private static void AddObjectProperties(List<PropertyDescriptor> properties, DynamicObject value, ThemePropertyType type)
		{
			switch (type)
			{
				case ThemePropertyType.State:
					foreach (var member in value)
					{
						// "styles" and "properties" get section types so they expand into Style
						// and Property entries; any other member is plain.
						var memberType =
							member.Name == "styles" ? ThemePropertyType.Styles :
							member.Name == "properties" ? ThemePropertyType.Properties :
							ThemePropertyType.None;
						properties.Add(ThemePropertyDescriptor.CreateProperty(memberType, member.Name, member.Value));
					}
					break;

				case ThemePropertyType.Styles:
					AddMembers(properties, value, ThemePropertyType.Style);
					break;

				case ThemePropertyType.Properties:
					AddMembers(properties, value, ThemePropertyType.Property);
					break;

				// Any other type lists the object's members untyped.
				default:
					AddMembers(properties, value, ThemePropertyType.None);
					break;
			}
		}

		private static void AddMembers(List<PropertyDescriptor> properties, DynamicObject value, ThemePropertyType type)
		{
			foreach (var member in value)
				properties.Add(ThemePropertyDescriptor.CreateProperty(type, member.Name, member.Value));
		}

		/// <summary>
		/// Returns the member names of a grouped value, or null when the value is not an array
		/// of a style or property whose definition has a group.
		/// </summary>
		private static Array GetGroup(ITypeDescriptorContext context, object value)
		{
			// Only arrays qualify, and only when the descriptor carries a definition.
			if (!(value is Array))
				return null;

			var descriptor = context?.PropertyDescriptor as ThemePropertyDescriptor;
			dynamic definition = descriptor?.PropertyDefinition;
			if (definition == null)
				return null;

			// The definition is read dynamically, so group is looked up at run time; a group that
			// is not an array gives null.
			return definition.group as Array;
		}

		#region Conversion

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			return destinationType == typeof(string) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType != typeof(string))
				return base.ConvertTo(context, culture, value, destinationType);

			// A DynamicObject is shown as a font, and gives empty text when it has no font
			// members.
			switch (value)
			{
				case null:
					return string.Empty;

				case ThemeTreeNode node:
					return node.Text;

				case DynamicObject obj:
					return FontToString(obj);

				case string text:
					return text;

				case Array array:
					// An array [1, 2.5] shows as "1, 2.5", formatted the same under any UI
					// culture.
					return string.Join(", ", array.Cast<object>().Select(o => Convert.ToString(o, CultureInfo.InvariantCulture)));

				default:
					return Convert.ToString(value, CultureInfo.InvariantCulture);
			}
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (!(value is string text))
				return base.ConvertFrom(context, culture, value);

			// The target type comes from the edited descriptor; without one the text stays a
			// string.
			var type = context?.PropertyDescriptor?.PropertyType ?? typeof(string);
			if (type.IsArray)
			{
				var elementType = type.GetElementType();
				// Empty entries are dropped, so "1,,2" for an int[] gives two elements, each
				// trimmed before conversion.
				var items = text.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
				var array = Array.CreateInstance(elementType, items.Length);
				for (var i = 0; i < items.Length; i++)
					array.SetValue(ConvertText(items[i].Trim(), elementType), i);

				return array;
			}

			return ConvertText(text, type);
		}

		/// <summary>
		/// Converts the text to the type of the value it replaces; text that doesn't fit the type
		/// is kept as text.
		/// </summary>
		private static object ConvertText(string text, Type type)
		{
			// These types take the text unchanged.
			if (type == typeof(string) || type == typeof(object) || type == typeof(DynamicObject))
				return text;

			try
			{
				// Invariant culture makes "1.5" parse the same way under any UI culture; text such
				// as "abc" for an int falls through to the catch and comes back as text.
				return Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
			}
			catch
			{
				return text;
			}
		}

		/// <summary>
		/// Shows a font definition as "family, size, bold, italic"; other objects show no text.
		/// </summary>
		private static string FontToString(DynamicObject font)
		{
			// An object with neither family nor size counts as no font.
			if (!font.Contains("family") && !font.Contains("size"))
				return string.Empty;

			var parts = new List<string>();
			// Only the first family is shown and the unit defaults to px: family ["Arial"], size
			// 12, bold true gives "Arial, 12px, bold".
			if (font["family"] is Array families && families.Length > 0)
				parts.Add(Convert.ToString(families.GetValue(0)));
			if (font["size"] != null)
				parts.Add(Convert.ToString(font["size"], CultureInfo.InvariantCulture) + (font["unit"] as string ?? "px"));
			// Only a boolean true counts; a string "true" adds nothing.
			if (Equals(font["bold"], true))
				parts.Add("bold");
			if (Equals(font["italic"], true))
				parts.Add("italic");

			return string.Join(", ", parts);
		}

		#endregion
	}
}
