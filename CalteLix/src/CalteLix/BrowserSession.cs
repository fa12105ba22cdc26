/*
 * Runs a browsing session on HtmlAgilityPack's HtmlWeb: Get and Post load a page through one
 * lazily built HtmlWeb whose hooks run around each request. Before a request, OnPreRequest sets
 * the referrer, accept header, timeout and proxy, adds the stored cookies by hand and, when
 * posting, writes the form body. After the response, the final URL is recorded and Set-Cookie is
 * merged into the session's cookies, and the parsed document is stored and its forms extracted
 * before Load returns. Post sends FormElements, which SaveHtmlDocument sets to the first form of
 * the last loaded page, so that field must hold a form before Post is called.
 */
using System;
using System.IO;
using System.Net;
using HtmlAgilityPack;
using System.Collections.Generic;
using System.Text;

namespace CalteLix
{
    public class BrowserSession
    {
        private string m_url = "";
        private string m_referrer = "";
        private bool m_posting;
        private HtmlDocument m_doc;
        private CookieCollection m_cookies;
        private FormCollection m_forms;
        private FormElementCollection m_formElements; 
        private string m_responseUri = ""; 
        private  System.Net.WebProxy m_wb;
        private HtmlWeb m_web;
        private string m_ProxyAddress = "";
        private string m_ProxyUsername = "";
        private string m_ProxyPassword = "";
        /// <summary>
        /// -1 keeps the request's own timeout; any other value is in seconds, e.g. 30 gives a 30000
        /// ms timeout.
        /// </summary>
        int m_PageLoadTimeoutSecs = -1;

        /// <summary>
        /// Static, so it is shared by every session; it is passed to FormCollection.Parse for each
        /// loaded document.
        /// </summary>
        private static bool m_bStrictFree;               
        public System.Net.CookieCollection Cookies
        {
            get { return m_cookies; }
            set { m_cookies= value; }
        }
        public FormCollection Forms
        {
            get { return m_forms; }
            set { m_forms= value; }
        }
        public FormElementCollection FormElements
        {
            get { return m_formElements; }
            set { m_formElements = value; }
        }

        #region Public methods
        public BrowserSession()
        {
        }
        public BrowserSession(string ProxyAddress, string ProxyUsername, string ProxyPassword)
        {
            m_ProxyAddress = ProxyAddress;
            m_ProxyUsername = ProxyUsername;
            m_ProxyPassword = ProxyPassword;
        }
        public static void SetStrictFreeCheck(bool On)
        {
            m_bStrictFree = On;
        }
        public HtmlDocument TheDocument
        {
            get { return m_doc; }
        }
        public String Referrer
        {
            get { return m_referrer; }
            set { m_referrer = value; }
        }
        public int PageLoadTimeoutSecs
        {
            get { return m_PageLoadTimeoutSecs; }
            set { m_PageLoadTimeoutSecs = value;  }
        }
        public String ResponseURL
        {
            get { return m_responseUri; }
        }
        #endregion
        #region Request methods
        public string Get(string url)
        {
            m_posting= false;
            m_url= url;
            // Load runs the hooks, and OnPreHandleDocument stores the parsed page in m_doc, which
            // is the document whose HTML is returned.
            HtmlDocument doc = HtmlWeb().Load(url);
            return m_doc.DocumentNode.InnerHtml;
        }
        public string Post(string url)
        { 
            // The posting flag tells OnPreRequest to send the referrer and to write FormElements
            // as the request body; the returned page's forms are parsed against this address.
            m_posting = true;
            m_url = url;
            HtmlDocument doc = HtmlWeb().Load(url, "POST");
            return m_doc.DocumentNode.InnerHtml;
        }
        private HtmlWeb HtmlWeb()
        {
            // One HtmlWeb is built per session and reused, so the same hooks and settings apply to
            // every request. Its own cookie handling is off because this class sends and saves
            // cookies itself. Expect100Continue is turned off for the whole process, so a POST
            // body is sent without waiting for a 100 Continue reply.
            if (m_web == null)
            {
                ServicePointManager.Expect100Continue = false;
                this.m_web = new HtmlWeb();
                this.m_web.UseCookies = false;
                this.m_web.UserAgent= "Mozilla/4.0 (compatible;MSIE 7.0;Windows NT 6.0;.NET CLR 1.0.3705;.NET CLR 1.1.4322; .NET CLR 2.0.50727)";
                this.m_web.PreRequest= new HtmlWeb.PreRequestHandler(OnPreRequest);
                this.m_web.PostResponse = new HtmlWeb.PostResponseHandler(OnAfterResponse);
                this.m_web.PreHandleDocument = new HtmlWeb.PreHandleDocumentHandler(OnPreHandleDocument);
            }
            return this.m_web;
        }
        protected bool OnPreRequest(HttpWebRequest request)
        {
            // The referrer applies to one request only and is cleared afterwards; it is sent only
            // when that request is a post.
            if (m_referrer != "")
            {
                if (m_posting)
                {
                    request.Referer = m_referrer;
                }
                m_referrer = "";
            }
            if (request.Accept == null)
            {
                request.Accept = "text/html, application/xml;q=0.9, application/xhtml+xml, image/png, image/jpeg, image/gif, image/x-xbitmap, */*;q=0.1";

            }
            if (PageLoadTimeoutSecs != -1)
            {
                request.Timeout = PageLoadTimeoutSecs * 1000;
            }
            if (m_ProxyAddress != "")
            {
                try
                {
                    // A single trailing slash is removed, and the trimmed address is kept for
                    // later requests.
                    if (m_ProxyAddress.EndsWith("/") && m_ProxyAddress.Length > 1)
                    {
                        m_ProxyAddress = m_ProxyAddress.Substring(0, m_ProxyAddress.Length - 1);
                    }
                    // A new WebProxy is built for each request from the stored settings; if
                    // building it throws, the request goes out with no proxy instead of failing.
                    m_wb = new System.Net.WebProxy(m_ProxyAddress, true);
                    m_wb.BypassProxyOnLocal = true;

                    // Explicit credentials are used only when both a username and a password are
                    // set; otherwise the current user's default credentials are sent.
                    if (m_ProxyUsername != "")
                    {
                        if (m_ProxyPassword != "")
                        {
                            m_wb.Credentials = new System.Net.NetworkCredential(m_ProxyUsername, m_ProxyPassword);
                        }
                        else
                        {
                            m_wb.Credentials = System.Net.CredentialCache.DefaultCredentials;
                        }
                    }
                    else
                    {
                        m_wb.Credentials = System.Net.CredentialCache.DefaultCredentials;
                    }
                }
                catch (Exception)
                {
                    m_wb = null;
                }
            }
            // Use the proxy
            if (m_wb != null)
            {
                request.Proxy = m_wb;
            }
            // Send our cookies only
            AddCookiesTo(request);
            // If we're sending the request via post, the prequest handler must write the post data
            if (request.Method.ToLower().Contains("post") && m_posting)
            {
                this.WritePostData(request);
            }
            return true;
        }
        /// <summary>
        /// Records the address the response finally came from as ResponseURL, or an empty string
        /// when there is no response or URI, then merges the response's cookies.
        /// </summary>
        protected void OnAfterResponse(HttpWebRequest request, HttpWebResponse response)
        {
            if (response != null)
            {
                if (response.ResponseUri != null)
                {
                    m_responseUri = response.ResponseUri.ToString();
                }
                else
                {
                    m_responseUri = "";
                }
            }
            else
            {
                m_responseUri = "";
            }

            // Save the cookies, too.
            SaveCookiesFrom(response);
        }
        protected void OnPreHandleDocument(HtmlDocument document)
        {
            SaveHtmlDocument(document);
        }
        #endregion
        #region Helper methods
        private void WritePostData(HttpWebRequest e)
        {
            // The body is the form's fields as built by FormElements, encoded as UTF-8, and
            // ContentLength is the byte count, so non-ASCII characters make it larger than the
            // character count.
            string pd = this.FormElements.AssemblePostPayload();
            byte[] postBuffer = Encoding.UTF8.GetBytes(pd.ToCharArray());
            e.ContentLength = postBuffer.Length; ;
            e.ContentType = "application/x-www-form-urlencoded";
            using (Stream s = e.GetRequestStream())
            {
                s.Write(postBuffer, 0, postBuffer.Length);
                s.Close();
            }
        }
        // Add cookies that we're storing, but don't set the request to use the cookies,
        // because that resends all the cookies the server has sent.
        public void AddCookiesTo(HttpWebRequest request)
        {
            if (this.Cookies == null)
            {
                this.Cookies = new CookieCollection();
            }
            if (this.Cookies != null)
            {
                if (this.Cookies.Count > 0)
                {
                    // The cookies stored for the request's host go into one Cookie header as
                    // name=value pairs, each followed by a semicolon and a space. Example: a=1; b=2;
                    // is sent for cookies a and b.
                    string cookie = "";
                    foreach (Cookie cook in this.Cookies)
                    {
                        if (!cook.Domain.Equals(request.RequestUri.Host, StringComparison.OrdinalIgnoreCase))
                            continue;
                        cookie += cook.Name + "=" + cook.Value + "; ";
                    }
                    if (cookie != "")
                        request.Headers.Add("Cookie", cookie);
                }
            }
        }

        // this method parses the set-cookie response and returns a 
        // dictionary object of cookies
        Dictionary<string, string> ParseCookies(string cookiestring)
        {
            // Removes the httponly and secure flags, splits the header on semicolons and commas,
            // and keeps the trimmed name=value pieces that are not path, expires, domain, max-age
            // or samesite attributes. The attribute checks use a lowercased copy, but names and
            // values keep their original case. Example: a=1;path=/, b=2 gives a=1 and b=2.
            Dictionary<string, string> cookies = new Dictionary<string, string>();
            string tmp;
            tmp = cookiestring.Replace("httponly", "");
            tmp = tmp.Replace("secure,", "");
            string[] values = tmp.Split(new char[2] { ';', ',' });
            foreach (string s in values)
            {
                string fixedS = s.Trim().ToLower();
                if (fixedS.Equals(""))
                    continue;

                if (fixedS.Contains("="))
                {
                    // ignore all headers...
                    if (fixedS.StartsWith("path"))
                        continue;
                    else if (fixedS.StartsWith("expires"))
                        continue;
                    else if (fixedS.StartsWith("domain"))
                        continue;
                    else if (fixedS.StartsWith("max-age"))
                        continue;
                    else if (fixedS.StartsWith("samesite"))
                        continue;

                    string[] c = s.Trim().Split(new char[1] { '=' });
                    // Only pieces that split into exactly one name and one value are kept, and a
                    // repeated name keeps its first value.
                    if (c.Length == 2 && !cookies.ContainsKey(c[0]))
                        cookies.Add(c[0], c[1]);
                }
            }

            return cookies;
        }
        public void SaveCookiesFrom(HttpWebResponse response)
        {
            // Each parsed cookie is added with Domain set to the response address's host, so a new
            // value replaces the one stored under the same name. Any exception, including one from
            // a null response, is caught, so saving cookies never fails the request.
            if (this.Cookies == null) this.Cookies = new CookieCollection();
            // save the cookies
            try
            {
                string setCookies = response.Headers["Set-Cookie"];
                if (setCookies != null)
                {
                    Dictionary<string, string> cookies = ParseCookies(setCookies);
                    if (cookies.Count > 0)
                    {
                        foreach (string key in cookies.Keys)
                        {
                            Cookie cookie = new Cookie();
                            cookie.Name = key;
                            cookie.Value = cookies[key];
                            cookie.Domain = response.ResponseUri.Host;
                            Cookies.Add(cookie);
                        }
                    }
                }
            }
            catch (Exception) { }
        }
        public bool PageTruncated
        {
            get
            {
                // Returns false when no document has been loaded yet; a page whose text has no
                // closing html tag was cut short.
                if (m_doc == null)
                {
                    return false;
                }
                return m_doc.ParsedText.IndexOf("</html>", StringComparison.OrdinalIgnoreCase) < 0;
            }
        }
        // This method sets the HtmlDocument field and updates the FormCollection and FormElements with info
        // from the doc.  Call this method to store a new documnet from a response (or an empty documment on an error).
        private void SaveHtmlDocument(HtmlDocument doc)
        {
            // Get the document
            this.m_doc = doc;
            // Forms are parsed relative to m_url, the address last loaded by Get or Post.
            this.Forms = FormCollection.Parse(m_doc, m_url, m_bStrictFree);
            // Use the first form's elements
            if (this.Forms != null)
            {
                if (this.Forms != null)
                {
                    if (this.Forms.Count > 0)
                    {
                        // Only the first form on the page becomes FormElements; a page with no
                        // forms, or a parse that returns nothing, leaves it null.
                        this.FormElements = this.Forms[0];
                        return;
                    }
                }
            }
            this.FormElements = null;
        }
        #endregion
    }
}
