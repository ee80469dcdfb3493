/*
 * Turns a node view model into the firmware text shown for that node. The text depends on the
 * update state: the current version when nothing is pending, a pending or in-progress message
 * naming the next version, or fixed error or complete text. Conversion works one way only.
 */
namespace NationalInstruments.WSN.Converters
{
   using System;
   using System.Windows.Data;
   using System.Globalization;
   using NationalInstruments.WSN.ViewModels;

   public class FirmwareTextConverter : IValueConverter
   {
      #region IValueConverter Members

      public object Convert(object value, Type targetType, object parameter,
                            System.Globalization.CultureInfo culture)
      {
         // Null, or any value that is not a WSNViewModel, shows as an empty string.
         WSNViewModel nodeViewModel = value as WSNViewModel;

         if (nodeViewModel == null)
         {
            return String.Empty;
         }

         if (nodeViewModel.FirmwareUpdateState == (short)PlatformSpecificFirmwareUpdateState.NoFirmwareUpdatesPending)
         {
            // If no firmware updates are pending/in progress, just display the firmware version for the node.
            return nodeViewModel.FirmwareVersion;
         }
         else if (nodeViewModel.FirmwareUpdateState == (short)PlatformSpecificFirmwareUpdateState.Pending)
         {
            // A pending update at 0 percent counts as waiting to start, and any nonzero percent
            // counts as under way. Both messages are formatted with NextFirmwareVersion in the
            // current culture.
            if (nodeViewModel.FirmwareUpdatePercentComplete == 0)
            {
               return String.Format(System.Globalization.CultureInfo.CurrentCulture,StringLibrary.PendingFirmwareUpdateText, nodeViewModel.NextFirmwareVersion);
            }
            else
            {
               return String.Format(System.Globalization.CultureInfo.CurrentCulture,StringLibrary.FirmwareUpdateInProgress, nodeViewModel.NextFirmwareVersion);
            }
         }
         else if (nodeViewModel.FirmwareUpdateState == (short)PlatformSpecificFirmwareUpdateState.FirmwareUpdateError)
         {
            return StringLibrary.FirmwareUpdateErrorText;
         }
         else if (nodeViewModel.FirmwareUpdateState == (short)PlatformSpecificFirmwareUpdateState.Successful)
         {
            return StringLibrary.FirmwareUpdateCompleteText;
         }
         // Any state not matched above, such as the -1 a newly created WSNViewModel starts with,
         // shows nothing.
         return String.Empty;
      }

      public object ConvertBack(object value, Type targetType, object parameter,
                                System.Globalization.CultureInfo culture)
      {
         // Bindings that try to write the text back get this exception.
         throw new NotSupportedException();
      }

      #endregion
   }
}
