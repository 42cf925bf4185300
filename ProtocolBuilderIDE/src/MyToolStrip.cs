using System.Windows.Forms;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// Tool strip of the runtime form. The runtime form is built from markup and cannot override
    /// WndProc, so this strip notes the click that activates its inactive window; form_Activated
    /// then replays that click on the item under the cursor and clears the flag.
    /// </summary>
    public class MyToolStrip : ToolStrip
    {
        /// <summary>
        /// Set when a click on this strip activated its window; cleared by the activation handler.
        /// </summary>
        public static bool handleFirstClickOnActivatedWZD;

        protected override void WndProc(ref Message m)
        {
            const int WM_MOUSEACTIVATE = 0x21;
            if (m.Msg == WM_MOUSEACTIVATE)
            {
                Form f = FindForm();
                if (f != null && Form.ActiveForm != f)
                    handleFirstClickOnActivatedWZD = true;
            }
            base.WndProc(ref m);
        }
    }
}
