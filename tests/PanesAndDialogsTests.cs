// CalteLix: the submission panes driven by CSubmitPageList, the browser pool, what runs of form
// filling without a page engine, and the two dialogs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using CalteLix;
using DatabaseDirectoryStatuses;
using TorbeTor;
using Xunit;
using S = CalteLix.CDirectoryStatus.T_DIRECTORY_STATUS;

namespace Tests
{
    public class PanesAndDialogsTests
    {
        static CDirectoryStatus Directory(CDirectoryStatuses List, string Name, S Status = S.NOT_VISITED)
        {
            var D = new CDirectoryStatus("http://127.0.0.1:1/" + Name, null, null);
            D.SetStatus(Status);
            List.AddDirectoryStatus(D);
            return D;
        }

        /// <summary>What the browser engine does while loading: raises the control's ProgressChanged.</summary>
        static void EngineProgress(SubmitPageControl Pane, int Current)
        {
            WebBrowser Browser = Pane.Controls.OfType<WebBrowser>().Single();
            typeof(WebBrowser).GetMethod("OnProgressChanged", Hidden)
                .Invoke(Browser, new object[] { new WebBrowserProgressChangedEventArgs(Current, 200) });
        }

        const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// What the engine does when the pane's page has loaded (set in Mono's own fields): the
        /// document is ready at the directory's address, then DocumentCompleted.
        /// </summary>
        static void EngineLoaded(SubmitPageControl Pane)
        {
            WebBrowser Browser = Pane.Controls.OfType<WebBrowser>().Single();
            typeof(WebBrowser).GetField("readyState", Hidden).SetValue(Browser, WebBrowserReadyState.Complete);
            typeof(WebBrowserBase).GetField("documentReady", Hidden).SetValue(Browser, true);
            typeof(WebBrowser).GetField("url", Hidden).SetValue(Browser, Pane.DirectoryStatus.URL);
            typeof(WebBrowser).GetMethod("OnDocumentCompleted", Hidden)
                .Invoke(Browser, new object[] { new WebBrowserDocumentCompletedEventArgs(new Uri(Pane.DirectoryStatus.URL)) });
        }

        /// <summary>Takes the engine from the pane's browser (Mono's own field), so its next navigation throws.</summary>
        static WebBrowser EngineGone(SubmitPageControl Pane)
        {
            WebBrowser Browser = Pane.Controls.OfType<WebBrowser>().Single();
            object Engine = typeof(WebBrowserBase).GetField("webHost", Hidden).GetValue(Browser);
            Engine.GetType().GetField("created", Hidden).SetValue(Engine, false);
            return Browser;
        }

        [Fact]
        public void SubmitListHandsOutDirectoriesAndTimesThemOut()
        {
            Ui.Run(() =>
            {
                var Statuses = new CDirectoryStatuses();
                CDirectoryStatus First = Directory(Statuses, "first"), Done = Directory(Statuses, "done", S.SUCCEEDED),
                    Second = Directory(Statuses, "second"), Third = Directory(Statuses, "third");
                var Panes = new List<SubmitPageControl> { new SubmitPageControl { PageLoadTimeoutSecs = 1 }, new SubmitPageControl { PageLoadTimeoutSecs = 1 } };
                var List = new CSubmitPageList(Panes);
                var Changes = new List<string>();
                var Progress = new List<float>();
                List.StateChanged += p => Changes.Add(p.Tag + " " + p.State + " " + p.DirectoryStatus.Status);
                List.PageLoadProgress += p => Progress.Add(p);
                List.SetDirectoryList(Statuses, new CConfig(new List<string> { "error" }, new List<string> { "captcha" }));
                var Form = new Form();
                Form.Controls.AddRange(Panes.ToArray());
                using (Form)
                {
                    Form.Show();
                    List.LoadNextDirectory();
                    Assert.Same(First, Panes[0].DirectoryStatus);
                    Assert.Same(Second, Panes[1].DirectoryStatus);
                    Assert.Null(List.FreePage);
                    Assert.True(List.AnyPagesLeft());

                    EngineProgress(Panes[0], 50);
                    EngineProgress(Panes[1], 20);
                    EngineProgress(Panes[1], 100);
                    List.ClearPageLoadProgress();
                    EngineProgress(Panes[0], 20);
                    Assert.Equal(new[] { 25f, 50f, 10f }, Progress);

                    Ui.Pump(() => Changes.Count == 4);
                    Assert.Equal(new[] { "0 LOADING NOT_VISITED", "1 LOADING NOT_VISITED", "0 LOAD_TIMED_OUT TIMED_OUT", "1 LOAD_TIMED_OUT TIMED_OUT" }, Changes);
                    Assert.True(Panes[0].Free() && Panes[1].Free());
                    List.Stop();

                    // Starts the free panes; no pane has a loaded page to give back.
                    Assert.Null(List.NextLoadingControl());
                    Assert.Same(Third, Panes[0].DirectoryStatus);
                    Assert.Same(Panes[1], List.FreePage);
                    Ui.Pump(() => Changes.Count == 6);
                    Assert.Equal(S.TIMED_OUT, Third.Status);
                    Assert.False(List.AnyPagesLeft());
                    Assert.Equal(S.SUCCEEDED, Done.Status);

                    // A pane whose navigation throws shows the new browser the pool's wrapper
                    // makes; its page loads with no field data given and the pane ends in LOADED.
                    CDirectoryStatus Fourth = Directory(Statuses, "fourth");
                    Fourth.PageFields = new CPageWithFields { FieldMappings = new CFieldMappings() };
                    Fourth.PageFields.FieldMappings.FieldMappings.Add(new CFieldMapping { FieldType = CFieldMapping.T_FIELD_TYPE.CHECKBOX, HTMLFieldName = "agree", DataFieldName = "AGREE" });
                    WebBrowser Gone = EngineGone(Panes[0]);
                    List.LoadNextDirectory();
                    Assert.Same(Fourth, Panes[0].DirectoryStatus);
                    Assert.NotSame(Gone, Panes[0].Controls.OfType<WebBrowser>().Single());
                    EngineLoaded(Panes[0]);
                    Assert.Equal("0 LOADED NOT_VISITED", Changes.Last());
                    Assert.Same(Panes[0], List.NextLoadingControl());
                }
            });
        }

        [Fact]
        public void BrowserPoolHandsOutOldestFirstAndTakesBrowsersBack()
        {
            Ui.Run(() =>
            {
                var Pool = new CWebBrowserPool(2);
                CWebBrowserPool.T_BROWSER A = Pool.FreeBrowser(), B = Pool.FreeBrowser();
                Assert.NotNull(A);
                Assert.NotSame(A, B);
                Assert.Null(Pool.FreeBrowser());
                A.Directory = new CDirectoryStatus("http://Dir.example/add", null, null);
                B.Directory = new CDirectoryStatus("http://other.example/", null, null);
                Assert.True(Pool.URLBeingLoaded("http://dir.example/add"));
                Assert.False(Pool.URLBeingLoaded("http://third.example/"));
                Pool.ReleaseBrowser(A);
                Assert.False(Pool.URLBeingLoaded("http://dir.example/add"));
                Assert.Same(A, Pool.FreeBrowser());
                Assert.Same(B, Pool.UsedBrowser());
                Assert.Same(A, Pool.UsedBrowser());
                Assert.Null(Pool.UsedBrowser());
                Assert.Null(Pool.FreeBrowser());
                Pool.ReleaseBrowser(B);
                Assert.Same(B, Pool.FreeBrowser());
            });
        }

        [Fact]
        public void FormFillingHelpersWorkWithoutAPage()
        {
            Assert.True(CFillForm.StringBeginsWith("Category", "Cat"));
            Assert.True(CFillForm.StringBeginsWith("Category", ""));
            Assert.False(CFillForm.StringBeginsWith("Category", "cat"));
            Assert.False(CFillForm.StringBeginsWith("Cat", "Category"));
        }

        [Fact]
        public void WebUpdateDialogRunsItsSubscriberAndReports()
        {
            Ui.Run(() =>
            {
                var Directories = new List<CDirectoryStatus> { new CDirectoryStatus("http://a/", null, null), new CDirectoryStatus("http://b/", null, null), new CDirectoryStatus("http://c/", null, null) };
                var Dialog = new FormWebUpdateHandler(Directories);
                List<CDirectoryStatus> Given = null;
                string CountDuring = null;
                bool OkDuring = true;
                Dialog.UpdatesFromWeb += (f, List) =>
                {
                    Given = List;
                    CountDuring = Ui.Field<Label>(f, "lblNumDirectories").Text;
                    OkDuring = Ui.Field<Button>(f, "btnOk").Enabled;
                    f.NumNew = 2;
                    f.NumUpdates = 1;
                    f.NumObsolete = 4;
                };
                Dialog.Shown += (s, e) => Dialog.BeginInvoke(new Action(() => Ui.Field<Button>(Dialog, "btnOk").PerformClick()));
                using (Dialog)
                {
                    List<string> Boxes = Ui.AnswerMessageBoxes(() => Assert.Equal(DialogResult.OK, Dialog.ShowDialog()));
                    Assert.Equal(new[] { "Web Update complete" }, Boxes);
                    Assert.Same(Directories, Given);
                    Assert.Equal("3", CountDuring);
                    Assert.False(OkDuring);
                    Assert.Equal(new[] { "2", "1", "4" }, new[] { "lblNumUpdates", "lblNumNew", "lblNumObsolete" }.Select(n => Ui.Field<Label>(Dialog, n).Text));
                    Assert.True(Ui.Field<Button>(Dialog, "btnOk").Enabled);
                }
            });
        }

        [Fact]
        public void CustomDirectoriesDialogPassesItsArgumentsAndEnablesOk()
        {
            Ui.Run(() =>
            {
                var Fast = new List<T_URL_INFO> { new T_URL_INFO { URL = "http://fast/", PR = 3 } };
                var Good = new List<T_URL_INFO>();
                var Slow = new List<T_URL_INFO> { new T_URL_INFO { URL = "http://slow/", PR = 0 } };
                var Categories = new XmlConfig(System.IO.Path.GetTempFileName() + ".xml") { AutoSave = false };
                object[] Given = null;
                bool OkDuring = true;
                var Dialog = new FormAddCustomDirectoriesHandler(Fast, Good, Slow, Categories, "arts.html", true, "misc.html", false);
                Dialog.AddCustomDirectories += (f, a, b, c, d, e, g, h, i) =>
                {
                    Given = new object[] { a, b, c, d, e, g, h, i };
                    OkDuring = Ui.Field<Button>(f, "btnOK").Enabled;
                    f.NumFast = 1;
                    f.NumGoodChance = 0;
                    f.NumSlow = 7;
                };
                Dialog.Shown += (s, e) => Dialog.BeginInvoke(new Action(() => Ui.Field<Button>(Dialog, "btnOK").PerformClick()));
                using (Dialog)
                {
                    // The message text is a hidden string (see the README), so the test checks only that one box came up.
                    Assert.Single(Ui.AnswerMessageBoxes(() => Assert.Equal(DialogResult.OK, Dialog.ShowDialog())));
                    Assert.Equal(new object[] { Fast, Good, Slow, Categories, "arts.html", true, "misc.html", false }, Given);
                    Assert.False(OkDuring);
                    Assert.Equal(new[] { "1", "0", "7" }, new[] { "lblFastNum", "lblGoodChanceNum", "lblSlowNum" }.Select(n => Ui.Field<Label>(Dialog, n).Text));
                }

                var Bare = new FormAddCustomDirectoriesHandler(Fast, Good, Slow, Categories, "", false, "", false);
                using (Bare)
                {
                    Assert.Empty(Ui.AnswerMessageBoxes(() => { Bare.Show(); Ui.Pump(); }));
                    Assert.True(Ui.Field<Button>(Bare, "btnOK").Enabled);
                }
            });
        }
    }
}
