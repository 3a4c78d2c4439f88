using System.Drawing;
using Wisej.Base;
using Wisej.Core;
using Wisej.Web;
using Xunit;

namespace Wisej.Tests.Framework
{
	public class ControlTests
	{
		// HasChildren is a state flag kept by the control collection, not read from WinForms.
		[Fact]
		public void HasChildren_FollowsTheControlCollection()
		{
			var panel = new Panel();
			var button = new Button();
			Assert.False(panel.HasChildren);

			panel.Controls.Add(button);
			Assert.True(panel.HasChildren);
			Assert.Same(panel, button.Parent);

			panel.Controls.Remove(button);
			Assert.False(panel.HasChildren);
			Assert.Null(button.Parent);
		}

		// An auto-sized label measures its text: its preferred width grows with the text.
		[Fact]
		public void AutoSize_LabelPreferredWidthFollowsItsText()
		{
			var label = new Label { AutoSize = true, Text = "Red" };
			var width = label.GetPreferredSize(Size.Empty).Width;

			label.Text = "This Label Should Turn Red";
			Assert.True(label.GetPreferredSize(Size.Empty).Width > width + 50);
		}

		// The toolkit lays a panel out with the panel's own engine: a flow panel puts its children in a row.
		[Fact]
		public void FlowLayoutPanel_FlowsItsChildren()
		{
			var panel = new FlowLayoutPanel { Size = new Size(300, 100) };
			var first = new Button { Size = new Size(100, 30) };
			var second = new Button { Size = new Size(100, 30) };
			panel.Controls.Add(first);
			panel.Controls.Add(second);
			panel.PerformLayout();

			Assert.True(second.Left >= first.Right);
			Assert.Equal(first.Top, second.Top);
		}

		// Adding a child suspends and resumes the layout: the form scales only at the designer's own
		// resume, so every child is scaled, not just the first one added.
		[Fact]
		public void AutoScale_ScalesEveryChild()
		{
			var form = new Form();
			var first = new Label { Location = new Point(10, 10) };
			var second = new Button { Location = new Point(100, 10) };
			form.SuspendLayout();
			form.AutoScaleMode = AutoScaleMode.Font;
			var current = form.CurrentAutoScaleDimensions;
			form.AutoScaleDimensions = new SizeF(current.Width / 2, current.Height / 2);
			form.Controls.Add(first);
			form.Controls.Add(second);
			form.ResumeLayout(false);

			Assert.Equal(new Point(20, 20), first.Location);
			Assert.Equal(new Point(200, 20), second.Location);
		}

		// The control and form flags share state words: each one must sit on its own bit.
		[Fact]
		public void StateFlags_AreIndependent()
		{
			var check = new CheckBox();
			check.Invalid = true;
			Assert.True(check.Invalid);
			Assert.False(check.ReadOnly);
			Assert.False(check.AutoToolTip);
			Assert.True(check.Visible);

			var form = new Form();
			Assert.True(form.ShowInTaskbar);
			form.KeepCentered = true;
			form.AutoClose = true;
			Assert.True(form.ShowInTaskbar);
			Assert.False(form.TopMost);
			Assert.False(form.IsClosed);
			Assert.False(form.AutoCloseModalDialog);
			form.AutoClose = false;
			Assert.True(form.KeepCentered);
		}

		// A form given a new owner leaves the old owner's owned forms, so closing the old owner
		// no longer closes it.
		[Fact]
		public void Owner_ChangeLeavesTheOldOwner()
		{
			var oldOwner = new Form();
			var newOwner = new Form();
			var form = new Form { Owner = oldOwner };
			form.Owner = newOwner;

			Assert.Empty(oldOwner.OwnedForms);
			Assert.Equal(new[] { form }, newOwner.OwnedForms);
		}

		// A control raises ResponsiveProfileChanged only when the profile really changes.
		[Fact]
		public void ChangeProfile_RaisesResponsiveProfileChanged()
		{
			dynamic phone = new DynamicObject();
			phone.name = "Phone";
			var oldProfile = ClientProfile.Default;
			var newProfile = new ClientProfile(phone);

			var panel = new Panel();
			Wisej.Web.ResponsiveProfileChangedEventArgs raised = null;
			panel.ResponsiveProfileChanged += (s, e) => raised = e;

			((IHasResponsiveProfiles)panel).ChangeProfile(oldProfile, oldProfile);
			Assert.Null(raised);

			((IHasResponsiveProfiles)panel).ChangeProfile(oldProfile, newProfile);
			Assert.Same(newProfile, raised.CurrentProfile);
		}

		// A control raises RightToLeftChanged when its RightToLeft changes.
		[Fact]
		public void RightToLeft_RaisesRightToLeftChanged()
		{
			var button = new Button();
			var raised = 0;
			button.RightToLeftChanged += (s, e) => raised++;

			button.RightToLeft = RightToLeft.Yes;
			Assert.Equal(1, raised);
		}

		// A minimum width leaves a fill column (width -1) filling.
		[Fact]
		public void MinimumWidth_LeavesAFillColumnFilling()
		{
			var header = new ColumnHeader { Width = -1 };
			header.MinimumWidth = 50;
			Assert.Equal(-1, header.Width);
		}

		// Date text that does not parse leaves the value and the typed text as they were; cleared text clears the value.
		[Fact]
		public void TypedTextBox_UnparsedDateKeepsTheValue()
		{
			var box = new TypedTextBox { ValueType = typeof(System.DateTime) };
			box.InputType.Type = TextBoxType.Date;
			box.Text = new System.DateTime(2020, 3, 4).ToString();
			box.Text = "no date";
			Assert.Equal(new System.DateTime(2020, 3, 4), box.Value);
			Assert.Equal("no date", box.Text);
			box.Text = "";
			Assert.Null(box.Value);
		}
	}
}
