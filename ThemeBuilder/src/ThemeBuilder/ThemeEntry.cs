namespace Wisej.ThemeBuilder
{
    /// <summary>
    /// Represents an entry in the list of themes.
    /// </summary>
    internal class ThemeEntry
    {
        /// <summary>
        /// Gets or sets the name of the theme.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the theme object associated with the entry.
        /// </summary>
        public Wisej.Core.ClientTheme Theme { get; set; }

        /// <summary>
        /// Returns the name of the theme.
        /// </summary>
        /// <returns>The name of the theme.</returns>
        public override string ToString()
        {
            // Windows Forms list controls call ToString for each item's text, so entries appear by
            // Name alone; two themes with the same Name look identical.
            return Name;
        }
    }
}
