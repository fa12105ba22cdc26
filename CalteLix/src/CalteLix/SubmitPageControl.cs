/*
 * One submission pane: a pooled browser (CWebBrowserPool.T_BROWSER) docked in a user control.
 * StartSubmit loads a directory's page under a load timer; once it has loaded, the form is filled
 * from GetFieldData's values through CFillForm (when it gives any) and the pane waits in LOADED
 * for the submission.
 * The navigation that follows is the submission: it runs under a submit timer and the reply is
 * judged with SubmissionOK. Every change of state raises StateChanged, and load progress goes out
 * through PageLoadProgress.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CalteLix
{
    public class SubmitPageControl : UserControl
    {
        public enum T_STATE
        {
            FREE,
            LOADING,
            LOADED,
            LOAD_TIMED_OUT,
            LOAD_INVALID_PAGE,
            SUBMITTING,
            SUBMIT_TIMED_OUT,
            SUBMIT_FAILED,
            SUBMIT_SUCCEEDED
        }

        public delegate void StateChangedHandler(SubmitPageControl PageControl);
        public delegate CFieldData GetFieldDataHandler();
        public delegate void PageLoadProgressHandler(float Percent);
        public event StateChangedHandler StateChanged;
        public event GetFieldDataHandler GetFieldData;
        public event PageLoadProgressHandler PageLoadProgress;

        private CWebBrowserPool.T_BROWSER m_Browser = new CWebBrowserPool.T_BROWSER();
        private Timer m_LoadTimer = new Timer();
        private Timer m_SubmitTimer = new Timer();
        private CDirectoryStatus m_DirectoryStatus;
        private CConfig m_Config;
        private T_STATE m_State = T_STATE.FREE;
        private string m_ExponentMessage = "";
        private int m_PageLoadTimeoutSecs = 60;
        private int m_SubmitTimeoutSecs = 60;

        public SubmitPageControl()
        {
            ShowBrowser();
            m_Browser.BrowserLoaded += new CWebBrowserPool.T_BROWSER.BrowserLoadedHandler(BrowserLoaded);
            m_Browser.Submitting += new CWebBrowserPool.T_BROWSER.BrowserLoadedHandler(BrowserSubmitting);
            m_Browser.Submitted += new CWebBrowserPool.T_BROWSER.BrowserLoadedHandler(BrowserSubmitted);
            m_Browser.ProgressChanged += new CWebBrowserPool.T_BROWSER.ProgressChangedHandler(BrowserProgressChanged);
            m_LoadTimer.Tick += new EventHandler(LoadTimedOut);
            m_SubmitTimer.Tick += new EventHandler(SubmitTimedOut);
        }

        public CDirectoryStatus DirectoryStatus { get { return m_DirectoryStatus; } }
        public T_STATE State { get { return m_State; } }
        /// <summary>Why the last submission failed.</summary>
        public string ExponentMessage { get { return m_ExponentMessage; } }
        /// <summary>Seconds a page may take to load before LOAD_TIMED_OUT.</summary>
        public int PageLoadTimeoutSecs { get { return m_PageLoadTimeoutSecs; } set { m_PageLoadTimeoutSecs = value; } }
        /// <summary>Seconds a submission may take before SUBMIT_TIMED_OUT.</summary>
        public int SubmitTimeoutSecs { get { return m_SubmitTimeoutSecs; } set { m_SubmitTimeoutSecs = value; } }

        /// <summary>True when no directory is in work: nothing started yet, or the last one ended.</summary>
        public bool Free()
        {
            return m_State != T_STATE.LOADING && m_State != T_STATE.LOADED && m_State != T_STATE.SUBMITTING;
        }

        public void StartSubmit(CDirectoryStatus Status, CConfig Config)
        {
            m_DirectoryStatus = Status;
            m_Config = Config;
            m_ExponentMessage = "";
            SetState(T_STATE.LOADING);
            m_Browser.Navigate(Status);
            ShowBrowser();
            StartTimer(m_LoadTimer, m_PageLoadTimeoutSecs);
        }

        /// <summary>
        /// Docks the browser that T_BROWSER holds, which is a new one when a navigation threw and
        /// the old one was disposed.
        /// </summary>
        private void ShowBrowser()
        {
            if (m_Browser.Browser.Parent != this)
            {
                m_Browser.Browser.Dock = DockStyle.Fill;
                Controls.Add(m_Browser.Browser);
            }
        }

        public void StopNavigate()
        {
            m_Browser.Stop();
        }

        private static void StartTimer(Timer TheTimer, int Seconds)
        {
            TheTimer.Stop();
            TheTimer.Interval = Math.Max(1, Seconds) * 1000;
            TheTimer.Start();
        }

        private void SetState(T_STATE State)
        {
            m_State = State;
            if (StateChanged != null)
            {
                StateChanged(this);
            }
        }

        /// <summary>
        /// A page that no longer exists leaves no document, or the browser's own error page (a
        /// res: address); any other page gets its form filled.
        /// </summary>
        private void BrowserLoaded(object sender)
        {
            m_LoadTimer.Stop();
            WebBrowser Browser = m_Browser.Browser;
            if (Browser.Document == null || Browser.Url == null || Browser.Url.Scheme == "res")
            {
                SetState(T_STATE.LOAD_INVALID_PAGE);
                return;
            }
            CFieldData Data = (GetFieldData != null) ? GetFieldData() : null;
            // A pane given no field data has nothing to fill: the page stays as it loaded.
            if (Data != null)
            {
                List<CComboChoice> CategoryChoices, PossibleCategoryChoices;
                new CFillForm(Data, Browser, m_DirectoryStatus.PageFields).FillFields(out CategoryChoices, out PossibleCategoryChoices);
            }
            SetState(T_STATE.LOADED);
        }

        private void BrowserSubmitting(object sender)
        {
            SetState(T_STATE.SUBMITTING);
            StartTimer(m_SubmitTimer, m_SubmitTimeoutSecs);
        }

        private void BrowserSubmitted(object sender)
        {
            m_SubmitTimer.Stop();
            if (m_Browser.SubmissionOK(m_Config))
            {
                SetState(T_STATE.SUBMIT_SUCCEEDED);
                return;
            }
            m_ExponentMessage = "The reply page shows an error or a stop-submit word";
            SetState(T_STATE.SUBMIT_FAILED);
        }

        private void BrowserProgressChanged(object sender, int PercentLoaded)
        {
            if (PageLoadProgress != null)
            {
                PageLoadProgress(PercentLoaded);
            }
        }

        private void LoadTimedOut(object sender, EventArgs e)
        {
            m_LoadTimer.Stop();
            if (m_State == T_STATE.LOADING)
            {
                m_Browser.Stop();
                SetState(T_STATE.LOAD_TIMED_OUT);
            }
        }

        private void SubmitTimedOut(object sender, EventArgs e)
        {
            m_SubmitTimer.Stop();
            if (m_State == T_STATE.SUBMITTING)
            {
                m_Browser.Stop();
                SetState(T_STATE.SUBMIT_TIMED_OUT);
            }
        }
    }
}
