/*
 * Extends IExtenderProvider with a method that returns a design-mode rendering for a component.
 */
using System.ComponentModel;

namespace Wisej.Core {
	public interface IWisejExtenderProvider : IExtenderProvider {
		object RenderDesignMode(IWisejComponent component);
	}
}
