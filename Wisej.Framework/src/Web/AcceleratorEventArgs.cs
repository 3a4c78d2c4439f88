/*
 * Key event data that also carries the Wisej component passed to the constructor, exposed
 * read-only.
 */
namespace Wisej.Web
{
	using System.ComponentModel;
	using System.Windows.Forms;
	using Wisej.Core;

	[ApiCategory("Containers/ContainerControl")]
	public class AcceleratorEventArgs : KeyEventArgs
	{
		public AcceleratorEventArgs(Keys keyData, IWisejComponent component) : base(keyData)
		{
			Component = component;
		}

		public IWisejComponent Component { get; private set; }
	}
}
