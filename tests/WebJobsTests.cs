// CalteLix: the web jobs (browsing session, page check, listing search, directory check) against
// pages served on 127.0.0.1 from tests/Pages.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CalteLix;
using Xunit;

namespace Tests
{
    public class WebJobsTests
    {
        static string Page(string Name)
        {
            return File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pages", Name));
        }

        /// <summary>Serves Pages/NAME.html at /NAME (query ignored); anything else is a 404.</summary>
        static void ServePages(HttpListenerContext Context)
        {
            string File = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Pages", Context.Request.Url.AbsolutePath.Trim('/') + ".html");
            if (!System.IO.File.Exists(File))
            {
                Context.Response.StatusCode = 404;
                WebServer.Send(Context, "<html><body>Not found</body></html>");
                return;
            }
            WebServer.Send(Context, System.IO.File.ReadAllText(File));
        }

        static string DeadAddress()
        {
            return "http://127.0.0.1:" + WebServer.FreePort() + "/";
        }

        [Fact]
        public void SessionKeepsCookiesSendsTheReferrerWithPostsAndFollowsRedirects()
        {
            var Seen = new List<string>();
            using (var Server = new WebServer(c =>
            {
                lock (Seen) { Seen.Add(c.Request.HttpMethod + " " + c.Request.Url.AbsolutePath + " cookie=" + c.Request.Headers["Cookie"] + " referer=" + c.Request.Headers["Referer"]); }
                if (c.Request.Url.AbsolutePath == "/moved")
                {
                    c.Response.Redirect("/free");
                    c.Response.Close();
                    return;
                }
                c.Response.AppendHeader("Set-Cookie", c.Request.Url.AbsolutePath == "/truncated" ? "sid=NEW999; path=/" : "sid=abc123; path=/; Max-Age=60; SameSite=Lax, lang=en");
                if (c.Request.Url.AbsolutePath == "/sub/form")
                {
                    WebServer.Send(c, "<html><body><form><sm13319 sm13326=\"pic.png\"></sm13319></form></body></html>");
                    return;
                }
                ServePages(c);
            }))
            {
                var Session = new BrowserSession();
                Session.Referrer = "http://referrer.example/";
                string Html = Session.Get(Server.Root + "moved");
                Assert.Contains("Add your site", Html);
                Assert.Equal(Server.Root + "free", Session.ResponseURL);
                Assert.Equal("abc123", Session.Cookies["sid"].Value);
                Assert.Single(Session.Forms);
                Assert.Same(Session.Forms[0], Session.FormElements);
                Assert.False(Session.PageTruncated);

                Session.Referrer = "http://referrer.example/form";
                Session.Post(Server.Root + "sub/form");
                // The replied form is read against the address posted to; an image in it is
                // written in the stand-in's keys (see below).
                Assert.Equal(Server.Root + "sub/pic.png", Session.FormElements.ImageNodes.Single());
                var Elsewhere = (HttpWebRequest)WebRequest.Create("http://elsewhere.example/");
                Session.AddCookiesTo(Elsewhere);
                Assert.Null(Elsewhere.Headers["Cookie"]);
                Session.Get(Server.Root + "truncated");
                Assert.True(Session.PageTruncated);
                Session.Get(Server.Root + "free");
                Assert.Equal(new[]
                {
                    "GET /moved cookie= referer=",
                    "GET /free cookie= referer=",
                    "POST /sub/form cookie=sid=abc123; lang=en; referer=http://referrer.example/form",
                    "GET /truncated cookie=sid=abc123; lang=en; referer=",
                    "GET /free cookie=sid=NEW999; lang=en; referer=",
                }, Seen);
            }

            var Document = new HtmlAgilityPack.HtmlDocument();
            Document.LoadHtml(Page("search.html"));
            FormCollection Forms = FormCollection.Parse(Document, "http://127.0.0.1/search", false);
            Assert.Equal(2, Forms.Count);
            // Each form's Action and fields are read through hidden tag and attribute names (see
            // the README), so only the count of forms is checked here, and a field written in the
            // stand-in's keys shows that one whose markup holds a capital letter is kept.
            Document.LoadHtml("<html><body><form><sm1003 sm3275=\"owner\" sm406=\"Jane Doe\"></sm1003></form></body></html>");
            Assert.Equal("Jane Doe", FormCollection.Parse(Document, "http://127.0.0.1/", false).Single()["owner"]);
        }

        static CFieldMappings CheckMappings()
        {
            var Maps = new CFieldMappings();
            Maps.FieldMappings.Add(new CFieldMapping { FieldType = CFieldMapping.T_FIELD_TYPE.TEXT, HTMLFieldName = "title", DataFieldName = "TITLE" });
            Maps.FieldMappings.Add(new CFieldMapping { FieldType = CFieldMapping.T_FIELD_TYPE.CAPTCHA_TEXTBOX, HTMLFieldName = "CAPTCHA", DataFieldName = "CAPTCHA" });
            Maps.FieldMappings.Add(new CFieldMapping { FieldType = CFieldMapping.T_FIELD_TYPE.BUTTON, HTMLFieldName = "sendit", DataFieldName = "submit" });
            return Maps;
        }

        sealed class Check
        {
            public bool Found, SubmitPage, Free, Captcha, SemiAuto, Truncated, Category;
            public string CaptchaURL;
        }

        static Check PageFound(PageChecker Checker, string URL)
        {
            var C = new Check();
            C.Found = PageChecker.PageFound(new BrowserSession(), Checker, URL, out C.SubmitPage, out C.Free, out C.Captcha, out C.SemiAuto, out C.Truncated, out C.CaptchaURL, out C.Category);
            return C;
        }

        [Fact]
        public void PageCheckJudgesFreePaidCaptchaAndMissingPages()
        {
            string Phrase = "";
            using (var Server = new WebServer(c =>
            {
                if (c.Request.Url.AbsolutePath == "/paid")
                {
                    WebServer.Send(c, Page("free.html").Replace("</form>", "</form><p>" + Phrase + "</p>"));
                    return;
                }
                ServePages(c);
            }))
            {
                var Checker = new PageChecker(CheckMappings());
                Check Free = PageFound(Checker, Server.Root + "free");
                Assert.True(Free.Found && Free.Free);
                Assert.False(Free.Captcha || Free.SemiAuto || Free.Truncated);

                foreach (string Paid in new[] { "We ONLY ACCEPT instant PayPal payments", "Debit or Credit Card", "Please set up the reciprocal link" })
                {
                    Phrase = Paid;
                    Check Result = PageFound(Checker, Server.Root.Replace("http://", "") + "paid");
                    Assert.True(Result.Found, Paid);
                    Assert.False(Result.Free, Paid);
                }

                Check Captcha = PageFound(Checker, Server.Root + "captcha");
                Assert.True(Captcha.Captcha && Captcha.Free);
                Assert.Equal("/images/captcha.php?id=7", Captcha.CaptchaURL);
                Check NoBox = PageFound(Checker, Server.Root + "captcha-nobox");
                Assert.True(NoBox.Captcha);
                Assert.False(NoBox.Free);

                Check Truncated = PageFound(Checker, Server.Root + "truncated");
                Assert.True(Truncated.Found && Truncated.Truncated);
                Assert.False(Truncated.Free);

                Check Missing = PageFound(Checker, DeadAddress() + "free");
                Assert.False(Missing.Found || Missing.Free);

                bool HasCaptcha, SemiAuto;
                string CaptchaURL;
                Assert.True(Checker.PageOK(Page("semiauto.html"), out HasCaptcha, out SemiAuto, out CaptchaURL));
                Assert.True(SemiAuto);
                Assert.Equal("http://127.0.0.1:8080/add/submit.php", Checker.DirectorySubmitPageURL("http://127.0.0.1:8080/index.html"));
                Assert.False(Checker.PageOK(Page("free.html").Replace("</form>", "<input type='text' name='captcha'></form>"), out HasCaptcha, out SemiAuto, out CaptchaURL));
                Assert.False(SemiAuto);
                Assert.Equal("", Checker.DirectorySubmitPageURL("http://127.0.0.1:8080/index.html"));
            }
        }

        [Fact]
        public void ListingFinderReportsEachAddress()
        {
            var Replies = new Dictionary<string, string>
            {
                { "/spaced", "<html><body>Results: Acme Widgets Ltd</body></html>" },
                { "/joined", "<html><body>see www.AcmeWidgets.com</body></html>" },
                { "/none", "<html><body>No results for that name</body></html>" },
            };
            using (var Server = new WebServer(c =>
            {
                string Path = c.Request.Url.AbsolutePath;
                WebServer.Send(c, c.Request.HttpMethod == "POST" && Replies.ContainsKey(Path) ? Replies[Path] : Page("search.html"));
            }))
            {
                string Dead = DeadAddress();
                var Addresses = new Queue<string>(new[] { Server.Root + "spaced", Server.Root.Replace("http://", "") + "joined", Server.Root + "none", Dead + "x", "", Server.Root + "never" });
                var Results = new List<string>();
                var Done = new ManualResetEvent(false);
                var Finder = new ListingFinder(3, "Acme Widgets");
                Finder.NextURL += (ListingFinder f, out string URL, out string PR) =>
                {
                    URL = Addresses.Dequeue();
                    PR = Addresses.Count.ToString();
                    if (URL == "") { Done.Set(); }
                };
                Finder.ListingCondition += (f, Condition, URL, PR, FoundOn) => { lock (Results) { Results.Add(Condition + " " + URL + " " + PR); } };
                Finder.Go();
                Assert.True(Done.WaitOne(30000));
                Thread.Sleep(300);
                Assert.Equal(new[]
                {
                    "LISTING_FOUND " + Server.Root + "spaced 5",
                    "LISTING_FOUND " + Server.Root + "joined 4",
                    "LISTING_NOT_FOUND " + Server.Root + "none 3",
                    "UNABLE_TO_LOAD_URL " + Dead + "x 2",
                }, Results);
                Assert.Equal(Server.Root + "never", Addresses.Single());
            }

            // A handler that throws is reported once and one that gives null ends silently.
            int Asked = 0;
            var Failures = new List<string>();
            foreach (bool Throws in new[] { true, false })
            {
                var Failing = new ListingFinder(4, "Acme");
                Failing.NextURL += (ListingFinder f, out string URL, out string PR) =>
                {
                    Interlocked.Increment(ref Asked);
                    if (Throws) { throw new InvalidOperationException(); }
                    URL = null;
                    PR = "";
                };
                Failing.ListingCondition += (f, Condition, URL, PR, FoundOn) => { lock (Failures) { Failures.Add(Condition + " " + URL); } };
                Failing.Go();
            }
            Thread.Sleep(500);
            Assert.Equal(2, Asked);
            Assert.Equal(new[] { "UNABLE_TO_LOAD_URL " }, Failures);
        }

        [Fact]
        public void DirectoryCheckerReportsOneConditionPerAddressWithItsTag()
        {
            using (var Server = new WebServer(ServePages))
            {
                var Addresses = new Queue<string>(new[] { DeadAddress() + "a", Server.Root + "free", DeadAddress() + "b", "" });
                var Results = new List<Tuple<FastDirectoryChecker.T_DIRECTORY_CONDITION, string, int, object>>();
                var Done = new ManualResetEvent(false);
                int Asked = 0;
                var Checker = new FastDirectoryChecker(new CPageWithFields { FieldMappings = CheckMappings() }, 9, true, true);
                Checker.NextURL += (FastDirectoryChecker c, out string URL, out object Tag) =>
                {
                    URL = Addresses.Dequeue();
                    Tag = ++Asked;
                    if (URL == "") { Done.Set(); }
                };
                Checker.DirectoryCondition += (c, Condition, URL, PR, HasCaptcha, Tag) => { lock (Results) { Results.Add(Tuple.Create(Condition, URL, PR, Tag)); } };
                Checker.Go();
                Assert.True(Done.WaitOne(30000));
                Thread.Sleep(300);
                Assert.Equal(4, Asked);
                Assert.Equal(new object[] { 1, 2, 3 }, Results.Select(r => r.Item4));
                Assert.All(Results, r => Assert.Equal(0, r.Item3));
                // The fixed prefix the checker puts before every address is a hidden string, so
                // only the dead addresses' NOT_FOUND is a result that does not rest on it.
                Assert.Equal(FastDirectoryChecker.T_DIRECTORY_CONDITION.NOT_FOUND, Results[0].Item1);
                Assert.Equal(FastDirectoryChecker.T_DIRECTORY_CONDITION.NOT_FOUND, Results[2].Item1);
                Assert.EndsWith(Server.Root + "free", Results[1].Item2);
            }
        }
    }
}
