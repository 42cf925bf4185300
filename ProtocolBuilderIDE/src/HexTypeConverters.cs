using System;
using System.ComponentModel;
using System.Globalization;

namespace ProtocolBuilderIDE
{
    /// <summary>
    /// Hex text editing of the string properties that hold a byte, word or double word. Text is
    /// accepted as "0x.." hex or as decimal, checked against the range and handed back as a string
    /// "0x" plus the fixed number of hex digits; bad text throws, and the grid shows the message.
    /// </summary>
    #region Converter
    abstract class HexTypeConverter : System.ComponentModel.TypeConverter
    {
        readonly int digits;
        readonly ulong max;

        protected HexTypeConverter(int digits, ulong max)
        {
            this.digits = digits;
            this.max = max;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            string s = value as string;
            if (s == null)
            {
                return base.ConvertFrom(context, culture, value);
            }
            ulong n;
            if (!TryParse(s, out n) || n > max)
            {
                throw new FormatException(string.Format("'{0}' is not a valid value. Expected 0x{1} to 0x{2} (decimal 0 to {3}).",
                    s.Trim(), new string('0', digits), max.ToString("X" + digits), max));
            }
            return Format(n);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Stored text in another form (such as decimal "4" from a hand-edited file) is shown in
            // the hex form; text that does not parse is shown as it is.
            ulong n;
            if (destinationType == typeof(string) && value is string && TryParse((string)value, out n) && n <= max)
            {
                return Format(n);
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }

        string Format(ulong n)
        {
            return "0x" + n.ToString("X" + digits);
        }

        internal static bool TryParse(string s, out ulong n)
        {
            s = s.Trim();
            if (s.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
            {
                return ulong.TryParse(s.Substring(2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out n);
            }
            return ulong.TryParse(s, NumberStyles.None, CultureInfo.InvariantCulture, out n);
        }
    }

    class ByteHexTypeConverter : HexTypeConverter
    {
        public ByteHexTypeConverter() : base(2, Byte.MaxValue) { }
    }

    class UInt16HexTypeConverter : HexTypeConverter
    {
        public UInt16HexTypeConverter() : base(4, UInt16.MaxValue) { }
    }

    class UInt32HexTypeConverter : HexTypeConverter
    {
        public UInt32HexTypeConverter() : base(8, UInt32.MaxValue) { }
    }
    #endregion
}
