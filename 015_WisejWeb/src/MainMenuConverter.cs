using System.ComponentModel;

namespace Wisej.Web
{
	/// <internalonly/>
	/// <devdoc>
	///     A component converter for MainMenu that reports that no properties are supported.
	/// </devdoc>
	class MainMenuConverter : ComponentConverter {
		public MainMenuConverter() : base(typeof(MainMenu)) {
		}

		/// <summary>
		/// Always false, so the designer shows no expandable properties for this menu, whatever the
		/// context.
		/// </summary>
		public override bool GetPropertiesSupported(ITypeDescriptorContext context) {
return false;
		}
	}
}
