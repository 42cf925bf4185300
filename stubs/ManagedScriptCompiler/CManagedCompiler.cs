// Stand-in for the device maker's script compiler: checks a .pbs as far as it can without the device and writes the .bin the device stand-in runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace ManagedScriptCompiler
{
    /// <summary>
    /// One line of a script: a section marker (Args null) or a statement with its arguments and
    /// their 1-based columns. JumpTo is the label of an ifExprError tail.
    /// </summary>
    internal class PbsLine
    {
        public int Row, Col, JumpCol;
        public string Text, Name, JumpTo;
        public string[] Args;
        public int[] ArgCols;
    }

    /// <summary>
    /// Compiles a PBScript file: section order, statements of config.xml per section, argument
    /// forms, declared variables, jump targets. Faults are queued as "file [line,col] (ERROR) text".
    /// </summary>
    public class CManagedCompiler
    {
        internal static readonly string[] SectionNames = { "SECTION_CONFIG", "SECTION_INIT", "SECTION_RUN", "SECTION_ERROR", "SECTION_FATAL" };

        /// <summary>
        /// Argument forms: I new variable, D new label, L label, B buffer, b byte, N number,
        /// V value (0..65535 or word variable), T memory address or word variable, x|y one of the
        /// words. A trailing + repeats the last form.
        /// </summary>
        static readonly Dictionary<string, string[]> Forms = new Dictionary<string, string[]> {
            { "decl", new[] { "I", "byte|word|dword|buffer" } },
            { "setSerial", new[] { "0|1", "N", "none|even|odd", "0|1" } },
            { "setTimeout", new[] { "N" } }, { "setWaitTime", new[] { "N" } },
            { "setBuffer", new[] { "B", "b+" } }, { "setMem", new[] { "T", "V" } },
            { "loadMem", new[] { "B", "V", "V", "V" } }, { "storeMem", new[] { "B", "V", "V", "V" } },
            { "setChecksum", new[] { "B", "CRC16|BCC0|BCC1|BCC2" } }, { "ifExprError", new[] { "B", "CRC16|BCC0|BCC1|BCC2" } },
            { "send", new[] { "B" } }, { "receive", new[] { "B", "V" } },
            { "incCounter", new[] { "T" } }, { "label", new[] { "D" } }, { "Jump", new[] { "L" } } };

        static readonly Regex m_rxStatement = new Regex(@"^(\w+)\s*\(([^()]*)\)\s*(?:Jump\s*\(([^()]*)\)\s*)?;$");
        static readonly Regex m_rxName = new Regex(@"^[A-Za-z_]\w*$");
        readonly Queue<string> m_messages = new Queue<string>();

        /// <summary>The next queued message of the last compile, "" when none is left.</summary>
        public string nextMessage
        {
            get { lock (m_messages) return m_messages.Count > 0 ? m_messages.Dequeue() : ""; }
        }

        /// <summary>
        /// Checks the script; returns the number of errors. Without errors the .bin is written
        /// beside the .pbs. The option is not used by this stand-in.
        /// </summary>
        public int compileScript(string pbsPath, int option)
        {
            lock (m_messages) m_messages.Clear();
            string file = Path.GetFileName(pbsPath);
            int errors = 0;
            Action<int, int, string> error = (r, c, t) => {
                errors++;
                lock (m_messages) m_messages.Enqueue(string.Format("{0} [{1},{2}] (ERROR) {3}", file, r, c, t));
            };
            if (!PBScriptVocabulary.StatementNames().Any())
            {
                error(1, 1, "the statement list of the IDE (settings/config.xml) was not found");
                return errors;
            }
            string[] text;
            try { text = File.ReadAllLines(pbsPath); }
            catch (Exception ex) { error(1, 1, "cannot read the script: " + ex.Message); return errors; }

            List<PbsLine> lines = ReadLines(text, (r, c) => error(r, c, "syntax error: expected name(arguments); or a section marker"));
            var labels = new Dictionary<string, int>();
            foreach (PbsLine l in lines.Where(l => l.Name == "label" && l.Args.Length == 1 && !labels.ContainsKey(l.Args[0])))
                labels[l.Args[0]] = l.Row;
            var decls = new Dictionary<string, string>();
            int section = -1;
            foreach (PbsLine l in lines)
            {
                if (l.Args == null)
                {
                    int k = Array.IndexOf(SectionNames, l.Name);
                    bool inOrder = section == 3 ? (k == 2 || k == 4) : (section < 3 && k == section + 1);
                    if (!inOrder) error(l.Row, l.Col, l.Name + " out of order: " + Expected(section));
                    section = k;
                    continue;
                }
                string[] forms;
                if (section < 0) error(l.Row, l.Col, "statement outside a section");
                else if (!Forms.TryGetValue(l.Name, out forms) || !PBScriptVocabulary.StatementNames().Contains(l.Name))
                    error(l.Row, l.Col, "unknown statement '" + l.Name + "'");
                else if (!PBScriptVocabulary.StatementNames(SectionNames[section]).Contains(l.Name))
                    error(l.Row, l.Col, "'" + l.Name + "' is not allowed in " + SectionNames[section]);
                else if ((l.JumpTo != null) != (l.Name == "ifExprError"))
                    error(l.Row, l.Col, l.JumpTo == null ? "ifExprError needs a Jump(label) tail" : "only ifExprError takes a Jump(label) tail");
                else
                {
                    bool more = forms.Last().EndsWith("+");
                    if (more ? l.Args.Length < forms.Length : l.Args.Length != forms.Length)
                    {
                        error(l.Row, l.Col, string.Format("'{0}' takes {1}{2} arguments", l.Name, forms.Length, more ? " or more" : ""));
                        continue;
                    }
                    bool ok = true;
                    for (int i = 0; i < l.Args.Length; i++)
                    {
                        string why = CheckArg(forms[Math.Min(i, forms.Length - 1)].TrimEnd('+'), l.Args[i], l.Row, decls, labels);
                        if (why != null) { error(l.Row, l.ArgCols[i], why); ok = false; }
                    }
                    if (l.JumpTo != null && CheckArg("L", l.JumpTo, l.Row, decls, labels) is string bad)
                        error(l.Row, l.JumpCol, bad);
                    if (ok && l.Name == "decl") decls[l.Args[0]] = l.Args[1];
                }
            }
            if (section != 4) error(Math.Max(1, text.Length), 1, Expected(section) + " before the end of the script");
            if (errors == 0)
                File.WriteAllText(Path.ChangeExtension(pbsPath, ".bin"),
                    "PBSBIN 1\n" + string.Concat(lines.Select(l => l.Row + "\t" + l.Col + "\t" + l.Text + "\n")));
            return errors;
        }

        static string Expected(int section)
        {
            return section == 4 ? "nothing may follow SECTION_FATAL"
                : section == 3 ? "SECTION_RUN or SECTION_FATAL expected" : SectionNames[section + 1] + " expected";
        }

        /// <summary>Why the argument does not fit the form, or null when it does.</summary>
        static string CheckArg(string form, string a, int row, Dictionary<string, string> decls, Dictionary<string, int> labels)
        {
            long n;
            string type;
            bool isName = m_rxName.IsMatch(a), isNumber = TryNumber(a, out n);
            switch (form)
            {
                case "I": return !isName ? "'" + a + "' is not a name" : decls.ContainsKey(a) ? "'" + a + "' is declared twice" : null;
                case "D": return !isName ? "'" + a + "' is not a name" : labels[a] != row ? "label '" + a + "' is defined twice" : null;
                case "L": return labels.ContainsKey(a) ? null : "jump target '" + a + "' not found";
                case "b": return isNumber && n <= 255 ? null : "'" + a + "' is not a byte (0..255)";
                case "N": return isNumber ? null : "'" + a + "' is not a number";
                case "B":
                case "V":
                case "T":
                    if (isNumber) return form == "B" ? "a buffer is expected, not '" + a + "'" : n <= 65535 ? null : "'" + a + "' is out of range (0..65535)";
                    if (!isName) return "'" + a + "' is not a name or number";
                    if (!decls.TryGetValue(a, out type)) return "'" + a + "' is not declared";
                    if ((type == "buffer") != (form == "B")) return form == "B" ? "'" + a + "' is not a buffer" : "'" + a + "' is a buffer, a word is expected";
                    return null;
                default: return form.Split('|').Contains(a) ? null : "'" + a + "' is not one of " + form.Replace("|", ", ");
            }
        }

        /// <summary>A decimal or 0x hexadecimal number (0..2^31-1).</summary>
        internal static bool TryNumber(string a, out long n)
        {
            n = -1;
            bool hex = a.StartsWith("0x") || a.StartsWith("0X");
            try
            {
                if (a.Length > (hex ? 2 : 0) && a.Length < 11) n = hex ? Convert.ToInt64(a.Substring(2), 16) : (a.All(char.IsDigit) ? long.Parse(a) : -1);
            }
            catch (FormatException) { }
            return n >= 0 && n <= int.MaxValue;
        }

        /// <summary>
        /// The markers and statements of a script with their 1-based rows and columns; blank lines
        /// and comments are left out, a line that is neither is reported through bad.
        /// </summary>
        internal static List<PbsLine> ReadLines(IList<string> text, Action<int, int> bad)
        {
            var result = new List<PbsLine>();
            bool comment = false;
            for (int i = 0; i < text.Count; i++)
            {
                string raw = text[i], t = raw.Trim();
                if (comment) { comment = !t.Contains("*/"); continue; }
                if (t.StartsWith("/*")) { comment = t.IndexOf("*/", 2) < 0; continue; }
                // "//" comments out the rest of the line, wherever it starts.
                int cut = raw.IndexOf("//");
                if (cut >= 0) { raw = raw.Substring(0, cut); t = raw.Trim(); }
                if (t.Length == 0) continue;
                int col = raw.Length - raw.TrimStart().Length + 1;
                var line = new PbsLine { Row = i + 1, Col = col, Text = t };
                Match m = m_rxStatement.Match(t);
                if (t.EndsWith(";") && SectionNames.Contains(t.TrimEnd(';').Trim()))
                    line.Name = t.TrimEnd(';').Trim();
                else if (m.Success)
                {
                    line.Name = m.Groups[1].Value;
                    string[] parts = m.Groups[2].Value.Split(',');
                    line.Args = parts.Select(p => p.Trim()).ToArray();
                    line.ArgCols = new int[parts.Length];
                    for (int k = 0, at = m.Groups[2].Index; k < parts.Length; at += parts[k].Length + 1, k++)
                        line.ArgCols[k] = col + at + parts[k].Length - parts[k].TrimStart().Length;
                    if (m.Groups[3].Success)
                    {
                        line.JumpTo = m.Groups[3].Value.Trim();
                        line.JumpCol = col + m.Groups[3].Index + m.Groups[3].Value.Length - m.Groups[3].Value.TrimStart().Length;
                    }
                }
                else { bad(i + 1, col); continue; }
                result.Add(line);
            }
            return result;
        }
    }
}
