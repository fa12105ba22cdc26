// EmailConfirmer: downloads an account's mail over POP3, requests the confirmation links that
// its EmailConfirmerConfiguration picks, and deletes messages as that configuration allows.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using MailKit.Net.Pop3;
using MailKit.Security;
using MimeKit;

namespace TorbeTor
{
    public sealed class EmailConfirmer
    {
        public delegate void EmailConfirmerErrorHandler(object sender, string Message);
        public delegate void EmailConfirmerHandler(object sender);
        public delegate void EmailConfirmerProgressHandler(object sender, int PercentComplete, string Link);
        public delegate void EmailDownloadedHandler(object sender, int NumberDownloaded, int TotalToDownload);

        public event EmailConfirmerErrorHandler ConfirmerMessageHandler;
        public event EmailConfirmerHandler ConfirmerFinishedHandler;
        public event EmailConfirmerProgressHandler ConfirmerProgress;
        public event EmailDownloadedHandler EmailConfirmerEmailDownloaded;

        private static readonly Regex LinkPattern = new Regex(@"https?://[^\s""'<>]+", RegexOptions.IgnoreCase);
        private EmailAccountDetails m_Account;
        private EmailConfirmerConfiguration m_Configuration;

        public EmailConfirmer(EmailAccountDetails AccountDetails, EmailConfirmerConfiguration Configuration)
        {
            m_Account = AccountDetails;
            m_Configuration = Configuration;
        }

        /// <summary>Starts the run on a background thread; the events come from that thread.</summary>
        public void ClickConfirmationEmails()
        {
            Thread Worker = new Thread(Run);
            Worker.IsBackground = true;
            Worker.Start();
        }

        public void ClearConfirmerErrorMessageHandlers()
        {
            ConfirmerMessageHandler = null;
        }

        /// <summary>
        /// Downloads every message first, then requests the picked links message by message. A
        /// message is deleted when one of its links was requested, or always when
        /// OnlyDeleteEmailIfLinkClicked is off; the deletions take effect as the session quits.
        /// </summary>
        private void Run()
        {
            try
            {
                using (Pop3Client Client = new Pop3Client())
                {
                    Client.Connect(m_Account.PopServer, m_Account.Port, m_Account.UseSSL ? SecureSocketOptions.SslOnConnect : SecureSocketOptions.None);
                    Client.Authenticate(m_Account.Username, m_Account.Password);
                    int Total = Client.Count;
                    List<List<string>> Links = new List<List<string>>();
                    int LinkCount = 0;
                    for (int Index = 0; Index < Total; Index++)
                    {
                        Links.Add(PickLinks(Client.GetMessage(Index)));
                        LinkCount += Links[Index].Count;
                        Tell(EmailConfirmerEmailDownloaded, this, Index + 1, Total);
                    }
                    int Clicked = 0;
                    for (int Index = 0; Index < Total; Index++)
                    {
                        bool LinkClicked = false;
                        foreach (string Link in Links[Index])
                        {
                            LinkClicked |= Click(Link);
                            Clicked++;
                            Tell(ConfirmerProgress, this, Clicked * 100 / LinkCount, Link);
                        }
                        if (LinkClicked || !m_Configuration.OnlyDeleteEmailIfLinkClicked)
                        {
                            Client.DeleteMessage(Index);
                        }
                    }
                    Client.Disconnect(true);
                }
            }
            catch (Exception E)
            {
                Tell(ConfirmerMessageHandler, this, E.Message);
            }
            Tell(ConfirmerFinishedHandler, this);
        }

        /// <summary>
        /// Tells each listener in turn. What one throws (a dialog closed during the run, say) is
        /// traced and stops neither the other listeners nor the run.
        /// </summary>
        private static void Tell(Delegate Listeners, params object[] Arguments)
        {
            if (Listeners == null)
            {
                return;
            }
            foreach (Delegate Listener in Listeners.GetInvocationList())
            {
                try
                {
                    Listener.DynamicInvoke(Arguments);
                }
                catch (Exception E)
                {
                    Trace.WriteLine("EmailConfirmer: a listener failed: " + (E.InnerException ?? E).Message);
                }
            }
        }

        /// <summary>The message's distinct links that the configuration picks, in order.</summary>
        private List<string> PickLinks(MimeMessage Message)
        {
            List<string> Picked = new List<string>();
            string Body = (Message.TextBody ?? "") + "\n" + (Message.HtmlBody ?? "");
            foreach (Match Found in LinkPattern.Matches(Body))
            {
                string Link = TrimSentenceEnd(WebUtility.HtmlDecode(Found.Value));
                if (!Picked.Contains(Link) && Picks(Link))
                {
                    Picked.Add(Link);
                }
            }
            return Picked;
        }

        /// <summary>
        /// The link without the sentence punctuation that the pattern took after it: a trailing
        /// . , ; : ! ? or a closing bracket that the link did not open. "http://a/b)." in
        /// "(see http://a/b)." gives "http://a/b"; "http://a/b_(c)" stays whole.
        /// </summary>
        private static string TrimSentenceEnd(string Link)
        {
            while (true)
            {
                char Last = Link[Link.Length - 1];
                int Bracket = ")]}".IndexOf(Last);
                bool Unopened = Bracket >= 0 && Link.Split("([{"[Bracket]).Length < Link.Split(Last).Length;
                if (".,;:!?".IndexOf(Last) < 0 && !Unopened)
                {
                    return Link;
                }
                Link = Link.Substring(0, Link.Length - 1);
            }
        }

        private static bool ContainsAny(string Link, List<string> Keywords)
        {
            if (Keywords == null)
            {
                return false;
            }
            foreach (string Keyword in Keywords)
            {
                if (Keyword != "" && Link.IndexOf(Keyword, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Never a link holding an excluded keyword (when exclusion is on); else every link, a link
        /// with a query string, or a link holding a keyword, as the flags say.
        /// </summary>
        private bool Picks(string Link)
        {
            if (m_Configuration.ExcludeKeywordsEnabled && ContainsAny(Link, m_Configuration.ExcludeKeywords))
            {
                return false;
            }
            return m_Configuration.ClickAllLinks
                || (m_Configuration.ClickEmailsWithURLQueryString && Link.Contains("?"))
                || (m_Configuration.ClickURLsWithKeywords && ContainsAny(Link, m_Configuration.Keywords));
        }

        /// <summary>Requests the link; true when the server answered.</summary>
        private static bool Click(string Link)
        {
            try
            {
                HttpWebRequest Request = (HttpWebRequest)WebRequest.Create(Link);
                Request.Timeout = 30000;
                using (WebResponse Response = Request.GetResponse())
                {
                    return true;
                }
            }
            catch (WebException E)
            {
                return E.Response != null;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
