using System.Text.RegularExpressions;
using FastColoredTextBoxNS;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// Snippet of a section command from config.xml. It is offered when the typed fragment
    /// matches at the start of any word of the snippet text, ignoring case.
    /// </summary>
    public class DeclarationSnippet : SnippetAutocompleteItem
    {
        public DeclarationSnippet(string snippet)
            : base(snippet)
        {
        }

        public override CompareResult Compare(string fragmentText)
        {
            var pattern = Regex.Escape(fragmentText);
            if (Regex.IsMatch(Text, "\\b" + pattern, RegexOptions.IgnoreCase))
                return CompareResult.Visible;
            return CompareResult.Hidden;
        }
    }
}
