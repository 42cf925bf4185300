using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// Drop-down converters of the NetworkDef properties. Each offers the choice list the
    /// NetworkDef in context.Instance holds; the list is not exclusive, so typed text stays allowed.
    /// </summary>
    #region Converter
    abstract class NetworkListConverter : System.ComponentModel.TypeConverter
    {
        protected abstract List<Object> GetList(NetworkDef networkDef);

        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }

        public override System.ComponentModel.TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            // context.Instance must be a NetworkDef; the collection wraps that object's own list.
            return new StandardValuesCollection(GetList(context.Instance as NetworkDef));
        }
    }

    class FieldbusConverter : NetworkListConverter
    {
        protected override List<Object> GetList(NetworkDef networkDef) { return networkDef.FieldbusList; }
    }

    class PortConverter : NetworkListConverter
    {
        protected override List<Object> GetList(NetworkDef networkDef) { return networkDef.PortList; }
    }

    class BaudrateConverter : NetworkListConverter
    {
        protected override List<Object> GetList(NetworkDef networkDef) { return networkDef.BaudrateList; }
    }

    class ParityConverter : NetworkListConverter
    {
        protected override List<Object> GetList(NetworkDef networkDef) { return networkDef.ParityList; }
    }

    class StopBitsConverter : NetworkListConverter
    {
        protected override List<Object> GetList(NetworkDef networkDef) { return networkDef.StopBitsList; }
    }

    class ErrorHandlingConverter : NetworkListConverter
    {
        protected override List<Object> GetList(NetworkDef networkDef) { return networkDef.ErrorHandlingList; }
    }
    #endregion
}
