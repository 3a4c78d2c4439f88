using System;
using System.ComponentModel;

namespace Wisej.Core {
  /// <summary>
  /// Interface implemented by all Wisej windows.
  /// </summary>
  public interface IWisejWindow: IWisejControl, IComponent, IDisposable {
		/// <summary>
		/// True when this window is the active window.
		/// </summary>
		bool Active { get; }
		void Show();
		void Close(Wisej.Web.CloseReason reason);
		void Activate();
	}
}
