/*
 * Loads the protocol window's markup from a resource embedded in the PBScriptEditor assembly,
 * builds it with the MyXaml parser and checks that the editor's private fields are wired to the
 * controls the markup creates. The editor is registered as "App" before Instantiate so the markup
 * can refer to it, and InitializeFields runs only after the form has been built, so the fields can
 * be filled from the objects just created.
 */
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using MyXaml.Core;
using Xunit;

namespace ProtocolBuilderIDE.Tests
{
    /// <summary>
    /// The protocol window's markup.
    /// </summary>
    public class StartupTests
    {
        [Fact]
        public void Markup_BuildsTheFormAndFillsTheSixMarkedFields()
        {
            using (PBScriptEditor editor = new PBScriptEditor())
            using (Stream stream = typeof(PBScriptEditor).Assembly.GetManifestResourceStream("ProtocolBuilderIDE.settings.schemaEditor.myxaml"))
            {
                // Registers the WinForms extender by assembly, namespace and class name before the
                // parser is created and used.
                Parser.AddExtender("MyXaml.WinForms", "MyXaml.WinForms", "WinFormExtender");
                Parser p = new Parser();
                p.AddReference("App", editor);
                // The cast throws if the object instantiated from the markup is not a Form.
                using (Form form = (Form)p.Instantiate(stream, "*"))
                {
                    p.InitializeFields(editor);

                    Assert.False(string.IsNullOrEmpty(form.Text));
                    string[] names = { "sdTree", "dataChartQ", "dataChartR", "panelQ", "panelR", "mkTabControl" };
                    foreach (string name in names)
                    {
                        Control c = (Control)typeof(PBScriptEditor).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(editor);
                        Assert.NotNull(c);
                        // FindForm shows that each field holds a control placed inside this form
                        // rather than a separate instance.
                        Assert.Same(form, c.FindForm());
                    }
                    FieldInfo chart = typeof(PBScriptEditor).GetField("dataChartQ", BindingFlags.Instance | BindingFlags.NonPublic);
                    FieldInfo panel = typeof(PBScriptEditor).GetField("panelQ", BindingFlags.Instance | BindingFlags.NonPublic);
                    // The query chart must sit directly inside panelQ.
                    Assert.Same(panel.GetValue(editor), ((Control)chart.GetValue(editor)).Parent);
                }
            }
        }
    }
}
