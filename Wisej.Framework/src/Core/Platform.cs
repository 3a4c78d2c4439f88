using System;

namespace Wisej.Core
{
    /// <summary>
    /// Defines a target platform.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class PlatformAttribute : Attribute
    {
        /// <summary>
        /// Returns the platform for which the component is designed for.
        /// </summary>
        public PlatformProvider Platform { get; private set; }

        /// <summary>
        /// Initializes a new PlatformAttribute instance.
        /// </summary>
        /// <param name="platform"></param>
        public PlatformAttribute(PlatformProvider platform)
        {
            // The attribute is immutable; Platform is set only here.
            this.Platform = platform;
        }

        /// <summary>
        /// Returns the platform provider for the specified object.
        /// </summary>
        /// <param name="target"></param>
        /// <returns></returns>
        public static PlatformProvider GetPlatformProvider(object target)
        {
            if (target != null)
                return GetPlatformProvider(target.GetType());

            // A null target falls back to QXDesktop, the same default used for types without the
            // attribute.
            return PlatformProvider.QXDesktop;
        }

        /// <summary>
        /// Returns the platform provider for the specified type.
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public static PlatformProvider GetPlatformProvider(Type type)
        {
            if (type != null)
            {
                // Inherited attributes are included, so subclasses take their base class platform
                // unless they declare their own.
                object[] attributes = type.GetCustomAttributes(typeof(PlatformAttribute), true);
                if (attributes != null && attributes.Length > 0)
                    return ((PlatformAttribute)attributes[attributes.Length - 1]).Platform;
            }

            return PlatformProvider.QXDesktop;
        }
    }
}
