using System;
using System.Reflection;
using Wisej.Core;

namespace Wisej.Services
{
	/// <summary>
	/// Supplies the service instances to the objects that use them.
	/// </summary>
	public class ServiceProvider
	{
		/// <summary>
		/// Assigns to the writable public properties of <paramref name="target"/> that are still null
		/// the service instance of the same type held by the current session.
		/// </summary>
		/// <param name="target">The object that receives the services.</param>
		public void Inject(object target)
		{
			if (target == null)
				throw new ArgumentNullException(nameof(target));

			var scope = Session.Current?.ServiceScope;
			if (scope == null || scope.Count == 0)
				return;

			foreach (var property in target.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!property.CanRead || !property.CanWrite || property.GetIndexParameters().Length > 0)
					continue;

				if (scope.TryGetValue(property.PropertyType, out object service) && service != null)
				{
					if (property.GetValue(target) == null)
						property.SetValue(target, service);
				}
			}
		}
	}
}
