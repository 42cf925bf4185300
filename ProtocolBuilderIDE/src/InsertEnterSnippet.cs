using System;
using FastColoredTextBoxNS;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// "[Line break]" item: offered when a '}' stands left of the typed fragment on the line;
    /// it puts a line break after that '}' and moves the rest of the line down.
    /// </summary>
    public class InsertEnterSnippet : AutocompleteItem
    {
        Place enterPlace;

        public InsertEnterSnippet()
            : base("[Line break]")
        {
        }

        public override CompareResult Compare(string fragmentText)
        {
            Place start = Parent.Fragment.Start;
            string line = Parent.Fragment.tb.Lines[start.iLine];
            int i = line.LastIndexOf('}', Math.Max(0, Math.Min(start.iChar, line.Length) - 1));
            if (start.iChar == 0 || i < 0)
                return CompareResult.Hidden;
            enterPlace = new Place(i + 1, start.iLine);
            return CompareResult.Visible;
        }

        public override string GetTextForReplace()
        {
            // Extends the fragment back to the '}' so the text after it moves to the new line.
            Range r = Parent.Fragment;
            Place end = r.End;
            r.Start = enterPlace;
            r.End = end;
            return Environment.NewLine + r.Text;
        }
    }
}
