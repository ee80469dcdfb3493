// Compile-only stand-in: one Silverlight 5 type from each namespace that src/ imports with a
// using directive but takes nothing from, so that those directives compile in the build here.
namespace System.Windows.Browser
{
    public static class HtmlPage
    {
    }
}

namespace System.Windows.Documents
{
    public class Run
    {
    }
}

namespace System.Windows.Ink
{
    public class Stroke
    {
    }
}

namespace System.Windows.Media.Animation
{
    public class Storyboard
    {
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
    }
}
