// Stand-in for the outside code-editor library (find/replace dialog and printing): a small replacement written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace FastColoredTextBoxNS
{
    /// <summary>Print settings. Header/Footer codes: &amp;w title, &amp;p page number, &amp;b next part (left&amp;bcentre&amp;bright).</summary>
    public class PrintDialogSettings
    {
        public string Title { get; set; } = "";
        public string Header { get; set; } = "";
        public string Footer { get; set; } = "";
    }

    /// <summary>Prints the text of a box page by page with header and footer.</summary>
    static class Printer
    {
        public static void Print(FastColoredTextBox tb, PrintDialogSettings s)
        {
            var lines = tb.Lines;
            int line = 0, page = 0;
            var doc = new PrintDocument { DocumentName = s.Title };
            doc.BeginPrint += (o, e) => { line = 0; page = 0; };
            // Each page is drawn in black in the box's font only, so the colours and font styles
            // of the text are not printed. The library prints the text with its styles.
            doc.PrintPage += (o, e) => e.HasMorePages = DrawPage(e.Graphics, e.MarginBounds, tb.Font, s, lines, ++page, ref line);
            try
            {
                if (PrinterSettings.InstalledPrinters.Count == 0)
                    Preview(tb, s, lines);
                else
                    using (var dlg = new PrintPreviewDialog { Document = doc, Width = 800, Height = 600 })
                        dlg.ShowDialog(tb.FindForm());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "Print", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>Draws one page; returns true while lines are left.</summary>
        static bool DrawPage(Graphics g, Rectangle m, Font font, PrintDialogSettings s, IList<string> lines, int page, ref int line)
        {
            float h = font.GetHeight(g);
            DrawCodes(g, font, s.Header, s.Title, page, new RectangleF(m.Left, m.Top - 2 * h, m.Width, h));
            for (float y = m.Top; line < lines.Count && y + h <= m.Bottom; y += h)
                g.DrawString(lines[line++], font, Brushes.Black, m.Left, y);
            DrawCodes(g, font, s.Footer, s.Title, page, new RectangleF(m.Left, m.Bottom + h, m.Width, h));
            return line < lines.Count;
        }

        /// <summary>Without a printer the pages (A4 at 100 dpi) are shown in a window.</summary>
        static void Preview(FastColoredTextBox tb, PrintDialogSettings s, IList<string> lines)
        {
            var panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, BackColor = Color.Gray };
            int line = 0, page = 0;
            bool more = true;
            while (more)
            {
                var bmp = new Bitmap(827, 1169);
                using (var g = Graphics.FromImage(bmp))
                {
                    g.Clear(Color.White);
                    more = DrawPage(g, new Rectangle(100, 100, 627, 969), tb.Font, s, lines, ++page, ref line);
                }
                panel.Controls.Add(new PictureBox { Image = bmp, Size = bmp.Size, Margin = new Padding(10) });
            }
            using (var f = new Form { Text = "Print preview - " + s.Title, Width = 880, Height = 700, StartPosition = FormStartPosition.CenterParent })
            {
                f.Controls.Add(panel);
                f.ShowDialog(tb.FindForm());
            }
        }

        /// <summary>Expands the codes and draws the parts left, centred and right.</summary>
        internal static string[] Expand(string codes, string title, int page)
        {
            return (codes ?? "").Replace("&w", title).Replace("&p", page.ToString()).Split(new[] { "&b" }, StringSplitOptions.None);
        }

        static void DrawCodes(Graphics g, Font f, string codes, string title, int page, RectangleF r)
        {
            string[] parts = Expand(codes, title, page);
            var al = parts.Length == 1 ? new[] { StringAlignment.Near }
                : parts.Length == 2 ? new[] { StringAlignment.Near, StringAlignment.Far }
                : new[] { StringAlignment.Near, StringAlignment.Center, StringAlignment.Far };
            for (int i = 0; i < parts.Length && i < 3; i++)
                using (var sf = new StringFormat { Alignment = al[i] })
                    g.DrawString(parts[i], f, Brushes.Black, r, sf);
        }
    }

    /// <summary>The Find / Replace dialog of a box.</summary>
    class FindForm : Form
    {
        readonly FastColoredTextBox tb;
        readonly TextBox tbFind = new TextBox(), tbReplace = new TextBox();
        readonly CheckBox cbCase = new CheckBox { Text = "Match case" }, cbWord = new CheckBox { Text = "Whole word" }, cbRegex = new CheckBox { Text = "Regex" };
        readonly Button btReplace = new Button { Text = "Replace" }, btAll = new Button { Text = "Replace all" };
        readonly Label lbReplace = new Label { Text = "Replace:" };

        /// <summary>
        /// In this stub one form serves both Find and Replace, and Open switches between them. The
        /// library has separate FindForm and ReplaceForm dialogs.
        /// </summary>
        public FindForm(FastColoredTextBox tb)
        {
            this.tb = tb;
            FormBorderStyle = FormBorderStyle.FixedToolWindow;
            ShowInTaskbar = false;
            ClientSize = new Size(360, 120);
            StartPosition = FormStartPosition.CenterParent;
            var btFind = new Button { Text = "Find next" };
            var btClose = new Button { Text = "Close" };
            Put(new Label { Text = "Find:" }, 8, 10, 60); Put(tbFind, 70, 8, 180); Put(btFind, 260, 6, 90);
            Put(lbReplace, 8, 38, 60); Put(tbReplace, 70, 36, 180); Put(btReplace, 260, 34, 90);
            Put(cbCase, 8, 64, 90); Put(cbWord, 100, 64, 90); Put(cbRegex, 192, 64, 60); Put(btAll, 260, 62, 90);
            Put(btClose, 260, 90, 90);
            btFind.Click += (s, e) => FindNext();
            btReplace.Click += (s, e) => Replace();
            btAll.Click += (s, e) => ReplaceAll();
            btClose.Click += (s, e) => Hide();
            AcceptButton = btFind;
            CancelButton = btClose;
            FormClosing += (s, e) => { if (e.CloseReason == CloseReason.UserClosing) { e.Cancel = true; Hide(); } };
        }

        void Put(Control c, int x, int y, int w) { c.SetBounds(x, y, w, 24); Controls.Add(c); }

        public void Open(bool replace, string text)
        {
            Text = replace ? "Replace" : "Find";
            lbReplace.Visible = tbReplace.Visible = btReplace.Visible = btAll.Visible = replace;
            if (text != null) tbFind.Text = text;
            if (!Visible) Show(tb.FindForm());
            Activate();
            tbFind.Focus();
        }

        Regex Pattern
        {
            get
            {
                string p = cbRegex.Checked ? tbFind.Text : Regex.Escape(tbFind.Text);
                if (cbWord.Checked) p = @"\b" + p + @"\b";
                return new Regex(p, cbCase.Checked ? RegexOptions.None : RegexOptions.IgnoreCase);
            }
        }

        /// <summary>Selects the next match after the selection, wrapping to the top.</summary>
        public bool FindNext()
        {
            if (tbFind.Text.Length == 0) return false;
            string text = tb.Text;
            int from = tb.PlaceToPosition(tb.Selection.To);
            Regex re;
            try { re = Pattern; } catch (ArgumentException ex) { MessageBox.Show(this, ex.Message); return false; }
            Match m = re.Match(text, Math.Min(from, text.Length));
            if (!m.Success || m.Length == 0) m = re.Match(text);
            if (!m.Success || m.Length == 0)
            {
                MessageBox.Show(this, "Not found: " + tbFind.Text, Text);
                return false;
            }
            tb.Selection.Start = tb.PositionToPlace(m.Index);
            tb.Selection.End = tb.PositionToPlace(m.Index + m.Length);
            tb.DoSelectionVisible();
            return true;
        }

        void Replace()
        {
            if (tb.ReadOnly) return;
            string sel = tb.Selection.Text;
            Match m = Pattern.Match(sel);
            if (sel.Length > 0 && m.Success && m.Index == 0 && m.Length == sel.Length)
                tb.InsertText(cbRegex.Checked ? m.Result(tbReplace.Text) : tbReplace.Text);
            FindNext();
        }

        void ReplaceAll()
        {
            if (tb.ReadOnly || tbFind.Text.Length == 0) return;
            Regex re = Pattern;
            int n = re.Matches(tb.Text).Count;
            if (n > 0)
            {
                tb.Selection.SelectAll();
                tb.InsertText(re.Replace(tb.Text, cbRegex.Checked ? tbReplace.Text : tbReplace.Text.Replace("$", "$$")));
            }
            MessageBox.Show(this, n + " occurrence(s) replaced.", Text);
        }
    }
}
