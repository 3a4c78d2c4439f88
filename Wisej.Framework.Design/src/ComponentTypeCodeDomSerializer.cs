/*
 * Serializes and deserializes a designer class through the serializer that the manager returns for
 * IComponent. After serializing, it rewrites the resource manager local in InitializeComponent to
 * Wisej.Resources.ComponentResourceManager. Deserialization passes through unchanged.
 */
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.ComponentModel;
using System.Resources;

namespace Wisej.Design
{
	internal class ComponentTypeCodeDomSerializer : TypeCodeDomSerializer
	{
		public override CodeTypeDeclaration Serialize(IDesignerSerializationManager manager, object root, ICollection members)
		{
			// The actual serialization comes from the manager's IComponent type serializer, and
			// this class only edits its output.
			var serializer = (TypeCodeDomSerializer)manager.GetSerializer(typeof(IComponent), typeof(TypeCodeDomSerializer));
			var codeTypeDeclaration = serializer.Serialize(manager, root, members);

			return ReplaceResourceManager(codeTypeDeclaration);
		}

		public override object Deserialize(IDesignerSerializationManager manager, CodeTypeDeclaration declaration)
		{
			var serializer = (TypeCodeDomSerializer)manager.GetSerializer(typeof(IComponent), typeof(TypeCodeDomSerializer));
			return serializer.Deserialize(manager, declaration);
		}

		private CodeTypeDeclaration ReplaceResourceManager(CodeTypeDeclaration codeTypeDeclaration)
		{
			foreach (CodeTypeMember member in codeTypeDeclaration.Members)
			{
				if (member is CodeMemberMethod method && method.Name == "InitializeComponent")
				{
					if (method.Statements.Count > 0)
					{
						foreach (var statement in method.Statements)
						{
							// This matches a local such as "new
							// ComponentResourceManager(typeof(Form1))" only when the declared type
							// and a typeof first argument both match.
							if (statement is CodeVariableDeclarationStatement varDecl &&
								varDecl.Type.BaseType == "System.ComponentModel.ComponentResourceManager" &&
								varDecl.InitExpression is CodeObjectCreateExpression initExpression &&
								initExpression.Parameters.Count > 0 &&
								initExpression.Parameters[0] is CodeTypeOfExpression)
							{
								// The declared type and the constructed type are renamed together,
								// so the declaration and the initializer agree.
								varDecl.Type.BaseType = initExpression.CreateType.BaseType = "Wisej.Resources.ComponentResourceManager";
							}
						}
					}
					// Only the first InitializeComponent member is examined.
					break;
				}
			}
			return codeTypeDeclaration;
		}
	}
}
