using System.Text.RegularExpressions;
using FastColoredTextBoxNS;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// Offers the typed fragment with spaces around its middle part: with the default pattern
    /// "123AND456" becomes "123 AND 456"; with @"^(\w+)([=&lt;&gt;!:]+)(\w+)$" "a==b" becomes "a == b".
    /// </summary>
    public class InsertSpaceSnippet : AutocompleteItem
    {
        string pattern;

        public InsertSpaceSnippet(string pattern)
            : base("")
        {
            this.pattern = pattern;
        }

        public InsertSpaceSnippet()
            : this(@"^(\d+)([a-zA-Z_]+)(\d*)$")
        {
        }

        public override CompareResult Compare(string fragmentText)
        {
            if (Regex.IsMatch(fragmentText, pattern))
            {
                Text = InsertSpaces(fragmentText);
                if (Text != fragmentText)
                    return CompareResult.Visible;
            }
            return CompareResult.Hidden;
        }

        /// <summary>
        /// Joins the three groups of the pattern with single spaces.
        /// </summary>
        public string InsertSpaces(string fragment)
        {
            var m = Regex.Match(fragment, pattern);
            if (!m.Success || (m.Groups[1].Value == "" && m.Groups[3].Value == ""))
                return fragment;
            return (m.Groups[1].Value + " " + m.Groups[2].Value + " " + m.Groups[3].Value).Trim();
        }
    }
}
