/*
 * Sends one POST or GET synchronously, copying the given headers onto the request, and returns the
 * reply body as a string.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace Cheetah_VPN_Windows.Util
{
    class Http
    {
        public static string postData(string url, Dictionary<string, string> headers, string body, int timeoutSec)
        {
            // StringContent sends the body as text/plain in UTF-8.
            return Send(new HttpRequestMessage(HttpMethod.Post, url) { Content = new StringContent(body) }, headers, timeoutSec);
        }

        public static string HttpGet(string url, Dictionary<string, string> headers, int timeoutSec)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, url), headers, timeoutSec);
        }

        /// <summary>
        /// Returns the reply's body. A failed connection, a time-out or a status other than 2xx
        /// throws.
        /// </summary>
        static string Send(HttpRequestMessage request, Dictionary<string, string> headers, int timeoutSec)
        {
            foreach (KeyValuePair<string, string> header in headers)
                request.Headers.TryAddWithoutValidation(header.Key, header.Value);
            // A new client is made per call and disposed with the reply. The blocking .Result
            // wraps failures in AggregateException, which is why callers use GetBaseException.
            using (HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(timeoutSec) })
            using (HttpResponseMessage response = client.SendAsync(request).Result)
                return response.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result;
        }
    }
}
