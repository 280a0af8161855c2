namespace DMProxyClient
{
    using System;
    using System.Web.Services;

    /// <summary>
    /// Individual webservice wrapper
    /// </summary>
    public class DMProxyWebServiceEx : DMProxyWebService
    {
        /// <summary>
        /// Are we using default credentials?
        /// </summary>
        private bool useDefaultCredentialsSetExplicitly;

        /// <summary>
        /// Gets or sets the URL.
        /// </summary>
        /// <value>The URL.</value>
        public new string Url
        {
            get
            {
                return base.Url;
            }
            set
            {
                // Default credentials are dropped only when moving from a local development
                // address to a non-local one, and only if no caller has assigned
                // UseDefaultCredentials on this wrapper. For example, changing from a localhost
                // address on port 8080 to a remote host turns them off.
                if ((this.IsLocalFileSystemWebService(base.Url) && !this.useDefaultCredentialsSetExplicitly) && !this.IsLocalFileSystemWebService(value))
                {
                    base.UseDefaultCredentials = false;
                }

                // The check must run before this assignment, because it reads the old address from
                // base.Url.
                base.Url = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use default credentials].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use default credentials]; otherwise, <c>false</c>.
        /// </value>
        public new bool UseDefaultCredentials
        {
            get
            {
                return base.UseDefaultCredentials;
            }

            set
            {
                base.UseDefaultCredentials = value;
                // Once set, this flag is never cleared, so later address changes leave the
                // caller's choice alone.
                this.useDefaultCredentialsSetExplicitly = true;
            }
        }

        /// <summary>
        /// Determines whether [is local file system web service] [the specified URL].
        /// </summary>
        /// <param name="url">The URL.</param>
        /// <returns>
        ///   <c>true</c> if [is local file system web service] [the specified URL]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsLocalFileSystemWebService(string url)
        {
            if (url == null || url == string.Empty)
            {
                return false;
            }

            // A non-empty string that is not an absolute URI throws UriFormatException here, and
            // that propagates out of the Url setter.
            System.Uri wsUri = new System.Uri(url);
            // Ports below 1024 on localhost do not count, so localhost on port 80 is treated like
            // any remote address.
            if (wsUri.Port >= 1024 && string.Compare(wsUri.Host, "localHost", StringComparison.OrdinalIgnoreCase) == 0)
            {
                return true;
            }

            return false;
        }
    }
}
