/*
 * Checks directories one after another on a BackgroundWorker thread. It asks its NextURL handler
 * for each URL, loads the page through PageChecker.PageFound with a PageChecker built on the
 * page's field mappings, and sorts the result into a T_DIRECTORY_CONDITION. Each result goes out
 * through DirectoryCondition along with the tag the NextURL handler supplied and, when enabled, a
 * page rank. Both events are raised on the worker thread, so handlers that touch Windows Forms
 * controls must marshal to the UI thread. The option flags are read again for each URL.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using Core;

namespace CalteLix
{
	public class FastDirectoryChecker
	{
		/// <summary>
		/// FOUND_FAST is a free form whose category list can be filled automatically,
		/// FOUND_SEMI_AUTO is a free form without such a list, and PAID_RECIPROCAL is a form that
		/// is not free, all as decided in WorkerFunc from PageFound's flags.
		/// </summary>
		public enum T_DIRECTORY_CONDITION
		{
			NOT_FOUND,
			FOUND_NOT_FAST,
			FOUND_SEMI_AUTO,
			FOUND_FAST,
			FOUND_PAGE_TRUNCATED,
			PAID_RECIPROCAL,
			NOT_SUPPORTED_DOMAIN_TYPE,
			BAD_CATEGORY
		}
		public delegate void DirectoryConditionHandler(FastDirectoryChecker TheChecker, FastDirectoryChecker.T_DIRECTORY_CONDITION Condition, string URL, int PR, bool HasCaptcha, object Tag);
		/// <summary>
		/// The handler fills URL with the next directory and Tag with any caller object; an empty
		/// or null URL tells the worker to stop.
		/// </summary>
		public delegate void NextURLHandler(FastDirectoryChecker TheChecker, out string URL, out object Tag);
		public event DirectoryConditionHandler DirectoryCondition;
		public event NextURLHandler NextURL;
		private int m_ID = -1;
		private string m_Log = "";
		private WebClient m_WebClient = new WebClient();
		private BrowserSession m_BrowserSession = new BrowserSession();
		private bool m_FindPageRankForFastDirs;
		private bool m_FindPageRankForSlowDirs;
		private static int NumPictures;
		private bool m_CaptureCaptchas;
		private bool m_UpdatePR;
		private PageChecker m_PageChecker;
		/// <summary>
		/// Written by each NextURL call on the worker thread and passed back unchanged in the
		/// DirectoryCondition for that URL.
		/// </summary>
		private object m_Tag;
		private CPageWithFields m_PageFields;
		private CFillForm m_FillForm;
		private BackgroundWorker m_Worker;
		private bool m_CheckDomainTypesAndCategories;
		public int ID
		{
			get
			{
				return this.m_ID;
			}
		}
		/// <summary>
		/// PageFields must not be null, because its FieldMappings build the PageChecker. Page-rank
		/// lookup starts off (UpdatePR false) and CaptureCaptchas starts on.
		/// </summary>
		public FastDirectoryChecker(CPageWithFields PageFields, int TheID, bool CheckPRForFastDirs, bool CheckPRForSlowDirs)
		{
			this.m_ID = TheID;
			this.m_FindPageRankForFastDirs = CheckPRForFastDirs;
			this.m_FindPageRankForSlowDirs = CheckPRForSlowDirs;
			this.UpdatePR = false;
			this.m_PageFields = PageFields;
			this.m_Worker = new BackgroundWorker();
			this.m_Worker.WorkerSupportsCancellation = true;
			this.m_Worker.DoWork += new DoWorkEventHandler(this.WorkerFunc);
			this.m_PageChecker = new PageChecker(this.m_PageFields.FieldMappings);
			this.CaptureCaptchas = true;
		}
		private void GetScreenCapture(string SourceFilePath, string URL)
		{
			if (this.CaptureCaptchas)
			{
				if (URL.Contains(EmbeddedData.sm(311)))
				{
					try
					{
						URL = SourceFilePath + URL;
						HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(URL);
						this.m_BrowserSession.AddCookiesTo(httpWebRequest);
						HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
						if (httpWebResponse.StatusCode == HttpStatusCode.OK)
						{
							using (Stream responseStream = httpWebResponse.GetResponseStream())
							{
								using (StreamReader streamReader = new StreamReader(responseStream))
								{
									Image.FromStream(responseStream);
									streamReader.Close();
									lock (this)
									{
										FastDirectoryChecker.NumPictures++;
									}
								}
								responseStream.Close();
							}
						}
						httpWebResponse.Close();
					}
					catch (System.Exception)
					{
					}
				}
			}
		}
		/// <summary>
		/// A rank is looked up only when UpdatePR is on and the condition is FOUND_FAST with fast
		/// lookup enabled, or FOUND_NOT_FAST with slow lookup enabled; every other case reports 0,
		/// as does a negative lookup result. Example: with UpdatePR on, PAID_RECIPROCAL keeps pR at
		/// 0 but still pauses. Nothing is computed when no handler is attached.
		/// </summary>
		private void DoDirectoryConditionCallback(FastDirectoryChecker.T_DIRECTORY_CONDITION Condition, string URL, bool HasCaptcha)
		{
			if (this.DirectoryCondition != null)
			{
				int pR = 0;
				if (this.UpdatePR && Condition != FastDirectoryChecker.T_DIRECTORY_CONDITION.NOT_FOUND)
				{
					if (Condition == FastDirectoryChecker.T_DIRECTORY_CONDITION.FOUND_FAST && this.m_FindPageRankForFastDirs || (Condition == FastDirectoryChecker.T_DIRECTORY_CONDITION.FOUND_NOT_FAST && this.m_FindPageRankForSlowDirs))
					{
						string domainName = TorbeTor.CUtilities.DomainName(URL);
						// The domain gets the same fixed prefix that WorkerFunc puts on URLs.
						domainName = EmbeddedData.sm(314) + domainName;
						pR = SEOPowerMain.GetPageRank(domainName);
						if (pR < 0)
						{
							pR = 0;
						}
					}
					// The 1500 ms pause happens for every condition except NOT_FOUND while
					// UpdatePR is on, whether or not a rank was fetched. It blocks the worker
					// thread, not the UI.
					Thread.Sleep(1500);
				}
				this.DirectoryCondition(this, Condition, URL, pR, HasCaptcha, this.m_Tag);
			}
		}
		public bool CaptureCaptchas
		{
			get
			{
				return this.m_CaptureCaptchas;
			}
			set
			{
				this.m_CaptureCaptchas = value;
			}
		}
		public bool UpdatePR
		{
			get
			{
				return this.m_UpdatePR;
			}
			set
			{
				this.m_UpdatePR = value;
			}
		}
		/// <summary>
		/// Runs WorkerFunc on a thread-pool thread; calling Go again while the worker is still busy
		/// makes BackgroundWorker throw InvalidOperationException.
		/// </summary>
		public void Go()
		{
			this.m_Worker.RunWorkerAsync();
		}
		public bool CheckDomainTypesAndCategories
		{
			get
			{
				return this.m_CheckDomainTypesAndCategories;
			}
			set
			{
				this.m_CheckDomainTypesAndCategories = value;
			}
		}
		/// <summary>
		/// True when the domain part of the URL ends with any of the fixed suffixes; a domain that
		/// matches none is reported as NOT_SUPPORTED_DOMAIN_TYPE.
		/// </summary>
		private static bool IsSupportedDomainType(string DirectoryURL)
		{
			string domainNameFromURL = TorbeTor.CUtilities.DomainName(DirectoryURL);
			if (!domainNameFromURL.EndsWith(EmbeddedData.sm(375)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(952)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(954)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(956)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(959)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(962)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(964)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(966)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(968)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(970)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(973)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(976)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(978)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(980)) && !domainNameFromURL.EndsWith(EmbeddedData.sm(982)))
			{
				return false;
			}
			return true;
		}
		/// <summary>
		/// Reads the option list of the category field through m_BrowserSession, so it is called
		/// only right after PageFound has used that session. Returns true if any lowercased
		/// option name equals one of three fixed names.
		/// </summary>
		private bool HasBadCategory()
		{
			List<SelectValues.Entry> listBoxEntries = PageChecker.CategoryChoices(this.m_BrowserSession, this.m_PageChecker.FieldMappings);
			foreach (SelectValues.Entry entry in listBoxEntries)
			{
				string categoryName = entry.Label.ToLower();
				if (categoryName.Equals(EmbeddedData.sm(850)) || categoryName.Equals(EmbeddedData.sm(858)) || categoryName.Equals(EmbeddedData.sm(875)))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// The loop ends only by returning, when NextURL has no handler or yields an empty URL. An
		/// exception in one iteration, including one caused by a null URL from the handler, is
		/// swallowed and the loop asks for the next URL.
		/// </summary>
		private void WorkerFunc(object sender, DoWorkEventArgs e)
		{
			while (!e.Cancel)
			{
				try
				{
					if (this.NextURL == null)
					{
						return;
					}
					string directoryURLIn;
					this.NextURL(this, out directoryURLIn, out this.m_Tag);
					if (string.IsNullOrEmpty(directoryURLIn))
					{
						return;
					}
					// URLs that lack the fixed prefix get it prepended, so the domain check,
					// PageChecker.PageFound and the reported URL all see the same form.
					if (!directoryURLIn.StartsWith(EmbeddedData.sm(314)))
					{
						directoryURLIn = EmbeddedData.sm(314) + directoryURLIn;
					}
					// The domain check runs before any page is loaded, so an unsupported domain
					// costs no request.
					if (this.m_CheckDomainTypesAndCategories && !FastDirectoryChecker.IsSupportedDomainType(directoryURLIn))
					{
						this.DoDirectoryConditionCallback(FastDirectoryChecker.T_DIRECTORY_CONDITION.NOT_SUPPORTED_DOMAIN_TYPE, directoryURLIn, false);
						continue;
					}
					bool isSubmitPage;
					bool isFree;
					bool hasCaptcha;
					bool semiAuto;
					bool pageTruncated;
					bool hasCategoryField;
					string captchaURL;
					// PageFound reports through out flags whether the page was reached,
					// whether a submission form was found, whether it is free, whether it has
					// a captcha, whether the page was cut short and whether it has a category
					// list to choose from.
					bool pageFound = PageChecker.PageFound(this.m_BrowserSession, this.m_PageChecker, directoryURLIn, out isSubmitPage, out isFree, out hasCaptcha, out semiAuto, out pageTruncated, out captchaURL, out hasCategoryField);
					if (!pageFound)
					{
						this.DoDirectoryConditionCallback(FastDirectoryChecker.T_DIRECTORY_CONDITION.NOT_FOUND, directoryURLIn, false);
					}
					else
					{
						// Decision order for a found form: not free gives PAID_RECIPROCAL; free
						// without a category list gives FOUND_SEMI_AUTO; free with one gives
						// BAD_CATEGORY when the category check is on and matches, and FOUND_FAST
						// otherwise.
						if (isSubmitPage)
						{
							if (isFree)
							{
								if (hasCategoryField)
								{
									bool badCategory = false;
									if (this.m_CheckDomainTypesAndCategories && this.HasBadCategory())
									{
										badCategory = true;
									}
									if (badCategory)
									{
										this.DoDirectoryConditionCallback(FastDirectoryChecker.T_DIRECTORY_CONDITION.BAD_CATEGORY, directoryURLIn, hasCaptcha);
									}
									else
									{
										this.DoDirectoryConditionCallback(FastDirectoryChecker.T_DIRECTORY_CONDITION.FOUND_FAST, directoryURLIn, hasCaptcha);
									}
								}
								else
								{
									this.DoDirectoryConditionCallback(FastDirectoryChecker.T_DIRECTORY_CONDITION.FOUND_SEMI_AUTO, directoryURLIn, hasCaptcha);
								}
							}
							else
							{
								this.DoDirectoryConditionCallback(FastDirectoryChecker.T_DIRECTORY_CONDITION.PAID_RECIPROCAL, directoryURLIn, hasCaptcha);
							}
						}
						else
						{
							// With no form on the page, the PageChecker may derive another URL
							// from it; an empty result means FOUND_NOT_FAST straight away.
							string otherDirectoryURL = this.m_PageChecker.DirectorySubmitPageURL(directoryURLIn);
							if (otherDirectoryURL == "")
							{
								this.DoDirectoryConditionCallback(FastDirectoryChecker.T_DIRECTORY_CONDITION.FOUND_NOT_FAST, directoryURLIn, false);
							}
							else
							{
								// The second load overwrites all the flags. If it finds a form,
								// the result is reported under the other URL and no category check
								// is made; otherwise the original URL is reported as
								// FOUND_PAGE_TRUNCATED when the second page was cut short, and as
								// FOUND_NOT_FAST otherwise.
								pageFound = PageChecker.PageFound(this.m_BrowserSession, this.m_PageChecker, otherDirectoryURL, out isSubmitPage, out isFree, out hasCaptcha, out semiAuto, out pageTruncated, out captchaURL, out hasCategoryField);
								if (pageFound && isSubmitPage)
								{
									if (isFree)
									{
										if (hasCategoryField)
										{
											this.DoDirectoryConditionCallback(FastDirectoryChecker.T_DIRECTORY_CONDITION.FOUND_FAST, otherDirectoryURL, hasCaptcha);
										}
										else
										{
											this.DoDirectoryConditionCallback(FastDirectoryChecker.T_DIRECTORY_CONDITION.FOUND_SEMI_AUTO, otherDirectoryURL, hasCaptcha);
										}
									}
									else
									{
										this.DoDirectoryConditionCallback(FastDirectoryChecker.T_DIRECTORY_CONDITION.PAID_RECIPROCAL, otherDirectoryURL, hasCaptcha);
									}
								}
								else
								{
									if (pageTruncated)
									{
										this.DoDirectoryConditionCallback(FastDirectoryChecker.T_DIRECTORY_CONDITION.FOUND_PAGE_TRUNCATED, directoryURLIn, false);
									}
									else
									{
										this.DoDirectoryConditionCallback(FastDirectoryChecker.T_DIRECTORY_CONDITION.FOUND_NOT_FAST, directoryURLIn, false);
									}
								}
							}
						}
					}
				}
				catch (System.Exception)
				{
				}
			}
		}
	}
}
