using Wisej.Core;

namespace Wisej.Base
{
	/// <summary>
	/// Implemented by the components that hold responsive property values
	/// for the client profiles.
	/// </summary>
	public interface IHasResponsiveProfiles
	{
		/// <summary>
		/// The responsive profiles of the component.
		/// </summary>
		ResponsiveProfileCollection ResponsiveProfiles { get; }

		/// <summary>
		/// True when the component has responsive profiles, without creating the collection.
		/// </summary>
		bool HasResponsiveProfiles { get; }

		/// <summary>
		/// True when the component applies the profile changes to its children.
		/// </summary>
		bool IsResponsiveContainer { get; }

		/// <summary>
		/// Applies the responsive values of <paramref name="newProfile"/>.
		/// </summary>
		void ChangeProfile(ClientProfile oldProfile, ClientProfile newProfile);
	}
}
