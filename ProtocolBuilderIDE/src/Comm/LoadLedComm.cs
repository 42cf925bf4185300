/*
 * Hosts a LedComm control as a tool strip item that the designer offers only on a StatusStrip, and
 * exposes the hosted control so the designer can edit its settings.
 */
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Comm
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.StatusStrip)]
    public class LoadLedComm : ToolStripControlHost
    {
        public LoadLedComm()
            : base(new LedComm())
        {
        }

        /// <summary>
        /// Content serialization writes the hosted control's own properties into designer code
        /// instead of a reference to the control.
        /// </summary>
        [
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        RefreshProperties(RefreshProperties.All)
        ]
        public LedComm LoadingLedCommControl
        {
            get
            {
                return Control as LedComm;
            }
        }
    }
}
