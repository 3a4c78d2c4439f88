/*
 * Public hook letting a target process window messages sent by the designer.
 */
using System.Windows.Forms;

namespace Wisej.Core.Design {
  public interface IWisejDesignTarget {
    bool DesignerWndProc(ref Message m);
  }
}
