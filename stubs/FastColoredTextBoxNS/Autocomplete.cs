// Stand-in for the outside code-editor library (autocomplete popup and items): a small replacement written from its callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace FastColoredTextBoxNS
{
    public enum CompareResult { Hidden, Visible, VisibleAndSelected }

    /// <summary>One entry of the autocomplete popup.</summary>
    public class AutocompleteItem
    {
        public string Text;
        public int ImageIndex = -1;
        public object Tag;
        public AutocompleteMenu Parent { get; internal set; }
        public string ToolTipTitle { get; set; }
        public virtual string ToolTipText { get; set; }

        public AutocompleteItem(string text) { Text = text; }

        /// <summary>Shown when the item starts with the typed fragment (case-insensitive) and is not equal to it.</summary>
        public virtual CompareResult Compare(string fragmentText)
        {
            if (Text.StartsWith(fragmentText, StringComparison.InvariantCultureIgnoreCase) && Text != fragmentText)
                return CompareResult.VisibleAndSelected;
            return CompareResult.Hidden;
        }

        /// <summary>Text that replaces the fragment.</summary>
        public virtual string GetTextForReplace() { return Text; }

        /// <summary>Called after the text was inserted; Parent.Fragment then covers the inserted text.</summary>
        public virtual void OnSelected(AutocompleteMenu menu) { }

        public override string ToString() { return Text; }
    }

    /// <summary>A code snippet: '^' marks where the caret goes, '\n' breaks lines.</summary>
    public class SnippetAutocompleteItem : AutocompleteItem
    {
        public SnippetAutocompleteItem(string snippet) : base(snippet.Replace("\r", ""))
        {
            ToolTipTitle = "Code snippet:";
            ToolTipText = Text;
        }

        public override string ToString() { return Text.Replace("\n", " ").Replace("^", ""); }

        public override CompareResult Compare(string fragmentText)
        {
            return base.Compare(fragmentText) == CompareResult.Hidden ? CompareResult.Hidden : CompareResult.Visible;
        }

        /// <summary>Removes the '^' from the inserted text and puts the caret there.</summary>
        public override void OnSelected(AutocompleteMenu menu)
        {
            var tb = menu.Fragment.tb;
            foreach (var p in menu.Fragment)
                if (tb[p].c == '^')
                {
                    tb.Selection.Start = p;
                    tb.Selection.End = new Place(p.iChar + 1, p.iLine);
                    tb.InsertText("");
                    return;
                }
        }
    }

    /// <summary>A method name offered after "object.".</summary>
    public class MethodAutocompleteItem : AutocompleteItem
    {
        string firstPart;

        public MethodAutocompleteItem(string text) : base(text) { }

        public override CompareResult Compare(string fragmentText)
        {
            int i = fragmentText.LastIndexOf('.');
            if (i < 0) return CompareResult.Hidden;
            string last = fragmentText.Substring(i + 1);
            firstPart = fragmentText.Substring(0, i);
            if (last == "") return CompareResult.Visible;
            if (Text.StartsWith(last, StringComparison.InvariantCultureIgnoreCase)) return CompareResult.VisibleAndSelected;
            return Text.ToLower().Contains(last.ToLower()) ? CompareResult.Visible : CompareResult.Hidden;
        }

        public override string GetTextForReplace() { return firstPart + "." + Text; }
    }

    /// <summary>The list of the popup (owner-drawn with the ImageList).</summary>
    public class AutocompleteListView : ListBox
    {
        readonly ToolTip tip = new ToolTip();
        internal IEnumerable<AutocompleteItem> source = new AutocompleteItem[0];

        public ImageList ImageList { get; set; }

        internal AutocompleteListView(AutocompleteMenu menu)
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            ItemHeight = 18;
            IntegralHeight = false;
            Visible = false;
            TabStop = false;
            DoubleClick += (s, e) => menu.Accept();
            SelectedIndexChanged += (s, e) => ShowTip();
            KeyDown += (s, e) => e.Handled = menu.ProcessKey(e.KeyData);
        }

        /// <summary>Uses the caller's collection itself, so later changes to it are seen.</summary>
        public void SetAutocompleteItems(IEnumerable<AutocompleteItem> items) { source = items; }

        internal AutocompleteItem SelectedAutocompleteItem { get { return SelectedItem as AutocompleteItem; } }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0) return;
            e.DrawBackground();
            var item = (AutocompleteItem)Items[e.Index];
            int x = e.Bounds.Left + 2;
            if (ImageList != null && item.ImageIndex >= 0 && item.ImageIndex < ImageList.Images.Count)
                e.Graphics.DrawImage(ImageList.Images[item.ImageIndex], x, e.Bounds.Top + 1, 16, 16);
            using (var b = new SolidBrush(e.ForeColor))
                e.Graphics.DrawString(item.ToString(), Font, b, x + 20, e.Bounds.Top + 2);
        }

        void ShowTip()
        {
            var item = SelectedAutocompleteItem;
            if (item == null || !Visible || string.IsNullOrEmpty(item.ToolTipText)) { tip.Hide(this); return; }
            tip.ToolTipTitle = item.ToolTipTitle ?? "";
            tip.Show(item.ToolTipText, this, Width + 3, 0, 5000);
        }

        internal void HideTip() { tip.Hide(this); }
    }

    /// <summary>
    /// Autocomplete popup of a box: shows the items that match the fragment typed before the
    /// caret (chars of SearchPattern), Enter/Tab/double-click inserts the chosen item.
    /// </summary>
    public class AutocompleteMenu
    {
        readonly FastColoredTextBox tb;

        public AutocompleteListView Items { get; private set; }
        public event EventHandler<CancelEventArgs> Opening;
        public string SearchPattern { get; set; } = @"[\w\.]";
        const int MinFragmentLength = 2;
        public Range Fragment { get; private set; }
        public bool Visible { get { return Items.Visible; } }

        public AutocompleteMenu(FastColoredTextBox tb)
        {
            this.tb = tb;
            tb.m_menu = this;
            Items = new AutocompleteListView(this) { Font = tb.Font };
            tb.Controls.Add(Items);
        }

        /// <summary>Opens (or refilters) the popup; forced opens it even for a short fragment.</summary>
        public void Show(bool forced)
        {
            Fragment = new Range(tb, tb.Selection.GetFragment(SearchPattern).Start, tb.ClampPlace(tb.Selection.Start, false));
            string text = Fragment.Text;
            if (!forced && (text.Length < MinFragmentLength || !tb.Selection.IsEmpty)) { Close(); return; }
            var visible = new List<AutocompleteItem>();
            int selected = -1;
            foreach (var item in Items.source.ToList())
            {
                item.Parent = this;
                var res = item.Compare(text);
                if (res == CompareResult.Hidden) continue;
                if (res == CompareResult.VisibleAndSelected && selected < 0) selected = visible.Count;
                visible.Add(item);
            }
            if (visible.Count == 0) { Close(); return; }
            if (!Visible && Opening != null)
            {
                var args = new CancelEventArgs();
                Opening(this, args);
                if (args.Cancel) return;
            }
            Items.BeginUpdate();
            Items.Items.Clear();
            Items.Items.AddRange(visible.ToArray());
            Items.EndUpdate();
            Point pt = tb.PlaceToPoint(Fragment.Start);
            int h = Math.Min(visible.Count, 10) * Items.ItemHeight + 4;
            int y = pt.Y + tb.CharHeight;
            if (y + h > tb.ClientSize.Height && pt.Y - h >= 0) y = pt.Y - h;
            Items.SetBounds(Math.Max(0, Math.Min(pt.X, tb.ClientSize.Width - 260)), y, 260, h);
            Items.Visible = true;
            Items.BringToFront();
            Items.SelectedIndex = Math.Max(0, selected);
        }

        public void Close()
        {
            if (!Items.Visible) return;
            Items.HideTip();
            Items.Visible = false;
            tb.Focus();
        }

        /// <summary>Keys of the open popup: arrows, page keys, Enter/Tab (insert), Escape (close).</summary>
        internal bool ProcessKey(Keys key)
        {
            if (!Visible) return false;
            int n = Items.Items.Count, i = Items.SelectedIndex;
            switch (key)
            {
                case Keys.Up: i--; break;
                case Keys.Down: i++; break;
                case Keys.PageUp: i -= 10; break;
                case Keys.PageDown: i += 10; break;
                case Keys.Enter:
                case Keys.Tab: Accept(); return true;
                case Keys.Escape: Close(); return true;
                default: return false;
            }
            Items.SelectedIndex = Math.Max(0, Math.Min(n - 1, i));
            return true;
        }

        /// <summary>Replaces the fragment with the chosen item's text.</summary>
        internal void Accept()
        {
            var item = Items.SelectedAutocompleteItem;
            Close();
            if (item == null || Fragment == null || tb.ReadOnly) return;
            string text = item.GetTextForReplace();
            tb.BeginAutoUndo();
            Place start = Fragment.Start;
            tb.Selection.Start = Fragment.Start;
            tb.Selection.End = Fragment.End;
            tb.InsertText(text);
            Fragment = new Range(tb, start, tb.Selection.Start);
            item.OnSelected(this);
            tb.EndAutoUndo();
            tb.DoCaretVisible();
        }
    }
}
