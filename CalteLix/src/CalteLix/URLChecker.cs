/*
 * Tries a URL with a web request and sorts the outcome into ok, malformed or unreachable; a
 * redirect to a login, signup or user page counts as unreachable.
 */
using System;
using System.IO;
using System.Net;

namespace CalteLix
{
    public class URLChecker
    {
        public URLChecker()
        {
        }

        private enum UrlCheckResult
        {
            Ok,
            MalformedUrl,
            Unreachable
        };

        // ---------------------------------------------------------------
        // DirectoryReturnsURL
        // ---------------------------------------------------------------
        private UrlCheckResult DirectoryReturnsURL(string URL)
        {
            
            Uri ParsedURI = null;
            try
            {
                // Any parse failure, including a relative URL, is reported as malformed.
                ParsedURI = new Uri(URL);
            }
            catch (Exception)
            {
                return (UrlCheckResult.MalformedUrl);
            }

            WebRequest Request = WebRequest.Create(ParsedURI);
            // The request gives up after 15000 ms; a timeout, like any other request error, counts
            // as unreachable.
            Request.Timeout = 15000;
            WebResponse Response;

            try
            {
                Response = Request.GetResponse();
            }
            catch (Exception)
            {
               return (UrlCheckResult.Unreachable);
            }

            string ResponseURL = Response.ResponseUri.ToString();
            Response.Close();

            // Compares the final address with the requested one, ignoring case; only a differing
            // address is checked against the page patterns.
            if (string.Compare(ResponseURL, ParsedURI.ToString(), true) != 0)
            {
                // The last test matches signup anywhere in the address, so https addresses are
                // caught too.
                if (ResponseURL.IndexOf("http://login") > -1 ||
                    ResponseURL.IndexOf("http://signup") > -1 ||
                    ResponseURL.IndexOf("http://user") > -1 ||
                    ResponseURL.IndexOf("signup") > -1)
                {
                    return (UrlCheckResult.Unreachable);
                }

                else
                {
                    return (UrlCheckResult.Ok);
                }
            }
            else
            {
                return (UrlCheckResult.Ok);
            }
        }
    }
}
