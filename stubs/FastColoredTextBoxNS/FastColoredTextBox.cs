// Stand-in for the outside code-editor library (the editor control): a small replacement written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace FastColoredTextBoxNS
{
    /// <summary>Vertical scroll position in pixels; setting it does not raise Scroll.</summary>
    public class ScrollValue
    {
        readonly FastColoredTextBox tb;
        internal ScrollValue(FastColoredTextBox tb) { this.tb = tb; }
        /// <summary>
        /// Setting a value outside the scroll range is clamped here by UpdateScrollbars. The
        /// WinForms VScrollProperties.Value that the library's VerticalScroll exposes throws
        /// ArgumentOutOfRangeException for such a value. This stub also offers no getter.
        /// </summary>
        public int Value { set { tb.m_vy = value; tb.UpdateScrollbars(); } }
    }

    /// <summary>
    /// Code editor drawn by itself: fixed cell grid (CharWidth x CharHeight), styles per char,
    /// line numbers and tracepoints in the left margin, undo/redo, PBScript highlighting and an
    /// autocomplete popup. Edits made from code ignore ReadOnly; keyboard, cut and paste honour it.
    /// </summary>
    public class FastColoredTextBox : UserControl
    {
        internal readonly object SyncRoot = new object();
        internal readonly TextSource lines_;
        internal int m_vy, m_hx;
        readonly VScrollBar m_vs = new VScrollBar { Dock = DockStyle.Right };
        readonly HScrollBar m_hs = new HScrollBar { Dock = DockStyle.Bottom };
        readonly Style[] m_styles = new Style[16];
        readonly TextStyle m_defaultStyle = new TextStyle(null, null, FontStyle.Regular);
        readonly Dictionary<FontStyle, Font> m_fonts = new Dictionary<FontStyle, Font>();
        readonly List<KeyValuePair<string, Place>> m_undo = new List<KeyValuePair<string, Place>>(), m_redo = new List<KeyValuePair<string, Place>>();
        readonly System.Windows.Forms.Timer m_tmText = new System.Windows.Forms.Timer(), m_tmSel = new System.Windows.Forms.Timer();
        readonly int m_uiThread = Thread.CurrentThread.ManagedThreadId;
        int m_baseCharW = 8, m_baseCharH = 15, m_zoom = 100, m_updating, m_autoUndo, m_preferredCol = -1;
        int m_changedFrom = int.MaxValue, m_changedTo = -1, m_delayFrom = int.MaxValue, m_delayTo = -1;
        Place m_highlighted;
        bool m_autoUndoSaved, m_typing, m_mouseSelecting, m_scrollPending;
        Language m_language;
        Font m_drawFont;
        Size m_autoScrollMin;
        internal AutocompleteMenu m_menu;
        FindForm m_findForm;

        public FastColoredTextBox()
        {
            lines_ = new TextSource(this);
            Selection = new Range(this) { isSelection = true };
            Tracepoints = new Tracepoints(this);
            SyntaxHighlighter = new SyntaxHighlighter();
            VerticalScroll = new ScrollValue(this);
            LineInfos = new LineInfoList(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, true);
            base.BackColor = Color.White;
            Cursor = Cursors.IBeam;
            m_hs.Visible = false;
            Controls.Add(m_vs);
            Controls.Add(m_hs);
            m_vs.Scroll += (s, e) => { m_vy = e.NewValue; Invalidate(); RaiseScroll(); };
            m_hs.Scroll += (s, e) => { m_hx = e.NewValue; Invalidate(); };
            m_tmText.Tick += (s, e) => DelayedTextTick();
            m_tmSel.Tick += (s, e) => { m_tmSel.Stop(); if (SelectionChangedDelayed != null) SelectionChangedDelayed(this, EventArgs.Empty); };
            DelayedTextChangedInterval = DelayedEventsInterval = 100;
            Font = new Font("Consolas", 9.75f);
        }

        #region events
        /// <summary>Raised after each change of the text (after the highlighter ran).</summary>
        public new event EventHandler<TextChangedEventArgs> TextChanged;
        /// <summary>Raised when typing pauses for DelayedTextChangedInterval ms.</summary>
        public event EventHandler<TextChangedEventArgs> TextChangedDelayed;
        /// <summary>Raised when the caret rests for DelayedEventsInterval ms.</summary>
        public event EventHandler SelectionChangedDelayed;
        /// <summary>Raised when the user scrolls vertically (scroll bar, wheel, caret moves).</summary>
        public new event ScrollEventHandler Scroll;
        #endregion

        #region properties
        public bool VirtualSpace { get; set; }
        public bool ReadOnly { get; set; }
        public bool CaretVisible { get; set; } = true;
        public bool IsChanged
        {
            get { return m_isChanged; }
            set { m_isChanged = value; if (!value) lock (SyncRoot) foreach (var l in lines_.lines) l.IsChanged = false; Invalidate(); }
        }
        bool m_isChanged;
        public int LeftPadding { get; set; }
        public Padding Paddings { get; set; }
        public Color PaddingBackColor { get; set; } = Color.Transparent;
        public Color CurrentLineColor { get; set; } = Color.Transparent;
        public Color ChangedLineColor { get; set; } = Color.Transparent;
        public Color SelectionColor { get; set; } = Color.FromArgb(60, 0, 0, 255);
        public Color DisabledColor { get; set; } = Color.FromArgb(100, 180, 180, 180);
        public Brush BackBrush { get; set; }
        public HighlightingRangeType HighlightingRangeType { get; set; }
        public int LineNumberStartValue { get; set; } = 1;
        const int TabLength = 4;
        public int DelayedTextChangedInterval { get { return m_tmText.Interval; } set { m_tmText.Interval = Math.Max(1, value); } }
        public int DelayedEventsInterval { get { return m_tmSel.Interval; } set { m_tmSel.Interval = Math.Max(1, value); } }
        /// <summary>Ctrl+wheel changes Zoom only while true.</summary>
        public bool Zooming { get; set; } = true;
        public Range Selection { get; private set; }
        public Tracepoints Tracepoints { get; private set; }
        public SyntaxHighlighter SyntaxHighlighter { get; private set; }
        public new ScrollValue VerticalScroll { get; private set; }
        public LineInfoList LineInfos { get; private set; }
        public TextSource TextSource { get { return lines_; } }
        public TextSource lines { get { return lines_; } }
        public Style[] Styles { get { return m_styles; } }
        public Line this[int iLine] { get { return lines_.lines[iLine]; } }
        public Char this[Place p] { get { return lines_.lines[p.iLine][p.iChar]; } }
        public int LinesCount { get { return lines_.Count; } }
        public IList<string> Lines { get { lock (SyncRoot) return lines_.lines.Select(l => l.Text).ToList(); } }
        public Range Range { get { var r = new Range(this); r.SelectAll(); return r; } }
        public new Size AutoScrollMinSize { get { return m_autoScrollMin; } set { m_autoScrollMin = value; UpdateScrollbars(); } }

        public Language Language
        {
            get { return m_language; }
            set { m_language = value; if (lines_.Count > 1 || lines_[0].Count > 0) OnTextChanged(); }
        }

        public override string Text
        {
            get { lock (SyncRoot) return string.Join("\r\n", lines_.lines.Select(l => l.Text)); }
            set
            {
                SaveUndo(false);
                ReplaceAll(value ?? "");
                Selection.Start = new Place(0, 0);
            }
        }

        public int Zoom
        {
            get { return m_zoom; }
            set { m_zoom = Math.Max(20, Math.Min(400, value)); ResetFonts(); }
        }

        public int CharWidth
        {
            get { return Math.Max(1, m_baseCharW * m_zoom / 100); }
            set { m_baseCharW = value * 100 / m_zoom; ResetFonts(); }
        }

        public int CharHeight
        {
            get { return Math.Max(1, m_baseCharH * m_zoom / 100); }
            set { m_baseCharH = value * 100 / m_zoom; ResetFonts(); }
        }

        /// <summary>X of the line between line numbers and text.</summary>
        public int LeftIndentLine
        {
            get { return LeftPadding + Math.Max(2, (LinesCount + LineNumberStartValue - 1).ToString().Length) * CharWidth + 6; }
        }

        /// <summary>Width of the left margin (tracepoints, changed marks, line numbers).</summary>
        public int LeftIndent { get { return LeftIndentLine + 4; } }

        Rectangle ClientArea
        {
            get { return new Rectangle(0, 0, ClientSize.Width - (m_vs.Visible ? m_vs.Width : 0), ClientSize.Height - (m_hs.Visible ? m_hs.Height : 0)); }
        }

        int ContentWidth
        {
            get { lock (SyncRoot) return (lines_.lines.Max(l => l.Count) + 2) * CharWidth + Paddings.Horizontal; }
        }

        internal int MaxScrollY
        {
            get { return Math.Max(m_autoScrollMin.Height, LinesCount * CharHeight + Paddings.Vertical) - ClientArea.Height + CharHeight; }
        }

        /// <summary>Where the text lies in client coordinates (scrolled).</summary>
        public Rectangle TextAreaRect
        {
            get { return new Rectangle(LeftIndent, Paddings.Top - m_vy, Math.Max(ClientArea.Width - LeftIndent, ContentWidth), LinesCount * CharHeight); }
        }

        /// <summary>The lines that show in the window.</summary>
        public Range VisibleRange
        {
            get
            {
                int first = Math.Max(0, (m_vy - Paddings.Top) / CharHeight);
                int last = Math.Max(0, Math.Min(LinesCount - 1, (m_vy - Paddings.Top + ClientArea.Height) / CharHeight));
                first = Math.Min(first, last);
                return new Range(this, new Place(0, first), new Place(this[last].Count, last));
            }
        }

        /// <summary>Moves the caret to an absolute char index in Text.</summary>
        public int SelectionStart { set { Selection.Start = PositionToPlace(value); } }

        public bool UndoEnabled { get { return m_undo.Count > 0; } }
        public bool RedoEnabled { get { return m_redo.Count > 0; } }
        #endregion

        #region places and styles
        internal Place ClampPlace(Place p, bool allowVirtual)
        {
            int l = Math.Max(0, Math.Min(LinesCount - 1, p.iLine));
            int c = Math.Max(0, p.iChar);
            if (!allowVirtual || !VirtualSpace) c = Math.Min(c, this[l].Count);
            return new Place(c, l);
        }

        internal int PlaceToPosition(Place p)
        {
            p = ClampPlace(p, false);
            int pos = 0;
            for (int i = 0; i < p.iLine; i++) pos += this[i].Count + 2;
            return pos + p.iChar;
        }

        internal Place PositionToPlace(int pos)
        {
            for (int i = 0; i < LinesCount; i++)
            {
                if (pos <= this[i].Count) return new Place(Math.Max(0, pos), i);
                pos -= this[i].Count + 2;
            }
            return new Place(this[LinesCount - 1].Count, LinesCount - 1);
        }

        /// <summary>Client point of a place (top-left of its cell).</summary>
        public Point PlaceToPoint(Place p)
        {
            return new Point(LeftIndent + Paddings.Left + p.iChar * CharWidth - m_hx, Paddings.Top + p.iLine * CharHeight - m_vy);
        }

        /// <summary>Text place under a client point.</summary>
        public Place PointToPlace(Point pt)
        {
            int line = (pt.Y + m_vy - Paddings.Top) / CharHeight;
            int ch = (int)Math.Round((pt.X + m_hx - LeftIndent - Paddings.Left) / (double)CharWidth);
            return ClampPlace(new Place(ch, line), true);
        }

        public int AddStyle(Style style)
        {
            int i = Array.IndexOf(m_styles, style);
            if (i >= 0) return i;
            i = Array.IndexOf(m_styles, null);
            if (i < 0) throw new Exception("Too many styles (16 at most)");
            m_styles[i] = style;
            return i;
        }

        public int GetStyleIndex(Style style) { return style == null ? -1 : Array.IndexOf(m_styles, style); }

        /// <summary>Forgets every registered style and removes all styling from the text.</summary>
        public void ClearStylesBuffer()
        {
            for (int i = 0; i < m_styles.Length; i++) m_styles[i] = null;
            Range.ClearStyle(StyleIndex.All);
        }

        internal Font GetDrawFont(FontStyle fs)
        {
            lock (m_fonts)
            {
                Font f;
                if (!m_fonts.TryGetValue(fs, out f))
                    m_fonts[fs] = f = new Font(m_drawFont, fs);
                return f;
            }
        }

        internal int TextOffsetY { get; private set; }

        static float GlyphWidth(Font f)
        {
            using (var bmp = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bmp))
                return g.MeasureString(new string('M', 10), f, 1000, StringFormat.GenericTypographic).Width / 10;
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            m_baseCharW = Math.Max(1, (int)Math.Round(GlyphWidth(Font)));
            m_baseCharH = Font.Height;
            m_zoom = 100;
            ResetFonts();
        }

        /// <summary>Builds the drawing font for the zoom, shrunk if needed so a glyph fits its cell.</summary>
        void ResetFonts()
        {
            lock (m_fonts)
            {
                float size = Font.Size * m_zoom / 100f;
                using (var f = new Font(Font.FontFamily, size, Font.Style))
                {
                    float w = GlyphWidth(f);
                    if (w > CharWidth) size *= CharWidth / w;
                }
                m_drawFont = new Font(Font.FontFamily, size, Font.Style);
                m_fonts.Clear();
                TextOffsetY = Math.Max(0, (CharHeight - m_drawFont.Height) / 2);
            }
            NeedRecalc(true);
        }
        #endregion

        #region editing core
        static string[] SplitLines(string text) { return Regex.Split(text, "\r\n|\n|\r"); }

        /// <summary>Replaces the text between a and b with text; returns the place after it.</summary>
        Place Replace(Place a, Place b, string text)
        {
            Place end;
            lock (SyncRoot)
            {
                if (b < a) { var t = a; a = b; b = t; }
                a = ClampPlace(a, true);
                b = ClampPlace(b, false);
                if (b < a) b = a;
                List<Line> ls = lines_.lines;
                Line first = ls[a.iLine];
                while (first.Count < a.iChar) first.Add(new Char(' '));
                var tail = ls[b.iLine].GetRange(b.iChar, ls[b.iLine].Count - b.iChar);
                first.RemoveRange(a.iChar, first.Count - a.iChar);
                ls.RemoveRange(a.iLine + 1, b.iLine - a.iLine);
                string[] parts = SplitLines(text);
                first.AddRange(parts[0].Select(c => new Char(c)));
                first.IsChanged = true;
                Line cur = first;
                for (int i = 1; i < parts.Length; i++)
                {
                    cur = new Line { IsChanged = true };
                    cur.AddRange(parts[i].Select(c => new Char(c)));
                    ls.Insert(a.iLine + i, cur);
                }
                end = new Place(cur.Count, a.iLine + parts.Length - 1);
                cur.AddRange(tail);
                m_changedFrom = Math.Min(m_changedFrom, a.iLine);
                m_changedTo = Math.Max(m_changedTo, end.iLine);
            }
            m_isChanged = true;
            if (m_updating == 0) FlushChanges();
            return end;
        }

        void ReplaceAll(string text)
        {
            lock (SyncRoot)
            {
                lines_.lines.Clear();
                lines_.lines.Add(new Line());
            }
            Replace(new Place(0, 0), new Place(0, 0), text);
        }

        /// <summary>Highlights, raises TextChanged and arms TextChangedDelayed for the changed lines.</summary>
        void FlushChanges()
        {
            if (m_changedTo < 0) return;
            int from = Math.Min(m_changedFrom, LinesCount - 1), to = Math.Min(m_changedTo, LinesCount - 1);
            m_changedFrom = int.MaxValue; m_changedTo = -1;
            OnTextChanged(new Range(this, new Place(0, from), new Place(this[to].Count, to)));
        }

        /// <summary>Re-runs highlighting and TextChanged over the whole text.</summary>
        public void OnTextChanged() { OnTextChanged(Range); }

        protected virtual void OnTextChanged(Range changedRange)
        {
            Highlight(HighlightingRangeType == HighlightingRangeType.VisibleRange ? VisibleRange : changedRange);
            if (TextChanged != null) TextChanged(this, new TextChangedEventArgs(changedRange));
            m_delayFrom = Math.Min(m_delayFrom, changedRange.From.iLine);
            m_delayTo = Math.Max(m_delayTo, changedRange.To.iLine);
            if (TextChangedDelayed != null && Thread.CurrentThread.ManagedThreadId == m_uiThread) { m_tmText.Stop(); m_tmText.Start(); }
            NeedRecalc(false);
        }

        /// <summary>Runs the highlighter over range and remembers which lines it did.</summary>
        void Highlight(Range range)
        {
            m_highlighted = new Place(range.From.iLine, range.To.iLine);
            SyntaxHighlighter.HighlightSyntax(m_language, range);
        }

        void DelayedTextTick()
        {
            m_tmText.Stop();
            int from = Math.Min(m_delayFrom, LinesCount - 1), to = Math.Min(Math.Max(m_delayTo, 0), LinesCount - 1);
            m_delayFrom = int.MaxValue; m_delayTo = -1;
            if (from > to) from = to;
            if (TextChangedDelayed != null) TextChangedDelayed(this, new TextChangedEventArgs(new Range(this, new Place(0, from), new Place(this[to].Count, to))));
        }

        internal void OnSelectionChanged()
        {
            if (!m_mouseSelecting) m_typing = false;
            if (SelectionChangedDelayed != null && Thread.CurrentThread.ManagedThreadId == m_uiThread) { m_tmSel.Stop(); m_tmSel.Start(); }
            Invalidate();
        }

        /// <summary>Stores an undo step (one per auto-undo block, one per run of typed chars).</summary>
        void SaveUndo(bool typing)
        {
            if (typing && m_typing) return;
            m_typing = typing;
            if (m_autoUndo > 0 && m_autoUndoSaved) return;
            m_autoUndoSaved = m_autoUndo > 0;
            // Each undo step here is a snapshot of the whole text and the caret, so Undo and Redo
            // rebuild every line and re-run highlighting and TextChanged over the whole text. The
            // library instead records edit commands that undo only the range they touched.
            m_undo.Add(new KeyValuePair<string, Place>(Text, Selection.Start));
            if (m_undo.Count > 200) m_undo.RemoveAt(0);
            m_redo.Clear();
        }

        /// <summary>Replaces the selection with text and leaves the caret after it.</summary>
        public void InsertText(string text) { InsertText(text, false); }

        void InsertText(string text, bool typing)
        {
            if (text == null) return;
            SaveUndo(typing);
            bool t = m_typing;
            Place end = Replace(Selection.Start, Selection.End, text);
            Selection.Start = end;
            m_typing = t;
            DoCaretVisible();
        }

        public void AppendText(string text) { AppendText(text, null); }

        /// <summary>Appends text at the end with a style (not recorded for undo).</summary>
        public void AppendText(string text, Style style)
        {
            if (text == null) return;
            int last = LinesCount - 1;
            Place start = new Place(this[last].Count, last);
            m_updating++;
            Place end = Replace(start, start, text);
            m_updating--;
            FlushChanges();
            if (style != null) new Range(this, start, end).SetStyle(style);
            Invalidate();
        }

        public void Clear()
        {
            ReplaceAll("");
            Selection.Start = new Place(0, 0);
            ClearUndo();
        }

        public void ClearUndo() { m_undo.Clear(); m_redo.Clear(); m_typing = false; }

        public void Undo() { UndoRedo(m_undo, m_redo); }
        public void Redo() { UndoRedo(m_redo, m_undo); }

        void UndoRedo(List<KeyValuePair<string, Place>> from, List<KeyValuePair<string, Place>> to)
        {
            if (from.Count == 0) return;
            var step = from[from.Count - 1];
            from.RemoveAt(from.Count - 1);
            to.Add(new KeyValuePair<string, Place>(Text, Selection.Start));
            ReplaceAll(step.Key);
            m_typing = false;
            Selection.Start = step.Value;
            DoCaretVisible();
        }

        public void BeginAutoUndo() { if (m_autoUndo++ == 0) m_autoUndoSaved = false; }
        public void EndAutoUndo() { if (m_autoUndo > 0) m_autoUndo--; }

        public void BeginUpdate() { m_updating++; }

        public void EndUpdate()
        {
            if (m_updating > 0 && --m_updating == 0)
            {
                FlushChanges();
                Invalidate();
            }
        }

        public void Copy()
        {
            // Only plain text is put on the clipboard here. The library's Copy also puts HTML and
            // RTF renderings of the selection on the clipboard, so pasting into a rich-text target
            // keeps the colours there but not from this stub.
            if (!Selection.IsEmpty) Clipboard.SetText(Selection.Text);
        }

        public void Cut()
        {
            if (ReadOnly || Selection.IsEmpty) return;
            Copy();
            InsertText("");
        }

        public void Paste()
        {
            if (!ReadOnly && Clipboard.ContainsText()) InsertText(Clipboard.GetText());
        }

        /// <summary>Deletes the selection, or the char right of the caret when nothing is selected.</summary>
        public void ClearSelected()
        {
            if (ReadOnly) return;
            if (Selection.IsEmpty)
            {
                Place p = ClampPlace(Selection.Start, false);
                if (p.iChar < this[p.iLine].Count) Selection.End = new Place(p.iChar + 1, p.iLine);
                else if (p.iLine + 1 < LinesCount) Selection.End = new Place(0, p.iLine + 1);
            }
            InsertText("");
        }

        /// <summary>Puts prefix before the selected lines, at their smallest indent (one undo step).</summary>
        public void InsertLinePrefix(string prefix)
        {
            int from = Selection.From.iLine, to = Selection.To.iLine;
            int spaces = Enumerable.Range(from, to - from + 1).Where(i => this[i].Text.Trim().Length > 0)
                .Select(i => this[i].StartSpacesCount).DefaultIfEmpty(0).Min();
            EditLines(from, to, i => this[i].Text.PadRight(spaces).Insert(spaces, prefix));
        }

        /// <summary>Removes prefix from the selected lines that start with it after their indent.</summary>
        public void RemoveLinePrefix(string prefix)
        {
            EditLines(Selection.From.iLine, Selection.To.iLine, i =>
            {
                var s = this[i].Text;
                int n = this[i].StartSpacesCount;
                return s.Substring(n).StartsWith(prefix) ? s.Remove(n, prefix.Length) : s;
            });
        }

        /// <summary>
        /// Indents the selected lines: section markers and lines up to the first marker at column
        /// 0, the other non-blank lines by TabLength spaces.
        /// </summary>
        public void DoAutoIndent()
        {
            var all = Lines;
            // The library's DoAutoIndent works out each line's indent through its auto-indent
            // logic and the AutoIndentNeeded event. This stub uses a fixed rule instead: it finds
            // the first line starting with "SECTION_" in the whole text and indents by that one
            // marker.
            int firstMarker = all.ToList().FindIndex(l => l.TrimStart().StartsWith("SECTION_"));
            EditLines(Selection.From.iLine, Selection.To.iLine, i =>
            {
                string t = all[i].Trim();
                bool top = t.Length == 0 || firstMarker < 0 || i <= firstMarker || t.StartsWith("SECTION_");
                return (top ? "" : new string(' ', TabLength)) + t;
            });
        }

        /// <summary>Rewrites lines from..to with edit(i) as one undo step and selects them.</summary>
        void EditLines(int from, int to, Func<int, string> edit)
        {
            var text = Enumerable.Range(from, to - from + 1).Select(edit).ToList();
            BeginAutoUndo();
            Selection.Set(new Place(0, from), new Place(this[to].Count, to));
            InsertText(string.Join("\r\n", text));
            Selection.Set(new Place(0, from), new Place(this[to].Count, to));
            EndAutoUndo();
        }
        #endregion

        #region navigation and scrolling
        public void GoHome() { Selection.Start = new Place(0, 0); m_hx = 0; m_vy = 0; UpdateScrollbars(); }

        public void GoEnd()
        {
            Selection.Start = new Place(this[LinesCount - 1].Count, LinesCount - 1);
            DoCaretVisible();
        }

        /// <summary>Caret to the start of the line and the line into view; LastVisit is left as is.</summary>
        public void Navigate(int iLine)
        {
            Selection.Start = new Place(0, iLine);
            DoSelectionVisible();
        }

        public void DoSelectionVisible() { DoCaretVisible(); }

        /// <summary>Scrolls so that the caret is in view.</summary>
        public void DoCaretVisible()
        {
            Rectangle area = ClientArea;
            Place p = Selection.End;
            int y = Paddings.Top + p.iLine * CharHeight, x = Paddings.Left + p.iChar * CharWidth;
            int vy = m_vy;
            if (y < m_vy) m_vy = y;
            else if (y + CharHeight > m_vy + area.Height) m_vy = y + CharHeight - area.Height;
            int w = area.Width - LeftIndent - CharWidth;
            if (x < m_hx) m_hx = Math.Max(0, x - w / 2);
            else if (x > m_hx + w) m_hx = x - w + CharWidth * 4;
            UpdateScrollbars();
            if (vy != m_vy) RaiseScroll();
            Invalidate();
        }

        void RaiseScroll()
        {
            if (Scroll != null) Scroll(this, new ScrollEventArgs(ScrollEventType.ThumbPosition, m_vy, ScrollOrientation.VerticalScroll));
        }

        /// <summary>Recomputes the scroll ranges (on the UI thread; later from elsewhere).</summary>
        public void UpdateScrollbars()
        {
            m_vy = Math.Max(0, Math.Min(m_vy, MaxScrollY));
            if (!IsHandleCreated || InvokeRequired) { m_scrollPending = true; Invalidate(); return; }
            m_scrollPending = false;
            int h = Math.Max(m_autoScrollMin.Height, LinesCount * CharHeight + Paddings.Vertical) + CharHeight;
            int w = Math.Max(m_autoScrollMin.Width, ContentWidth + LeftIndent);
            m_hs.Visible = w > ClientSize.Width - m_vs.Width;
            Rectangle area = ClientArea;
            m_hx = Math.Max(0, Math.Min(m_hx, w - area.Width));
            SetBar(m_vs, h, area.Height, CharHeight, m_vy);
            SetBar(m_hs, w, area.Width, CharWidth, m_hx);
            Invalidate();
        }

        static void SetBar(ScrollBar bar, int max, int page, int step, int value)
        {
            page = Math.Max(1, Math.Min(page, max));
            if (bar.Maximum != max) bar.Maximum = max;
            if (bar.LargeChange != page) bar.LargeChange = page;
            bar.SmallChange = Math.Max(1, step);
            bar.Value = Math.Max(0, Math.Min(value, max - page + 1));
        }

        /// <summary>Lays the box out again and repaints it.</summary>
        public void NeedRecalc(bool forced) { UpdateScrollbars(); }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            UpdateScrollbars();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (m_menu != null) m_menu.Close();
            if (ModifierKeys == Keys.Control)
            {
                if (Zooming) Zoom += e.Delta > 0 ? 10 : -10;
                return;
            }
            m_vy -= Math.Sign(e.Delta) * 3 * CharHeight;
            UpdateScrollbars();
            RaiseScroll();
        }
        #endregion

        #region tracepoints, find, print
        public void TracepointLine(int iLine) { Tracepoints.Add(iLine); }
        public void UntracepointLine(int iLine) { Tracepoints.Remove(iLine); }

        public void ShowFindDialog() { ShowFind(false); }
        public void ShowReplaceDialog() { ShowFind(true); }

        void ShowFind(bool replace)
        {
            if (m_findForm == null || m_findForm.IsDisposed) m_findForm = new FindForm(this);
            m_findForm.Open(replace, Selection.IsEmpty || Selection.Text.Contains("\n") ? null : Selection.Text);
        }

        public void Print(PrintDialogSettings settings) { Printer.Print(this, settings); }
        #endregion

        #region keyboard and mouse
        protected override bool IsInputKey(Keys keyData)
        {
            return (keyData & Keys.Alt) == 0 || base.IsInputKey(keyData);
        }

        /// <summary>Every char is typed text, never a menu mnemonic.</summary>
        protected override bool IsInputChar(char charCode) { return true; }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (m_menu != null && m_menu.ProcessKey(e.KeyData)) { e.Handled = true; return; }
            base.OnKeyDown(e);
            if (e.Handled) return;
            bool shift = e.Shift, ctrl = e.Control;
            Place c = ClampPlace(Selection.End, true);
            Line line = this[c.iLine];
            int col = m_preferredCol;
            m_preferredCol = -1;
            Place? move = null;
            switch (e.KeyCode)
            {
                case Keys.Left:
                    if (!shift && !Selection.IsEmpty) move = Selection.From;
                    else if (c.iChar > line.Count) move = new Place(line.Count, c.iLine);
                    else if (c.iChar > 0) move = new Place(ctrl ? WordStart(line.Text, c.iChar) : c.iChar - 1, c.iLine);
                    else if (c.iLine > 0) move = new Place(this[c.iLine - 1].Count, c.iLine - 1);
                    break;
                case Keys.Right:
                    if (!shift && !Selection.IsEmpty) move = Selection.To;
                    else if (c.iChar < line.Count) move = new Place(ctrl ? WordEnd(line.Text, c.iChar) : c.iChar + 1, c.iLine);
                    else if (c.iLine + 1 < LinesCount) move = new Place(0, c.iLine + 1);
                    break;
                case Keys.Up:
                case Keys.Down:
                case Keys.PageUp:
                case Keys.PageDown:
                    if (ctrl && e.KeyCode == Keys.Up) { m_vy -= CharHeight; UpdateScrollbars(); RaiseScroll(); return; }
                    if (ctrl && e.KeyCode == Keys.Down) { m_vy += CharHeight; UpdateScrollbars(); RaiseScroll(); return; }
                    int page = Math.Max(1, ClientArea.Height / CharHeight - 1);
                    int dy = e.KeyCode == Keys.Up ? -1 : e.KeyCode == Keys.Down ? 1 : e.KeyCode == Keys.PageUp ? -page : page;
                    m_preferredCol = col >= 0 ? col : c.iChar;
                    move = ClampPlace(new Place(m_preferredCol, c.iLine + dy), true);
                    break;
                case Keys.Home:
                    move = ctrl ? new Place(0, 0) : new Place(c.iChar == line.StartSpacesCount ? 0 : line.StartSpacesCount, c.iLine);
                    break;
                case Keys.End:
                    move = ctrl ? new Place(this[LinesCount - 1].Count, LinesCount - 1) : new Place(line.Count, c.iLine);
                    break;
                case Keys.Back:
                    if (ReadOnly) break;
                    if (Selection.IsEmpty)
                    {
                        if (c.iChar > line.Count) { Selection.Start = new Place(c.iChar - 1, c.iLine); break; }
                        if (c.iChar == 0 && c.iLine == 0) break;
                        Selection.Set(c.iChar > 0 ? new Place(c.iChar - 1, c.iLine) : new Place(this[c.iLine - 1].Count, c.iLine - 1), c);
                    }
                    InsertText("");
                    if (m_menu != null && m_menu.Visible) m_menu.Show(false);
                    break;
                case Keys.Delete:
                    if (shift) Cut(); else ClearSelected();
                    break;
                case Keys.Enter:
                    if (ReadOnly) break;
                    // The library's Enter takes its indent from the AutoIndent setting and the
                    // AutoIndentNeeded event. This stub hard-codes its own rule: after a line that
                    // starts with "SECTION_" (ignoring leading spaces), the new line gets
                    // TabLength spaces. Otherwise it copies the current line's leading spaces,
                    // capped at the caret column. For example, with the caret at column 2 on a
                    // line indented by 6, the new line gets 2 spaces.
                    string indent = line.Text.TrimStart().StartsWith("SECTION_") ? new string(' ', TabLength) : new string(' ', Math.Min(line.StartSpacesCount, c.iChar));
                    InsertText("\r\n" + indent);
                    break;
                case Keys.Tab:
                    if (ReadOnly || ctrl) return;
                    // Shift+Tab is marked handled but makes no edit here, whereas the library's
                    // Shift+Tab removes one level of indent from the selected lines. Plain Tab
                    // pads with spaces up to the next multiple of TabLength. For example, a caret
                    // at column 5 with TabLength 4 inserts 4 - 5 % 4 = 3 spaces, which moves it to
                    // column 8.
                    if (!shift) InsertText(new string(' ', TabLength - c.iChar % TabLength));
                    break;
                case Keys.A: if (ctrl) Selection.SelectAll(); break;
                case Keys.C: if (ctrl) Copy(); break;
                case Keys.Insert: if (ctrl) Copy(); else if (shift) Paste(); break;
                case Keys.X: if (ctrl) Cut(); break;
                case Keys.V: if (ctrl) Paste(); break;
                case Keys.Z: if (ctrl) Undo(); break;
                case Keys.Y: if (ctrl) Redo(); break;
                case Keys.F: if (ctrl) ShowFindDialog(); break;
                case Keys.H: if (ctrl) ShowReplaceDialog(); break;
                default: return;
            }
            e.Handled = true;
            if (move.HasValue)
            {
                if (m_menu != null) m_menu.Close();
                if (shift) Selection.End = move.Value; else Selection.Start = move.Value;
                DoCaretVisible();
            }
        }

        static int WordStart(string s, int i)
        {
            i--;
            while (i > 0 && !char.IsLetterOrDigit(s[i])) i--;
            while (i > 0 && char.IsLetterOrDigit(s[i - 1])) i--;
            return Math.Max(0, i);
        }

        static int WordEnd(string s, int i)
        {
            while (i < s.Length && !char.IsLetterOrDigit(s[i])) i++;
            while (i < s.Length && char.IsLetterOrDigit(s[i])) i++;
            return i;
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || ReadOnly || e.KeyChar < ' ' || e.KeyChar == 127 || ModifierKeys == Keys.Control) return;
            InsertText(e.KeyChar.ToString(), true);
            e.Handled = true;
            if (m_menu != null) m_menu.Show(false);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            Focus();
            if (m_menu != null) m_menu.Close();
            if (e.Button == MouseButtons.Left)
            {
                Place p = PointToPlace(e.Location);
                if (e.X < LeftIndent) p.iChar = 0;
                if (ModifierKeys == Keys.Shift) Selection.End = p; else Selection.Start = p;
                m_mouseSelecting = true;
            }
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (m_mouseSelecting && e.Button == MouseButtons.Left)
            {
                Place p = PointToPlace(e.Location);
                if (p != Selection.End)
                {
                    Selection.End = p;
                    DoCaretVisible();
                }
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            m_mouseSelecting = false;
            base.OnMouseUp(e);
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && e.X >= LeftIndent)
            {
                var r = Selection.GetFragment(@"\w");
                Selection.Set(r.Start, r.End);
            }
            base.OnMouseDoubleClick(e);
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }
        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
        #endregion

        #region painting
        protected override void OnPaint(PaintEventArgs e)
        {
            if (m_scrollPending) UpdateScrollbars();
            Graphics g = e.Graphics;
            Rectangle area = ClientArea;
            int ch = CharHeight, cw = CharWidth, left = LeftIndent;
            lock (SyncRoot)
            {
                if (BackBrush != null) g.FillRectangle(BackBrush, area);
                Range vis = VisibleRange;
                if (HighlightingRangeType == HighlightingRangeType.VisibleRange && m_highlighted != new Place(vis.Start.iLine, vis.End.iLine))
                    Highlight(vis);
                Place sf = Selection.From, st = Selection.To, caret = Selection.End;
                int x0 = left + Paddings.Left - m_hx;
                g.SetClip(new Rectangle(left, 0, Math.Max(0, area.Width - left), area.Height));
                for (int i = vis.Start.iLine; i <= vis.End.iLine; i++)
                {
                    Line line = this[i];
                    int y = Paddings.Top + i * ch - m_vy;
                    if (line.BackgroundBrush != null) g.FillRectangle(line.BackgroundBrush, left, y, area.Width, ch);
                    if (CurrentLineColor.A > 0 && i == caret.iLine)
                        using (var b = new SolidBrush(CurrentLineColor)) g.FillRectangle(b, left, y, area.Width, ch);
                    if (!Selection.IsEmpty && i >= sf.iLine && i <= st.iLine)
                    {
                        int a = i == sf.iLine ? sf.iChar : 0, z = i == st.iLine ? st.iChar : line.Count + 1;
                        using (var b = new SolidBrush(SelectionColor)) g.FillRectangle(b, x0 + a * cw, y, (z - a) * cw, ch);
                    }
                    for (int j = 0; j < line.Count;)
                    {
                        StyleIndex mask = line[j].style;
                        int k = j;
                        while (k < line.Count && line[k].style == mask) k++;
                        DrawRun(g, new Range(this, new Place(j, i), new Place(k, i)), new Point(x0 + j * cw, y), mask);
                        j = k;
                    }
                }
                if (Focused && CaretVisible)
                {
                    Point pc = PlaceToPoint(caret);
                    g.FillRectangle(Brushes.Black, pc.X, pc.Y, 2, ch);
                }
                g.ResetClip();
                DrawMargin(g, area, vis);
            }
            if (!Enabled)
                using (var b = new SolidBrush(DisabledColor)) g.FillRectangle(b, area);
            base.OnPaint(e);
        }

        /// <summary>Markers first, then the text in its TextStyle (or the default), then other styles.</summary>
        void DrawRun(Graphics g, Range r, Point pt, StyleIndex mask)
        {
            TextStyle text = null;
            for (int pass = 0; pass < 3; pass++)
            {
                for (int s = 0; s < m_styles.Length; s++)
                {
                    Style st = m_styles[s];
                    if (st == null || ((int)mask & (1 << s)) == 0) continue;
                    if (pass == 0 && st is MarkerStyle) st.Draw(g, pt, r);
                    if (pass == 1 && st is TextStyle) text = (TextStyle)st;
                    if (pass == 2 && !(st is MarkerStyle) && !(st is TextStyle)) st.Draw(g, pt, r);
                }
                if (pass == 1)
                {
                    m_defaultStyle.ForeBrush = m_defaultStyle.ForeBrush ?? new SolidBrush(ForeColor);
                    (text ?? m_defaultStyle).Draw(g, pt, r);
                }
            }
        }

        protected override void OnForeColorChanged(EventArgs e) { m_defaultStyle.ForeBrush = null; base.OnForeColorChanged(e); }

        void DrawMargin(Graphics g, Rectangle area, Range vis)
        {
            int ch = CharHeight;
            using (var b = new SolidBrush(Color.WhiteSmoke)) g.FillRectangle(b, 0, 0, LeftIndent, area.Height);
            var tps = new HashSet<int>(Tracepoints.Select(t => t.LineIndex));
            var sf = new StringFormat { Alignment = StringAlignment.Far };
            Font f = GetDrawFont(FontStyle.Regular);
            using (var nb = new SolidBrush(Color.Teal))
            using (var cb = new SolidBrush(ChangedLineColor))
                for (int i = vis.Start.iLine; i <= vis.End.iLine; i++)
                {
                    int y = Paddings.Top + i * ch - m_vy;
                    if (this[i].IsChanged && ChangedLineColor.A > 0) g.FillRectangle(cb, LeftIndentLine - 3, y, 3, ch);
                    g.DrawString((i + LineNumberStartValue).ToString(), f, nb, new RectangleF(LeftPadding, y + TextOffsetY, LeftIndentLine - LeftPadding - 3, ch), sf);
                    if (tps.Contains(i))
                    {
                        int d = Math.Min(LeftPadding, ch) - 4;
                        g.FillEllipse(Brushes.Red, 2, y + (ch - d) / 2, d, d);
                    }
                }
            g.DrawLine(Pens.Silver, LeftIndentLine, 0, LeftIndentLine, area.Height);
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing) { m_tmText.Dispose(); m_tmSel.Dispose(); if (m_findForm != null) m_findForm.Dispose(); }
            base.Dispose(disposing);
        }
    }
}
