using Wisej.Base;

namespace Wisej.Core.Design {

	/// <summary>
	/// Provides responsive services to a designer.
	/// </summary>
	internal interface IResponsiveProperty {
    /// <summary>
    /// Control that owns this responsive property value.
    /// </summary>
    ControlBase Owner { get; set; }
  }
}
