/*
 * Limits a class picker to Wisej.Web.Control and its subclasses, leaving out nested types and
 * non-public types from Control's own assembly.
 */
using System;
using System.Reflection;

namespace Wisej.Design.Wizards
{
	internal class BaseClassPickerUI : ClassPickerDialogBase
	{

		public override Type BaseType
		{
			get
			{
				return typeof(Wisej.Web.Control);
			}
			// Assignments are ignored, so the base type always stays Control.
			set
			{ }
		}

		protected override bool CanShow(Type type)
		{

			if (type != BaseType && !type.IsSubclassOf(BaseType))
				return false;

			if (type.IsNested)
				return false;

			Assembly libraryAssembly = typeof(Wisej.Web.Control).Assembly;
			if (!type.IsPublic && type.Assembly == libraryAssembly)
				return false;

			return true;
		}
	}
}
