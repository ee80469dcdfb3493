// Compile-only stand-in for the Silverlight 5 types of System.Windows that src/ and its XAML use,
// for the build here. Nothing draws, runs a screen or loads XAML; bodies are empty or defaults.
namespace System.Windows
{
    using System.Collections.Generic;
    using System.Windows.Interop;
    using System.Windows.Threading;

    public class DependencyObject
    {
        public Dispatcher Dispatcher
        {
            get { return new Dispatcher(); }
        }

        public object GetValue(DependencyProperty dp)
        {
            // Gives the registered default even after SetValue, which stores nothing; Silverlight
            // returns the value last set.
            return dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
        }
    }

    public class DependencyProperty
    {
        public static readonly object UnsetValue = new object();

        internal object DefaultValue { get; private set; }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty { DefaultValue = defaultMetadata.DefaultValue };
        }
    }

    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            // The change callback is dropped, so it never runs; Silverlight calls it when the
            // value changes.
            this.DefaultValue = defaultValue;
        }

        internal object DefaultValue { get; private set; }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        public object NewValue { get; private set; }
    }

    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }

        public event Input.KeyEventHandler KeyDown;

        public event Input.KeyEventHandler KeyUp;
    }

    public class FrameworkElement : UIElement
    {
        private ResourceDictionary resources = new ResourceDictionary();

        public object DataContext { get; set; }

        public ResourceDictionary Resources
        {
            get { return this.resources; }
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
    }

    public class Application
    {
        public static Application Current { get; private set; }

        public SilverlightHost Host { get; private set; }

        public UIElement RootVisual { get; set; }

        public event StartupEventHandler Startup;
    }

    public class StartupEventArgs : EventArgs
    {
    }

    public delegate void StartupEventHandler(object sender, StartupEventArgs e);

    public enum MessageBoxButton
    {
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            // Shows nothing and gives None; Silverlight displays the box and returns the result of
            // the button chosen.
            return MessageBoxResult.None;
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return MessageBoxResult.None;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class TemplateVisualStateAttribute : Attribute
    {
        public string GroupName { get; set; }

        public string Name { get; set; }
    }

    public static class VisualStateManager
    {
        public static bool GoToState(Controls.Control control, string stateName, bool useTransitions)
        {
            return false;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Uri Source { get; private set; }
    }
}

namespace System.Windows.Threading
{
    public class Dispatcher
    {
        /// <summary>
        /// The action is dropped and never runs; Silverlight queues it on the UI thread.
        /// </summary>
        public void BeginInvoke(Action a)
        {
        }
    }
}
