using System.Xml.Linq;

namespace Galdalin.KnowledgeCoach.Interface
{
    /// <summary>
    /// Process-wide engagement values and small helpers shared by the stores.
    /// </summary>
    public static class CommonFunctions
    {
        public static string LoggedInUserID { get; set; }
        public static string LoggedComputerName { get; set; }
        public static bool IsSharedFileRoom { get; set; }
        public static bool UseCFR { get; set; }

        /// <summary>
        /// The parsed bool, or the default where the text is no bool.
        /// </summary>
        public static bool GetBoolSafely(string value, bool defaultValue)
        {
            bool result;
            return bool.TryParse(value, out result) ? result : defaultValue;
        }

        /// <summary>
        /// The attribute's value, or string.Empty where the element has no such attribute.
        /// </summary>
        public static string GetAttribute(this XElement element, string name)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? string.Empty : attribute.Value;
        }
    }
}
