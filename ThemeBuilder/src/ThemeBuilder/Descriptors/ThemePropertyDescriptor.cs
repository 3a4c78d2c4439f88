/*
 * Describes one theme setting to a property grid. Reads and writes go to a DynamicObject, or to
 * the Property of a ThemeTreeNode, or to that object's nested "states" object for state entries,
 * or to a ThemePropertyGroup when one is attached. CreateProperty picks a factory from the
 * ThemePropertyType and, for types its switch does not list, from the property name. Each factory
 * attaches editor and converter attributes and fixes the declared value type. The descriptor
 * remembers the value it was built with and whether SetValue has run since, which drives
 * CanResetValue and ResetValue.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Wisej.ThemeBuilder.Editors;
using Wisej.Core;

namespace Wisej.ThemeBuilder.Descriptors
{
    internal class ThemePropertyDescriptor : PropertyDescriptor
    {
        /// <summary>
        /// Becomes true on any SetValue, even one that writes nothing or repeats the same value;
        /// only ResetValue clears it.
        /// </summary>
        bool changed;
        /// <summary>
        /// Starts as the factory's value type and is replaced by the runtime type of each non-null
        /// value that is set.
        /// </summary>
        Type propertyType;
        /// <summary>
        /// The value captured at creation, which ResetValue writes back.
        /// </summary>
        object originalValue;

        /// <summary>
        /// Set only by CreatePropertyValue for Style and Property types and null otherwise;
        /// ThemePropertyGroup reads its group list from here.
        /// </summary>
        public DynamicObject PropertyDefinition { get; private set; }

        public ThemePropertyType Type { get; private set; }

        /// <summary>
        /// When set, GetValue and SetValue go through the group using this descriptor's Name, and
        /// the component argument is ignored.
        /// </summary>
        public ThemePropertyGroup PropertyGroup { get; set; }

        private ThemePropertyDescriptor(ThemePropertyType type, string name, Type valueType, object value, Attribute[] attributes)
            : this(type, name, valueType, value, attributes, null)
        {
        }
        private ThemePropertyDescriptor(ThemePropertyType type, string name, Type valueType, object value, Attribute[] attributes,
            DynamicObject propertyDefinition)
            : base(name, attributes)
        {
            this.changed = false;
            this.originalValue = value;
            this.propertyType = valueType;
            this.Type = type;
            this.PropertyDefinition = propertyDefinition;
        }

        public override bool CanResetValue(object component)
        {
            return this.changed;
        }

        public override Type ComponentType
        {
            get
            {
                return typeof(DynamicObject);
            }
        }

        public override object GetValue(object component)
        {
            if (this.PropertyGroup != null)
                return this.PropertyGroup.GetValue(this.Name);

            // A ThemeTreeNode is unwrapped to its Property; any other object that is not a
            // DynamicObject yields null.
            DynamicObject dynamicObject = (component is ThemeTreeNode ? ((ThemeTreeNode)component).Property : component as DynamicObject);

            if (dynamicObject == null)
                return null;

            // State entries live under a nested "states" object, so a missing "states" object
            // reads as null instead of failing.
            if (this.Type == ThemePropertyType.State)
            {
                var states = dynamicObject["states"] as DynamicObject;
                if (states != null)
                    return states[this.Name];
                return null;
            }
            else
                return dynamicObject[this.Name];
        }

        public override bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        public override Type PropertyType
        {
            get
            {
                return this.propertyType;
            }
        }

        /// <summary>
        /// SetValue marks the descriptor changed and may switch propertyType to the original
        /// value's type, so the flag has to be cleared after it, not before.
        /// </summary>
        public override void ResetValue(object component)
        {
            this.SetValue(component, this.originalValue);
            this.changed = false;
        }

        public override void SetValue(object component, object value)
        {
            // The flag is raised before any early return, so even a write that finds no target
            // counts as a change.
            this.changed = true;
            // A null value keeps the previous type, so clearing a value does not change the type
            // the grid edits.
            if (value != null)
                this.propertyType = value.GetType();

            if (this.PropertyGroup != null)
            {
                this.PropertyGroup.SetValue(this.Name, value);
                return;
            }

            DynamicObject dynamicObject = (component is ThemeTreeNode ? ((ThemeTreeNode)component).Property : component as DynamicObject);

            if (dynamicObject == null)
                return;

            // If no "states" object exists, dynamicObject becomes null and nothing is written;
            // none is created.
            if (this.Type == ThemePropertyType.State)
                dynamicObject = dynamicObject["states"] as DynamicObject;


            if (dynamicObject != null)
                dynamicObject[this.Name] = value;
        }

        /// <summary>
        /// Returning false means the grid never shows these values in bold as modified.
        /// </summary>
        public override bool ShouldSerializeValue(object component)
        {
            return false;
        }

        /// <summary>
        /// The type switch is checked first, then the name rules in order, and the first match
        /// wins. For example, "colorIcon" gets the color editor because the color check comes
        /// before the icon check. "source" and "css" must match exactly, while the other name rules
        /// ignore case.
        /// </summary>
        public static ThemePropertyDescriptor CreateProperty(ThemePropertyType propertyType, string name, object value, Attribute[] attributes = null)
        {
            // A null attribute list becomes empty so that each factory can copy it into a List.
            if (attributes == null)
                attributes = new Attribute[0];

            // Types the switch does not list, such as Style and Property, fall through to the name
            // rules below.
            switch (propertyType)
            {
                case ThemePropertyType.Color:
                    return CreatePropertyColor(propertyType, name, value, attributes);
                case ThemePropertyType.Font:
                    return CreatePropertyWebFont(propertyType, name, value, attributes);
                case ThemePropertyType.Image:
                    // Under the Image type, "baseUrl" is edited as a plain value rather than with
                    // the image editor.
                    if (name == "baseUrl")
                        return CreatePropertyValue(propertyType, name, value, attributes);

                    return CreatePropertyImage(propertyType, name, value, attributes);
                case ThemePropertyType.State:
                    return CreatePropertyValue(propertyType, name, value, attributes);
                case ThemePropertyType.None:
                    return CreatePropertyValue(propertyType, name, value, attributes);
                case ThemePropertyType.StylesheetRules:
                    return CreatePropertyRules(propertyType, name, value, attributes);
            }

            if (name.EndsWith("color", StringComparison.InvariantCultureIgnoreCase) || name.StartsWith("color", StringComparison.InvariantCultureIgnoreCase))
                return CreatePropertyColor(propertyType, name, value, attributes);

            if (name == "source")
                return CreatePropertyImage(propertyType, name, value, attributes);

            if (name == "css")
                return CreatePropertyCSS(propertyType, name, value, attributes);

            if (name.EndsWith("icon", StringComparison.InvariantCultureIgnoreCase))
                return CreatePropertyImage(propertyType, name, value, attributes);

            if (name.EndsWith("image", StringComparison.InvariantCultureIgnoreCase))
                return CreatePropertyImage(propertyType, name, value, attributes);

            if (name.EndsWith("font", StringComparison.InvariantCultureIgnoreCase))
                return CreatePropertyWebFont(propertyType, name, value, attributes);

            return CreatePropertyValue(propertyType, name, value, attributes);
        }

        public static ThemePropertyDescriptor CreatePropertyColor(ThemePropertyType propertyType, string name, object value, Attribute[] attributes)
        {
            // Colors are always declared as string, whatever the runtime type of the value.
            Type valueType = typeof(string);

            var localAttribtes = new List<Attribute>(attributes);
            localAttribtes.Add(new EditorAttribute(typeof(ColorEditor), typeof(System.Drawing.Design.UITypeEditor)));
            localAttribtes.Add(new TypeConverterAttribute(typeof(ThemePropertyConverter)));

            return new ThemePropertyDescriptor(
                propertyType,
                name,
                valueType,
                value,
                localAttribtes.ToArray());
        }

        public static ThemePropertyDescriptor CreatePropertyWebFont(ThemePropertyType propertyType, string name, object value, Attribute[] attributes)
        {
            // Fonts keep the runtime type of their value and fall back to string only when the
            // value is null.
            Type valueType = value == null ? typeof(string) : value.GetType();

            var localAttribtes = new List<Attribute>(attributes);
            localAttribtes.Add(new TypeConverterAttribute(typeof(ThemePropertyConverter)));
            localAttribtes.Add(new EditorAttribute(typeof(FontEditor), typeof(System.Drawing.Design.UITypeEditor)));

            return new ThemePropertyDescriptor(
                propertyType,
                name,
                valueType, value,
                localAttribtes.ToArray());
        }

        public static ThemePropertyDescriptor CreatePropertyImage(ThemePropertyType propertyType, string name, object value, Attribute[] attributes)
        {
            Type valueType = typeof(string);

            var localAttribtes = new List<Attribute>(attributes);
            localAttribtes.Add(new EditorAttribute(typeof(ImageEditor), typeof(System.Drawing.Design.UITypeEditor)));

            return new ThemePropertyDescriptor(
                propertyType,
                name,
                valueType, value, localAttribtes.ToArray());
        }

        public static ThemePropertyDescriptor CreatePropertyCSS(ThemePropertyType propertyType, string name, object value, Attribute[] attributes)
        {
            Type valueType = typeof(string);

            var localAttribtes = new List<Attribute>(attributes);
            // The "css" property is edited with the JSON editor.
            localAttribtes.Add(new EditorAttribute(typeof(JSONEditor), typeof(System.Drawing.Design.UITypeEditor)));

            return new ThemePropertyDescriptor(
                propertyType,
                name,
                valueType, value, localAttribtes.ToArray());
        }

        public static ThemePropertyDescriptor CreatePropertyRules(ThemePropertyType propertyType, string name, object value, Attribute[] attributes)
        {
            Type valueType = typeof(string);

            var localAttribtes = new List<Attribute>(attributes);
            localAttribtes.Add(new EditorAttribute(typeof(RulesEditor), typeof(System.Drawing.Design.UITypeEditor)));
            // ThemeRulesPropertyConverter turns a rules array into a short summary for the grid
            // cell.
            localAttribtes.Add(new TypeConverterAttribute(typeof(ThemeRulesPropertyConverter)));

            return new ThemePropertyDescriptor(
                propertyType,
                name,
                valueType, value, localAttribtes.ToArray());
        }

        /// <summary>
        /// Only this factory gives the descriptor a PropertyDefinition, looked up by name among
        /// styles or properties, which is what makes grouped, array-valued editing possible.
        /// </summary>
        public static ThemePropertyDescriptor CreatePropertyValue(ThemePropertyType propertyType, string name, object value, Attribute[] attributes)
        {
            Type valueType = value == null ? typeof(string) : value.GetType();
            DynamicObject propertyDefinition = null;

            if (propertyType == ThemePropertyType.Style)
                propertyDefinition = ThemeUtils.Styles[name];
            else if (propertyType == ThemePropertyType.Property)
                propertyDefinition = ThemeUtils.Properties[name];

            var localAttribtes = new List<Attribute>(attributes);

            // A bool value, or a definition whose "check" is "Boolean", gets a true/false
            // drop-down. The static Equals tolerates a null definition.
            if (valueType == typeof(bool) || Equals(propertyDefinition?["check"], "Boolean"))
                localAttribtes.Add(new TypeConverterAttribute(typeof(BooleanConverter)));
            else
            {
                // The base UITypeEditor offers no drop-down or dialog, so these values are typed
                // as text and converted through ThemePropertyConverter.
                localAttribtes.Add(new EditorAttribute(typeof(System.Drawing.Design.UITypeEditor), typeof(System.Drawing.Design.UITypeEditor)));
                localAttribtes.Add(new TypeConverterAttribute(typeof(ThemePropertyConverter)));
            }

            return new ThemePropertyDescriptor(
                propertyType,
                name,
                valueType, value, localAttribtes.ToArray(), propertyDefinition);
        }
    }
}
