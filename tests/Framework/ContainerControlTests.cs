/*
 * Exercises ContainerControl: one BindingContext shared down a nested tree, the rules for
 * ActiveControl, ValidateChildren, a telephone rule with no mask, and a ToolBarButton that binds
 * through its toolbar's container.
 */
using System;
using Wisej.Web;
using Xunit;

namespace Wisej.Tests.Framework
{
	public class ContainerControlTests
	{
		[Fact]
		public void Container_CreatesTheBindingContextOfItsChildren()
		{
			var outer = new ContainerControl();
			var inner = new ContainerControl();
			var button = new Button();
			outer.Controls.Add(inner);
			inner.Controls.Add(button);

			// The inner container and the button get the outer container's instance, so every
			// control in the tree shares the same CurrencyManagers.
			Assert.NotNull(outer.BindingContext);
			Assert.Same(outer.BindingContext, inner.BindingContext);
			Assert.Same(outer.BindingContext, button.BindingContext);
		}

		[Fact]
		public void ActiveControl_IsAChildAndIsClearedWhenRemoved()
		{
			var outer = new ContainerControl();
			var inner = new ContainerControl();
			var button = new Button();
			outer.Controls.Add(inner);
			inner.Controls.Add(button);

			// A button that is not in the inner container's tree is refused as its active control.
			Assert.Throws<ArgumentException>(() => inner.ActiveControl = new Button());

			inner.ActiveControl = button;
			// Activating the button inside the inner container makes the inner container the
			// outer's active control and its innermost active container.
			Assert.Same(inner, outer.ActiveControl);
			Assert.Same(inner, outer.InnerMostActiveContainerControl);

			inner.Controls.Remove(button);
			// Removing the active control from its container clears ActiveControl.
			Assert.Null(inner.ActiveControl);
		}

		[Fact]
		public void ValidateChildren_FailsWhenAChildCancels()
		{
			var container = new ContainerControl();
			var box = new TextBox();
			container.Controls.Add(box);
			Assert.True(container.ValidateChildren());

			box.Validating += (s, e) => e.Cancel = true;
			// One child that cancels Validating is enough to make the whole call return false.
			Assert.False(container.ValidateChildren());
		}

		[Fact]
		public void TelephoneValidationRule_AcceptsANumberWhenNoMaskIsSet()
		{
			Assert.True(new TelephoneValidationRule().OnValidating(new TextBox { Text = "555-1234" }));
		}

		// ToolBarButton and StatusBarPanel bind through the binding context of their owner.
		[Fact]
		public void BindableComponent_BindsThroughItsOwner()
		{
			var container = new ContainerControl();
			var toolBar = new ToolBar();
			container.Controls.Add(toolBar);
			var button = new ToolBarButton();
			toolBar.Buttons.Add(button);

			// The button is not a control, so it reaches the container's context through its
			// toolbar.
			Assert.Same(container.BindingContext, button.BindingContext);

			var row = new ListControlTests.Row { Name = "x" };
			button.DataBindings.Add("Text", row, "Name");
			// The binding pushes the row's value as soon as it is added.
			Assert.Equal("x", button.Text);
		}
	}
}
