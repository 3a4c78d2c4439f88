using System;
using System.Drawing;

namespace Wisej.Core.Design {
  /// <summary>
  /// Provides access to the HtmlRender design-time control renderer.
  /// </summary>
  internal interface IHtmlRenderingService {
    ClientTheme Theme { get; }
    ClientPlatform Platform { get; }

    /// <summary>
    /// Changes the theme used by later renders.
    /// </summary>
    void LoadTheme(string name);

    bool IsDisposed { get; }

    /// <summary>
    /// The controls in rendering order, cached by the service; set to null to have it recomputed.
    /// </summary>
    System.Collections.Generic.IList<IWisejControl> OrderedControls { get; set; }

    /// <summary>
    /// Rendering reports through the callback with the image and an extra object, not through a
    /// return value.
    /// </summary>
    void Render(IWisejControl control, DynamicObject config, Action<Image, object> callback);
  }
}
