// Stand-in for the scripting host's plugin SDK (XHEPluginsCommon, XHEPluginsCommon.Attributes):
// only the members that the plugin calls, so that it builds and runs outside the host.
using System;
using System.Globalization;

namespace XHEPluginsCommon
{
    /// <summary>
    /// Converts script arguments and results to and from text in the invariant culture; null becomes "".
    /// </summary>
    public static class StringObjectConverter
    {
        public static T convert_from_string<T>(string value)
        {
            return (T)Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
        }

        public static string convert_to_string(object value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}

namespace XHEPluginsCommon.Attributes
{
    public sealed class PluginAttribute : Attribute
    {
    }

    public sealed class WorkClassAttribute : Attribute
    {
    }

    public sealed class CodeGenerationAttribute : Attribute
    {
        public CodeGenerationAttribute(string category, string description, string text, bool firstFlag, bool secondFlag)
        {
        }
    }

    public sealed class LocalizedPluginDisplayNameAttribute : Attribute
    {
        public LocalizedPluginDisplayNameAttribute(string resourceKey, Type resourceType)
        {
        }
    }

    public sealed class LocalizedCategoryAttribute : Attribute
    {
        public LocalizedCategoryAttribute(string resourceKey, Type resourceType)
        {
        }
    }

    public sealed class LocalizedDisplayNameAttribute : Attribute
    {
        public LocalizedDisplayNameAttribute(string resourceKey, Type resourceType)
        {
        }
    }

    public sealed class LocalizedDescriptionAttribute : Attribute
    {
        public LocalizedDescriptionAttribute(string resourceKey, Type resourceType)
        {
        }
    }
}
