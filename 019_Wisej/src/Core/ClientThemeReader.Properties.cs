/*
 * Looks up values in a theme's appearance data through dynamic objects: a property comes from the
 * named state, and a component search falls back to the appearance named by inherit.
 */
namespace Wisej.Core
{
	using System.Windows.Forms;
	using Wisej.Core;

	internal static partial class ClientThemeReader
	{
		internal static object GetProperty(this ClientTheme theme, string appearanceKey, string propertyName, string stateName = "default")
		{ 

			dynamic state = GetState(theme, appearanceKey, stateName);

			if (state != null && state.properties != null)
				return state.properties[propertyName];

			return null;
		}


		private static object FindComponent(ClientTheme theme, dynamic parent, string name)
		{
			if (parent == null)
				return null;

			var components = parent.components;

			dynamic component = null; 
			if (components != null)
				component = components[name];

			// Recursion climbs the inherit chain until a component is found or the chain ends,
			// which returns null.
			if (component == null
				&& parent.inherit != null)
				return FindComponent(theme, theme.Appearances[parent.inherit], name);

			return component;
		}
	}
}
