// Stand-in for the outside code-editor library (positions, ranges, lines, events): a small replacement written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace FastColoredTextBoxNS
{
    /// <summary>Bit mask of the registered styles a char carries (bit i = Styles[i]).</summary>
    [Flags]
    public enum StyleIndex : ushort { None = 0, All = 0xFFFF }

    public enum Language { Custom, PBScript }

    public enum HighlightingRangeType { ChangedRange, VisibleRange }

    public enum VisibleState : byte { Visible, Hidden }

    /// <summary>0-based text position: char index first, line index second.</summary>
    public struct Place : IComparable<Place>
    {
        public int iChar;
        public int iLine;

        public Place(int iChar, int iLine) { this.iChar = iChar; this.iLine = iLine; }

        public int CompareTo(Place p) { return iLine != p.iLine ? iLine.CompareTo(p.iLine) : iChar.CompareTo(p.iChar); }
        public static bool operator ==(Place a, Place b) { return a.iChar == b.iChar && a.iLine == b.iLine; }
        public static bool operator !=(Place a, Place b) { return !(a == b); }
        public static bool operator <(Place a, Place b) { return a.CompareTo(b) < 0; }
        public static bool operator >(Place a, Place b) { return a.CompareTo(b) > 0; }
        public override bool Equals(object o) { return o is Place && (Place)o == this; }
        public override int GetHashCode() { return iLine * 65536 ^ iChar; }
        public override string ToString() { return "(" + iChar + "," + iLine + ")"; }
    }

    /// <summary>One character with the styles applied to it.</summary>
    public struct Char
    {
        public char c;
        public StyleIndex style;
        public Char(char c) { this.c = c; style = StyleIndex.None; }
    }

    /// <summary>One text line: its chars plus the per-line data the form reads and writes.</summary>
    public class Line : List<Char>
    {
        /// <summary>Last time the caret visited the line (back/forward navigation).</summary>
        public DateTime LastVisit { get; set; }
        /// <summary>Painted as the line's background when not null.</summary>
        public Brush BackgroundBrush { get; set; }
        /// <summary>Edited since the box was last marked unchanged.</summary>
        public bool IsChanged { get; set; }

        public string Text
        {
            get { var sb = new StringBuilder(Count); foreach (var c in this) sb.Append(c.c); return sb.ToString(); }
        }

        /// <summary>Number of leading spaces.</summary>
        public int StartSpacesCount
        {
            get { int i = 0; while (i < Count && this[i].c == ' ') i++; return i; }
        }
    }

    /// <summary>Layout of one line: no word wrap, no folding, so every line is one row.</summary>
    public struct LineInfo
    {
        public int startY;
        public int WordWrapStringsCount { get { return 1; } }
        public VisibleState VisibleState { get { return VisibleState.Visible; } }
        public LineInfo(int startY) { this.startY = startY; }
    }

    /// <summary>Per-line layout, computed from the line index and the row height.</summary>
    public class LineInfoList
    {
        readonly FastColoredTextBox tb;
        internal LineInfoList(FastColoredTextBox tb) { this.tb = tb; }
        public LineInfo this[int i] { get { return new LineInfo(tb.Paddings.Top + i * tb.CharHeight); } }
    }

    /// <summary>The line storage of a FastColoredTextBox.</summary>
    public class TextSource
    {
        readonly FastColoredTextBox tb;
        internal readonly List<Line> lines = new List<Line>();

        internal TextSource(FastColoredTextBox tb) { this.tb = tb; lines.Add(new Line()); }

        public int Count { get { return lines.Count; } }
        public Line this[int i] { get { return lines[i]; } }
        public Line CreateLine() { return new Line(); }
        public IEnumerable<string> GetLines() { return lines.Select(l => l.Text).ToList(); }

        /// <summary>Inserts a line (outside undo) and lays the box out again.</summary>
        public void InsertLine(int index, Line line)
        {
            lock (tb.SyncRoot) lines.Insert(index, line);
            tb.NeedRecalc(true);
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public Range ChangedRange { get; private set; }
        public TextChangedEventArgs(Range changedRange) { ChangedRange = changedRange; }
    }

    /// <summary>
    /// A stretch of text between two places. Setting Start collapses the range to that place,
    /// setting End moves only the end (the caret); the box's Selection is such a range.
    /// </summary>
    public class Range : IEnumerable<Place>
    {
        public readonly FastColoredTextBox tb;
        Place start, end;
        internal bool isSelection;
        int updating;
        bool changedWhileUpdating;

        public Range(FastColoredTextBox tb) { this.tb = tb; }
        public Range(FastColoredTextBox tb, Place start, Place end) { this.tb = tb; this.start = start; this.end = end; }

        public Place Start
        {
            get { return start; }
            set { start = end = tb.ClampPlace(value, true); Changed(); }
        }

        public Place End
        {
            get { return end; }
            set { end = tb.ClampPlace(value, true); Changed(); }
        }

        internal void Set(Place s, Place e) { start = tb.ClampPlace(s, true); end = tb.ClampPlace(e, true); Changed(); }

        void Changed()
        {
            if (!isSelection) return;
            if (updating > 0) changedWhileUpdating = true; else tb.OnSelectionChanged();
        }

        internal Place From { get { return start < end ? start : end; } }
        internal Place To { get { return start < end ? end : start; } }

        public bool IsEmpty { get { return start == end; } }

        public string Text
        {
            get
            {
                Place f = tb.ClampPlace(From, false), t = tb.ClampPlace(To, false);
                var sb = new StringBuilder();
                for (int i = f.iLine; i <= t.iLine; i++)
                {
                    string s = tb[i].Text;
                    int a = i == f.iLine ? f.iChar : 0, b = i == t.iLine ? t.iChar : s.Length;
                    if (i > f.iLine) sb.Append("\r\n");
                    if (b > a) sb.Append(s, a, b - a);
                }
                return sb.ToString();
            }
        }

        public Range Clone() { return new Range(tb, start, end); }

        /// <summary>Extends the range to whole lines.</summary>
        public void Expand()
        {
            Place f = From, t = To;
            Set(new Place(0, f.iLine), new Place(tb[t.iLine].Count, t.iLine));
        }

        public void SelectAll()
        {
            int last = tb.LinesCount - 1;
            Set(new Place(0, 0), new Place(tb[last].Count, last));
        }

        public void BeginUpdate() { updating++; }

        public void EndUpdate()
        {
            if (updating > 0 && --updating == 0 && changedWhileUpdating)
            {
                changedWhileUpdating = false;
                Changed();
            }
        }

        /// <summary>The run of chars matching allowedCharsPattern around Start (the word at the caret).</summary>
        public Range GetFragment(string allowedCharsPattern)
        {
            var re = new Regex(allowedCharsPattern);
            Place p = tb.ClampPlace(Start, false);
            Line line = tb[p.iLine];
            int a = p.iChar, b = p.iChar;
            while (a > 0 && re.IsMatch(line[a - 1].c.ToString())) a--;
            while (b < line.Count && re.IsMatch(line[b].c.ToString())) b++;
            return new Range(tb, new Place(a, p.iLine), new Place(b, p.iLine));
        }

        /// <summary>Every match of the pattern inside the range, searched line by line.</summary>
        public IEnumerable<Range> GetRanges(string regexPattern)
        {
            var re = new Regex(regexPattern);
            Place f = tb.ClampPlace(From, false), t = tb.ClampPlace(To, false);
            var result = new List<Range>();
            for (int i = f.iLine; i <= t.iLine; i++)
            {
                string s = tb[i].Text;
                int a = i == f.iLine ? f.iChar : 0, b = i == t.iLine ? t.iChar : s.Length;
                foreach (Match m in re.Matches(s))
                    if (m.Index >= a && m.Index + m.Length <= b && (m.Length > 0 || m.Index < b))
                        result.Add(new Range(tb, new Place(m.Index, i), new Place(m.Index + Math.Max(1, m.Length), i)));
            }
            return result;
        }

        public static StyleIndex ToStyleIndex(int i) { return (StyleIndex)(1 << i); }

        public void SetStyle(Style style)
        {
            SetMask(ToStyleIndex(tb.AddStyle(style)), true);
        }

        public void SetStyle(Style style, string regexPattern)
        {
            StyleIndex mask = ToStyleIndex(tb.AddStyle(style));
            foreach (var r in GetRanges(regexPattern)) r.SetMask(mask, true);
        }

        public void ClearStyle(params Style[] styles)
        {
            StyleIndex mask = StyleIndex.None;
            foreach (var s in styles)
            {
                int i = tb.GetStyleIndex(s);
                if (i >= 0) mask |= ToStyleIndex(i);
            }
            SetMask(mask, false);
        }

        public void ClearStyle(StyleIndex mask) { SetMask(mask, false); }

        internal void SetMask(StyleIndex mask, bool on)
        {
            if (mask == StyleIndex.None) return;
            lock (tb.SyncRoot)
                foreach (var p in this)
                {
                    Line line = tb[p.iLine];
                    Char c = line[p.iChar];
                    c.style = on ? c.style | mask : c.style & ~mask;
                    line[p.iChar] = c;
                }
            tb.Invalidate();
        }

        /// <summary>The places of the chars inside the range.</summary>
        public IEnumerator<Place> GetEnumerator()
        {
            Place f = tb.ClampPlace(From, false), t = tb.ClampPlace(To, false);
            for (int i = f.iLine; i <= t.iLine && i < tb.LinesCount; i++)
            {
                int b = i == t.iLine ? t.iChar : tb[i].Count;
                for (int j = i == f.iLine ? f.iChar : 0; j < b && j < tb[i].Count; j++)
                    yield return new Place(j, i);
            }
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }

        public override string ToString() { return "Start: " + start + " End: " + end; }
    }

    /// <summary>A tracepoint (breakpoint) marker; it follows its line when lines are added above.</summary>
    public class Tracepoint
    {
        internal readonly Line line;
        public FastColoredTextBox TB { get; private set; }

        internal Tracepoint(FastColoredTextBox tb, Line line) { TB = tb; this.line = line; }

        internal int LineIndex { get { return TB.lines.lines.IndexOf(line); } }
        public string Name { get { return "Tracepoint " + (LineIndex + 1); } }

        /// <summary>Puts the caret on the tracepoint line, selects it and scrolls to it.</summary>
        public void DoVisible()
        {
            int i = LineIndex;
            if (i < 0) return;
            TB.Selection.Start = new Place(0, i);
            TB.Selection.Expand();
            TB.DoSelectionVisible();
        }
    }

    /// <summary>The tracepoints of one box, keyed by 0-based line index.</summary>
    public class Tracepoints : IEnumerable<Tracepoint>
    {
        readonly FastColoredTextBox tb;
        readonly List<Tracepoint> items = new List<Tracepoint>();

        internal Tracepoints(FastColoredTextBox tb) { this.tb = tb; }

        public bool Contains(int iLine) { return Find(iLine) != null; }

        public void Add(int iLine)
        {
            if (iLine < 0 || iLine >= tb.LinesCount || Contains(iLine)) return;
            items.Add(new Tracepoint(tb, tb[iLine]));
            tb.Invalidate();
        }

        public bool Remove(int iLine)
        {
            var tp = Find(iLine);
            if (tp == null) return false;
            items.Remove(tp);
            tb.Invalidate();
            return true;
        }

        Tracepoint Find(int iLine)
        {
            if (iLine < 0 || iLine >= tb.LinesCount) return null;
            Line line = tb[iLine];
            return items.FirstOrDefault(t => t.line == line);
        }

        /// <summary>Live tracepoints in line order (markers of deleted lines are dropped).</summary>
        public IEnumerator<Tracepoint> GetEnumerator()
        {
            items.RemoveAll(t => t.LineIndex < 0);
            return items.OrderBy(t => t.LineIndex).ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }
}
