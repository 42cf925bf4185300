/*
 * Builds a fixed dialog in code that shows the product name, the running assembly's version and a
 * description, with absolute control positions and no designer file.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// The About box: product name, version of the running assembly, a short description and OK.
    /// </summary>
    public class AboutBox : Form
    {
        public AboutBox()
        {
            Assembly asm = Assembly.GetExecutingAssembly();
            object[] attrs = asm.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
            // Falls back to the assembly's simple name when no AssemblyProductAttribute is
            // declared, so the title and label are never empty for lack of it.
            string product = attrs.Length > 0 ? ((AssemblyProductAttribute)attrs[0]).Product : asm.GetName().Name;

            Label lbProduct = new Label();
            lbProduct.Text = product;
            lbProduct.Font = new Font(Font, FontStyle.Bold);
            lbProduct.SetBounds(12, 12, 330, 20);
            Label lbVersion = new Label();
            lbVersion.Text = "Version " + asm.GetName().Version;
            lbVersion.SetBounds(12, 36, 330, 20);
            Label lbDescription = new Label();
            lbDescription.Text = "Builds Modbus RTU protocols as a tree, generates PBScript from them, " +
                "and edits, builds, downloads, debugs and traces the scripts on the device.";
            lbDescription.SetBounds(12, 62, 330, 48);
            Button btOK = new Button();
            btOK.Text = "OK";
            btOK.DialogResult = DialogResult.OK;
            // Right edge 267 + 75 = 342 matches the labels' 12 + 330, leaving the same 12-pixel
            // margin inside the 354-wide client area.
            btOK.SetBounds(267, 118, 75, 23);

            Text = "About " + product;
            ClientSize = new Size(354, 153);
            Controls.AddRange(new Control[] { lbProduct, lbVersion, lbDescription, btOK });
            // Both Enter and Esc press OK, whose DialogResult closes the dialog when it is shown
            // modally.
            AcceptButton = CancelButton = btOK;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }
    }
}
