/*
 * Editor service that drops down a control or shows a dialog, each in a synchronous and a
 * Task-returning form, and can close the drop-down.
 */
using Wisej.Base;

namespace Wisej.Core {
	public interface IWisejEditorService {
		void CloseDropDown();
		void DropDownControl(Wisej.Web.Control control);
		System.Threading.Tasks.Task DropDownControlAsync(Wisej.Web.Control control);
		Wisej.Web.DialogResult ShowDialog(Wisej.Web.Form dialog);
		System.Threading.Tasks.Task<Wisej.Web.DialogResult> ShowDialogAsync(Wisej.Web.Form dialog);
	}
}
