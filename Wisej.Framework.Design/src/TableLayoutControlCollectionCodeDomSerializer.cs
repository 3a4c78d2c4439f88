using System;
using System.Collections;
using System.CodeDom;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;

namespace Wisej.Design {
	using Wisej.Web;

	/// <summary>
	/// Serializes the controls in a <see cref="TableLayoutControlCollection"/>.
	/// </summary>
	internal class TableLayoutControlCollectionCodeDomSerializer : CollectionCodeDomSerializer {

		/// <summary>
		/// Initializes a new instance of the <see cref="TableLayoutControlCollectionCodeDomSerializer" /> class.
		/// </summary>
		public TableLayoutControlCollectionCodeDomSerializer() {
		}

		/// <summary>
		/// Gets the collection contents of the specified collection.
		/// </summary>
		/// <param name="manager"></param>
		/// <param name="targetExpression"></param>
		/// <param name="targetType"></param>
		/// <param name="originalCollection"></param>
		/// <param name="valuesToSerialize"></param>
		/// <returns></returns>
		protected override object SerializeCollection(IDesignerSerializationManager manager, CodeExpression targetExpression, Type targetType, ICollection originalCollection, ICollection valuesToSerialize) {
			// One statement per serialized control: Add(control), or Add(control, column, row)
			// when a cell is assigned.
			CodeStatementCollection results = new CodeStatementCollection();
			TableLayoutControlCollection coll = (TableLayoutControlCollection)originalCollection;

			CodeMethodReferenceExpression method = new CodeMethodReferenceExpression(targetExpression, "Add");

			// do we have anything to serialize?
			if (valuesToSerialize.Count > 0) {
				// if we're serializing inherited properties and the
				// object is the root expression, then serialize this info as well (VSWhidbey 157956)
				bool treatAsInherited = false;
				ExpressionContext ec = manager.Context[typeof(ExpressionContext)] as ExpressionContext;

				if (ec != null && ec.Expression == targetExpression) {
					IComponent ownerComp = ec.Owner as IComponent;
					if (ownerComp != null) {
						InheritanceAttribute attr = (InheritanceAttribute)TypeDescriptor.GetAttributes(ownerComp)[typeof(InheritanceAttribute)];
						treatAsInherited = (attr != null && attr.InheritanceLevel == InheritanceLevel.Inherited);
					}
				}

				foreach (Object element in valuesToSerialize) {
					// Objects that are not components are always written.
					bool serializeContent = !(element is IComponent);

					if (!serializeContent) {
						InheritanceAttribute attribute = (InheritanceAttribute)TypeDescriptor.GetAttributes(element)[typeof(InheritanceAttribute)];
						// If we have no inheritance at all, then serialize the member.
						if (attribute == null) {
							serializeContent = true;
						}
						else if (attribute.InheritanceLevel == InheritanceLevel.InheritedReadOnly) {
							serializeContent = false;
						}
						//Inherited and we are serializing as inherited property (We are serializing in a 
						//c# partial inheritance or derived inheritance partial class) then return
						else if (attribute.InheritanceLevel == InheritanceLevel.Inherited && treatAsInherited) {
							serializeContent = false;
						}
						else {
							serializeContent = true;
						}
					}

					if (serializeContent) {
						CodeMethodInvokeExpression methodInvoke = new CodeMethodInvokeExpression();
						methodInvoke.Method = method;
						CodeExpression elementExpression = this.SerializeToExpression(manager, element);
						if (elementExpression != null) {
							// Elements that are not Controls get a cast so the Add overload taking
							// a Control matches.
							if (!typeof(Control).IsAssignableFrom(element.GetType()))
								elementExpression = new CodeCastExpression(typeof(Control), elementExpression);

							if (elementExpression != null) {
								var column = coll.Container.GetColumn((Control)element);
								var row = coll.Container.GetRow((Control)element);

								methodInvoke.Parameters.Add(elementExpression);
								// Both values -1 means no cell is assigned, so the one-argument
								// Add is used; otherwise both are written, e.g. column 2 and row
								// -1 gives Add(c, 2, -1).
								if (column != -1 || row != -1) {
									methodInvoke.Parameters.Add(new CodePrimitiveExpression(column));
									methodInvoke.Parameters.Add(new CodePrimitiveExpression(row));
								}

								results.Add(methodInvoke);
							}
						}
					}
				}
			}
			// An empty statement collection when there is nothing to serialize.
			return results;
		}
	}
}
