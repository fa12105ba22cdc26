// TorbeTor: XML documents, settings, recent files, updates, login, e-mail settings, the list
// view and the text, sort and number helpers.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using TorbeTor;
using Xunit;

namespace Tests
{
    public class TorbeTorTests
    {
        static string TempFile()
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".xml");
        }

        [Fact]
        public void XmlDocumentSavesReopensAndAnswersQueries()
        {
            var Root = new CSimpleXmlElement("Root");
            Root.AddChildElement("Item", "one").SetAttribute("id", "1");
            Root.AddChildElement("Item", "two").SetAttribute("id", "2");
            CSimpleXmlElement Group = Root.AddChildElement("Group");
            Group.AddChildElement("Value", "3.5");
            Group.AddChildElement("Count", "12");
            string File = TempFile();
            Assert.True(Root.SaveTo(File, true));

            CSimpleXmlElement Back = CSimpleXmlElement.OpenDocument(File);
            Assert.Equal(2, Back.NumberOfElements("Item"));
            Assert.Equal("one", Back.GetElement("Item"));
            Assert.Equal("two", Back.GetElement("Item", 1));
            Assert.Equal("", Back.GetElement("Item", 2));
            Assert.Equal("two", Back.GetSimpleXmlElement("Item", 1).Value);
            Assert.Equal("1", Back.GetAttribute("Item", "id"));
            Assert.Equal("2", Back.GetAttribute("Item", 1, "id"));
            Assert.Equal("2", Back.GetSimpleXmlElements("Item")[1].GetAttribute("id"));
            Assert.Equal(3.5, Back.GetElementAsDouble("Group/Value", 0));
            Assert.Equal(3.5m, Back.GetElementAsDecimal("Group/Value", 0));
            Assert.Equal(12, Back.GetElementAsInt("Group/Count", 0));
            Assert.Equal(7, Back.GetElementAsInt("Group/Value", 7));
            Assert.Equal("none", Back.GetElement("Missing", "none"));
            Assert.Null(Back.GetSimpleXmlElements("Missing"));

            Assert.True(Back.DeleteElement("Item"));
            Assert.False(Back.DeleteElement("Missing"));
            Assert.Equal(1, Back.NumberOfElements("Item"));
            Assert.Equal("two", Back.GetElement("Item"));
            Assert.True(Back.DeleteElement(Back.GetSimpleXmlElement("Group")));
            Assert.Equal(0, Back.NumberOfElements("Group"));
            Assert.Null(CSimpleXmlElement.LoadXml("<broken>"));
        }

        [Fact]
        public void SettingsKeepAnyKeyAcrossSaveAndSaveAtOnceWithAutoSave()
        {
            string File = TempFile();
            const string Key = "http://example.com/a b?c=<d>&e";
            var Config = new XmlConfig(File);
            Config.AutoSave = false;
            Config[Key] = "first value";
            Config["Count"] = "2";
            Assert.False(System.IO.File.Exists(File));
            Config.Save();

            var Again = new XmlConfig(File);
            Assert.Equal("first value", Again[Key]);
            Assert.Equal("2", Again.ReadString("Count"));
            Assert.Equal("", Again.ReadString("Missing"));
            Again.AutoSave = true;
            Again["Count"] = "3";
            Assert.Equal("3", new XmlConfig(File).ReadString("Count"));
        }

        [Fact]
        public void RecentFilesPutNewestFirstKeepCapacityAndReload()
        {
            string File = TempFile();
            new CSimpleXmlElement("RecentFileList").SaveTo(File, true);
            var Recent = new CRecentFileList(File, 3);
            Recent.AddFileName("A.txt");
            Recent.AddFileName("b.txt");
            Recent.AddFileName("C.txt");
            Assert.Equal(new[] { "c.txt", "b.txt", "a.txt" }, Recent.RecentFiles);
            Recent.AddFileName(" B.TXT ");
            Assert.Equal(new[] { "b.txt", "c.txt", "a.txt" }, Recent.RecentFiles);
            Recent.AddFileName("d.txt");
            Assert.Equal(new[] { "d.txt", "b.txt", "c.txt" }, Recent.RecentFiles);
            Assert.Equal(new[] { "d.txt", "b.txt", "c.txt" }, new CRecentFileList(File, 3).RecentFiles);
            Recent.RemoveFileName("B.txt");
            Assert.Equal(new[] { "d.txt", "c.txt" }, new CRecentFileList(File, 3).RecentFiles);
        }

        static Tuple<CUpdates.T_STATUS, string> Update(string Page, string Data = null, int Timeout = 10000)
        {
            var Done = new ManualResetEvent(false);
            Tuple<CUpdates.T_STATUS, string> Result = null;
            var Updates = new CUpdates(Page);
            Updates.UpdatesEvent += (Status, Text) => { Result = Tuple.Create(Status, Text); Done.Set(); };
            Assert.True(Data == null ? Updates.Updates(5, 3, 2026, "user", "pass word", Timeout)
                                     : Updates.Updates(5, 3, 2026, "user", "pass word", Timeout, Data));
            Assert.True(Done.WaitOne(20000), "no answer from CUpdates");
            return Result;
        }

        [Fact]
        public void UpdatesPostTheirFieldsAndReadEveryReply()
        {
            string Reply = "";
            using (var Server = new WebServer(c => WebServer.Send(c, Reply, "text/xml")))
            {
                Reply = "<Updates><Directory>http://a.example/</Directory></Updates>";
                var Ok = Update(Server.Root + "update.php");
                Assert.Equal(CUpdates.T_STATUS.OK, Ok.Item1);
                Assert.Equal(Reply, Ok.Item2);
                Assert.Equal("/update.php", Server.Requests.Last());
                Assert.Equal("SPControlCAD1=5&SPControlCAD2=3&SPControlCAD3=2026&SPControlCAD4=user&SPControlCAD5=pass%20word", Server.LastBody);

                Reply = "<Result><SPControlException>none</SPControlException></Result>";
                Assert.Equal(CUpdates.T_STATUS.NO_UPDATES, Update(Server.Root, "extra").Item1);
                Assert.EndsWith("&SPControlCAD6=extra", Server.LastBody);
                Reply = "<Result><SPControlCADResultFail2/></Result>";
                Assert.Equal(CUpdates.T_STATUS.FAIL, Update(Server.Root).Item1);
                Reply = "this is no xml <";
                Assert.Equal(CUpdates.T_STATUS.FAIL_INVALID_WEB_RESPONSE, Update(Server.Root).Item1);
            }

            // A server that takes the connection and never answers.
            var Silent = new TcpListener(IPAddress.Loopback, 0);
            Silent.Start();
            try
            {
                string Page = "http://127.0.0.1:" + ((IPEndPoint)Silent.LocalEndpoint).Port + "/";
                Assert.Equal(CUpdates.T_STATUS.FAIL_TIMEOUT, Update(Page, null, 1000).Item1);
            }
            finally { Silent.Stop(); }
        }

        [Fact]
        public void LoginIsAlwaysRefused()
        {
            Ui.Run(() =>
            {
                var Form = new FormLoginProcessCD("http://127.0.0.1:1/login", "user", "secret", "9.9", "");
                CLogin.T_STATUS? Status = null;
                string Reason = null;
                Form.LoginEvent += (s, FailReason, Message, Version) => { Status = s; Reason = FailReason; };
                using (Form)
                {
                    Form.Show();
                    Ui.Pump(() => Status != null);
                    Ui.Pump();
                    Assert.Equal(CLogin.T_STATUS.FAIL, Status);
                    Assert.NotEqual(CLogin.T_STATUS.OK, Form.LoginStatus);
                    Assert.Equal(0, Form.DaysLeft);
                    Assert.Equal(0, Form.Option);
                    Assert.True(Form.Controls.Find("labelFailed", false)[0].Visible);
                    Control Messages = Form.Controls.Find("textBoxShowMessages", false)[0];
                    Assert.True(Messages.Visible);
                    Assert.Equal(Reason, Messages.Text);
                    Assert.NotEqual(DialogResult.OK, Form.DialogResult);
                }
            });
        }

        [Fact]
        public void AccountAndConfirmerSettingsRoundTrip()
        {
            var Account = new EmailAccountDetails { PopServer = "pop.example.com", Port = 995, UseSSL = true, Username = "me", Password = "pw" };
            var Root = new CSimpleXmlElement("Settings");
            Account.AddToData(Root);
            var Back = new EmailAccountDetails();
            Back.ReadFromData(CSimpleXmlElement.LoadXml(Root.TheXml));
            Assert.Equal(Account.PopServer, Back.PopServer);
            Assert.Equal(Account.Port, Back.Port);
            Assert.Equal(Account.Username, Back.Username);
            Assert.Equal(Account.Password, Back.Password);
            Assert.DoesNotContain(">pw<", Root.TheXml);
            var Old = new CSimpleXmlElement("Settings");
            Old.AddChildElement(SLLib.StringTable.ps(13972), "saved in clear");
            Back.ReadFromData(Old);
            Assert.Equal("saved in clear", Back.Password);
            // UseSSL cannot round-trip here: AddToData writes it as one of two hidden strings
            // (StringTable.ps 11622 / 2318, whose text is not shipped), while ReadFromData wants
            // the integer 1; the stand-in keys are no integers, so it is not asserted.

            var Configuration = new EmailConfirmerConfiguration
            {
                OnlyDeleteEmailIfLinkClicked = false,
                ClickAllLinks = false,
                ClickEmailsWithURLQueryString = true,
                ClickURLsWithKeywords = true,
                ExcludeKeywordsEnabled = false,
                Keywords = new List<string> { "confirm", "verify" },
                ExcludeKeywords = new List<string> { "unsubscribe" },
            };
            Root = new CSimpleXmlElement("Settings");
            Configuration.AddToData(Root);
            var Read = new EmailConfirmerConfiguration();
            Read.ReadFromData(Root);
            Assert.False(Read.OnlyDeleteEmailIfLinkClicked);
            Assert.False(Read.ClickAllLinks);
            Assert.True(Read.ClickEmailsWithURLQueryString);
            Assert.True(Read.ClickURLsWithKeywords);
            Assert.False(Read.ExcludeKeywordsEnabled);
            Assert.Equal(Configuration.Keywords, Read.Keywords);
            Assert.Equal(Configuration.ExcludeKeywords, Read.ExcludeKeywords);
            Configuration.OnlyDeleteEmailIfLinkClicked = Configuration.ClickAllLinks = Configuration.ExcludeKeywordsEnabled = true;
            Root = new CSimpleXmlElement("Settings");
            Configuration.AddToData(Root);
            Read.ReadFromData(Root);
            Assert.True(Read.OnlyDeleteEmailIfLinkClicked && Read.ClickAllLinks && Read.ExcludeKeywordsEnabled);
        }

        [Fact]
        public void ListViewRowsChecksSelectionAndUpdates()
        {
            Ui.Run(() =>
            {
                var View = new SimpleDataListView { Dock = DockStyle.Fill };
                using (Ui.Show(View))
                {
                    View.AddColumns(new[] { "Use", "Name", "Rank" });
                    View.BeginUpdate();
                    View.AddRow(true, 0, new[] { "", "alpha", "3" }, "A");
                    View.AddRow(false, 0, new[] { "", "beta", "5" }, "B");
                    View.UpdateRow(new[] { "", "alpha", "3" }, "A");
                    Assert.Equal(0, View.Count);
                    View.EndUpdate();
                    View.AddRow(new[] { "x", "gamma", "1" }, "C");
                    Assert.Equal(3, View.Count);
                    Assert.Equal(3, View.NumColumns);
                    Assert.Equal(new object[] { "A" }, View.CheckedItems(0));
                    Assert.True(View.CheckedItem("A"));
                    Assert.False(View.CheckedItem("B"));

                    int Row = -2;
                    object Tag = null;
                    var Changes = new List<object>();
                    View.RowClickedEvent += (s, r, t) => { Row = r; Tag = t; };
                    View.ObjectSelectionChanged += (o, Selected, Checked) => { if (Selected) { Changes.Add(o); } };
                    View.SelectedIndex = 1;
                    Assert.Equal(1, Row);
                    Assert.Equal("B", Tag);
                    Assert.Equal(1, View.SelectedIndex);
                    Assert.Equal("B", View.SelectedTag);
                    Assert.Equal(new object[] { "B" }, Changes);
                    View.SelectedIndex = 2;
                    Assert.Equal(1, View.SelectedCount);
                    Assert.Equal("C", View.SelectedTag);

                    View.UpdateRow(new[] { "y", "beta 2", "6" }, "B");
                    Assert.Equal("beta 2", View.RawItems[1].SubItems[1].Text);
                    Assert.Equal("6", View.RawItems[1].SubItems[2].Text);
                    View.SetCheckedState(0, true);
                    Assert.Equal(new object[] { "A", "B", "C" }, View.CheckedItems(0));
                    View.ClearRows();
                    Assert.Equal(0, View.Count);
                    Assert.Equal(3, View.NumColumns);
                }
            });
        }

        [Fact]
        public void HelpersFollowTheirDocumentedRules()
        {
            CultureInfo Old = Thread.CurrentThread.CurrentCulture;
            try
            {
                Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                var Day = new DateTime(2024, 3, 5);
                Assert.Equal(12, CDateFormatter.NumberOfDateFormats());
                Assert.Equal("05 March 2024", CDateFormatter.DateToString(1, Day));
                Assert.Equal("05-Mar-2024", CDateFormatter.DateToString(2, Day));
                Assert.Equal(CDateFormatter.DateToString(2, Day), CDateFormatter.DateToString(8, Day));
                Assert.Equal("05-03-24", CDateFormatter.DateToString(9, Day));
                Assert.Equal(Day.ToShortDateString(), CDateFormatter.DateToString(0, Day));

                Assert.Equal("a b", CSplitIntoLines.OnOneLine("a\r\nb"));
                Assert.Equal(new[] { "x", "y" }, CSplitIntoLines.SplitIntoLines("x\r\n\n  y \n"));
                Assert.Null(CSplitIntoLines.SplitIntoLines("\n \r\n"));
                Assert.Equal("y", CSplitIntoLines.LineAtIndex("x\n\ny", 1));
                Assert.Equal("", CSplitIntoLines.LineAtIndex("x\n\ny", 2));

                var Pairs = new List<Tuple<int, string>> { Tuple.Create(2, "a"), Tuple.Create(1, "b"), Tuple.Create(2, "c"), Tuple.Create(1, "d") };
                CSortRoutines.InsertionSort(Pairs, (x, y) => x.Item1.CompareTo(y.Item1));
                Assert.Equal("bdac", string.Concat(Pairs.Select(p => p.Item2)));
                Assert.Throws<ArgumentNullException>(() => CSortRoutines.InsertionSort<int>(null, (x, y) => 0));

                decimal Dec;
                Assert.True(CNumericGlobalization.DecimalFromInvariantString("1,234.5", out Dec));
                Assert.Equal(1234.5m, Dec);
                double Dbl;
                Assert.True(CNumericGlobalization.TryBritishParse("1,234.5", out Dbl));
                Assert.Equal(1234.5, Dbl);
                Assert.Throws<FormatException>(() => CNumericGlobalization.BritishStringToDouble("five"));
                DateTime When;
                Assert.True(CNumericGlobalization.DateFromInvariantString(CNumericGlobalization.DateToInvariantString(Day), out When));
                Assert.Equal(Day, When);

                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal("1234,5", CNumericGlobalization.EnsureStringLocal("1,234.5"));
                Assert.Equal("1234.5", CNumericGlobalization.EnsureStringBritish("1234,5"));
                Assert.Equal("not a number", CNumericGlobalization.EnsureStringLocal("not a number"));
                Assert.Equal(',', CNumericGlobalization.DecimalSeparator());
                Assert.True(CNumericGlobalization.TryParse("2,5", out Dbl));
                Assert.Equal(2.5, Dbl);
            }
            finally { Thread.CurrentThread.CurrentCulture = Old; }
        }
    }
}
