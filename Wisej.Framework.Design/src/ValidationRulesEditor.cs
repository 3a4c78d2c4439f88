/*
 * Collection editor for ValidationRule arrays: moves the base ValidationRule type to the front of
 * the creatable item types, and returns the edited items as a new ValidationRule array.
 */
using System;
using System.Linq;
using Wisej.Web;

namespace Wisej.Design
{
	internal class ValidationRulesEditor : CollectionEditorBase<ValidationRule, ValidationRule[]>
	{
		protected override Type[] CreateNewItemTypes()
		{
			var types = base.CreateNewItemTypes();
			var index = Array.IndexOf(types, typeof(ValidationRule));
			if (index > 0)
			{
				var temp = types[0];
				types[0] = types[index];
				types[index] = temp;
			}
			return types;
		}

		protected override object SetItems(object editValue, object[] value)
		{
			return value.Cast<ValidationRule>().ToArray();
		}
	}
}
