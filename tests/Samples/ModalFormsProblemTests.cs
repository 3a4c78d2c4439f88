using System;
using System.Linq;
using Wisej.Tests.Framework;
using Xunit;
using static Wisej.Tests.Framework.HostedApp;
using ActionType = Wisej.Core.ResponseManager.ActionType;

namespace Wisej.Tests.Samples
{
	// ModalFormsProblem (started by its "mainWindow") served by the host, driven with the JSON the browser client sends.
	public class ModalFormsProblemTests
	{
		[Fact]
		public void TheCheckedModalDialogTurnsTheLabelRedAndResetTurnsItBlack()
		{
			using (var app = new HostedApp(SampleFolder.Find("ModalFormsProblem")))
			{
				var load = app.Load();
				Func<string, object> click = id => new { id, type = "execute", args = new { } };
				string label = Id(load, "Label1");

				var dialog = app.Event(null, null, click(Id(load, "Button1")));
				Assert.True((bool)Actions(dialog, ActionType.Create).First(c => (string)c["name"] == "frmModal")["modal"]);

				// the modal call returns when the dialog closes and reads its check box.
				app.Event(null, null, click(Id(dialog, "chkMakeItRed")));
				var closed = app.Event(null, null, click(Id(dialog, "Button1")));
				Assert.Contains(Actions(closed, ActionType.Update), u => (string)u["id"] == label && (string)u["textColor"] == "red");

				var reset = app.Event(null, null, click(Id(load, "btnReset")));
				Assert.Contains(Actions(reset, ActionType.Update), u => (string)u["id"] == label && (string)u["textColor"] == "black");
			}
		}
	}
}
