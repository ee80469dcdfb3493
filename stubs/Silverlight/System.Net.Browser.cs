// Stand-in for Silverlight 5's System.Net.Browser.WebRequestCreator for the build here: its
// client HTTP stack is .NET's own, so requests really go out and status codes and headers come back.
namespace System.Net.Browser
{
    public static class WebRequestCreator
    {
        private static IWebRequestCreate clientHttp = new ClientHttpWebRequestCreator();

        public static IWebRequestCreate ClientHttp
        {
            get { return clientHttp; }
        }

        private class ClientHttpWebRequestCreator : IWebRequestCreate
        {
            public WebRequest Create(Uri uri)
            {
                return WebRequest.Create(uri);
            }
        }
    }
}
