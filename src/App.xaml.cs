using System.Windows;

namespace NationalInstruments.WSN
{
    /// <summary>
    /// The application the plug-in creates. It shows WSNControl, which builds every service URL
    /// from HttpScheme and ServerIP.
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Host of the server that served the control, set by WSNControl.
        /// </summary>
        public static string ServerIP { get; set; }

        /// <summary>
        /// Scheme of the page's address followed by "://", set by WSNControl.
        /// </summary>
        public static string HttpScheme { get; set; }

        public App()
        {
            InitializeComponent();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            this.RootVisual = new WSNControl();
        }
    }
}
