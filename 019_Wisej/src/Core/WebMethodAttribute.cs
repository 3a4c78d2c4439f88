/*
 * Finds a type's methods marked with WebMethodAttribute, either listing their names or resolving
 * one for a call by name and argument count. Both lookups search only public methods declared on
 * the type itself, and pick static or instance methods from its constructors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Wisej.Core {
	/// <summary>
	/// Marks the <see cref="Control"/>'s public methods which should be made available to be called remotely from the client.
	/// </summary>
	[AttributeUsage(AttributeTargets.Method)]
	public class WebMethodAttribute : Attribute {


		/// <summary>
		/// Creates a new WebMethodAttribute class instance.
		/// </summary>
		public WebMethodAttribute() {

		}


		/// <summary>
		/// Passed to GetConstructor to look for a constructor that takes no parameters.
		/// </summary>
		static readonly Type[] EmptyArgs = new Type[0];



		internal static bool IsWebMethod(MethodInfo target) {
			// Check if any WebMethod attributes on the method
			object[] attrs = target.GetCustomAttributes(typeof(WebMethodAttribute), false);
			if (attrs == null || attrs.Length == 0) {
				return false;
			}
			return true;
		}

		internal static System.Collections.Generic.List<string> GetMethods(System.Type type) {
			if (type == null) {
				return null;
			}
			else {
				System.Collections.Generic.List<string> _retVal = null;
				BindingFlags target = BindingFlags.DeclaredOnly | BindingFlags.Public;
				// A type without a public parameterless constructor, such as a static class, is
				// searched for static methods only; otherwise only instance methods are searched.
				if (type.GetConstructor(EmptyArgs) == null) {
					target = (target | BindingFlags.Static);
				}
				else {
					target = (target | BindingFlags.Instance);
				}
				MethodInfo[] methods = type.GetMethods(target);
				if (methods != null && methods.Length > 0) {
					foreach (MethodInfo method in methods) {
						if (WebMethodAttribute.IsWebMethod(method)) {
							// Overloads share one name, so each name is added once.
							if (_retVal == null) {
								_retVal = new System.Collections.Generic.List<string>();
								_retVal.Add(method.Name);
							}
							else if (!_retVal.Contains(method.Name)) {
								_retVal.Add(method.Name);
							}
						}
					}
				}
				// No marked methods gives null, not an empty list.
				if (_retVal != null && _retVal.Count > 0) {
					return _retVal;
				}
				else {
					return null;
				}
			}
		}

		internal static MethodInfo GetMethod(System.Type type, string name, int parametersCount) {
			if (type == null) {
				return null;
			}
			else {
				BindingFlags target = BindingFlags.DeclaredOnly | BindingFlags.Public;
				if (type.GetConstructor(EmptyArgs) == null) {
					target = (target | BindingFlags.Static);
				}
				else {
					target = (target | BindingFlags.Instance);
				}
				MethodInfo[] methods = type.GetMethods(target);
				if (methods != null && methods.Length > 0) {
					foreach (MethodInfo method in methods) {
						ParameterInfo[] parameters = method.GetParameters();
						// Overloads with the same parameter count can't be told apart; the first
						// one GetMethods returns wins.
						if (method.Name == name && parameters.Length == parametersCount && WebMethodAttribute.IsWebMethod(method)) {
							return method;
						}
					}
				}
				return null;
			}
		}
	}
}
