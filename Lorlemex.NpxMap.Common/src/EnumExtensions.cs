/*
 * Looks up the DescriptionAttribute on the field named by an enum value and returns its text.
 * ArgumentException is raised for values with no matching field, such as undefined numbers or
 * combined flags, and for fields without the attribute.
 */
using System.ComponentModel;
using System.Reflection;

namespace Lorlemex.NpxMap.Common;

public static class EnumExtensions
{
    /// <summary>
    /// Extension method to get the description attribute from an enum value.
    /// </summary>
    public static string GetEnumDescription(this Enum value)
    {
        // Get the type and name of the value
        FieldInfo info = value.GetType().GetField(value.ToString())!;
        DescriptionAttribute? attribute;
        if (info != null)
        {
            attribute = Attribute.GetCustomAttribute(info, typeof(DescriptionAttribute)) as DescriptionAttribute;
            if (attribute != null)
            {
                return attribute.Description;
            }
        }
        throw new ArgumentException("Item not found.", nameof(value));
    }
}
