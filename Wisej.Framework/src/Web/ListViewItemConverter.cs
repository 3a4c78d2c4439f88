using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Globalization;

using Wisej.Core;


namespace Wisej.Web
{

    /// <summary>
    /// Provides a type converter to convert <see cref="ListViewItem"/> objects to and from various other representations.
    /// </summary>
    internal class ListViewItemConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ListViewItemConverter"/> class.
        /// </summary>
        public ListViewItemConverter()
            : base()
        {
        }

        // This code creates a specalized object description of the
        // ListViewItem object to ensure that the subitems are serialized
        // properly.  If there are subitems on the ListViewItem, this will
        // generate code to create an instance of ListViewItem using a constructor
        // that accepts an array of ListViewItem.ListViewSubItem objects.  It tries
        // to match the most complex constructor possible assuming that all
        // of the other information (imagekey, etc) is at or near the
        // default value.


        /// <summary>
        /// Returns a value indicating whether this converter can convert an object to the given destination type using the context, 
        /// optionally using the formatting context.
        /// </summary>
        /// <param name="context">
        /// An <see cref="ITypeDescriptorContext" /> that provides a format context, which can be used to extract additional information about the environment from which this converter is being invoked. This parameter or properties of this parameter can be null if there is no additional context.
        /// </param>
        /// <param name="destinationType">A <see cref="Type" /> that represents the type you want to convert to.</param>
        /// <returns>
        /// true if this converter can perform this conversion with the specified context; otherwise, false.
        /// </returns>
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            // InstanceDescriptor is added so the designer can emit a constructor call that
            // recreates the item. Every other type falls back to the base converter.
            return (
                destinationType == typeof(InstanceDescriptor) ||
                base.CanConvertTo(context, destinationType)
                );
        }

        /// <summary>
        /// Converts the given value object to the given destination type using the context <see cref="ITypeDescriptorContext" />, 
        /// arguments <see cref="CultureInfo" />, and destination type arguments.
        /// </summary>
        /// <param name="context">An <see cref="ITypeDescriptorContext" /> that provides a format context.</param>
        /// <param name="culture">
        /// A <see cref="CultureInfo" /> object. If null is passed, the current default culture is assumed.
        /// </param>
        /// <param name="value">The <see cref="Object" /> to convert. </param>
        /// <param name="destinationType">The <see cref="Type" /> to convert the value to.</param>
        /// <returns>
        /// An <see cref="Object" /> that represents the converted value.
        /// </returns>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {

            // A null destination is rejected before any type test, so the base converter never
            // receives it.
            if (destinationType == null)
            {
                throw new ArgumentNullException("destinationType");
            }
            if (destinationType == typeof(InstanceDescriptor) && value is ListViewItem)
            {
                System.Reflection.ConstructorInfo constructor;

                ListViewItem current = (ListViewItem)value;
                // The scan starts at 1 because index 0 is the item's own text. Only the second and
                // later subitems decide whether the subitem-array constructor is used.
                int i = 1;
                while (i < current.SubItems.Count)
                {
                    if (!current.SubItems[i].HasProperties)
                    {
                        // The counter advances only in this branch. When a subitem has properties
                        // and no matching constructor exists, the code falls through without
                        // incrementing i, so the while loop keeps re-testing the same subitem.
                        i++;
                    }
                    else
                    {
                        // this item has subitems with properties
                        // so we need to use the constructor that
                        // takes image key and image index

                        if (String.IsNullOrEmpty(current.ImageKey))
                        {
                            // try to find the constructor that takes a items and an imageindex
                            constructor = typeof(ListViewItem).GetConstructor(new Type[] { typeof(ListViewItem.ListViewSubItem[]), typeof(int) });
                            if (constructor != null)
                            {
                                ListViewItem.ListViewSubItem[] items = new ListViewItem.ListViewSubItem[current.SubItems.Count];
                                ((System.Collections.ICollection)current.SubItems).CopyTo(items, 0);
                                // The subitems are copied into a new array so their properties are
                                // kept. The false argument marks the descriptor as incomplete, so
                                // properties the constructor does not cover are serialized
                                // separately.
                                return new InstanceDescriptor(constructor, new object[] { items, current.ImageIndex }, false);
                            }
                        }
                        else
                        {
                            // try to find the constructor that takes a items and an image key
                            constructor = typeof(ListViewItem).GetConstructor(new Type[] { typeof(ListViewItem.ListViewSubItem[]), typeof(string) });
                            if (constructor != null)
                            {
                                ListViewItem.ListViewSubItem[] items = new ListViewItem.ListViewSubItem[current.SubItems.Count];
                                ((System.Collections.ICollection)current.SubItems).CopyTo(items, 0);
                                return new InstanceDescriptor(constructor, new object[] { items, current.ImageKey }, false);
                            }
                        }
                    }
                }

                // Only the texts are kept from here on, so any styling on subitems at index 1 and
                // later is dropped by every remaining branch.
                string[] strs = new string[current.SubItems.Count];
                for (int j = 0; j < strs.Length; j++)
                {
                    strs[j] = current.SubItems[j].Text;
                }

                // Properties on the first subitem are carried by the item's ForeColor, BackColor
                // and Font, which is why the colour-and-font overloads are tried.
                if (current.SubItems[0].HasProperties)
                {
                    // try to find the ForeColor/BackColor/Font constructor
                    if (String.IsNullOrEmpty(current.ImageKey))
                    {
                        // try to find the constructor that takes a items and an imageindex
                        constructor = typeof(ListViewItem).GetConstructor(new Type[] { typeof(string[]), typeof(int), typeof(Color), typeof(Color), typeof(Font) });
                        if (constructor != null)
                        {
                            return new InstanceDescriptor(constructor, new object[] { strs, current.ImageIndex, current.ForeColor, current.BackColor, current.Font }, false);
                        }
                    }
                    else
                    {
                        // try to find the constructor that takes items and an image key
                        constructor = typeof(ListViewItem).GetConstructor(new Type[] { typeof(string[]), typeof(string), typeof(Color), typeof(Color), typeof(Font) });
                        if (constructor != null)
                        {
                            return new InstanceDescriptor(constructor, new object[] { strs, current.ImageKey, current.ForeColor, current.BackColor, current.Font }, false);
                        }
                    }
                }

                // This is the plainest form: no image and no extra subitems. For example, an item
                // with only the text "A" and ImageIndex -1 becomes new ListViewItem("A").
                if (current.ImageIndex == -1 && String.IsNullOrEmpty(current.ImageKey) && current.SubItems.Count <= 1)
                {
                    // try to find the constructor that takes a string
                    constructor = typeof(ListViewItem).GetConstructor(new Type[] { typeof(string) });
                    if (constructor != null)
                    {
                        return new InstanceDescriptor(constructor, new object[] { current.Text }, false);
                    }
                }

                // A count of one or less means only the item text exists, so a single string and
                // an image argument are enough.
                if (current.SubItems.Count <= 1)
                {

                    if (String.IsNullOrEmpty(current.ImageKey))
                    {
                        // try to find the constructor that takes an image index.
                        constructor = typeof(ListViewItem).GetConstructor(new Type[] { typeof(string), typeof(int) });
                        if (constructor != null)
                        {
                            return new InstanceDescriptor(constructor, new object[] { current.Text, current.ImageIndex }, false);
                        }
                    }
                    else
                    {
                        // try to find the constructor that takes an image key.
                        constructor = typeof(ListViewItem).GetConstructor(new Type[] { typeof(string), typeof(string) });
                        if (constructor != null)
                        {
                            return new InstanceDescriptor(constructor, new object[] { current.Text, current.ImageKey }, false);
                        }
                    }
                }

                // This is the last attempt: a text array plus an image index or key. It covers
                // items that have several subitems but no styled ones.
                if (String.IsNullOrEmpty(current.ImageKey))
                {
                    // the constructor that takes an image index
                    constructor = typeof(ListViewItem).GetConstructor(new Type[] { typeof(string[]), typeof(int) });
                    if (constructor != null)
                    {
                        return new InstanceDescriptor(constructor, new object[] { strs, current.ImageIndex }, false);
                    }
                }
                else
                {
                    // the constructor that takes an image key
                    constructor = typeof(ListViewItem).GetConstructor(new Type[] { typeof(string[]), typeof(string) });
                    if (constructor != null)
                    {
                        return new InstanceDescriptor(constructor, new object[] { strs, current.ImageKey }, false);
                    }
                }
            }

            // This is reached for other destination types, for values that are not a ListViewItem,
            // or when no matching constructor was found.
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
