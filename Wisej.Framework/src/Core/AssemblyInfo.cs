namespace Wisej.Core
{
	/// <summary>
	/// Names of the assemblies referenced by the design-time attributes.
	/// </summary>
	internal static class AssemblyInfo
	{
		/// <summary>
		/// Namespace of the designers.
		/// </summary>
		public const string WisejDesignerNamespace = "Wisej.Design";

		/// <summary>
		/// Full name of the design-time assembly.
		/// </summary>
		public const string WisejDesignerAssembly = "Wisej.Framework.Design, Version=3.0.0.0, Culture=neutral, PublicKeyToken=17bef35e11b84171";
	}
}
