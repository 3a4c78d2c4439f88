namespace Wisej.Web
{
    using System.ComponentModel;

    /// <devdoc>
    ///    <para>Provides a type converter to convert
    ///       <see cref='Wisej.Web.MainMenu'/> objects to and from various
    ///       other representations.</para>
    /// </devdoc>
    internal class MainMenuConverter : ComponentConverter
    {
        /// <devdoc>
        ///     Initializes a new instance of the MainMenuConverter class.
        /// </devdoc>
        public MainMenuConverter()
            : base(typeof(MainMenu))
        {
        }

        /// <devdoc>
        ///     Indicates whether this object supports properties using
        ///     the specified context.
        ///     We return false to ensure that our property grid says
        ///     that we don't have properties (and we don't expand)
        /// </devdoc>
        public override bool GetPropertiesSupported(ITypeDescriptorContext context)
        {
            // With no properties reported, the property grid does not offer to expand a MainMenu
            // value.
            return false;
        }
    }
}
