using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Wisej.Core.Design.License
{
    /// <summary>
    /// A collection of <see cref="CustomText"/> objects.
    /// </summary>
    internal class CustomTextCollection : List<CustomText>
    {
        public CustomText this[int index]
        {
            get
            {
                return base[index];
            } // end get

            set
            {
                base[index] = value;
            } // end set
        } // end default

        public string this[string key]
        {
            get
            {
                // With duplicate keys the first entry wins; an unknown key returns the key itself,
                // so a lookup never yields null because a key is absent.
                var entry = this.FirstOrDefault((o) => o.Key == key);
                if (entry != null)
                    return entry.Text;
                return key;
            } // end get
        } // end default
    } // end CustomTextCollection
} // end namespace
