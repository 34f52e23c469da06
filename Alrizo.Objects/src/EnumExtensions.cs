namespace Alrizo.Objects
{
    using Newtonsoft.Json;
    using System;
    using System.ComponentModel;
    using System.Reflection;

    /// <summary>
    /// Extension methods for the enums defined by Alrizo.
    /// </summary>
    public static class EnumExtensions
    {
        /// <summary>
        /// Gets the attribute of type T on the enum, or null if there is none.
        /// </summary>
        public static T GetAttribute<T>(this Enum value) where T : Attribute
        {
            // GetMember returns nothing when the value is not a named member, for example a cast
            // integer or a combination of flags, so the check below yields null instead of
            // throwing.
            MemberInfo[] members = value.GetType().GetMember(value.ToString());
            if (members.Length == 0)
            {
                return null;
            }
            // Only the first attribute of type T is used, and inherited attributes are not
            // searched.
            object[] attributes = members[0].GetCustomAttributes(typeof(T), false);
            return attributes.Length > 0 ? (T)attributes[0] : null;
        }

        /// <summary>
        /// Returns the description value in the Description attribute for enum values.
        /// </summary>
        public static string ToName(this Enum value)
        {
            DescriptionAttribute attribute =
                value.GetAttribute<DescriptionAttribute>();
            if (attribute != null)
            {
                return attribute.Description;
            }
            else
            {
                // Values without a Description fall back to the enum's own member name, or to its
                // number when it has no name.
                return value.ToString();
            }
        }
    }
}
