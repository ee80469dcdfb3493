/*
 * Builds the power tool tip for a node row from its WSNViewModel. PowerSource selects the
 * external-and-battery format or the battery-only format, and BatteryVoltageState picks the status
 * text passed with the voltage. Each string is formatted with the current culture, so the voltage
 * follows its decimal conventions. States outside 0 to 3 yield an empty string, and the converter
 * works in one direction only.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using NationalInstruments.WSN.ViewModels;

namespace NationalInstruments.WSN.Converters
{
    public class PowerToolTipText : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            WSNViewModel wsnViewModel = value as WSNViewModel;

            // Until the row's data context is set there is no node to describe.
            if (wsnViewModel == null)
            {
                return string.Empty;
            }

            // A PowerSource of 1 uses PowerToolTipExternalAndBattery; any other value, including
            // 0, uses PowerToolTipBattery.
            if (wsnViewModel.PowerSource == 1)
            {
                switch (wsnViewModel.BatteryVoltageState)
                {
                    // State 0 reads as critically low unless the voltage is exactly 0.0.
                    case 0:
                        if (wsnViewModel.BatteryVoltage == 0.0)
                        {
                            // With external power and a 0.0 voltage, the tool tip is
                            // ExternallyPoweredText alone, with no voltage or battery status.
                            return String.Format(CultureInfo.CurrentCulture, StringLibrary.ExternallyPoweredText);
                        }
                        // Arguments go in as voltage, then status text; for example, a 3.4 reading
                        // at state 0 gives the external-and-battery string with 3.4 and the
                        // critically low text.
                        return String.Format(CultureInfo.CurrentCulture,
                            StringLibrary.PowerToolTipExternalAndBattery,
                            wsnViewModel.BatteryVoltage,
                            StringLibrary.BatteryEnumCriticallyLowText);
                    // States 0 and 1 share the critically low text.
                    case 1:
                        return String.Format(CultureInfo.CurrentCulture,
                            StringLibrary.PowerToolTipExternalAndBattery,
                            wsnViewModel.BatteryVoltage,
                            StringLibrary.BatteryEnumCriticallyLowText);
                    case 2:
                        return String.Format(CultureInfo.CurrentCulture,
                            StringLibrary.PowerToolTipExternalAndBattery,
                            wsnViewModel.BatteryVoltage,
                            StringLibrary.BatteryEnumLowText);
                    case 3:
                        return String.Format(CultureInfo.CurrentCulture,
                            StringLibrary.PowerToolTipExternalAndBattery,
                            wsnViewModel.BatteryVoltage,
                            StringLibrary.BatteryEnumOKText);
                }
            }
            else
            {
                switch (wsnViewModel.BatteryVoltageState)
                {
                    case 0:
                        // On battery only, a 0.0 reading at state 0 reports the no-battery text
                        // and still passes 0 as the voltage.
                        return (wsnViewModel.BatteryVoltage == 0.0) ?
                            String.Format(CultureInfo.CurrentCulture, StringLibrary.PowerToolTipBattery, wsnViewModel.BatteryVoltage, StringLibrary.BatteryEnumNoBatteryText)
                            : String.Format(CultureInfo.CurrentCulture,
                                                            StringLibrary.PowerToolTipBattery,
                                                            wsnViewModel.BatteryVoltage,
                                                            StringLibrary.BatteryEnumCriticallyLowText);
                    case 1:
                        return String.Format(CultureInfo.CurrentCulture,
                                                            StringLibrary.PowerToolTipBattery,
                                                            wsnViewModel.BatteryVoltage,
                                                            StringLibrary.BatteryEnumCriticallyLowText);
                    case 2:
                        return String.Format(CultureInfo.CurrentCulture,
                                                            StringLibrary.PowerToolTipBattery,
                                                            wsnViewModel.BatteryVoltage,
                                                            StringLibrary.BatteryEnumLowText);
                    case 3:
                        return String.Format(CultureInfo.CurrentCulture,
                                                            StringLibrary.PowerToolTipBattery,
                                                            wsnViewModel.BatteryVoltage,
                                                            StringLibrary.BatteryEnumOKText);
                }
            }
            // Reached when BatteryVoltageState is not 0, 1, 2 or 3, in either branch.
            return string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Tool tip text cannot be turned back into a node, so binding back throws.
            throw new NotSupportedException();
        }

        #endregion
    }
}
