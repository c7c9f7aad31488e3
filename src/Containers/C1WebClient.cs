using System;
using System.Linq;
using System.Net;

namespace GrapeCity.Apps.Tools.SamplesExplorer.Containers
{
    /// <summary>
    /// Inherits from WebClient, adding a 30 second timeout for web requests.
    /// </summary>
    class C1WebClient : WebClient
    {
        /// <summary>
        /// Overrides WebClient's GetWebRequest to set a Timeout.
        /// </summary>
        /// <param name="uri">Uri to get the WebRequest for</param>
        /// <returns>WebRequest with timeout set</returns>
        protected override WebRequest GetWebRequest(Uri uri)
        {
            var w = base.GetWebRequest(uri);
            // Timeout is in milliseconds: 30000 ms is 30 seconds, applied to every request this
            // client makes.
            w.Timeout = 30000; // 30 seconds
            return w;
        }

    }
}
