using System.ComponentModel;

namespace Wisej.Design
{
	/// <summary>
	/// Implemented by the designers of the Wisej components: gives the rendering service the
	/// designed component and a bag of data the designer keeps for it.
	/// </summary>
	public interface IWisejDesigner
	{
		/// <summary>
		/// The designed component.
		/// </summary>
		IComponent Component { get; }

		/// <summary>
		/// Data kept by the designer for the designed component.
		/// </summary>
		object UserData { get; }
	}

	/// <summary>
	/// Implemented by the designers of containers whose inner controls are designed in place.
	/// </summary>
	public interface IWisejParentDesigner
	{
		/// <summary>
		/// Lets the user design the child control, named <paramref name="name"/>, inside the designed container.
		/// </summary>
		void EnableDesignMode(Wisej.Web.Control child, string name);
	}
}
