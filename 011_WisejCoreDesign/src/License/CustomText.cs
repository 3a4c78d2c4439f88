using System.ComponentModel;

namespace Wisej.Core.Design.License
{
    /// <summary>
    /// Container for a label or button and a custom file to override the text on the license panels.
    /// </summary>
    internal class CustomText
    {
        public CustomText()
        {
        } // end Constructor

        /// <summary>
        /// Key identifies the label or button; Text is the text that replaces it.
        /// </summary>
        public CustomText(string key, string text)
        {
            this.Key = key;
            this.Text = text;
        } // end Constructor

        public string Key {get; set;}

        [Localizable(true)]
        public string Text {get; set;}
    } // end CustomText
} // end namespace
