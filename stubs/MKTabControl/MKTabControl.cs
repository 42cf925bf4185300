// Stand-in for the MKTabControl tab control: a small replacement written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MKTabControl
{
    /// <summary>
    /// A tab control that hides and re-shows pages at their first position, announces a selection before it
    /// happens, and draws a "start log" check box on the "Logging" tab header. The appearance settings are
    /// kept as plain values.
    /// </summary>
    public class MKTabControl : TabControl
    {
        public enum TabAlignments { Bottom }
        public enum TabHeaderStyle { Texture }
        public enum UpDown32Style { OfficeBlue }

        /// <summary>Raised before another page becomes selected.</summary>
        public class SelectedIndexChangingEventArgs : EventArgs
        {
            public SelectedIndexChangingEventArgs(TabPage page) { TabPage = page; }
            public TabPage TabPage { get; private set; }
        }

        public class HatcherSettings
        {
            public Color BackColor { get; set; }
            public Color ForeColor { get; set; }
            public string HatchStyle { get; set; }
            public HatchStyle HatchType { get; set; }
        }

        public class CaptionButtonSettings { public Color InactiveCaptionButtonsColor { get; set; } }
        public class RandomizerSettings { public int Transparency { get; set; } }

        public class GradientCaptionSettings
        {
            public Color InactiveCaptionColorEnd { get; set; }
            public Color InactiveCaptionColorStart { get; set; }
            public Color InactiveCaptionTextColor { get; set; }
        }

        public class TabGradientSettings
        {
            public Color ColorEnd { get; set; }
            public Color ColorStart { get; set; }
            public LinearGradientMode GradientStyle { get; set; }
            public Color TabPageSelectedTextColor { get; set; }
            public Color TabPageTextColor { get; set; }
        }

        const string LogPage = "Logging";
        const int CheckSize = 13;
        /// <summary>Every page ever added, in the order of its first appearance.</summary>
        private readonly List<TabPage> m_order = new List<TabPage>();
        private bool m_startLog;
        private Control m_ctbTrace;

        public event EventHandler<SelectedIndexChangingEventArgs> SelectedIndexChanging;

        public MKTabControl()
        {
            DrawMode = TabDrawMode.OwnerDrawFixed;
            // Room for the check box at the right of a header.
            Padding = new Point(CheckSize, 3);
            BackgroundHatcher = new HatcherSettings();
            CaptionButtons = new CaptionButtonSettings();
            CaptionRandomizer = new RandomizerSettings();
            GradientCaption = new GradientCaptionSettings();
            TabGradient = new TabGradientSettings();
        }

        public TabAlignments Alignments { get; set; }
        public Color BackgroundColor { get; set; }
        public HatcherSettings BackgroundHatcher { get; private set; }
        public CaptionButtonSettings CaptionButtons { get; private set; }
        public RandomizerSettings CaptionRandomizer { get; private set; }
        public GradientCaptionSettings GradientCaption { get; private set; }
        public TabHeaderStyle HeaderStyle { get; set; }
        public bool IsDrawHeader { get; set; }
        public TabGradientSettings TabGradient { get; private set; }
        public int TabHOffset { get; set; }
        public Color TabPageCloseIconColor { get; set; }
        public UpDown32Style UpDownStyle { get; set; }

        /// <summary>The log flag, shown as the check box on the "Logging" tab header.</summary>
        public bool StartLog
        {
            get { return m_startLog; }
            set
            {
                m_startLog = value;
                Invalidate();
            }
        }

        /// <summary>The Logging tab's text box; turning the log check box on puts the focus there.</summary>
        public void SetCTBtrace(Control ctbTrace)
        {
            m_ctbTrace = ctbTrace;
        }

        /// <summary>Takes the page off the strip, keeping it for ShowTab.</summary>
        public void HideTab(TabPage page)
        {
            if (TabPages.Contains(page))
                TabPages.Remove(page);
        }

        /// <summary>Puts a hidden page back at its first position among the visible pages; no-op when visible.</summary>
        public void ShowTab(TabPage page)
        {
            if (TabPages.Contains(page))
                return;
            int rank = m_order.IndexOf(page), at = 0;
            foreach (TabPage p in TabPages)
                if (m_order.IndexOf(p) < rank)
                    at++;
            TabPage selected = SelectedTab;
            TabPages.Insert(at, page);
            // Mono keeps the selected index, not the page: select the shown page again so its content follows.
            if (selected != null)
                SelectedTab = selected;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            TabPage page = e.Control as TabPage;
            if (page != null && !m_order.Contains(page))
                m_order.Add(page);
            base.OnControlAdded(e);
        }

        protected override void OnSelecting(TabControlCancelEventArgs e)
        {
            if (e.TabPage != null && SelectedIndexChanging != null)
                SelectedIndexChanging(this, new SelectedIndexChangingEventArgs(e.TabPage));
            base.OnSelecting(e);
        }

        private Rectangle CheckRect(int index)
        {
            Rectangle r = GetTabRect(index);
            return new Rectangle(r.Right - CheckSize - 4, r.Top + (r.Height - CheckSize) / 2, CheckSize, CheckSize);
        }

        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            TabPage page = TabPages[e.Index];
            Rectangle r = e.Bounds;
            e.Graphics.FillRectangle(e.Index == SelectedIndex ? Brushes.White : SystemBrushes.Control, r);
            int x = r.X + 4;
            if (ImageList != null && page.ImageIndex >= 0 && page.ImageIndex < ImageList.Images.Count)
            {
                ImageList.Draw(e.Graphics, x, r.Y + (r.Height - ImageList.ImageSize.Height) / 2, page.ImageIndex);
                x += ImageList.ImageSize.Width + 2;
            }
            TextRenderer.DrawText(e.Graphics, page.Text, Font, new Rectangle(x, r.Y, r.Right - x, r.Height), SystemColors.ControlText, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
            if (page.Text == LogPage)
                ControlPaint.DrawCheckBox(e.Graphics, CheckRect(e.Index), m_startLog ? ButtonState.Checked : ButtonState.Normal);
            base.OnDrawItem(e);
        }

        /// <summary>A click on the check box of the "Logging" header toggles StartLog.</summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            for (int i = 0; i < TabPages.Count; i++)
                if (TabPages[i].Text == LogPage && CheckRect(i).Contains(e.Location))
                {
                    StartLog = !StartLog;
                    if (StartLog && m_ctbTrace != null)
                        m_ctbTrace.Focus();
                }
        }
    }

    /// <summary>A tab page with a closable flag.</summary>
    public class TabPageEx : TabPage
    {
        public bool IsClosable { get; set; }
    }
}
