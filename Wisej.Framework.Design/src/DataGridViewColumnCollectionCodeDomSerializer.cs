using System;
using System.CodeDom;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;

namespace Wisej.Design
{
	/// <summary>
	/// Serializes the columns of a DataGridView: only the columns sited in the designer, so the columns
	/// the grid generates from its data source are left out of the code.
	/// </summary>
	internal class DataGridViewColumnCollectionCodeDomSerializer : CollectionCodeDomSerializer
	{
		protected override object SerializeCollection(IDesignerSerializationManager manager, CodeExpression targetExpression, Type targetType, ICollection originalCollection, ICollection valuesToSerialize)
		{
			var sited = valuesToSerialize.Cast<object>().Where(o => !(o is IComponent) || ((IComponent)o).Site != null).ToArray();
			return base.SerializeCollection(manager, targetExpression, targetType, originalCollection, sited);
		}
	}
}
