/*
 * Reading screen XML: every entity, component and behaviour element lists its attributes and
 * child elements in a table (1 = required, 0 = optional), and CheckAttributes reports the first
 * required one that the element lacks, naming the element.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml.Linq;

namespace iQualevia.Extensions
{
    public static class XElementExtensions
    {
        public static void CheckAttributes(this XElement element, Dictionary<string, int> attributesAndElements)
        {
            foreach (KeyValuePair<string, int> entry in attributesAndElements)
            {
                if (entry.Value == 1 && element.Attribute(entry.Key) == null && element.Element(entry.Key) == null)
                    throw new InvalidDataException(string.Format("<{0}> lacks the required attribute '{1}'", element.Name.LocalName, entry.Key));
            }
        }

        /// <summary>The attribute's text, or the child element's, or the default when neither is there.</summary>
        public static string GetString(this XElement element, string name, string defaultValue = null)
        {
            XAttribute attribute = element.Attribute(name);
            if (attribute != null)
                return attribute.Value;
            XElement child = element.Element(name);
            return child != null ? child.Value : defaultValue;
        }

        public static int GetInt(this XElement element, string name, int defaultValue = 0)
        {
            string value = element.GetString(name);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(this XElement element, string name, float defaultValue = 0)
        {
            string value = element.GetString(name);
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The named value of the enum, or the default when the element has none.</summary>
        public static T GetEnum<T>(this XElement element, string name, T defaultValue = default(T)) where T : struct
        {
            string value = element.GetString(name);
            return value == null ? defaultValue : (T)System.Enum.Parse(typeof(T), value);
        }

        public static bool GetBool(this XElement element, string name, bool defaultValue = false)
        {
            string value = element.GetString(name);
            return value == null ? defaultValue : bool.Parse(value);
        }
    }
}
