using System;
using System.Windows;
using System.Windows.Controls;

namespace NationalInstruments.WSN.Controls
{
    /// <summary>
    /// A ProgressBar that also carries an ExternalPower code. Its appearance comes from the default
    /// style keyed to this type.
    /// </summary>
    public class BatteryBar : ProgressBar
    {
        /// <summary>
        ///  Identifies the <see cref="ExternalPower"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty ExternalPowerProperty =
            DependencyProperty.RegisterAttached( "ExternalPower", typeof(Int16), typeof(BatteryBar),
                                                 new System.Windows.PropertyMetadata((Int16)0, OnExternalPowerChanged) );

        /// <summary>
        /// Sets the value of the attached <see cref="ExternalPowerProperty"/> property for a specified <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="element">
        /// The object to which to set the <see cref="ExternalPowerProperty"/> property.
        /// </param>
        /// <param name="value">
        /// The value to set.
        /// </param>
        public static void SetExternalPower(DependencyObject element, Int16 value)
        {
            // A null element is ignored rather than throwing.
            if (element != null)
            {
                element.SetValue(BatteryBar.ExternalPowerProperty, value);
            }
        }

        /// <summary>
        /// Gets the value of the <see cref="BatteryBar.ExternalPowerProperty"/> property for a specified <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="element">
        /// The object from which to get the value of the <see cref="ExternalPowerProperty"/> property.
        /// </param>
        /// <returns>
        /// The value of the attached <see cref="ExternalPowerProperty"/> property for the specified <see cref="DependencyObject"/>.
        /// </returns>
        public static Int16 GetExternalPower(DependencyObject element)
        {
            // A null element reads as -1. That differs from the registered default of 0 and from
            // every code listed in the remarks below.
            return (element == null) ? (Int16)(-1) : (Int16)element.GetValue(BatteryBar.ExternalPowerProperty);
        }

        /// <summary>
        /// Gets or sets the ExternalPower.
        /// </summary>
        /// <value>The ExternalPower.</value>
        /// <remarks>External power is a Tri-State indicator which can be any of:<br/>
        /// 0 -&gt; Power Source Not Connected;
        /// 1 -&gt; Power Source Connected, But Not Charging;
        /// 2 -&gt; Charging
        /// 255 -&gt; Not Known</remarks>
        public Int16 ExternalPower
        {
            get { return (Int16)GetValue(ExternalPowerProperty); }
            set { SetValue(ExternalPowerProperty, value); }
        }

        private static void OnExternalPowerChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
        }

        public BatteryBar()
        {
            // Template lookup uses this type, so a default style for BatteryBar must exist.
            // Without this line the control would take the plain ProgressBar style.
            this.DefaultStyleKey = typeof(BatteryBar);
        }
    }
}
