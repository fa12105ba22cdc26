/*
 * Keeps a fixed set of embedded WebBrowser controls, hands them out and takes them back, and wraps
 * each one in T_BROWSER, which tracks whether its page has finished loading and whether a later
 * navigation is a form submission. A caller takes a browser with FreeBrowser, calls Navigate with
 * a directory, then listens to BrowserLoaded for the first complete page and to Submitting and
 * Submitted for the navigation that follows. ProgressChanged reports load progress as a
 * percentage. URLBeingLoaded lets a caller avoid loading the same directory in two browsers at
 * once.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Core;

namespace CalteLix
{
	public class CWebBrowserPool
	{
		/// <summary>
		/// Wraps one WebBrowser together with the directory it shows; m_BrowserLoaded and
		/// m_Submitting form a small state machine driven by the control's Navigating and
		/// DocumentCompleted events.
		/// </summary>
		public class T_BROWSER
		{
			public delegate void BrowserLoadedHandler(object sender);
			private CDirectoryStatus m_Directory;
			private WebBrowser m_Browser = new WebBrowser();
			/// <summary>
			/// True once the current page has fully completed; cleared by Navigate and by any
			/// navigation that starts after that.
			/// </summary>
			private bool m_BrowserLoaded;
			/// <summary>
			/// Set when a navigation starts from an already loaded page; cleared once the resulting
			/// page completes or Navigate is called again.
			/// </summary>
			private bool m_Submitting;
			private void BrowserProgressChanged(object sender, WebBrowserProgressChangedEventArgs e)
			{
				if (this.ProgressChanged != null)
				{
					// Converts the control's raw progress into a percentage: CurrentProgress 50 of
					// MaximumProgress 200 gives 50 * 100 / 200 = 25. The value is computed in
					// float and the cast truncates it toward zero.
					this.ProgressChanged(this, (int)(e.CurrentProgress * 100f / e.MaximumProgress));
				}
			}
			private void NewWindowHandler(object sender, System.ComponentModel.CancelEventArgs e)
			{
				// Cancels every request to open a new window, so no separate browser window is
				// opened from a pooled control.
				e.Cancel = true;
			}
			public T_BROWSER()
			{
				// Script errors on directory pages are suppressed so that no error dialog holds up
				// the load.
				this.m_Browser.ScriptErrorsSuppressed = true;
			}
			public event BrowserLoadedHandler BrowserLoaded;
			public event BrowserLoadedHandler Submitted;
			public event BrowserLoadedHandler Submitting;
			public delegate void ProgressChangedHandler(object sender, int PercentLoaded);
			public event ProgressChangedHandler ProgressChanged;
			public CDirectoryStatus Directory
			{
				get
				{
					return this.m_Directory;
				}
				set
				{
					this.m_Directory = value;
				}
			}
			public WebBrowser Browser
			{
				get
				{
					return this.m_Browser;
				}
				set
				{
					this.m_Browser = value;
				}
			}
			public bool Complete
			{
				get
				{
					return this.m_BrowserLoaded;
				}
			}
			public bool IsSubmitting
			{
				get
				{
					return this.m_Submitting;
				}
			}
			/// <summary>
			/// Starts loading the directory's URL and resets both flags, so the first completed
			/// page raises BrowserLoaded rather than Submitted.
			/// </summary>
			public void Navigate(CDirectoryStatus Directory)
			{
				this.m_Directory = Directory;
				this.m_BrowserLoaded = false;
				this.m_Submitting = false;
				// Handlers are detached before navigating and attached again afterwards, so a
				// browser reused from the pool never holds two subscriptions to the same handler,
				// which would raise each event twice.
				this.m_Browser.DocumentCompleted -= new WebBrowserDocumentCompletedEventHandler(this.DocumentCompletedHandler);
				this.m_Browser.Navigating -= new WebBrowserNavigatingEventHandler(this.NavigatingHandler);
				this.m_Browser.NewWindow -= new System.ComponentModel.CancelEventHandler(this.NewWindowHandler);
				this.m_Browser.ProgressChanged -= new WebBrowserProgressChangedEventHandler(this.BrowserProgressChanged);
				try
				{
					this.m_Browser.Navigate(this.m_Directory.URL);
				}
				catch (System.Exception)
				{
					// If the control throws on Navigate, it is disposed and replaced with a fresh
					// WebBrowser set up the same way; a second failure is not caught and reaches
					// the caller. The handlers below are then attached to whichever control is
					// current.
					this.m_Browser.Dispose();
					this.m_Browser = new WebBrowser();
					this.m_Browser.ScriptErrorsSuppressed = true;
					this.m_Browser.Navigate(this.m_Directory.URL);
				}
				this.m_Browser.NewWindow += new System.ComponentModel.CancelEventHandler(this.NewWindowHandler);
				this.m_Browser.Navigating += new WebBrowserNavigatingEventHandler(this.NavigatingHandler);
				this.m_Browser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.DocumentCompletedHandler);
				this.m_Browser.ProgressChanged += new WebBrowserProgressChangedEventHandler(this.BrowserProgressChanged);
			}
			/// <summary>
			/// Returns true only when the text is non-empty and contains the fixed error marker;
			/// null or "" give false.
			/// </summary>
			private bool HasStandardError(string PageHTML)
			{
				bool hasError = false;
				if (PageHTML != null)
				{
					if (PageHTML != "")
					{
						int errorIndex = PageHTML.IndexOf(EmbeddedData.sm(544));
						if (errorIndex != -1)
						{
							hasError = true;
						}
					}
				}
				return hasError;
			}
			/// <summary>
			/// Returns true when the page contains any configured stop word. PageHTML must not be
			/// null. Because SubmissionOK passes lowercased text, only lowercase stop words can
			/// match.
			/// </summary>
			private bool HasStandardError(CConfig Config, string PageHTML)
			{
				List<string> stopSubmitWords = Config.GetStopSubmitWords();
				foreach (string stopWord in stopSubmitWords)
				{
					if (PageHTML.Contains(stopWord))
					{
						return true;
					}
				}
				return false;
			}
			/// <summary>
			/// Judges the page shown after a submission. If any configured captcha string appears,
			/// the result is true without checking for errors; otherwise it is true only when
			/// neither a stop word nor the fixed error marker appears. Example: no captcha string
			/// but a stop word gives false; a captcha string plus a stop word gives true.
			/// </summary>
			public bool SubmissionOK(CConfig Config)
			{
				// The page text is lowercased, so the configured captcha strings must also be
				// lowercase to match.
				string pageText = this.m_Browser.DocumentText.ToLower();
				List<string> captchaStrings = Config.GetCaptchaStrings();
				bool submissionOK = false;
				foreach (string captchaString in captchaStrings)
				{
					if (pageText.Contains(captchaString))
					{
						submissionOK = true;
					}
				}
				if (!submissionOK)
				{
					if (!this.HasStandardError(Config, pageText))
					{
						if (!this.HasStandardError(pageText))
						{
							submissionOK = true;
						}
					}
				}
				return submissionOK;
			}
			/// <summary>
			/// Exceptions from stopping the control are swallowed, so Stop can be called on a
			/// browser in any state.
			/// </summary>
			public void Stop()
			{
				try
				{
					this.m_Browser.Stop();
				}
				catch (System.Exception)
				{
				}
			}
			/// <summary>
			/// A navigation that begins after a page has fully loaded is treated as the form
			/// submission: the loaded flag drops and Submitting is raised. The navigation started
			/// by Navigate never counts, because Navigate clears m_BrowserLoaded first.
			/// </summary>
			private void NavigatingHandler(object sender, WebBrowserNavigatingEventArgs e)
			{
				if (this.m_BrowserLoaded)
				{
					this.m_BrowserLoaded = false;
					this.m_Submitting = true;
					if (this.Submitting != null)
					{
						this.Submitting(this);
					}
				}
			}
			private void DocumentCompletedHandler(object sender, WebBrowserDocumentCompletedEventArgs e)
			{
				// DocumentCompleted can be raised once per frame; acting only when the control's
				// ReadyState is Complete makes the flags change and the events fire once for the
				// whole page.
				if (this.m_Browser.ReadyState == WebBrowserReadyState.Complete)
				{
					this.m_BrowserLoaded = true;
					if (this.m_Submitting)
					{
						if (this.Submitted != null)
						{
							this.Submitted(this);
						}
					}
					else
					{
						if (this.BrowserLoaded != null)
						{
							this.BrowserLoaded(this);
						}
					}
					// Cleared after either event is raised, so a later navigation away from this
					// page is treated by NavigatingHandler as a new submission.
					this.m_Submitting = false;
				}
			}
		}
		/// <summary>
		/// While callers use only FreeBrowser and ReleaseBrowser, each pooled browser sits in
		/// exactly one of these two lists; UsedBrowser takes one out of both.
		/// </summary>
		private List<CWebBrowserPool.T_BROWSER> m_BrowsersInUse = new List<CWebBrowserPool.T_BROWSER>();
		private List<CWebBrowserPool.T_BROWSER> m_BrowsersFree = new List<CWebBrowserPool.T_BROWSER>();
		/// <summary>
		/// Creates all browsers up front; a NumBrowsers of zero or less leaves the pool empty, so
		/// FreeBrowser returns null.
		/// </summary>
		public CWebBrowserPool(int NumBrowsers)
		{
			for (int i = 0; i < NumBrowsers; i++)
			{
				CWebBrowserPool.T_BROWSER item = new CWebBrowserPool.T_BROWSER();
				this.m_BrowsersFree.Add(item);
			}
		}
		/// <summary>
		/// Does not check membership, so releasing the same browser twice puts it in the free list
		/// twice.
		/// </summary>
		public void ReleaseBrowser(CWebBrowserPool.T_BROWSER Browser)
		{
			this.m_BrowsersFree.Add(Browser);
			this.m_BrowsersInUse.Remove(Browser);
		}
		/// <summary>
		/// Hands out the oldest free browser and records it as in use; returns null when all are
		/// taken.
		/// </summary>
		public CWebBrowserPool.T_BROWSER FreeBrowser()
		{
			if (this.m_BrowsersFree.Count > 0)
			{
				CWebBrowserPool.T_BROWSER result = this.m_BrowsersFree[0];
				this.m_BrowsersFree.RemoveAt(0);
				this.m_BrowsersInUse.Add(result);
				return result;
			}
			return null;
		}
		/// <summary>
		/// Removes and returns the oldest in-use browser without adding it to the free list;
		/// passing it to ReleaseBrowser returns it to circulation. Returns null when none is in
		/// use.
		/// </summary>
		public CWebBrowserPool.T_BROWSER UsedBrowser()
		{
			if (this.m_BrowsersInUse.Count > 0)
			{
				CWebBrowserPool.T_BROWSER result = this.m_BrowsersInUse[0];
				this.m_BrowsersInUse.RemoveAt(0);
				return result;
			}
			return null;
		}
		/// <summary>
		/// Only the stored URL is lowercased, so URL must already be lowercase to match. Every
		/// in-use browser must have a Directory set, because its URL is read without a null
		/// check.
		/// </summary>
		public bool URLBeingLoaded(string URL)
		{
			foreach (CWebBrowserPool.T_BROWSER inUse in this.m_BrowsersInUse)
			{
				if (inUse.Directory.URL.ToLower().Equals(URL))
				{
					return true;
				}
			}
			return false;
		}
	}
}
