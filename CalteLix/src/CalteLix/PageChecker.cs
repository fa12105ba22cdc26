/*
 * Examines a fetched page's HTML against a set of field mappings to judge whether it is a usable,
 * free submission form. PageFound is the entry point: it loads the URL into the session and counts
 * mapped fields in the session's form elements. It then calls PageOK, which parses
 * the page into m_HTML and m_LoweredPageText. The instance checks for a submit button, captcha
 * image and text box, category field and payment phrases all read that shared state, so PageOK
 * must run before any of them. DirectorySubmitPageURL also reads m_HTML, looking for a same-domain
 * link to a submit or register page.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using HtmlAgilityPack;

namespace CalteLix
{
	public class PageChecker
	{
		private CFieldMappings m_FieldMappings;
		private HtmlAgilityPack.HtmlDocument m_HTML;
		/// <summary>
		/// Holds the whole page in lower case. PageOK sets it and IsFreeSubmission searches it; it
		/// stays empty until PageOK runs.
		/// </summary>
		private string m_LoweredPageText = "";

		public PageChecker(CFieldMappings TheFieldMappings)
		{
			m_FieldMappings = TheFieldMappings;
		}

		public CFieldMappings FieldMappings
		{
			get { return m_FieldMappings; }
		}

		/// <summary>
		/// Returns the first Element node anywhere in the document whose name attribute matches
		/// TheName ignoring case, or null if there is none. m_HTML must already be loaded by
		/// PageOK.
		/// </summary>
		private HtmlNode GetInputFieldWithName(string Element, string TheName)
		{
			HtmlNodeCollection Nodes = m_HTML.DocumentNode.SelectNodes("//" + Element.ToLower());
			if (Nodes != null)
			{
				if (Nodes.Count > 0)
				{
					foreach (HtmlNode Node in Nodes)
					{
						if (Node.Attributes.Contains("name"))
						{
							string NodeName = Node.Attributes["name"].Value.ToLower();
							if (NodeName.Equals(TheName.ToLower()))
							{
								return Node;
							}
						}
					}
				}
			}

			return null;
		}

		public bool HasCategoryField()
		{
			if (m_FieldMappings != null)
			{
				foreach (CFieldMapping FM in m_FieldMappings.FieldMappings)
				{
					if (FM.FieldType == CFieldMapping.T_FIELD_TYPE.CATEGORY)
					{
						// The id lookup uses the lowercased HTMLFieldName; if it finds nothing, a SELECT
						// element whose name matches is tried instead.
						HtmlNode theNode = m_HTML.GetElementbyId(FM.HTMLFieldName.ToLower());
						if (theNode == null)
						{
							theNode = GetInputFieldWithName("SELECT", FM.HTMLFieldName);
						}
						if (theNode != null)
						{
							// Option children are searched in both cases, and any single option is
							// enough to report a category field.
							HtmlNodeCollection Children = theNode.SelectNodes("option");
							if (Children != null)
							{
								//we've at least got one child selection.  Just one will do
								return true;
							}

							Children = theNode.SelectNodes("OPTION");
							if (Children != null)
							{
								//we've at least got one child selection.  Just one will do
								return true;
							}
							// Only the first category element actually found is examined; if it
							// has no options the loop stops and false is returned without trying
							// later mappings.
							break;
						}
					}
				}
			}
			return false;
		}

		public bool HasCaptchaTextBox()
		{
			if (m_FieldMappings != null)
			{
				foreach (CFieldMapping FM in m_FieldMappings.FieldMappings)
				{
					if (FM.FieldType == CFieldMapping.T_FIELD_TYPE.CAPTCHA_TEXTBOX)
					{
						HtmlNode theNode = GetInputFieldWithName("INPUT", FM.HTMLFieldName);
						if (theNode != null)
						{
							return true;
						}
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Returns the lowercased src of the first image whose src contains ContainsImageSrc,
		/// otherwise an empty string. Because src is lowercased first, the argument must be lower
		/// case to match.
		/// </summary>
		public string CaptchaImage(string ContainsImageSrc)
		{
			string TheImageURL = "";
			try
			{
				HtmlNodeCollection TheImages = m_HTML.DocumentNode.SelectNodes("//img");
				if (TheImages != null)
				{
					if (TheImages.Count > 0)
					{
						foreach (HtmlNode node in TheImages)
						{
							// An img without a src attribute reads as "" and the scan goes on.
							string ImageSrc = node.GetAttributeValue("src", "").ToLower();
							if (ImageSrc.Contains(ContainsImageSrc))
							{
								TheImageURL = ImageSrc;
								return TheImageURL;
							}
						}
					}
				}
			}
			catch (Exception e)
			{
			}

			return "";
		}

		/// <summary>
		/// Tries the substrings in a fixed order and returns the first match. Recaptcha is set when
		/// the matched address holds the third pattern.
		/// </summary>
		public string CaptchaImage(out bool Recaptcha)
		{
			Recaptcha = false;

			string URL = CaptchaImage("captcha");
			if (URL != "")
			{
				Recaptcha = URL.Contains("recaptcha");
				return URL;
			}

			URL = CaptchaImage("verification");
			if (URL != "")
			{
				return URL;
			}

			URL = CaptchaImage("recaptcha");
			if (URL != "")
			{
				Recaptcha = true;
				return URL;
			}

			return "";
		}


		/// <summary>
		/// Any payment or reciprocal-link phrase in the page text means the submission is not free.
		/// With no phrase found, including when the text is still empty, the result is true.
		/// </summary>
		public bool IsFreeSubmission()
		{
			if (
				(m_LoweredPageText.Contains("your credit card will"))
				|| (m_LoweredPageText.Contains("will be charged a total of"))
				|| (m_LoweredPageText.Contains("check or money order"))
				|| (m_LoweredPageText.Contains("only accept instant paypal payments"))
				|| (m_LoweredPageText.Contains("debit or credit card"))
				|| (m_LoweredPageText.Contains("based upon a reciprocal link"))
				|| (m_LoweredPageText.Contains("payment is required")) 
				|| (m_LoweredPageText.Contains("please use paypal"))
				|| (m_LoweredPageText.Contains("please set up the reciprocal link"))
				|| (m_LoweredPageText.Contains("reverselink")) 
				)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Uses the first CATEGORY mapping whose HTMLFieldName is a key in the session's select values and
		/// returns those entries sorted by SortCategoriesByLength. It returns null when the form elements
		/// result, its select values, the mappings or a matching key is missing.
		/// </summary>
		public static List<SelectValues.Entry> CategoryChoices(BrowserSession Session,CFieldMappings FieldMappings)
		{
			if (Session.FormElements != null)
			{
				if (Session.FormElements.SelectElements != null)
				{
					if (FieldMappings != null)
					{
						foreach (CFieldMapping FM in FieldMappings.FieldMappings)
						{
							if (FM.FieldType == CFieldMapping.T_FIELD_TYPE.CATEGORY)
							{
								if (Session.FormElements.SelectElements.ContainsKey(FM.HTMLFieldName))
								{
									return SelectValues.SortCategoriesByLength(Session.FormElements.SelectElements[FM.HTMLFieldName]);
								}
							}
						}
					}
				}
			}

			return null;
		}


		/// <summary>
		/// Counts TEXT and CHECKBOX mappings whose HTMLFieldName appears in the form elements. Two or more
		/// hits mark a submit page; for example, one text field plus one checkbox gives 2, so the
		/// result is true. Session.FormElements must not be null.
		/// </summary>
		public static bool IsASubmitPage(BrowserSession Session,CFieldMappings FieldMappings)
		{
			int Hits = 0;

			if (FieldMappings != null)
			{
				foreach (CFieldMapping FM in FieldMappings.FieldMappings)
				{
					switch (FM.FieldType)
					{
						case CFieldMapping.T_FIELD_TYPE.TEXT:
							if (Session.FormElements.ContainsKey(FM.HTMLFieldName))
							{
								Hits++;
							}
							break;
						case CFieldMapping.T_FIELD_TYPE.CHECKBOX:
							if (Session.FormElements.ContainsKey(FM.HTMLFieldName))
							{
								Hits++;
							}
							break;
					}
				}
			}

			return Hits >= 2;
		}

		/// <summary>
		/// Every out value is cleared first, so all of them are defined on each return. The result
		/// is true whenever navigation returned page text, whatever the other flags say.
		/// </summary>
		public static bool PageFound(BrowserSession Session, PageChecker Checker, string TheURL,out bool IsSubmitPage,out bool IsFree,out bool HasCaptcha,out bool SemiAuto , out bool PageTruncated,out string CaptchaURL, out bool HasCategoryField)
		{
			bool Found = false;
			IsSubmitPage = false;
			HasCaptcha = false;
			SemiAuto = false;
			IsFree = false;
			PageTruncated = false;
			CaptchaURL = "";
			HasCategoryField = false;

			if (TheURL != "")
			{
				if (!TheURL.StartsWith("http://") && !TheURL.StartsWith("https://"))
				{	
					TheURL = "http://" + TheURL;
				}

				//get the page
				string PageText = "";
				try 
				{
					PageText = Session.Get(TheURL);
				}
				catch (Exception) 
				{
					// A navigation exception is handled like a null page, so Found stays false.
					PageText = null;
				}
				if (PageText != null)
				{
					Found = true;

					if (Session.FormElements != null)
					{
						IsSubmitPage = PageChecker.IsASubmitPage(Session, Checker.FieldMappings);

						if (!Checker.PageOK(PageText,out HasCaptcha,out SemiAuto,out CaptchaURL))
						{
							// Truncation is checked only when PageOK rejects the page.
							PageTruncated = Session.PageTruncated;
						}
						else
						{
							// A page counts as free only if both the page text and the form's
							// radio options (HasFreeOption) agree.
							if (Checker.IsFreeSubmission() && Session.FormElements.HasFreeOption)
							{
								IsFree = true;
							}

							List<SelectValues.Entry> TheCategories = PageChecker.CategoryChoices(Session, Checker.FieldMappings);
							// More than one choice is required, so a list with a single entry does
							// not set HasCategoryField.
							if ((TheCategories != null) && (TheCategories.Count > 1))
							{
								HasCategoryField = true;
							}

						}
					}
				}

			}


			return Found;
		}


		/// <summary>
		/// BUTTON mappings are looked up by id using HTMLFieldName exactly as given. If none is found, the
		/// method falls back to an input named submit, or to an input titled or valued submit.
		/// </summary>
		public bool HasSubmitButton()
		{
			if (m_FieldMappings != null)
			{
				foreach (CFieldMapping FM in m_FieldMappings.FieldMappings)
				{
					if (FM.FieldType == CFieldMapping.T_FIELD_TYPE.BUTTON)
					{
						HtmlNode theNode = m_HTML.GetElementbyId(FM.HTMLFieldName);

						if (theNode != null)
						{
							return true;
						}
					}
				}
			}

			return HasInputFieldWithName("submit") || HasButtonCalledSubmit();
		}

		/// <summary>
		/// Returns the first href containing submit or register that has no login and no trailing
		/// slash, resolved to an absolute URL on the same domain as RootURL. Otherwise, or on any
		/// exception, it returns an empty string. The href is lowercased, so the URL returned is
		/// lower case.
		/// </summary>
		public string DirectorySubmitPageURL(string RootURL)
		{
			try
			{
				HtmlNodeCollection TheLinks = m_HTML.DocumentNode.SelectNodes("//a[@href]");
				if (TheLinks != null)
				{
					if (TheLinks.Count > 0)
					{
						foreach (HtmlNode node in TheLinks)
						{
							if (node.Attributes.Contains("href"))
							{
								string Href = node.Attributes["href"].Value.ToLower().ToString();

								if (Href.Contains("submit") || Href.Contains("register"))
								{
									//make sure the URL does not contain text to indicate this is not a submit page
									if (!Href.Contains("login"))
									{ 
										if (!Href.EndsWith("/"))
										{
											// The popup call around the address is removed so
											// the rest can be parsed as a URL.
											if (Href.Contains("javascript:popup(\'"))
												Href = Href.Replace("javascript:popup(\'","").Split('\'')[0];
											string TheFullURL = "";
											try
											{
												// An absolute parse counts only when it gives a web
												// address (Mono parses "/x" as file:///x); else the
												// href is resolved relative to RootURL instead.
												Uri TheFullURI = new Uri(Href, UriKind.Absolute);
												if (!TheFullURI.Scheme.StartsWith(Uri.UriSchemeHttp)) throw new UriFormatException();
												TheFullURL = TheFullURI.ToString();
											}
											catch (Exception PathE)
											{
												Uri RootURI = new Uri(RootURL,UriKind.Absolute);
												Uri TheURL = new Uri(RootURI,Href);
												TheFullURL = TheURL.ToString();
											}

											//make sure it's not linking to a different domain (not sure why but it can happen)
											if (TorbeTor.CUtilities.DomainName(TheFullURL).Equals(TorbeTor.CUtilities.DomainName(RootURL)))
											{
												return TheFullURL;
											}

										}
									}
								}
							}
						}
					}
				}



			}
			catch (Exception e)
			{
			}

			return "";
		}


		public bool HasInputFieldWithName(string Name)
		{
			try
			{
				//<input name=
				HtmlNodeCollection TheInputs = m_HTML.DocumentNode.SelectNodes("//input");
				if (TheInputs != null)
				{
					if (TheInputs.Count > 0)
					{
						foreach (HtmlNode node in TheInputs)
						{
							if (node.Attributes.Contains("name"))
							{
								string theName = node.Attributes["name"].Value.ToLower();

								if (theName.Equals(Name.ToLower()))
								{
									return true;
								}
							}
						}
					}
				}

			}
			catch (Exception e)
			{
			}


			return false;
		}
	
		
		/// <summary>
		/// Matches any input whose title or value is "submit", ignoring case.
		/// </summary>
		public bool HasButtonCalledSubmit()
		{
			//<input name=
			try 
			{
				HtmlNodeCollection TheInputs = m_HTML.DocumentNode.SelectNodes("//input");
				if (TheInputs != null)
				{
					if (TheInputs.Count > 0)
					{
						foreach (HtmlNode node in TheInputs)
						{
							if (node.Attributes.Contains("title"))
							{
								string title = node.Attributes["title"].Value.ToLower();

								if (title.Equals("submit"))
								{ 
									return true;
								}
							}
							if (node.Attributes.Contains("value"))
							{
								string value = node.Attributes["value"].Value.ToLower();

								if (value.Equals("submit"))
								{ 
									return true;
								}
							}
						}
					}
				}

			}
			catch (Exception e)
			{
			}


			return false;
		}

		/// <summary>
		/// Replaces the shared parsed document and lowered text, which the other instance checks
		/// then read. SemiAuto is true when no submit button is found.
		/// </summary>
		public bool PageOK(string PageText,out bool HasCaptcha,out bool SemiAuto,out string CaptchaURL)
		{
			HasCaptcha = false;
			SemiAuto = false;
			CaptchaURL = "";

			try
			{
				m_LoweredPageText = PageText.ToLower();
				m_HTML = new HtmlAgilityPack.HtmlDocument();
				m_HTML.LoadHtml(PageText);

				bool PageOK = true;
				SemiAuto = !HasSubmitButton();

				bool CaptchaError = false;
				CaptchaURL = CaptchaImage(out CaptchaError);
				// When a captcha image exists, the page is usable only if a captcha text box
				// exists as well.
				if (CaptchaURL != "")
				{
					HasCaptcha = true;
                    PageOK = HasCaptchaTextBox();					
				}
                else if (!CaptchaError)
                {
                    // With no captcha image, a captcha text box on its own makes the page fail.
                    PageOK = !HasCaptchaTextBox();
                }

				if (PageOK)
				{
					// The payment-phrase check runs last and only on pages that passed the captcha
					// test.
					PageOK = IsFreeSubmission();
				}

				return PageOK;
			}
			catch (Exception e)
			{
				// Any exception, such as a null PageText, rejects the page.
				return false;
			}
		}

	}
}
