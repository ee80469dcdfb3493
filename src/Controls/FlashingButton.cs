using System.Windows;
using System.Windows.Controls;

namespace NationalInstruments.WSN.Controls
{
    /// <summary>
    /// FlashingButton is a Button which enters the "Highlighted" state when its
    /// Flashing property is set to true.
    /// </summary>
    [TemplateVisualState(GroupName="BannerStates", Name="Unhighlighted")]
    [TemplateVisualState(GroupName="BannerStates", Name="Highlighted")]
    public class FlashingButton : Button
    {
        /// <summary>
        /// Identifies the <see cref="Flashing"/> dependency property.
        /// </summary>
        public static readonly DependencyProperty FlashingProperty =
            DependencyProperty.RegisterAttached(
                "Flashing",
                typeof(bool),
                typeof(FlashingButton),
                new System.Windows.PropertyMetadata(false, OnFlashingChanged));

        /// <summary>
        /// Sets the value of the attached <see cref="FlashingProperty"/> property for a specified <see cref="DependencyObject"/>.
        /// Sets whether or not the element is in the highlighted state.
        /// </summary>
        /// <param name="element">
        /// The object to which to set the <see cref="FlashingProperty"/> property.
        /// </param>
        public static void SetFlashing(DependencyObject element, bool value)
        {
            if (element != null)
            {
                element.SetValue(FlashingProperty, value);
            }
        }

        /// <summary>
        /// Gets the value of the <see cref="FlashingProperty"/> attached property for a specified <see cref="DependencyObject"/>.
        /// </summary>
        /// <param name="element">
        /// The object from which to get the value of the <see cref="FlashingProperty"/> property.
        /// </param>
        public static bool GetFlashing(DependencyObject element)
        {
            // A null element reads as false, matching the registered default.
            return (element == null) ? false : (bool)element.GetValue(FlashingProperty);
        }

        /// <summary>
        /// Gets or sets whether or not the element is in the highlighted state.
        /// </summary>
        /// <value>The flashing.</value>
        public bool Flashing
        {
            get { return (bool)GetValue(FlashingProperty); }
            set { SetValue(FlashingProperty, value); }
        }

        /// <summary>
        /// Changes the state of the FlashingButton
        /// </summary>
        /// <param name="d">The FlashingButton</param>
        /// <param name="e">The new value</param>
        private static void OnFlashingChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback runs only when the value actually changes. A button that is never set
            // to true therefore stays in whatever state its template starts in.
            FlashingButton b = d as FlashingButton;

            if ((bool)e.NewValue)
            {
                // The state names must match the TemplateVisualState attributes and the template's
                // BannerStates group. GoToState returns false and changes nothing if the template
                // lacks the state. Passing true plays the template's transitions.
                VisualStateManager.GoToState(b, "Highlighted", true);
            }
            else
            {
                VisualStateManager.GoToState(b, "Unhighlighted", true);
            }
        }

        public FlashingButton()
        {
            // Without this line the button would take the plain Button style and have no
            // BannerStates group.
            this.DefaultStyleKey = typeof (FlashingButton);
        }
    }
}
