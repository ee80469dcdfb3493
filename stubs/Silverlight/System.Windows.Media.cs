// Compile-only stand-in for the Silverlight 5 drawing types (System.Windows.Media and .Shapes)
// that src/ and its XAML use, for the build here. Nothing draws.
namespace System.Windows.Media
{
    public struct Color
    {
        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color();
        }
    }

    public class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
        }
    }

    public class LinearGradientBrush : Brush
    {
    }
}

namespace System.Windows.Shapes
{
    using System.Windows.Media;

    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}
