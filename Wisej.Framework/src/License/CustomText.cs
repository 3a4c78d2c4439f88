/*
 * Stores localizable texts under string keys in a list, with a string indexer that looks them up
 * by key.
 */
using System.ComponentModel;
using System.Linq;

namespace Wisej.License
{
    internal class CustomText
    {
        public CustomText()
        { }

        public CustomText(string key, string text)
        {
            this.Key = key;
            this.Text = text;
        }

        public string Key { get; set; }

        [Localizable(true)]
        public string Text { get; set; }
    }

    internal class CustomTextCollection : System.Collections.Generic.List<CustomText>
    {
        public new CustomText this[int index]
        {
            get { return base[index]; }
            set { base[index] = value; }
        }

        public string this[string key]
        {
            get
            {
                // The first entry with an equal key wins, and an unknown key is returned as its
                // own text.
                var item = this.FirstOrDefault(o => o.Key == key);
                if (item != null)
                    return item.Text;

                return key;
            }
        }
    }


}
