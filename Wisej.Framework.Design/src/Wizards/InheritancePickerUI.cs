using System;

namespace Wisej.Design.Wizards
{
	/// <summary>
	/// Lists the classes a new inherited item can derive from: the BaseType set by the inheritance
	/// wizard and its subclasses, from the Wisej library and the solution's projects.
	/// </summary>
	internal class InheritancePickerUI : ClassPickerDialogBase
	{
		protected override bool CanShow(Type type)
		{
			if (type != BaseType && !type.IsSubclassOf(BaseType))
				return false;

			// Nested types are excluded even when they derive from the base type.
			if (type.IsNested)
				return false;

			// Only non-public types from the Wisej library are hidden; non-public types from the
			// user's projects still pass.
			if (!type.IsPublic && type.Assembly == typeof(Wisej.Web.Control).Assembly)
				return false;

			return true;
		}
	}
}
