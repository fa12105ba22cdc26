// TorbeTor: EmailConfirmer and FormConfirmationEmails against a real POP3 server (dovecot) and
// confirmation links served on 127.0.0.1.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using TorbeTor;
using Xunit;

namespace Tests
{
    public class EmailConfirmerTests
    {
        sealed class Run
        {
            public List<string> Messages = new List<string>();
            public List<Tuple<int, int>> Downloaded = new List<Tuple<int, int>>();
            public List<int> Progress = new List<int>();
            public int Finished;
        }

        static EmailAccountDetails Account(Pop3Server Server, string Password = "secret")
        {
            return new EmailAccountDetails { PopServer = "127.0.0.1", Port = Server.Port, Username = "tester", Password = Password };
        }

        static Run Confirm(EmailAccountDetails Details, EmailConfirmerConfiguration Configuration)
        {
            var Result = new Run();
            var Done = new ManualResetEvent(false);
            var Confirmer = new EmailConfirmer(Details, Configuration);
            Confirmer.ConfirmerMessageHandler += (s, m) => Result.Messages.Add(m);
            Confirmer.EmailConfirmerEmailDownloaded += (s, n, t) => Result.Downloaded.Add(Tuple.Create(n, t));
            Confirmer.ConfirmerProgress += (s, p, l) => Result.Progress.Add(p);
            Confirmer.ConfirmerFinishedHandler += s => { Result.Finished++; Done.Set(); };
            Confirmer.ClickConfirmationEmails();
            Assert.True(Done.WaitOne(30000), "the confirmer did not finish");
            Thread.Sleep(200);
            return Result;
        }

        static EmailConfirmerConfiguration Configuration(bool All, bool Query, bool Keywords, bool OnlyDeleteIfClicked)
        {
            return new EmailConfirmerConfiguration
            {
                ClickAllLinks = All, ClickEmailsWithURLQueryString = Query, ClickURLsWithKeywords = Keywords,
                Keywords = new List<string> { "verify" }, ExcludeKeywordsEnabled = true, ExcludeKeywords = new List<string> { "unsubscribe" },
                OnlyDeleteEmailIfLinkClicked = OnlyDeleteIfClicked,
            };
        }

        [Fact]
        public void PicksTheConfiguredLinksAndDeletesAsAllowed()
        {
            using (var Links = new WebServer(c => WebServer.Send(c, "confirmed")))
            using (var Server = new Pop3Server())
            {
                string[] Bodies =
                {
                    "Please confirm your address (" + Links.Root + "confirm?id=1).",
                    "Our home page: " + Links.Root + "home/page_(new).",
                    "<html><a href=\"" + Links.Root + "account/verify-email\">verify</a></html>",
                    "Stop mail: " + Links.Root + "unsubscribe?u=2",
                };
                var Cases = new[]
                {
                    Tuple.Create(Configuration(true, false, false, true), new[] { "/confirm?id=1", "/home/page_(new)", "/account/verify-email" }, new[] { 3 }),
                    Tuple.Create(Configuration(false, true, false, true), new[] { "/confirm?id=1" }, new[] { 1, 2, 3 }),
                    Tuple.Create(Configuration(false, false, true, true), new[] { "/account/verify-email" }, new[] { 0, 1, 3 }),
                    Tuple.Create(Configuration(false, false, true, false), new[] { "/account/verify-email" }, new int[0]),
                };
                foreach (var Case in Cases)
                {
                    Server.Fill(Bodies);
                    lock (Links.Requests) { Links.Requests.Clear(); }
                    Run Result = Confirm(Account(Server), Case.Item1);
                    Assert.Empty(Result.Messages);
                    Assert.Equal(1, Result.Finished);
                    Assert.Equal(Enumerable.Range(1, 4).Select(n => Tuple.Create(n, 4)), Result.Downloaded);
                    Assert.Equal(Case.Item2.Length, Result.Progress.Count);
                    Assert.Equal(100, Result.Progress.Last());
                    Assert.Equal(Case.Item2.OrderBy(s => s), Links.Requests.OrderBy(s => s));
                    Assert.Equal(Case.Item3, Server.Left());
                }
            }
        }

        [Fact]
        public void ClosingTheDialogDuringARunLeavesTheRunToItsEnd()
        {
            using (var Links = new WebServer(c => { Thread.Sleep(700); WebServer.Send(c, "confirmed"); }))
            using (var Server = new Pop3Server())
            {
                Server.Fill(Enumerable.Range(1, 3).Select(n => "Please confirm: " + Links.Root + "confirm?id=" + n).ToArray());
                var Finished = new ManualResetEvent(false);
                Ui.Run(() =>
                {
                    var Form = new FormConfirmationEmails(Account(Server), new EmailConfirmerConfiguration());
                    Ui.Field<EmailConfirmer>(Form, "m_Confirmer").ConfirmerFinishedHandler += s => Finished.Set();
                    var Poll = new System.Windows.Forms.Timer { Interval = 50 };
                    Poll.Tick += (s, e) =>
                    {
                        lock (Links.Requests)
                        {
                            if (Links.Requests.Count == 0) { return; }
                        }
                        Poll.Stop();
                        ((Button)Form.Controls.Find("m_btnCancel", true)[0]).PerformClick();
                    };
                    Form.Shown += (s, e) => Poll.Start();
                    using (Form)
                    {
                        Assert.Equal(DialogResult.OK, Form.ShowDialog());
                    }
                });
                Assert.True(Finished.WaitOne(30000), "the confirmer did not finish");
                Thread.Sleep(500);
                Assert.Equal(3, Links.Requests.Count);
                Assert.Empty(Server.Left());
            }
        }

        [Fact]
        public void AWrongPasswordIsReportedAndTheRunStillFinishes()
        {
            using (var Server = new Pop3Server())
            {
                Server.Fill("Please confirm: http://127.0.0.1:1/confirm?id=1");
                Run Result = Confirm(Account(Server, "wrong"), new EmailConfirmerConfiguration());
                Assert.Equal(1, Result.Finished);
                Assert.Contains("Authentication failed", Assert.Single(Result.Messages));
                Assert.Empty(Result.Downloaded);
                Assert.Equal(new[] { 0 }, Server.Left());
            }
        }

        [Fact]
        public void TheDialogRunsTheAccountToItsEndAndClosesWithItsButton()
        {
            using (var Links = new WebServer(c => WebServer.Send(c, "confirmed")))
            using (var Server = new Pop3Server())
            {
                Server.Fill("Please confirm: " + Links.Root + "confirm?id=7");
                Ui.Run(() =>
                {
                    var Form = new FormConfirmationEmails(Account(Server), new EmailConfirmerConfiguration());
                    var Labels = new List<string>();
                    var Poll = new System.Windows.Forms.Timer { Interval = 100 };
                    var GiveUp = DateTime.Now.AddSeconds(30);
                    Poll.Tick += (s, e) =>
                    {
                        Control[] Counter = Form.Controls.Find("m_lblProgressCounter", true);
                        if (Counter[0].Text.StartsWith("Finished"))
                        {
                            Poll.Stop();
                            Labels.AddRange(new[] { "m_lblProgressCounter", "m_lblTotalDownloadedLinks" }.Select(n => Form.Controls.Find(n, true)[0].Text));
                            Labels.AddRange(Form.Controls.Find("m_lstListOfLinks", true).Cast<ListBox>().Single().Items.Cast<string>());
                            ((Button)Form.Controls.Find("m_btnCancel", true)[0]).PerformClick();
                        }
                        else if (DateTime.Now > GiveUp) { Poll.Stop(); Form.Close(); }
                    };
                    Form.Shown += (s, e) => Poll.Start();
                    using (Form)
                    {
                        Assert.Equal(DialogResult.OK, Form.ShowDialog());
                    }
                    Assert.Equal(new[] { "Finished Finder Confirmation Email Process...", "Waiting to Start...", Links.Root + "confirm?id=7" }, Labels);
                });
                Assert.Equal(new[] { "/confirm?id=7" }, Links.Requests);
                Assert.Empty(Server.Left());
            }
        }
    }
}
