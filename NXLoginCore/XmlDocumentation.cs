using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace NXLoginCore {
    /// <summary>
    /// Reads the help texts of the settings from the documentation file NXLoginCore.xml in the
    /// program directory.
    /// </summary>
    public class XmlDocumentation {
        XDocument doc;

        public XmlDocumentation() {
            doc = XDocument.Load(Path.Combine(PathUtil.ProgramDirectory(), "NXLoginCore.xml"));
        }

        /// <summary>
        /// The summary of the ClientConnectionSettings property of that name (its first letter
        /// upper-cased), else a line saying there is no help.
        /// </summary>
        public string LookupSettingsProperty(string name) {
            string member = "P:" + typeof(ClientConnectionSettings).FullName + "." +
                Char.ToUpperInvariant(name[0]) + name.Substring(1);
            XElement summary = doc.Descendants("member")
                .Where(m => (string)m.Attribute("name") == member)
                .Select(m => m.Element("summary")).FirstOrDefault();
            if(summary == null) {
                return "No help is available for this setting.";
            }
            return Regex.Replace(summary.Value, @"\s+", " ").Trim();
        }
    }
}
