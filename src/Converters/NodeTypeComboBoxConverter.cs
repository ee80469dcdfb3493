/*
 * Maps a node's combo box index to the matching entry in the parameter's ValidNodeTypes list, and
 * maps a selected entry back to its CBIndex.
 */
using System;
using System.Windows;
using System.Windows.Data;
using NationalInstruments.WSN.ViewModels;

namespace NationalInstruments.WSN.Converters
{
    public class NodeTypeComboBoxConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be a boxed int and is used directly as a position, so index 2 yields
            // the third entry.
            int nodeIndex = (int)value;

            ValidNodesBinding validNodeTypes = parameter as ValidNodesBinding;

            return validNodeTypes.ValidNodeTypes[nodeIndex];
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var nodeViewModel = value as ValidNodeTypesViewModel;

            // A cleared selection leaves the node's type as it was.
            if (nodeViewModel == null)
            {
                return DependencyProperty.UnsetValue;
            }

            // Returns the entry's own position, the inverse of the lookup in Convert.
            return nodeViewModel.CBIndex;
        }

        #endregion
    }
}
