/*
 * Gives the property grid a dropdown of choices for an R_ChecksumDef, taken from that instance's
 * ChecksumList. GetStandardValuesExclusive keeps its base behaviour, so the list is offered but
 * not enforced.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace ProtocolBuilderIDE
{
	/// <summary>
	/// Description of R_ChecksumDef.
	/// </summary>
	#region Converter
    class R_ChecksumConverter : System.ComponentModel.TypeConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // context.Instance is the object being edited, and its list is read again on every
            // call.
            List<Object> checksummen = (context.Instance as R_ChecksumDef).ChecksumList;
            StandardValuesCollection vs = new StandardValuesCollection(checksummen);
            return vs;
        }
    }
    #endregion
}
