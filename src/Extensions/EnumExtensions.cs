using System;
using System.ComponentModel.DataAnnotations;
using System.Reflection;

namespace LEA.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// The [Display] name of an enum value, else the value's own name.
        /// </summary>
        public static string GetDisplayName(this Enum value)
        {
            var name = value.ToString();
            return value.GetType().GetField(name)?.GetCustomAttribute<DisplayAttribute>()?.GetName() ?? name;
        }
    }
}
