// Stand-in for the outside code-editor library (styles and the PBScript highlighter): a small replacement written from its callers.
using System;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;

namespace FastColoredTextBoxNS
{
    /// <summary>A look given to ranges of text; the box calls Draw for each run of chars that carries it.</summary>
    public abstract class Style : IDisposable
    {
        /// <summary>Draws the chars of range (one line) whose first char is at position.</summary>
        public abstract void Draw(Graphics gr, Point position, Range range);

        /// <summary>Rectangle covered by range when its first char is at position.</summary>
        public static Rectangle GetSizeOfRange(Range range, Point position)
        {
            int n = Math.Abs(range.End.iChar - range.Start.iChar);
            return new Rectangle(position.X, position.Y, n * range.tb.CharWidth, range.tb.CharHeight);
        }

        public virtual void Dispose() { }
    }

    /// <summary>Fore colour, optional background and font style.</summary>
    public class TextStyle : Style
    {
        public Brush ForeBrush { get; set; }
        public Brush BackgroundBrush { get; set; }
        public FontStyle FontStyle { get; set; }

        public TextStyle(Brush foreBrush, Brush backgroundBrush, FontStyle fontStyle)
        {
            ForeBrush = foreBrush;
            BackgroundBrush = backgroundBrush;
            FontStyle = fontStyle;
        }

        public override void Draw(Graphics gr, Point position, Range range)
        {
            var tb = range.tb;
            if (BackgroundBrush != null)
                gr.FillRectangle(BackgroundBrush, GetSizeOfRange(range, position));
            Font f = tb.GetDrawFont(FontStyle);
            Brush b = ForeBrush ?? Brushes.Black;
            int x = position.X, y = position.Y + tb.TextOffsetY;
            foreach (var p in range)
            {
                char c = tb[p.iLine][p.iChar].c;
                if (c != ' ' && c != '\t')
                    gr.DrawString(c.ToString(), f, b, x, y, StringFormat.GenericTypographic);
                x += tb.CharWidth;
            }
        }
    }

    /// <summary>Fills the background of the chars (e.g. the same-word marker).</summary>
    public class MarkerStyle : Style
    {
        public Brush BackgroundBrush { get; set; }

        public MarkerStyle(Brush backgroundBrush) { BackgroundBrush = backgroundBrush; }

        public override void Draw(Graphics gr, Point position, Range range)
        {
            if (BackgroundBrush != null)
                gr.FillRectangle(BackgroundBrush, GetSizeOfRange(range, position));
        }
    }

    /// <summary>
    /// Colours PBScript: comments (// and /* */) in GreenStyle, section markers in MaroonStyle,
    /// the device statements in BlueStyle, numbers (decimal and 0x hex) in MagentaStyle.
    /// </summary>
    public class SyntaxHighlighter
    {
        public readonly Style GreenStyle = new TextStyle(Brushes.Green, null, FontStyle.Italic);
        public readonly Style BlueStyle = new TextStyle(Brushes.Blue, null, FontStyle.Regular);
        public readonly Style MaroonStyle = new TextStyle(Brushes.Maroon, null, FontStyle.Bold);
        public readonly Style MagentaStyle = new TextStyle(Brushes.Magenta, null, FontStyle.Regular);

        static Regex s_statements;
        static readonly Regex s_sections = new Regex(@"\bSECTION_(CONFIG|INIT|RUN|ERROR|FATAL)\b");
        static readonly Regex s_numbers = new Regex(@"\b(0[xX][0-9A-Fa-f]+|\d+)\b");

        /// <summary>Statement names of the device language, read once from its vocabulary.</summary>
        static Regex Statements
        {
            get
            {
                if (s_statements == null)
                {
                    var names = ManagedScriptCompiler.PBScriptVocabulary.StatementNames()
                        .Where(n => !string.IsNullOrEmpty(n)).Distinct().Select(Regex.Escape).ToArray();
                    s_statements = new Regex(names.Length == 0 ? @"(?!)" : @"\b(" + string.Join("|", names) + @")\b");
                }
                return s_statements;
            }
        }

        /// <summary>Highlights the lines of range; the lines above are read for open block comments.</summary>
        public void HighlightSyntax(Language language, Range range)
        {
            // This stub leaves every language other than PBScript unstyled. The library's
            // highlighter colours its built-in languages, such as C# and SQL.
            if (language != Language.PBScript) return;
            var tb = range.tb;
            int from = Math.Min(range.From.iLine, tb.LinesCount - 1), to = Math.Min(range.To.iLine, tb.LinesCount - 1);
            new Range(tb, new Place(0, from), new Place(tb[to].Count, to)).ClearStyle(GreenStyle, BlueStyle, MaroonStyle, MagentaStyle);
            StyleIndex comment = Range.ToStyleIndex(tb.AddStyle(GreenStyle)), green;
            StyleIndex blue = Range.ToStyleIndex(tb.AddStyle(BlueStyle));
            StyleIndex maroon = Range.ToStyleIndex(tb.AddStyle(MaroonStyle));
            StyleIndex magenta = Range.ToStyleIndex(tb.AddStyle(MagentaStyle));
            bool inBlock = false;
            lock (tb.SyncRoot)
                for (int i = 0; i <= to; i++)
                {
                    Line line = tb[i];
                    green = i < from ? StyleIndex.None : comment;
                    char[] code = line.Text.ToCharArray();
                    for (int j = 0; j < code.Length; j++)
                    {
                        bool two = j + 1 < code.Length;
                        if (!inBlock && code[j] == '/' && two && code[j + 1] == '/')
                        {
                            for (int k = j; k < code.Length; k++) Comment(line, code, k, green);
                            break;
                        }
                        if (!inBlock && code[j] == '/' && two && code[j + 1] == '*')
                        {
                            inBlock = true;
                            Comment(line, code, j++, green);
                        }
                        else if (inBlock && code[j] == '*' && two && code[j + 1] == '/')
                        {
                            inBlock = false;
                            Comment(line, code, j++, green);
                        }
                        else if (!inBlock)
                            continue;
                        Comment(line, code, j, green);
                    }
                    if (i < from) continue;
                    string s = new string(code);
                    MarkAll(line, s_sections, s, maroon);
                    MarkAll(line, Statements, s, blue);
                    MarkAll(line, s_numbers, s, magenta);
                }
            tb.Invalidate();
        }

        static void Comment(Line line, char[] code, int i, StyleIndex mask)
        {
            Mark(line, i, mask);
            code[i] = ' ';
        }

        static void Mark(Line line, int i, StyleIndex mask)
        {
            if (i >= line.Count) return;
            Char c = line[i];
            c.style |= mask;
            line[i] = c;
        }

        static void MarkAll(Line line, Regex re, string s, StyleIndex mask)
        {
            foreach (Match m in re.Matches(s))
                for (int k = m.Index; k < m.Index + m.Length; k++) Mark(line, k, mask);
        }
    }
}
