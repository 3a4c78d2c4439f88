/*
 * Lets several named sub-properties share one array-valued property. The grid context supplies the
 * component and the outer descriptor, and the outer descriptor's PropertyDefinition.group lists
 * the names; a name's position selects the array element. GetValue reads that element, falling
 * back to the last one. SetValue converts and stores a value at that position, spreading a single
 * value into an array or growing a short array, and writes a new array back through the outer
 * descriptor.
 */
using System;
using System.ComponentModel;
using System.Linq;

namespace Wisej.ThemeBuilder.Descriptors
{
    internal class ThemePropertyGroup
    {
        /// <summary>
        /// Instance and PropertyDescriptor are read again on every call, so values always reflect
        /// the grid's current selection.
        /// </summary>
        ITypeDescriptorContext context;

        public ThemePropertyGroup(ITypeDescriptorContext context)
        {
            this.context = context;
        }

        public void SetValue(string name, object value)
        {
            var component = context.Instance;
            if (component == null)
                return;

            var propertyDescriptor = context.PropertyDescriptor;
            if (propertyDescriptor == null)
                return;

            object propertyValue = propertyDescriptor.GetValue(component);

            var groupProperties = this.GetPropertyGroup();

            if (groupProperties == null || groupProperties.Length == 0)
                return;

            // get the non nullable property type.
            var propertyType = propertyDescriptor.PropertyType;
            if (propertyType.IsArray)
                propertyType = propertyType.GetElementType();

            Array valueArray = null;
            // A single value is copied once per group name, so setting one name leaves the others
            // at the old value. For example, 4 with four names gives [4,4,4,4], and setting the
            // third name to 2 gives [4,4,2,4].
            if (propertyValue is Array)
                valueArray = (Array)propertyValue;
            else
                valueArray = Enumerable.Repeat(propertyValue, groupProperties.Length).ToArray();

            var index = Array.IndexOf(groupProperties, name);
            if (index < 0)
                return;

            // A short array is grown into a new object array. For example, length 2 and index 3
            // give four slots, and the slot at index 2 stays null.
            if (index >= valueArray.Length)
            {
                var newArray = new object[index + 1];
                Array.Copy(valueArray, newArray, valueArray.Length);
                valueArray = newArray;
            }

            // The element type comes from the actual array, so an object array stores the value as
            // it is, while a typed array such as int[] converts it.
            propertyType = valueArray.GetType().GetElementType();

            valueArray.SetValue(Convert.ChangeType(value, propertyType), index);

            // An array changed in place is already the stored object, so the outer SetValue runs
            // only for a spread or grown array.
            if (propertyValue != valueArray)
            {
                propertyDescriptor.SetValue(component, valueArray);
            }

        }

        public object GetValue(string name)
        {
            object component = context.Instance;
            if (component == null)
                return null;

            var propertyDescriptor = context.PropertyDescriptor;
            if (propertyDescriptor == null)
                return null;

            var value = propertyDescriptor.GetValue(component);

            var propertyType = propertyDescriptor.PropertyType;
            var valueArray = value as Array;
            // A value that is not an array is the same for every name in the group.
            if (valueArray == null)
                return value;

            propertyType = valueArray.GetType().GetElementType();

            // An empty array yields the element type's default: a new instance for value types,
            // null for reference types such as string.
            if (valueArray.Length == 0)
                return propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;

            var groupProperties = this.GetPropertyGroup();

            if (groupProperties == null || groupProperties.Length == 0)
                return value;

            // An unknown name, or an index past the end, reads the last element. For example,
            // [1,2] with four names gives 2 for the fourth name.
            var index = Array.IndexOf(groupProperties, name);
            if (index < 0 || index >= valueArray.Length)
                index = valueArray.Length - 1;

            if (index >= valueArray.Length)
                return Activator.CreateInstance(propertyType);
            else
                return Convert.ChangeType(valueArray.GetValue(index), propertyType);
        }

        /// <summary>
        /// Only a ThemePropertyDescriptor with a definition has a group; the dynamic read of
        /// "group" returns null when the member is not an Array.
        /// </summary>
        private Array GetPropertyGroup()
        {
            var descriptor = this.context.PropertyDescriptor as ThemePropertyDescriptor;

            if (descriptor == null)
                return null;

            dynamic propertyDefinition = descriptor.PropertyDefinition;
            if (propertyDefinition == null)
                return null;
            else
                return propertyDefinition.group as Array;
        }
    }
}
