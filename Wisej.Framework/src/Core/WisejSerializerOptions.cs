using System;

namespace Wisej.Core {

  /// <summary>
  /// Flags can be combined, e.g. Formatted | IgnoreNulls = 5.
  /// </summary>
  [Flags]
  public enum WisejSerializerOptions {
    /// <summary>
    /// Zero means compact output, original property-name casing and nulls included.
    /// </summary>
    None = 0,
    /// <summary>
    /// The JSON produced is formatted simple indentation.
    ///   </summary>
    Formatted = 1,
    /// <summary>
    /// JSON property names start with lowercase.
    ///   </summary>
    CamelCase = 2,
    /// <summary>
    /// Don't include null values.
    ///   </summary>
    IgnoreNulls = 4,
    /// <summary>
    /// Don't include properties that have their default value.
    ///   </summary>
    IgnoreDefaults = 8,
    /// <summary>
    /// Apply the options set on the serialized objects with <see cref="WisejSerializerOptionsAttribute"/>.
    ///   </summary>
    UseOptionsAttribute = 16,
    /// <summary>
    /// Write floating point numbers with their decimal part.
    ///   </summary>
    PreserveDecimal = 32,
    /// <summary>
    /// Write the property names in the VB form.
    ///   </summary>
    ToVBProperties = 64
  }
}
