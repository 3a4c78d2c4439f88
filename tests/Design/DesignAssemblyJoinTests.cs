using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Wisej.Tests.Design
{
	// The framework and the design assembly name their designers, editors, converters and serializers by assembly-qualified strings;
	// each one that names the design assembly must name a type that assembly holds.
	public class DesignAssemblyJoinTests
	{
		private static readonly Type[] NamingAttributes = {
			typeof(DesignerAttribute), typeof(EditorAttribute), typeof(TypeConverterAttribute), typeof(DesignerSerializerAttribute)
		};

		[Fact]
		public void EveryDesignTimeTypeNamedByTheFrameworkIsInTheDesignAssembly()
		{
			var framework = typeof(Wisej.Web.Control).Assembly;
			var design = typeof(Wisej.Design.ControlDesigner).Assembly;

			const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
			var names = framework.GetTypes().Concat(design.GetTypes())
				.SelectMany(t => new MemberInfo[] { t }.Concat(t.GetMembers(all)))
				.SelectMany(m => m.GetCustomAttributesData())
				.Where(a => NamingAttributes.Contains(a.AttributeType) && a.ConstructorArguments.Count > 0)
				.Select(a => a.ConstructorArguments[0].Value as string)
				.Where(s => s != null && s.StartsWith("Wisej."))
				.Distinct()
				.ToList();

			Assert.NotEmpty(names);

			var unresolved = names.Where(name => {
				var comma = name.IndexOf(',');
				var typeName = comma < 0 ? name : name.Substring(0, comma).Trim();
				var assemblyName = comma < 0 ? "" : new AssemblyName(name.Substring(comma + 1).Trim()).Name;
				if (assemblyName == framework.GetName().Name)
					return framework.GetType(typeName) == null;
				return assemblyName != design.GetName().Name || design.GetType(typeName) == null;
			}).OrderBy(s => s).ToList();

			Assert.True(unresolved.Count == 0, "Unresolved:\n" + string.Join("\n", unresolved));
		}

		[Fact]
		public void ControlsPaintTheDesignViewWithThePainterOfTheDesignAssembly()
		{
			// ControlBase loads the painter by name, builds it for the control and uses it as its design painter.
			var panel = new Wisej.Web.Panel();
			var button = new Wisej.Web.Button { Parent = panel };
			Assert.IsType<Wisej.Design.WisejControlPainter>(button.Painter);

			// the parent has no design image yet: nothing lies under the button.
			Assert.Null(button.Painter.GetOverlappedBackground());
		}
	}
}
