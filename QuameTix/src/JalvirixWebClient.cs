/*
 * WebClient whose requests use Timeout in milliseconds. Zero keeps the request's own default
 * timeout, and any other value is passed to WebRequest.Timeout unchanged.
 */
using System;
using System.Net;


namespace QuameTix
{
    public class JalvirixWebClient : WebClient
    {
        public int Timeout { get; set; }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address);
            if (Timeout != 0)
                request.Timeout = Timeout;
            return request;
        }

        /// <summary>
        /// Returns the base WebClient type, not JalvirixWebClient.
        /// </summary>
        public Type Type()
        {
            return typeof(WebClient);
        }
    }
}
