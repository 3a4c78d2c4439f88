using System.Configuration;

namespace Wisej.Core {

  /// <summary>
  /// Returns the configuration.
  /// </summary>
  /// <param name="sender">
  /// Source of the event.
  /// </param>
  /// <param name="args">
  /// A <see cref="LoadConfigurationEventArgs" /> instance containing the event data.
  /// </param>
	public delegate Configuration LoadConfigurationEventHandler(object sender, LoadConfigurationEventArgs args);

}
