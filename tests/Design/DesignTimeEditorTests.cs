using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Wisej.Design;
using Wisej.Web;
using Xunit;

namespace Wisej.Tests.Design
{
	// The converters and collection editors that run without the IDE.
	public class DesignTimeEditorTests
	{
		/// <summary>
		/// Every conversion gets the invariant culture, so the expected texts don't depend on the
		/// machine's culture.
		/// </summary>
		private static readonly CultureInfo Invariant = CultureInfo.InvariantCulture;

		[Fact]
		public void CellPositionConvertsToTextAndCodeAndBack()
		{
			var converter = new TableLayoutPanelCellPositionTypeConverter();
			// The input has spaces around it and after the comma, so the parse must trim each
			// part. A single number, as in "2" below, has too few parts and throws.
			var position = (TableLayoutPanelCellPosition)converter.ConvertFrom(null, Invariant, " 2, 3 ");
			Assert.Equal(new TableLayoutPanelCellPosition(2, 3), position);
			Assert.Equal("2, 3", converter.ConvertTo(null, Invariant, position, typeof(string)));

			// The InstanceDescriptor is the code the designer writes. Invoking it must rebuild a
			// value equal to the original, which proves that its member and arguments recreate the
			// position.
			var code = (InstanceDescriptor)converter.ConvertTo(null, Invariant, position, typeof(InstanceDescriptor));
			Assert.Equal(position, code.Invoke());
			Assert.Throws<ArgumentException>(() => converter.ConvertFrom(null, Invariant, "2"));
		}

		[Fact]
		public void CursorConvertsByNameAndSerializesAsTheCursorsProperty()
		{
			var converter = new CursorConverter();
			// The lookup ignores case, and Assert.Same shows that it returns the shared
			// Cursors.Hand instance itself.
			Assert.Same(Cursors.Hand, converter.ConvertFrom(null, Invariant, "hand"));
			Assert.Equal("SizeAll", converter.ConvertTo(null, Invariant, Cursors.SizeAll, typeof(string)));
			// Invoking the descriptor yields the very same IBeam instance, so the code it stands
			// for reads the shared cursor rather than building a new one.
			Assert.Same(Cursors.IBeam, ((InstanceDescriptor)converter.ConvertTo(null, Invariant, Cursors.IBeam, typeof(InstanceDescriptor))).Invoke());
			Assert.Contains(Cursors.WaitCursor, converter.GetStandardValues(null).Cast<object>());
			Assert.Throws<ArgumentException>(() => converter.ConvertFrom(null, Invariant, "NoSuchCursor"));
		}

		[Fact]
		public void ValueTypeAndRuleAndProfileConverters()
		{
			var valueTypes = new ValueTypeConverter();
			// Both the full name and the short name "Decimal" resolve to a type, while conversion
			// back to text gives the full name.
			Assert.Equal(typeof(int), valueTypes.ConvertFrom(null, Invariant, "System.Int32"));
			Assert.Equal(typeof(decimal), valueTypes.ConvertFrom(null, Invariant, "Decimal"));
			Assert.Equal("System.DateTime", valueTypes.ConvertTo(null, Invariant, typeof(DateTime), typeof(string)));

			var rules = new ValidationRuleConverter();
			// A rule with a null Name is shown by its type name; a named rule is shown by its
			// name.
			Assert.Equal("DecimalValidationRule", rules.ConvertTo(null, Invariant, new DecimalValidationRule { Name = null }, typeof(string)));
			Assert.Equal("price", rules.ConvertTo(null, Invariant, new DecimalValidationRule { Name = "price" }, typeof(string)));
			var code = (InstanceDescriptor)rules.ConvertTo(null, Invariant, new DecimalValidationRule(), typeof(InstanceDescriptor));
			// IsComplete false means the descriptor only creates the rule, and its properties are
			// left to the serializer to write as separate statements.
			Assert.False(code.IsComplete);
			Assert.IsType<DecimalValidationRule>(code.Invoke());

			// without the designer's profile service only the default profile is known.
			var profiles = new ResponsiveClientProfileConverter();
			Assert.Same(Wisej.Core.ClientProfile.Default, profiles.ConvertFrom(null, Invariant, "default"));
			// With a null context the standard values hold exactly one profile.
			Assert.Single(profiles.GetStandardValues(null));
		}

		[Fact]
		public void DesignResourcesAndSurfaceAreEmbedded()
		{
			// The resources are embedded under this base name in the design assembly.
			// DataBoundTooltip is a format string whose {0} takes the bound member, so "Name"
			// gives "Bound to Name".
			var resources = new System.Resources.ResourceManager("Wisej.Design.Resources", typeof(ControlDesigner).Assembly);
			Assert.Equal("Bound to Name", string.Format(resources.GetString("DataBoundTooltip"), "Name"));
			Assert.Equal(new Size(11, 7), ((Bitmap)resources.GetObject("anchorUpGlyph")).Size);

			// the page the renderer loads, found through the framework's HtmlDesignSurface attribute.
			var surface = Wisej.Design.HtmlDesignSurfaceAttribute.GetSurface(new Button());
			// Only substrings are checked, so the page may change as long as both markers stay in
			// it.
			Assert.Contains("__WisejRender", surface);
			Assert.Contains("[JavaScripts]", surface);
		}

		[Fact]
		public void EditorDialogsLayOutFromTheirResources()
		{
			// Each dialog is only constructed, never shown. The counts and texts asserted below
			// come from what the constructors load, and the using blocks dispose every form.
			using (var code = new CodeEditorUI())
			using (var html = new HtmlEditorUI())
			using (var font = new FontEditorUI())
			using (var layout = new AutoLayoutPanel())
			using (var docked = new DockedEditor())
			{
				// Single() also fails the test if a second ToolStrip or combo box is added, not
				// only when the count of four entries changes.
				Assert.Equal(4, layout.Controls.OfType<System.Windows.Forms.ToolStrip>().Single().Items.OfType<System.Windows.Forms.ToolStripComboBox>().Single().Items.Count);
				Assert.Equal("100%", code.Controls.OfType<System.Windows.Forms.ToolStrip>().Single().Items.OfType<System.Windows.Forms.ToolStripComboBox>().Single().Text);
				Assert.Equal(9, html.Controls.OfType<System.Windows.Forms.ToolStrip>().Single().Items.OfType<System.Windows.Forms.ToolStripComboBox>().Single().Items.Count);
				// If AcceptButton is not a WinForms Button, the pattern yields null and the
				// equality fails.
				Assert.Equal("OK", font.AcceptButton is System.Windows.Forms.Button ok ? ok.Text : null);
			}
		}

		[Fact]
		public void MenuTreeNodeAndImageSourceDialogsLoadTheirImagesAndNodes()
		{
			using (var menu = new MenuEditor())
			using (var nodes = new TreeNodeCollectionEditorUI())
			using (var images = new ImageSourceEditorUI())
			{
				Assert.Equal(2, menu.Controls.OfType<System.Windows.Forms.TreeView>().Single().ImageList.Images.Count);
				var tree = nodes.Controls.OfType<System.Windows.Forms.TreeView>().Single();
				Assert.Equal(new[] { "Node0", "Node1", "Node2", "Node3", "Node4", "Node5" }, tree.Nodes.Cast<System.Windows.Forms.TreeNode>().Select(n => n.Text));
				Assert.Equal(2, tree.ImageList.Images.Count);
				// The search covers all children because treeFolders sits inside a
				// TableLayoutPanel, whose three column styles are checked next.
				var folders = (System.Windows.Forms.TreeView)images.Controls.Find("treeFolders", true).Single();
				Assert.Equal(new Size(16, 16), folders.ImageList.Images[1].Size);
				Assert.Equal(3, ((System.Windows.Forms.TableLayoutPanel)folders.Parent).ColumnStyles.Count);
			}
		}

		[Fact]
		public void MenuEditorLoadsWithoutItemTypesAndKeepsItsRootOnDelete()
		{
			// no designer host: the editor finds no list of menu item types. (The constructor that
			// takes the menu reads the IDE's theme, which can't be had here: its fields are set.)
			var menu = new ContextMenu(new[] { new MenuItem("Open") });
			var editor = new MenuEditor();
			typeof(MenuEditor).GetField("menu", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, menu);
			typeof(MenuEditor).GetField("selectionService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, new Selection());
			using (var form = new System.Windows.Forms.Form())
			{
				form.Controls.Add(editor);
				// Showing the form raises the editor's Load handler, and the assertions below rely
				// on it having run with the fields set above.
				form.Show();
				// the load ran to its end: it hid the drop-down of item types.
				var toolStrip = editor.Controls.OfType<System.Windows.Forms.ToolStrip>().Single();
				Assert.False(toolStrip.Items["buttonAddItemEx"].Visible);

				// the Delete key with the root node (the menu itself) selected.
				var tree = editor.Controls.OfType<System.Windows.Forms.TreeView>().Single();
				tree.SelectedNode = tree.Nodes[0];
				// The command handler is called directly with a Delete command. Afterwards the
				// root must still be the only node, its Tag still the menu and its child "Open"
				// untouched, so Delete on the root changes nothing.
				typeof(MenuEditor).GetMethod("KeyboardService_CommandExecute", BindingFlags.NonPublic | BindingFlags.Instance)
					.Invoke(editor, new object[] { new MenuCommand(null, StandardCommands.Delete), EventArgs.Empty });
				var root = Assert.Single(tree.Nodes.Cast<System.Windows.Forms.TreeNode>());
				Assert.Same(menu, root.Tag);
				Assert.Equal("Open", root.Nodes[0].Text);
			}
		}

		[Fact]
		public void CodeMembersGetTheCodeEditorAndItEditsDynamicObjects()
		{
			// the seven members the framework gives the code editor: the JavaScript extender's through a container.
			using (var container = new Container())
			{
				var button = new Button();
				container.Add(button);
				// The property lookups below run after both components are in the container, so
				// the button's properties include the one the extender adds.
				container.Add(new JavaScript());
				var widget = new Widget();
				var members = new (object Component, string Name)[] {
					(new StyleSheet(), "Styles"), (button, "InitScript"), (button, "CssStyle"), (widget, "InitScript"),
					(widget, "Options"), (button, "JavaScript"), (new JavaScript.ClientEvent(), "JavaScript")
				};
				foreach (var member in members)
					Assert.IsType<CodeEditor>(TypeDescriptor.GetProperties(member.Component)[member.Name].GetEditor(typeof(System.Drawing.Design.UITypeEditor)));
			}

			// a dynamic object goes to the dialog as text and comes back parsed.
			dynamic options = new Wisej.Core.DynamicObject();
			options.size = 3;
			// The same object serves as context and as provider. GetService hands out the OK
			// editor service only when IWindowsFormsEditorService is asked for, so the dialog
			// result is OK without any window.
			var context = new EditorContext(new OkEditorService());
			// The cast to object keeps the call statically bound; only its result goes back into a
			// dynamic.
			dynamic edited = new CodeEditor().EditValue(context, context, (object)options);
			// The value went out as text and was parsed back, so 3 must come back as a number, not
			// as a string.
			Assert.Equal(3, (int)edited.size);
		}

		// The designer writes a dynamic object as code that recreates its members under their own names.
		[Fact]
		public void DynamicObjectCodeKeepsTheMemberNames()
		{
			dynamic options = new Wisej.Core.DynamicObject();
			options.Title = "Sales";
			var code = (InstanceDescriptor)new Wisej.Core.DynamicObjectConverter().ConvertTo(null, Invariant, (object)options, typeof(InstanceDescriptor));

			// Invoking runs the descriptor's member with its arguments, and the member must come
			// back as Title with its case kept.
			dynamic recreated = code.Invoke();
			Assert.Equal("Sales", (string)recreated.Title);
		}

		[Theory]
		[InlineData(typeof(ColumnHeaderCollectionEditor), typeof(ColumnHeader))]
		[InlineData(typeof(MenuItemCollectionEditor), typeof(MenuItem))]
		[InlineData(typeof(TabPageCollectionEditor), typeof(TabPage))]
		[InlineData(typeof(StatusBarPanelCollectionEditor), typeof(StatusBarPanel))]
		[InlineData(typeof(ToolBarButtonCollectionEditor), typeof(ToolBarButton))]
		[InlineData(typeof(TableLayoutPanelRowStylesCollectionEditor), typeof(RowStyle))]
		[InlineData(typeof(TableLayoutPanelColStylesCollectionEditor), typeof(ColumnStyle))]
		public void CollectionEditorEditsItsItemType(Type editorType, Type itemType)
		{
			// The true argument lets Activator use a non-public parameterless constructor as well.
			Assert.Equal(itemType, ItemType((CollectionEditor)Activator.CreateInstance(editorType, true)));
		}

		[Fact]
		public void FileSystemRootsEditorTakesTheFirstProviderTheProjectHolds()
		{
			var editor = new FileDialogRootCollectionEditor();
			var discovery = new Discovery(typeof(Wisej.Core.FileSystemProvider));
			SetContext(editor, new EditorContext(discovery));

			// the item type is an interface: the editor creates the first implementation the project holds.
			var createItemType = typeof(CollectionEditor).GetMethod("CreateCollectionItemType", BindingFlags.NonPublic | BindingFlags.Instance);
			// The protected CreateCollectionItemType is declared on CollectionEditor, so the
			// lookup goes through that type.
			Assert.Equal(typeof(Wisej.Core.FileSystemProvider), createItemType.Invoke(editor, null));
		}

		// The user paint of a control is drawn over the image the designer last rendered for it.
		[Fact]
		public void UserPaintIsDrawnOverTheRenderedImage()
		{
			using (var panel = new Panel { Size = new Size(20, 20) })
			using (var image = new Bitmap(20, 20))
			using (var canvas = new Bitmap(20, 20))
			using (var g = Graphics.FromImage(canvas))
			{
				using (var white = Graphics.FromImage(image))
					white.Clear(Color.White);
				// The paint handler fills the top-left 10 x 10 square red, on top of an image that
				// is all white.
				panel.Paint += (s, e) => e.Graphics.FillRectangle(Brushes.Red, 0, 0, 10, 10);
				var painter = new WisejControlPainter(panel);
				typeof(WisejControlPainter).GetField("LastImage", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(painter, image);
				typeof(WisejControlPainter).GetMethod("DrawControl", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(painter, new object[] { g });
				// Pixel (5, 5) lies inside the red square. It reads red only if DrawControl draws
				// the image first and the user paint after it; in the other order it would read
				// white.
				Assert.Equal(Color.Red.ToArgb(), canvas.GetPixel(5, 5).ToArgb());
			}
		}

		// Cancelling the checkout when a layout button is clicked leaves the controls where they are.
		[Fact]
		public void AutoLayoutStopsQuietlyWhenTheCheckoutIsCancelled()
		{
			using (var layout = new AutoLayoutPanel())
			using (var panel = new Panel { Size = new Size(200, 100) })
			{
				var button = new Button { Bounds = new Rectangle(50, 50, 40, 20) };
				panel.Controls.Add(button);
				var selection = new Selection();
				selection.SetSelectedComponents(new[] { panel });
				typeof(AutoLayoutPanel).GetField("selectionService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(layout, selection);
				Action<string> click = cancelled =>
				{
					// New proxies are set before each click, so each run cancels a different one
					// of the two calls.
					typeof(AutoLayoutPanel).GetField("designerHost", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(layout, new CancelledCheckout(typeof(IDesignerHost), cancelled).GetTransparentProxy());
					typeof(AutoLayoutPanel).GetField("changeService", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(layout, new CancelledCheckout(typeof(IComponentChangeService), cancelled).GetTransparentProxy());
					// Invoke would wrap any exception from the handler in a
					// TargetInvocationException and fail the test. The unchanged bounds (50, 50,
					// 40, 20) then show that no control was moved.
					typeof(AutoLayoutPanel).GetMethod("layoutHorizontally_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(layout, new object[] { null, EventArgs.Empty });
					Assert.Equal(new Rectangle(50, 50, 40, 20), button.Bounds);
				};
				click("CreateTransaction");
				click("OnComponentChanging");
			}
		}

		// a designer service whose named method needs a checkout the user cancels.
		private class CancelledCheckout : System.Runtime.Remoting.Proxies.RealProxy
		{
			private readonly string cancelled;
			public CancelledCheckout(Type service, string cancelled) : base(service) { this.cancelled = cancelled; }
			/// <summary>
			/// Every call made through the transparent proxy arrives here as a message.
			/// </summary>
			public override System.Runtime.Remoting.Messaging.IMessage Invoke(System.Runtime.Remoting.Messaging.IMessage message)
			{
				var call = (System.Runtime.Remoting.Messaging.IMethodCallMessage)message;
				// The named method answers with CheckoutException.Canceled, which the proxy throws
				// at the caller. Any other method returns null with no out arguments.
				return call.MethodName == cancelled ? new System.Runtime.Remoting.Messaging.ReturnMessage(CheckoutException.Canceled, call)
					: new System.Runtime.Remoting.Messaging.ReturnMessage(null, null, 0, call.LogicalCallContext, call);
			}
		}

		private static Type ItemType(CollectionEditor editor)
		{
			// The property is protected on CollectionEditor, so it is read through reflection on
			// that base type.
			return (Type)typeof(CollectionEditor).GetProperty("CollectionItemType", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(editor);
		}

		private static void SetContext(CollectionEditor editor, ITypeDescriptorContext context)
		{
			// the context the editor is given by EditValue.
			typeof(CollectionEditor).GetField("context", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(editor, context);
		}

		private class Discovery : ITypeDiscoveryService
		{
			private readonly Type[] types;
			public Discovery(params Type[] types) { this.types = types; }
			/// <summary>
			/// Both arguments are ignored, and every call returns the same array.
			/// </summary>
			public ICollection GetTypes(Type baseType, bool excludeGlobalTypes) { return this.types; }
		}

		// the designer's selection.
		private class Selection : ISelectionService
		{
			/// <summary>
			/// The list starts empty, so SelectionCount is 0 until SetSelectedComponents is called.
			/// </summary>
			private ICollection selected = new object[0];
			public event EventHandler SelectionChanged { add { } remove { } }
			public event EventHandler SelectionChanging { add { } remove { } }
			public object PrimarySelection => null;
			public int SelectionCount => this.selected.Count;
			/// <summary>
			/// This always answers false, whatever the stored list holds.
			/// </summary>
			public bool GetComponentSelected(object component) { return false; }
			public ICollection GetSelectedComponents() { return this.selected; }
			public void SetSelectedComponents(ICollection components) { this.selected = components; }
			public void SetSelectedComponents(ICollection components, SelectionTypes selectionType) { this.selected = components; }
		}

		private class OkEditorService : System.Windows.Forms.Design.IWindowsFormsEditorService
		{
			/// <summary>
			/// Returns OK without ever displaying the dialog.
			/// </summary>
			public System.Windows.Forms.DialogResult ShowDialog(System.Windows.Forms.Form dialog) { return System.Windows.Forms.DialogResult.OK; }
			public void DropDownControl(System.Windows.Forms.Control control) { }
			public void CloseDropDown() { }
		}

		private class EditorContext : ITypeDescriptorContext
		{
			private readonly object service;
			public EditorContext(object service) { this.service = service; }
			/// <summary>
			/// One context carries one service: it is returned only for a type it is an instance
			/// of, and any other request gets null.
			/// </summary>
			public object GetService(Type serviceType) { return serviceType.IsInstanceOfType(this.service) ? this.service : null; }
			public IContainer Container => null;
			public object Instance => null;
			public PropertyDescriptor PropertyDescriptor => null;
			/// <summary>
			/// Returning true lets the editor go ahead with its change.
			/// </summary>
			public bool OnComponentChanging() { return true; }
			public void OnComponentChanged() { }
		}
	}
}
