using System;
using System.Windows.Data;

namespace NationalInstruments.WSN.Converters
{
    /// <summary>
    /// True when a node's LastPacketTimestamp is 0, meaning the gateway has never heard it.
    /// </summary>
    public class IsDisconnectedToBooleanConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return (ulong)value == 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // This converter is one-way only.
            throw new NotSupportedException();
        }

        #endregion
    }
}
