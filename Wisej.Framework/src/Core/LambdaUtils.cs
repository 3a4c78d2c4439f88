using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace Wisej.Core {


	/// <summary>
	/// Wrappers around the <see cref="Expression"/> API, for asier consumption.
	/// </summary>
	internal static class LambdaUtils {

		/// <summary>
		/// It includes both Instance and Static, so the lookups that use it find either kind of
		/// member. Inside this class, BindingFlags.X still names the enum member, because C# lets a
		/// member share its type's name.
		/// </summary>
		static BindingFlags BindingFlags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		/// <summary>
		/// Gets a delegate that calls the parameterless constructor for the specified type.
		/// </summary>
		/// <typeparam name="T">The type of the constructed instances.</typeparam>
		/// <param name="name">The assembly qualified name of the type.</param>
		/// <returns>The constructor delegate.</returns>
		internal static System.Func<T> GetConstructor<T>(string name) {

			try {
				// Type.GetType returns null when the name cannot be resolved; a name outside the
				// calling assembly and mscorlib must be assembly-qualified. A null type makes
				// Expression.New throw, and that error is wrapped below.
				var type = System.Type.GetType(name);

				// Expression.New(Type) needs a parameterless constructor or a value type;
				// otherwise it throws, and the error is wrapped below.
				return (
					Expression.Lambda<System.Func<T>>(
						Expression.New(type)
					).Compile()
				);
			}
			catch (System.Exception ex) {
				// The message names T, not the requested type name, so a failure shows the
				// expected base type.
				throw ProcessException(ex, "Type", typeof(T).FullName, ".ctor");
			}
		}

		/// <summary>
		/// Gets a delegate that calls the parameterless constructor for the specified type.
		/// </summary>
		/// <typeparam name="T">The type of the constructed instances.</typeparam>
		/// <param name="type">The type to construct.</param>
		/// <returns>The constructor delegate.</returns>
		internal static System.Func<T> GetConstructor<T>(System.Type type) {
			// Checked outside the try so that the wrapping below can always read type.FullName.
			if (type == null)
				throw new System.ArgumentNullException("type");

			try {
				return (
					Expression.Lambda<System.Func<T>>(
						Expression.New(type)
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Type", type.FullName, ".ctor");
			}
		}

		/// <summary>
		/// Creates a lambda expression that calls the specified constructor using the 
		/// specified arguments.
		/// </summary>
		/// <param name="type">The type to construct.</param>
		/// <returns>The compiled constructor delegate.</returns>
		internal static System.Func<P1, P2, P3, P4, T> GetConstructor<P1, P2, P3, P4, T>(System.Type type) {
			if (type == null)
				throw new System.ArgumentNullException("type");

			try {
				var parg1 = Expression.Parameter(typeof(P1), "arg1");
				var parg2 = Expression.Parameter(typeof(P2), "arg2");
				var parg3 = Expression.Parameter(typeof(P3), "arg3");
				var parg4 = Expression.Parameter(typeof(P4), "arg4");

				// GetConstructor returns null when no constructor has exactly these four parameter
				// types. Expression.New then throws, and the error is wrapped as a ".ctor" lookup
				// failure.
				return (
					Expression.Lambda<System.Func<P1, P2, P3, P4, T>>(
						Expression.New(
							type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new System.Type[] { typeof(P1), typeof(P2), typeof(P3), typeof(P4) }, null),
							parg1, parg2, parg3, parg4
							),
							parg1, parg2, parg3, parg4
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Type", type.FullName, ".ctor");
			}
		}

		/// <summary>
		/// Creates a lambda expression that calls the specified constructor using the 
		/// specified arguments.
		/// </summary>
		/// <param name="type">The type to construct.</param>
		/// <param name="args">The parameter types of the constructor.</param>
		/// <returns>The compiled constructor delegate.</returns>
		internal static System.Delegate GetConstructor(System.Type type, params System.Type[] args) {
			if (type == null)
				throw new System.ArgumentNullException("type");

			try {
				// The parameter types must match exactly; an empty args array selects the
				// parameterless constructor.
				var constructor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, args, null);

				var parms = new ParameterExpression[args.Length];
				for (int i = 0; i < args.Length; i++)
					parms[i] = Expression.Parameter(args[i], "arg" + i);

				// With no type argument, Lambda infers a Func type from the parameter and result
				// types, so callers must cast it or use DynamicInvoke.
				return (
					Expression.Lambda(
						Expression.New(constructor, parms),
						parms
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Type", type.FullName, ".ctor");
			}
		}

		/// <summary>
		/// Gets a delegate that calls an instance method.
		/// </summary>
		/// <typeparam name="T">The type to invoke.</typeparam>
		/// <param name="name">The name of the method to call.</param>
		/// <returns>The invokable method delegate.</returns>
		internal static System.Action<T> GetActionInvoker<T>(string name) {

			try {
				var parameter = Expression.Parameter(typeof(T), "x");

				// Expression.Call by name throws InvalidOperationException when no method, or more
				// than one, matches the argument types; that error is wrapped below.
				return (
					Expression.Lambda<System.Action<T>>(
						Expression.Call(parameter, name, null),
						parameter
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Function", typeof(T).FullName, name);
			}
		}

		/// <summary>
		/// Gets a delegate that calls an instance method.
		/// </summary>
		/// <typeparam name="T">The type to invoke.</typeparam>
		/// <param name="name">The name of the method to call.</param>
		/// <returns>The invokable method delegate.</returns>
		internal static System.Action<T, P1> GetActionInvoker<T, P1>(string name) {

			try {
				var x = Expression.Parameter(typeof(T), "x");
				var arg1 = Expression.Parameter(typeof(P1), "arg1");

				// Any return value of the called method is discarded, because the lambda's
				// delegate type returns void.
				return (
					Expression.Lambda<System.Action<T, P1>>(
						Expression.Call(x, name, null, arg1),
						x, arg1
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Function", typeof(T).FullName, name);
			}
		}

		/// <summary>
		/// Gets a delegate that calls an instance method.
		/// </summary>
		/// <typeparam name="T">The type to invoke.</typeparam>
		/// <param name="name">The name of the method to call.</param>
		/// <returns>The invokable method delegate.</returns>
		internal static System.Action<T, P1, P2> GetActionInvoker<T, P1, P2>(string name) {

			try {
				var x = Expression.Parameter(typeof(T), "x");
				var arg1 = Expression.Parameter(typeof(P1), "arg1");
				var arg2 = Expression.Parameter(typeof(P2), "arg2");

				return (
					Expression.Lambda<System.Action<T, P1, P2>>(
						Expression.Call(x, name, null, arg1, arg2),
						x, arg1, arg2
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Function", typeof(T).FullName, name);
			}
		}



		/// <summary>
		/// Gets a delegate that calls an instance method.
		/// </summary>
		/// <param name="type">The type to invoke.</param>
		/// <param name="name">The name of the method to call.</param>
		/// <returns>The invokable method delegate.</returns>
		internal static System.Delegate GetActionInvoker(System.Type type, string name) {
			if (type == null)
				throw new System.ArgumentNullException("type");

			// non-static method
			try {
				// The parameter is typed as the runtime type, so the inferred delegate is
				// Action<type> and must be cast by the caller.
				var parameter = Expression.Parameter(type, "x");

				return (
					Expression.Lambda(
						Expression.Call(parameter, name, null),
						parameter
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Function", type.FullName, name);
			}
		}

		/// <summary>
		/// Gets a delegate that calls an instance method.
		/// </summary>
		/// <typeparam name="T">The type to invoke.</typeparam>
		/// <typeparam name="R">The return type.</typeparam>
		/// <param name="name">The name of the method to call.</param>
		/// <returns>The invokable method delegate.</returns>
		internal static System.Func<T, R> GetFunctionInvoker<T, R>(string name) {
			try {
				var parameter = Expression.Parameter(typeof(T), "x");

				// The method's return type must be assignable to R, or Lambda throws and the error
				// is wrapped below.
				return (
					Expression.Lambda<System.Func<T, R>>(
						Expression.Call(parameter, name, null),
						parameter
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Function", typeof(T).FullName, name);
			}
		}

		/// <summary>
		/// Gets a delegate that calls an instance method.
		/// </summary>
		/// <typeparam name="T">The type to invoke.</typeparam>
		/// <typeparam name="P1">The type of the first parameter.</typeparam>
		/// <typeparam name="R">The return type.</typeparam>
		/// <param name="name">The name of the method to call.</param>
		/// <returns>The invokable method delegate.</returns>
		internal static System.Func<T, P1, R> GetFunctionInvoker<T, P1, R>(string name) {
			try {
				var x = Expression.Parameter(typeof(T), "x");
				var arg1 = Expression.Parameter(typeof(P1), "arg1");

				return (
					Expression.Lambda<System.Func<T, P1, R>>(
						Expression.Call(x, name, null, arg1),
						x, arg1
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Function", typeof(T).FullName, name);
			}
		}

		/// <summary>
		/// Gets a delegate that calls a static method with the specified argument types.
		/// </summary>
		/// <param name="type">The type with the static method.</param>
		/// <param name="name">The name of the method to call.</param>
		/// <param name="args">The parameter types of the method.</param>
		/// <returns>The invokable method delegate.</returns>
		internal static System.Delegate GetFunctionInvoker(System.Type type, string name, params System.Type[] args) {
			if (type == null)
				throw new System.ArgumentNullException("type");

			try {
				var method = type.GetMethod(name, BindingFlags, null, args, null);
				if (method == null) {
					// A missing method yields null rather than an exception, so callers must check
					// for null; the instance-only invokers above throw instead.
					return null;
				}
				else if (method.IsStatic) {
					var parms = new System.Collections.Generic.List<ParameterExpression>();
					for (int i = 0; i < args.Length; i++)
						parms.Add(Expression.Parameter(args[i], "arg" + i));

					// static method
					return (
						Expression.Lambda(
							Expression.Call(type, name, null, parms.ToArray()),
							parms.ToArray()
						).Compile()
					);
				}

				// non-static method
				var parameter = Expression.Parameter(type, "x");

				var parms2 = new System.Collections.Generic.List<ParameterExpression>();
				for (int i = 0; i < args.Length; i++)
					parms2.Add(Expression.Parameter(args[i], "arg" + i));

				var body = Expression.Call(parameter, name, null, parms2.ToArray());
				// The body is built before the instance parameter is inserted, so the call
				// receives only the method arguments while the lambda takes the instance first;
				// for args {int, string} the delegate is (x, arg0, arg1).
				parms2.Insert(0, parameter);
				return (
					Expression.Lambda(
						body,
						parms2.ToArray()
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Function", type.FullName, name);
			}
		}

		/// <summary>
		/// Gets the type property accesors based on a
		/// property name.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="R"></typeparam>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static System.Func<T, R> GetFieldReader<T, R>(string name) {
			try {
				// The field may be static or instance, public or non-public; fields declared only
				// in base types are not searched.
				var fi = typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				// A missing field yields null rather than an exception, so callers must check for
				// null.
				if (fi == null) {
					return null;
				}
				else if (fi.IsStatic) {
					// static getter
					var instance = Expression.Parameter(typeof(T), "x");
					// The x parameter is kept so a static field still fits Func<T, R>; it is never
					// read, so a caller may pass null for it.
					return (
						Expression.Lambda<System.Func<T, R>>(
							Expression.Field(null, fi),
							instance
						).Compile());
				}
				// instance getter
				var parameter = Expression.Parameter(typeof(T), "x");

				return (
					Expression.Lambda<System.Func<T, R>>(
						Expression.Field(parameter, fi),
						parameter
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Field", typeof(T).FullName, name);
			}
		}

		internal static System.Delegate GetFieldReader(System.Type type, string name) {
			try {
				var fi = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				// A missing field yields null rather than an exception. The static branch returns
				// a parameterless delegate, while the instance branch returns one taking the
				// instance.
				if (fi == null) {
					return null;
				}
				else if (fi.IsStatic) {
					// static getter
					return (
						Expression.Lambda(
							Expression.Field(null, fi)
						).Compile());
				}
				// instance getter
				var parameter = Expression.Parameter(type, "x");

				// The delegate type is inferred from the parameter and field types, so callers
				// must cast it or use DynamicInvoke.
				return (
					Expression.Lambda(
						Expression.Field(parameter, fi),
						parameter
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Field", type.FullName, name);
			}
		}

		/// <summary>
		/// Gets the field property writer based on a
		/// property name.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static System.Action<T, V> GetFieldWriter<T, V>(string name) {
			try {
				var fi = typeof(T).GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				if (fi == null) {
					return null;
				}
				else if (fi.IsStatic) {
					// static setter
					var instance = Expression.Parameter(typeof(T), "x");
					// The value parameter is typed as the field type, not V, so Lambda<Action<T,
					// V>> throws unless V equals the field type, and the error is wrapped below.
					var parameter = Expression.Parameter(fi.FieldType, "v");
					return (
						Expression.Lambda<System.Action<T, V>>(
							Expression.Assign(Expression.Field(null, fi), parameter),
							instance, parameter
						).Compile()
					);
				}
				// instance setter
				var x = Expression.Parameter(typeof(T), "x");
				var v = Expression.Parameter(typeof(V), "v");

				return (
					Expression.Lambda<System.Action<T, V>>(
						Expression.Assign(Expression.Field(x, fi), v),
						x, v
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Field", typeof(T).FullName, name);
			}
		}

		internal static System.Delegate GetFieldWriter(System.Type type, string name) {
			try {
				var fi = type.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				if (fi == null) {
					return null;
				}
				else if (fi.IsStatic) {
					// static setter
					var parameter = Expression.Parameter(fi.FieldType, "v");
					// A static field gives a delegate that takes only the value, unlike the
					// instance branch, which also takes the instance.
					return (
						Expression.Lambda(
							Expression.Assign(Expression.Field(null, fi), parameter),
							parameter)
						.Compile()
					);
				}
				// instance setter
				var x = Expression.Parameter(type, "x");
				// Using the field type for v makes the inferred delegate Action<type, fieldType>,
				// which callers must cast to the exact signature.
				var v = Expression.Parameter(fi.FieldType, "v");

				return (
					Expression.Lambda(
						Expression.Assign(Expression.Field(x, fi), v),
						x, v
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Field", type.FullName, name);
			}
		}

		/// <summary>
		/// Gets the type property accesors based on a
		/// property name.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="R"></typeparam>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static System.Func<T, R> GetPropertyReader<T, R>(string name) {
			try {
				// The property may be static or instance, public or non-public. If more than one
				// property has this name, GetProperty throws AmbiguousMatchException, and that
				// error is wrapped below.
				var pi = typeof(T).GetProperty(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				// A missing property yields null rather than an exception.
				if (pi == null) {
					return null;
				}
				else if (pi.GetMethod.IsStatic) {
					// static getter
					var instance = Expression.Parameter(typeof(T), "x");
					// The x parameter is kept so a static property still fits Func<T, R>; it is
					// never read.
					return (
						Expression.Lambda<System.Func<T, R>>(
							Expression.Property(null, pi),
							instance
						)
						.Compile()
					);
				}
				// instance getter
				var parameter = Expression.Parameter(typeof(T), "x");

				// Expression.Property resolves the property by name again on the parameter type,
				// rather than reusing pi.
				return (
					Expression.Lambda<System.Func<T, R>>(
						Expression.Property(parameter, name),
						parameter
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Property", typeof(T).FullName, name);
			}
		}

		internal static System.Delegate GetPropertyReader(System.Type type, string name) {
			if (type == null)
				throw new System.ArgumentNullException("type");

			try {
				var pi = type.GetProperty(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				if (pi == null) {
					return null;
				}
				else if (pi.GetMethod.IsStatic) {
					// static getter
					return (
						Expression.Lambda(
							Expression.Property(null, pi)
						)
						.Compile()
					);
				}
				// instance getter
				var parameter = Expression.Parameter(type, "x");

				return (
					Expression.Lambda(
						Expression.Property(parameter, name),
						parameter
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Property", type.FullName, name);
			}
		}

		/// <summary>
		/// Gets the property writer based on a
		/// property name.
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <typeparam name="V"></typeparam>
		/// <param name="name"></param>
		/// <returns></returns>
		internal static System.Action<T, V> GetPropertyWriter<T, V>(string name) {
			try {
				// The property may be static or instance, public or non-public.
				var pi = typeof(T).GetProperty(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				// A missing property yields null rather than an exception, so callers must check
				// for null.
				if (pi == null) {
					return null;
				}
				else if ((pi.SetMethod ?? pi.GetMethod).IsStatic) {
					// static setter
					var instance = Expression.Parameter(typeof(T), "x");
					// The instance parameter is ignored for a static property; only the value is
					// assigned.
					var parameter = Expression.Parameter(typeof(V), "v");
					return (
						Expression.Lambda<System.Action<T, V>>(
							Expression.Assign(
								Expression.Property(null, pi),
								parameter
							),
							instance, parameter
						).Compile()
					);
				}
				// instance setter
				var pInstance = Expression.Parameter(typeof(T), "x");
				var pValue = Expression.Parameter(typeof(V), "v");

				// Assigning a property goes through its setter, so a property with no setter makes
				// Expression.Assign throw, and that error is wrapped below.
				return (
					Expression.Lambda<System.Action<T, V>>(
						Expression.Assign(
							Expression.Property(pInstance, name),
							pValue
						),
						pInstance, pValue
					).Compile()
				);
			}
			catch (System.Exception ex) {
				throw ProcessException(ex, "Property", typeof(T).FullName, name);
			}
		}

		/// <summary>
		/// The exception is returned rather than thrown, so each call site writes "throw
		/// ProcessException(...)" and the compiler sees the catch block end in a throw. For action
		/// "Field", type "Ns.Foo" and name "bar", the message is "Failed to find the Field
		/// Ns.Foo.bar." The original error is kept as InnerException.
		/// </summary>
		private static System.Exception ProcessException(System.Exception ex, string action, string type, string name) {
			// If we're going to go through the trouble of boxing the exception and raising a new
			// exception, then we may as well leverage that exception to be as informative as possible
			// instead of just wrapping the original exception.
			return new System.Exception(string.Format("Failed to find the {0} {1}.{2}.", action, type, name), ex);
		}
	}
}
