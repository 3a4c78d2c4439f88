/*
 * Marks public methods that the JavaScript engine may call, and uses reflection to list or find
 * them. Static methods are looked up on a type, and instance methods on a component's runtime
 * type. Every lookup passes through IsWebMethod, which requires the attribute to be declared
 * directly on the method. A method inherited from a base type also needs the attribute's
 * Inheritable flag set. WebMethodResult wraps a call's return value so that it is serialized
 * inside its own object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Wisej.Core
{
	/// <summary>
	/// Exposes a method to the javascript engine.
	/// </summary>
	/// <example>
	/// <code>
	/// <br></br>using System;
	/// <br></br>
	/// <br></br>namespace Wisej.Web
	/// <br></br>{
	/// <br></br>	public class WebMethodExampleForm : Form
	/// <br></br>	{
	/// <br></br>		[Wisej.Core.WebMethod(true)]
	/// <br></br>		public void preMenu()
	/// <br></br>		{
	/// <br></br>			var text = this.textbox1.Text;
	/// <br></br>			// do something.
	/// <br></br>		}
	/// <br></br>	}
	/// <br></br>}
	/// </code></example>
	[ApiCategory("General")]
	[AttributeUsage(AttributeTargets.Method)]
	public class WebMethodAttribute : Attribute
	{
		public WebMethodAttribute()
		{
		}

		public WebMethodAttribute(bool inheritable)
		{
			this.Inheritable = inheritable;
		}

		public bool Inheritable
		{
			get;
			private set;
		}

		internal static bool IsWebMethod(MethodInfo method, Type targetType)
		{
			// Passing false means the attribute is not searched on base overrides, so an override
			// without its own attribute is not a web method.
			var attr = method.GetCustomAttribute<WebMethodAttribute>(false);
			if (attr != null)
			{
				// A method declared on a base class counts only if Inheritable is true; for
				// example, a Form subclass does not expose a base [WebMethod] that lacks true.
				if (targetType == method.DeclaringType || attr.Inheritable)
					return true;
			}
			return false;
		}

		internal static List<string> GetMethods(Type type)
		{
			if (type == null)
				return null;

			// Type lookups take only public static methods declared on the type itself, while the
			// component overload takes public instance methods including inherited ones.
			return GetMethods(type, true, true);
		}

		internal static List<string> GetMethods(IWisejComponent component)
		{
			if (component == null)
				return null;

			return GetMethods(component.GetType(), false, false);
		}

		internal static List<string> GetMethods(Type type, bool declaredOnly, bool shared)
		{
			if (type == null)
				return null;

			var flags = BindingFlags.Public;
			if (declaredOnly)
				flags |= BindingFlags.DeclaredOnly;
			if (shared)
				flags |= BindingFlags.Static;
			else
				flags |= BindingFlags.Instance;

			List<string> methods = null;
			var methodInfo = type.GetMethods(flags);
			foreach (var method in methodInfo)
			{
				if (WebMethodAttribute.IsWebMethod(method, type))
				{
					// Overloads share a name, so each name is listed once; the caller gets null,
					// not an empty list, when nothing matches.
					if (methods == null)
					{
						methods = new List<string>();
						methods.Add(method.Name);
					}
					else if (!methods.Contains(method.Name))
						methods.Add(method.Name);
				}
			}

			if (methods != null && methods.Count > 0)
				return methods;

			return null;
		}

		private readonly static Type[] EmptyArgs = new Type[0];

		internal static MethodInfo GetMethod(Type type, string name, int parametersCount)
		{
			if (type == null)
				return null;

			return GetMethod(type, true, name, parametersCount);
		}

		internal static MethodInfo GetMethod(IWisejComponent component, string name, int parametersCount)
		{
			if (component == null)
				return null;

			return GetMethod(component.GetType(), false, name, parametersCount);
		}

		internal static MethodInfo GetMethod(Type type, bool shared, string name, int parametersCount)
		{
			if (type == null)
				return null;

			var flags = BindingFlags.Public;
			if (shared)
				flags |= BindingFlags.Static;
			else
				flags |= BindingFlags.Instance;

			var methodInfo = type.GetMethods(flags);
			if (methodInfo != null && methodInfo.Length > 0)
			{
				foreach (var method in methodInfo)
				{
					var parameters = method.GetParameters();
					// Overloads are told apart only by name and exact parameter count, and the
					// first match in reflection order is returned.
					if (method.Name == name && parameters.Length == parametersCount)
					{
						if (WebMethodAttribute.IsWebMethod(method, type))
							return method;
					}
				}
			}

			return null;
		}
	}

	/// <summary>
	/// Returns the result of a webmethod call inside an object to force JSON eval.
	/// </summary>
	internal class WebMethodResult : IWisejSerializable
	{
		private object result;

		public WebMethodResult(object result)
		{
			this.result = result;
		}

		bool IWisejSerializable.Serialize(System.IO.TextWriter writer, WisejSerializerOptions options)
		{
			// The wrapped value is serialized with WisejSerializerOptions.None, whatever options
			// are passed in.
			writer.Write(WisejSerializer.Serialize(this.result, WisejSerializerOptions.None));
			return true;
		}
	}
}
