/*
 * Builds the combined styles and properties of a theme appearance for a state name, as four
 * buckets: styles, properties, activeStyles and activeProperties. It first merges the result of
 * the appearance it inherits from, resolved recursively for the same state, then applies the
 * appearance's own state definitions. Each result is cached per appearance, ordering mode and
 * state name.
 */
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Wisej.Core
{
	internal static partial class ClientThemeReader
	{
		private static object GetStateCore(ClientTheme theme, string appearanceKey, string stateName, bool useStateOrder)
		{
			if (string.IsNullOrEmpty(appearanceKey))
			{
				return null;
			}
			if (string.IsNullOrEmpty(stateName))
			{
				stateName = "default";
			}
			dynamic appearance = GetAppearance(theme, appearanceKey);
			if (appearance == null)
			{
				return null;
			}
			DynamicObject definitions = appearance.states;
			// Ordered resolution is forced when any state definition has preserveInherited set to
			// true.
			useStateOrder |= definitions != null && definitions.Any((DynamicObject.Member item) =>
			{
				DynamicObject state = item.Value as DynamicObject;
				return state != null && object.Equals(state["preserveInherited"], true);
			});
			// Ordered and unordered results get separate cache entries, e.g.
			// "button.ordered-state.hover" versus "button.state.hover".
			string cacheKey = appearanceKey + (useStateOrder ? ".ordered-state." : ".state.") + stateName;
			return ReadFromMetricsCache<object>(theme, cacheKey, () =>
			{
				dynamic result = new DynamicObject(4);
				result.styles = new DynamicObject(4);
				result.properties = new DynamicObject(8);
				result.activeStyles = new DynamicObject(4);
				result.activeProperties = new DynamicObject(4);
				dynamic inherited = null;
				// In ordered mode, include takes precedence over inherit.
				string inherit = (!useStateOrder) ? appearance.inherit : (appearance.include ?? appearance.inherit);
				if (inherit != null)
				{
					inherited = GetStateCore(theme, inherit, stateName, useStateOrder);
					if (inherited != null)
					{
						result.styles.Merge(inherited.styles);
						result.properties.Merge(inherited.properties);
						result.activeStyles.Merge(inherited.activeStyles);
						result.activeProperties.Merge(inherited.activeProperties);
					}
				}
				if (definitions != null)
				{
					// The default definition is always applied first, so named states are layered
					// over it.
					ApplyThemeState(result, definitions["default"] as DynamicObject, inherited, true);
					if (stateName != "default")
					{
						// Without ordering, a list such as "hover,focused" is applied left to
						// right as written.
						IEnumerable<string> stateNames = useStateOrder ? GetActiveStateNames(definitions, stateName) : stateName.Split(',');
						foreach (string name in stateNames)
						{
							if (name != "default")
							{
								ApplyThemeState(result, definitions[name] as DynamicObject, inherited, false);
							}
						}
					}
				}
				return result;
			});
		}
	}
}
