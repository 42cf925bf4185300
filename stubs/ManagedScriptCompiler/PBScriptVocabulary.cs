// Stand-in helper for the device maker's script compiler: the PBScript statement names per section, read from the IDE's embedded settings/config.xml.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;

namespace ManagedScriptCompiler
{
    /// <summary>
    /// The statements of the device language per section, as the embedded
    /// ProtocolBuilderIDE.settings.config.xml lists them (table = section, column 0 = snippet).
    /// </summary>
    public static class PBScriptVocabulary
    {
        const string ResourceName = "ProtocolBuilderIDE.settings.config.xml";
        static Dictionary<string, HashSet<string>> m_sections;

        /// <summary>Every statement name of the language.</summary>
        public static IEnumerable<string> StatementNames()
        {
            return Sections().Values.SelectMany(s => s).Distinct().ToList();
        }

        /// <summary>The statement names allowed in a section ("SECTION_RUN", ...); empty for an unknown one.</summary>
        public static IEnumerable<string> StatementNames(string section)
        {
            HashSet<string> names;
            return Sections().TryGetValue(section, out names) ? names : new HashSet<string>();
        }

        /// <summary>
        /// Loads the tables once from whichever loaded assembly embeds the resource. The name of a
        /// statement is the snippet text before its '('. Nothing is kept while no assembly has it.
        /// </summary>
        static Dictionary<string, HashSet<string>> Sections()
        {
            lock (ResourceName)
            {
                if (m_sections != null) return m_sections;
                var result = new Dictionary<string, HashSet<string>>();
                Assembly owner = AppDomain.CurrentDomain.GetAssemblies().Concat(new[] { Assembly.GetEntryAssembly() })
                    .FirstOrDefault(a => a != null && !a.IsDynamic && a.GetManifestResourceNames().Contains(ResourceName));
                if (owner == null) return result;
                DataSet ds = new DataSet();
                using (Stream fs = owner.GetManifestResourceStream(ResourceName))
                    ds.ReadXml(fs);
                foreach (DataTable table in ds.Tables)
                {
                    var names = new HashSet<string>();
                    foreach (DataRow row in table.Rows)
                    {
                        string snippet = row[0].ToString();
                        int paren = snippet.IndexOf('(');
                        if (paren > 0) names.Add(snippet.Substring(0, paren).Trim());
                    }
                    result[table.TableName] = names;
                }
                return m_sections = result;
            }
        }
    }
}
