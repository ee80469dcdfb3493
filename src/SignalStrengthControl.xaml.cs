/*
 * Shows a four-bar signal indicator and a symbol, both driven by the Strength property. Each
 * change clears the bars and hides the symbol, then fills bars 1 up to the new strength with one
 * brush picked by that strength.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace NationalInstruments.WSN
{
    public partial class SignalStrengthControl : UserControl
    {
        /// <summary>
        /// Defaults to -1, the same value GetStrength returns for a null element; -1 matches no
        /// case in OnStrengthChanged.
        /// </summary>
        public static readonly DependencyProperty StrengthProperty =
        DependencyProperty.RegisterAttached(
            "Strength",
            typeof(Int16),
            typeof(SignalStrengthControl),
            new System.Windows.PropertyMetadata((Int16)(-1), OnStrengthChanged));


        public static void SetStrength(DependencyObject element, Int16 value)
        {
            if (element != null)
            {
                element.SetValue(StrengthProperty, value);
            }
        }

        public static Int16 GetStrength(DependencyObject element)
        {
            return element == null ? (Int16)(-1) : (Int16)element.GetValue(StrengthProperty);
        }

        public Int16 Strength
        {
            get { return (Int16)GetValue(StrengthProperty); }
            set { SetValue(StrengthProperty, value); }
        }


        private static void OnStrengthChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            SignalStrengthControl ssControl = d as SignalStrengthControl;
            Int16 newStrength = (Int16)e.NewValue;

            // Alpha 0 makes each bar fully transparent. Clearing first means a drop from 4 to 2
            // leaves bars 3 and 4 empty.
            ssControl._bar1.Fill = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
            ssControl._bar2.Fill = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
            ssControl._bar3.Fill = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
            ssControl._bar4.Fill = new SolidColorBrush(Color.FromArgb(0, 255, 255, 255));
            ssControl._ghostBustersSymbol.Visibility = Visibility.Collapsed;

            // Stays null until the highest case entered picks a brush, and the ?? in each lower
            // case keeps that choice, so all lit bars share one colour.
            LinearGradientBrush brush = null;

            //the fall-through semantics of the switch statement are exactly what we want
            switch (newStrength)
            {
                // For example, 4 or 3 lights bars up to that number in green, 2 lights bars 1 and
                // 2 in yellow, and 1 lights bar 1 in orange. The Resources entries must be
                // LinearGradientBrush.
                case 4:
                    brush = (LinearGradientBrush)ssControl.Resources["SSGreenGradientBrush"];
                    ssControl._bar4.Fill = brush;
                    goto case 3;
                case 3:
                    brush = brush ?? (LinearGradientBrush)ssControl.Resources["SSGreenGradientBrush"];
                    ssControl._bar3.Fill = brush;
                    goto case 2;
                case 2:
                    brush = brush ?? (LinearGradientBrush)ssControl.Resources["SSYellowGradientBrush"];
                    ssControl._bar2.Fill = brush;
                    goto case 1;
                case 1:
                    brush = brush ?? (LinearGradientBrush)ssControl.Resources["SSOrangeGradientBrush"];
                    ssControl._bar1.Fill = brush;
                    break;
                case 0:
                    // Strength 0 lights no bars and shows _ghostBustersSymbol; any value outside 0
                    // to 4 leaves everything cleared.
                    ssControl._ghostBustersSymbol.Visibility = Visibility.Visible;
                    break;
            }
        }

        public SignalStrengthControl()
        {
            // Required to initialize variables
            InitializeComponent();
        }
    }
}
