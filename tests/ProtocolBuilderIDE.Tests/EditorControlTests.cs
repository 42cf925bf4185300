using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ColoredTextBoxNS;
using Xunit;

namespace ProtocolBuilderIDE.Tests
{
    /// <summary>
    /// Rules of the editor control that the script editor's handlers rest on.
    /// </summary>
    public class EditorControlTests : IDisposable
    {
        private readonly Form m_form = new Form();
        private readonly ColoredTextBox m_tb = new ColoredTextBox { Dock = DockStyle.Fill };

        public EditorControlTests()
        {
            m_form.Controls.Add(m_tb);
        }

        public void Dispose()
        {
            m_form.Dispose();
        }

        [Fact]
        public void CommentAndUncommentSelected_PrefixesAtTheCommonIndentAndUndoesInOneStep()
        {
            m_tb.Text = "SECTION_RUN;\n    send(q1);\n\n      receive(r1,9);\nlabel(L);";
            m_tb.ClearUndo();
            m_tb.Selection.Start = new Place(2, 1);
            m_tb.Selection.End = new Place(3, 3);

            m_tb.InsertLinePrefix("//");

            Assert.Equal(new[] { "SECTION_RUN;", "    //send(q1);", "    //", "    //  receive(r1,9);", "label(L);" }, m_tb.Lines);
            m_tb.RemoveLinePrefix("//");
            Assert.Equal(new[] { "SECTION_RUN;", "    send(q1);", "    ", "      receive(r1,9);", "label(L);" }, m_tb.Lines);
            m_tb.Undo();
            Assert.Equal("    //send(q1);", m_tb.Lines[1]);
            m_tb.Undo();
            Assert.Equal("    send(q1);", m_tb.Lines[1]);
            Assert.False(m_tb.UndoEnabled);
        }

        [Fact]
        public void SelectionStartCollapses_ExpandTakesWholeLines_InsertTextReplaces()
        {
            // The debug column rewrites row 2 as LogEditor does; clone lines copies the expanded text.
            m_tb.Text = "a\nold row\nc";
            m_tb.Selection.Start = new Place(3, 1);
            Assert.True(m_tb.Selection.IsEmpty);
            m_tb.Selection.Expand();
            Assert.Equal("old row", m_tb.Selection.Text);
            m_tb.InsertText("");
            m_tb.InsertText("<send = 1,3>");
            Assert.Equal(new[] { "a", "<send = 1,3>", "c" }, m_tb.Lines);

            m_tb.Selection.Start = new Place(0, 0);
            m_tb.Selection.End = new Place(1, 1);
            m_tb.Selection.Expand();
            string text = Environment.NewLine + m_tb.Selection.Text;
            m_tb.Selection.Start = m_tb.Selection.End;
            m_tb.InsertText(text);
            Assert.Equal(new[] { "a", "<send = 1,3>", "a", "<send = 1,3>", "c" }, m_tb.Lines);
        }

        [Fact]
        public void Comments_GetTheGreenStyleAfterTheFirstRegisteredStyle()
        {
            var marker = new MarkerStyle(Brushes.Gray);
            m_tb.Language = Language.PBScript;
            m_tb.AddStyle(marker);
            m_tb.Text = "SECTION_RUN; // note\n/* a\n b */ send(q1);";

            int green = m_tb.GetStyleIndex(m_tb.SyntaxHighlighter.GreenStyle);
            Assert.Same(marker, m_tb.Styles[0]);
            Assert.True(green > 0);
            StyleIndex mask = ColoredTextBoxNS.Range.ToStyleIndex(green);
            Assert.NotEqual(StyleIndex.None, m_tb[0][15].style & mask);
            Assert.NotEqual(StyleIndex.None, m_tb[2][1].style & mask);
            Assert.Equal(StyleIndex.None, m_tb[0][3].style & mask);
            Assert.Equal(StyleIndex.None, m_tb[2][6].style & mask);
        }

        [Fact]
        public void AppendText_KeepsItsStyleWhenTheTextChangedHandlerClearsStyles()
        {
            var err = new TextStyle(Brushes.Red, null, FontStyle.Regular);
            m_tb.TextChanged += (s, e) => e.ChangedRange.ClearStyle(StyleIndex.All);

            m_tb.AppendText("Error: x\r\n", err);

            StyleIndex mask = ColoredTextBoxNS.Range.ToStyleIndex(m_tb.GetStyleIndex(err));
            Assert.NotEqual(StyleIndex.None, m_tb[0][0].style & mask);
        }

        [Fact]
        public void Autocomplete_FiltersTheCallersListByTheFragmentAndPutsTheCaretAtTheSnippetMarker()
        {
            var items = new List<AutocompleteItem>();
            var menu = new AutocompleteMenu(m_tb);
            menu.Items.SetAutocompleteItems(items);
            menu.SearchPattern = @"[\w\.:=!<>]";
            m_form.Show();
            // The list is filled after it was handed over, as BuildAutocompleteMenu does on each key.
            items.Add(new AutocompleteItem("receive"));
            items.Add(new SnippetAutocompleteItem("send(^);"));
            items.Add(new SnippetAutocompleteItem("setMem(^);"));
            m_tb.Text = "x sen";
            m_tb.GoEnd();

            menu.Show(false);

            Assert.Equal(new[] { "send();" }, menu.Items.Items.Cast<AutocompleteItem>().Select(i => i.ToString()));
            typeof(AutocompleteMenu).GetMethod("Accept", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(menu, null);
            Assert.Equal("x send();", m_tb.Lines[0]);
            Assert.Equal(new Place(7, 0), m_tb.Selection.Start);
        }

        [Fact]
        public void AutocompleteOpening_CancelKeepsThePopupClosed()
        {
            var menu = new AutocompleteMenu(m_tb);
            menu.Items.SetAutocompleteItems(new List<AutocompleteItem> { new AutocompleteItem("send") });
            menu.Opening += (s, e) => e.Cancel = true;
            m_form.Show();
            m_tb.Text = "se";
            m_tb.GoEnd();

            menu.Show(true);

            Assert.False(menu.Visible);
        }

        [Fact]
        public void Navigate_MovesToTheLineStartWithoutTouchingLastVisit()
        {
            m_tb.Text = "a\n  bb\nc";
            var visit = new DateTime(2020, 1, 2);
            m_tb[1].LastVisit = visit;
            m_tb.Selection.Start = new Place(1, 2);

            m_tb.Navigate(1);

            Assert.Equal(new Place(0, 1), m_tb.Selection.Start);
            Assert.Equal(visit, m_tb[1].LastVisit);
        }
    }
}
