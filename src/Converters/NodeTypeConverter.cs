/*
 * Converts a ushort module code to a node name and back, handing both lookups to static methods of
 * ValidNodeTypesViewModel.
 */
using System;

using System.Windows.Data;
using NationalInstruments.WSN.ViewModels;

namespace NationalInstruments.WSN.Converters
{
    public class NodeTypeConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Unboxing needs the bound value to be exactly a boxed ushort; a boxed int would throw
            // InvalidCastException.
            ushort moduleCode = (ushort)value;

            string nodeName = ValidNodeTypesViewModel.FindNodeName(moduleCode);

            return nodeName;
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A value that is not a string becomes null before the lookup.
            string nodeName = value as string;

            ushort nodeType = ValidNodeTypesViewModel.FindNodeType(nodeName);

            return nodeType;
        }

        #endregion
    }
}
