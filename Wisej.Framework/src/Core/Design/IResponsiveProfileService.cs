/*
 * Designer contract for the active responsive profile: reading and setting it, a change event, the
 * profile list, deleting profiles, and filtering a control's properties.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Wisej.Core.Design {
  /// <summary>
  /// Provides responsive profiles services to the designer.
  /// </summary>
  internal interface IResponsiveProfileService {

    string ActiveProfile { get; set; }

    Boolean IsDefault { get; }

    Boolean IsEnabled { get; }

    event EventHandler ActiveProfileChanged;

    /// <summary>
    /// Nothing is returned, so any filtering must change the passed dictionary.
    /// </summary>
    void PostFilterProperties(Control control, IDictionary properties);

    void DeleteProfile(string name);

    ClientProfile[] Profiles { get; }

    bool ShouldSerializeProfile(string name);
  }
}
