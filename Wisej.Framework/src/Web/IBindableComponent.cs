using System.Windows.Forms;

namespace Wisej.Web {
  /// <summary>
  /// Provides properties that are used to hook bindings up to a component.
  /// </summary>
  public interface IBindableComponent : System.Windows.Forms.IBindableComponent {
	  /// <summary>
	  /// Hides the Windows Forms members with the same name to expose the Wisej binding types.
	  /// </summary>
	  new BindingContext BindingContext { get; set; }
	  new ControlBindingsCollection DataBindings { get; }

	  /// <summary>
	  /// Gets or sets the object that owns the component.
	  /// </summary>
	  object Owner { get; set; }

	  /// <summary>
	  /// Gets whether the component has its own binding context.
	  /// </summary>
	  bool HasBindingContext { get; }
  }
}
