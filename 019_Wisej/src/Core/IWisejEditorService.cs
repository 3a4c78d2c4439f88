using Wisej.Base;

namespace Wisej.Core {
	public interface IWisejEditorService {
		void CloseDropDown();
		/// <summary>
		/// Shows the control in a drop-down; CloseDropDown dismisses it.
		/// </summary>
		void DropDownControl(ControlBase control);
		Wisej.Web.DialogResult ShowDialog(IWisejWindow dialog);
	}
}
