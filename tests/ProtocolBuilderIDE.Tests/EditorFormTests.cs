using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using FarsiLibrary.Win;
using ProtocolBuilderIDE;
using Xunit;

namespace ProtocolBuilderIDE.Tests
{
    /// <summary>
    /// The script editor window as InitializeComponent builds it: file tabs, menus and their handlers.
    /// </summary>
    public class EditorFormTests : IDisposable
    {
        private readonly PBScriptEditor m_form = new PBScriptEditor();
        private readonly string m_file = Path.Combine(Path.GetTempPath(), "editorform_" + Guid.NewGuid().ToString("N") + ".pbs");

        private T Field<T>(string name)
        {
            return (T)typeof(PBScriptEditor).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(m_form);
        }

        private FATabStrip Tabs { get { return Field<FATabStrip>("tsFiles"); } }

        private static void Click(ToolStripItem item)
        {
            item.Enabled = true;
            item.PerformClick();
        }

        public void Dispose()
        {
            m_form.Dispose();
            if (File.Exists(m_file))
                File.Delete(m_file);
        }

        [Fact]
        public void OpenFile_PutsItsTextInANewTabTaggedWithThePath()
        {
            File.WriteAllText(m_file, "SECTION_CONFIG;\ndecl(r1,buffer);\n");
            // File > Open runs CreateTab with the path the dialog returns.
            typeof(PBScriptEditor).GetMethod("CreateTab", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(m_form, new object[] { m_file });

            Assert.Equal(1, Tabs.Items.Count);
            FATabStripItem tab = Tabs.SelectedItem;
            Assert.Equal(m_file, tab.Tag);
            Assert.Equal(Path.GetFileName(m_file), tab.Title);
            Assert.Contains("decl(r1,buffer);", tab.Controls[0].Text);
        }

        [Fact]
        public void FileNewThenFileClose_AddsAnUntitledTabAndRemovesIt()
        {
            Click(Field<ToolStripMenuItem>("m_mniFileNew"));
            Assert.Equal(1, Tabs.Items.Count);
            Assert.Equal("[New Script]", Tabs.SelectedItem.Title);
            Assert.Null(Tabs.SelectedItem.Tag);

            Click(Field<ToolStripMenuItem>("m_mniFileClose"));
            Assert.Equal(0, Tabs.Items.Count);
        }

        [Fact]
        public void FileClose_IsRefusedWhileDebugging()
        {
            Click(Field<ToolStripButton>("newToolStripButton"));
            typeof(PBScriptEditor).GetField("m_bDebuging", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(m_form, true);

            Click(Field<ToolStripMenuItem>("m_mniFileClose"));
            Assert.Equal(1, Tabs.Items.Count);
        }
    }
}
