// Stand-in for the sign-in client ni.auth.client, which can't be had here. There is no
// sign-in: SecurityStatus is always Disabled, the permission list is empty and never changes,
// and CreateWebRequest makes a plain client-stack request, so status codes and headers reach
// the caller. Both builds compile it in.
namespace ni.auth.client
{
    using System;
    using System.Net;
    using System.Net.Browser;

    public class NIAuthenticator
    {
        public enum BackendSecurityStatus
        {
            Disabled
        }

        private static NIAuthenticator instance = new NIAuthenticator();

        public static NIAuthenticator Instance
        {
            get { return instance; }
        }

        public BackendSecurityStatus SecurityStatus
        {
            get { return BackendSecurityStatus.Disabled; }
        }

        public Permission[] Permissions
        {
            get { return new Permission[0]; }
        }

        /// <summary>
        /// Never raised: without sign-in the permissions don't change.
        /// </summary>
        public event EventHandler<PermissionsChangedEventArgs> PermissionsChanged
        {
            add { }
            remove { }
        }

        public WebRequest CreateWebRequest(Uri uri)
        {
            return WebRequestCreator.ClientHttp.Create(uri);
        }
    }

    public class Permission
    {
        public string Name { get; set; }
    }

    public class PermissionsChangedEventArgs : EventArgs
    {
        public Permission[] Permissions { get; set; }
    }
}
