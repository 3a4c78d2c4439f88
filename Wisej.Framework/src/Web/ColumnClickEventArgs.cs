/*
 * Carries the index of a clicked column header plus the mouse button and click count, all set only
 * by the constructors.
 */
namespace Wisej.Web
{
  using System;
  using System.Windows.Forms;
  using Wisej.Web;

  public class ColumnClickEventArgs : EventArgs
  {
    /// <summary>
    /// Defaults to one click with no mouse button.
    /// </summary>
    public ColumnClickEventArgs(int column)
    {
      Column = column;
      Clicks = 1;
      Button = MouseButtons.None;
    }

    public ColumnClickEventArgs(int column, MouseButtons button, int clicks)
    {
      Column = column;
      Button = button;
      Clicks = clicks;
    }

    public int Column { get; private set; }

    public MouseButtons Button { get; private set; }

    public int Clicks { get; private set; }
  }
}
