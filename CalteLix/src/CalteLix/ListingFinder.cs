/*
 * Checks on a background thread whether a business name already appears in a series of web
 * directories. The worker asks the NextURL handler for each directory address and loads it in a
 * shared BrowserSession. It then picks the page's smallest form, writes the search term into one
 * field, posts the form and scans the lowercased reply for the term. Each outcome goes out through
 * ListingCondition, raised on the worker thread, so handlers that touch controls must marshal
 * themselves. Subscribe to NextURL before calling Go, because the worker stops at once when no
 * handler is attached or the handler returns an empty URL.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using System.Windows.Forms;
using System.Net;
using HtmlAgilityPack;

namespace CalteLix
{
    public class ListingFinder
    {
        int TheID = -1;
        string SearchFor = "";
        string SearchSpace = "";
        string SearchPlus = "";
        WebClient wc = new WebClient();
        public enum T_LISTING_CONDITION
        {
            LISTING_NOT_FOUND,
            LISTING_FOUND,
            UNABLE_TO_LOAD_URL,
            UNABLE_TO_FIND_SEARCH_FORM
        }
        public delegate void ListingConditionHandler(ListingFinder TheFinder, T_LISTING_CONDITION Condition, string URL, string PR, string FoundOnURL);
        public delegate void NextURLHandler(ListingFinder TheFinder, out string URL, out string PR);
        public event ListingConditionHandler ListingCondition;
        public event NextURLHandler NextURL;
        BackgroundWorker bw;
        BrowserSession bws = new BrowserSession();
        public ListingFinder(int TheID, string SearchFor)
        {
            this.TheID = TheID;
            this.SearchFor = HttpUtility.HtmlDecode(SearchFor).ToLower();
            // The leading space means a match needs a boundary before the name: "acme widgets"
            // becomes " acme widgets", which "bigacme widgets" does not contain.
            SearchSpace = @" " + HttpUtility.HtmlDecode(SearchFor).ToLower();
            // Removes every space, including the leading one, giving "acmewidgets" for listings
            // that join the words.
            SearchPlus = SearchSpace.Replace(@" ", "");
            bw = new BackgroundWorker();
            bw.WorkerSupportsCancellation = true;
            bw.DoWork += new DoWorkEventHandler(bw_DoWork);
        }
        public int ID
        {
            get { return TheID; }
        }
        private void FireCondition(T_LISTING_CONDITION Condition, string URL, string PR, string FoundOnURL)
        {
            if (ListingCondition != null)
            {
                // Only URL is HTML-decoded; FoundOnURL is passed on unchanged.
                ListingCondition(this, Condition, HttpUtility.HtmlDecode(URL), PR, FoundOnURL);
            }
        }
        public void Go()
        {
            bw.RunWorkerAsync();
        }
        /// <summary>
        /// Returns the form with the fewest fields on the current page, or null when no page is
        /// loaded or it has no forms. With forms of 5 and 2 fields the 2-field one wins; on a tie
        /// the earlier form is kept, since only a strictly smaller count replaces it.
        /// </summary>
        private FormElementCollection GetFormData()
        {
            FormElementCollection TheFormData = null;
            if (bws.TheDocument == null)
            {
                return null;
            }
            List<FormElementCollection> TheList = bws.Forms;
            foreach (FormElementCollection FEC in TheList)
            {
                if (TheFormData == null)
                {
                    TheFormData = FEC;
                }
                else
                {
                    if (FEC.Keys.Count < TheFormData.Keys.Count)
                    {
                        TheFormData = FEC;
                        continue;
                    }
                }
            }            
            return TheFormData;
        }
        public static string SimpleName(string URL)
        {
            int SlashSlash = URL.IndexOf(@"//");
            if (SlashSlash != -1)
            {
                SlashSlash += 2;
                if (SlashSlash >= URL.Length)
                {
                    URL = @"";
                }
                else
                {
                    URL = URL.Substring(SlashSlash);
                }
            }
            int IndexSlash = URL.LastIndexOf(@"/");
            if (IndexSlash == -1)
            {
                return URL;
            }
            return URL.Substring(0, IndexSlash);
        }
        /// <summary>
        /// Writes the search term into the field keyed exactly "name" if there is one, otherwise
        /// into the first key, and reports it as "key=term". The collection is changed in place;
        /// with no keys nothing is written and UnModValue stays empty.
        /// </summary>
        private void ChooseName(FormElementCollection TheFormData, out string UnModValue)
        {
            UnModValue = "";            
            foreach (string Key in TheFormData.Keys)
            {
                if (Key.Equals("name"))
                {
                    UnModValue = Key + @"=" + SearchFor;
                    TheFormData[Key] = SearchFor;                    
                    return;
                }
            }
            foreach (string Key in TheFormData.Keys)
            {
                UnModValue = Key + @"=" + SearchFor;
                TheFormData[Key] = SearchFor;
                return;
            }
        }
        /// <summary>
        /// Returns false on every path; the outcome goes out only through ListingCondition.
        /// </summary>
        private bool CheckForProgram(string FoundOnURL, string PR)
        {
            FormElementCollection TheFormData = GetFormData();
            if (TheFormData != null)
            {                
                // Read before ChooseName writes the term in. A value starting with "/" becomes the
                // post target, any other non-empty value is appended to "/" plus the decoded page
                // URL, and an empty one posts to the page URL itself.
                string SavedURL = TheFormData.Action; 
                string UnModValue;
                ChooseName(TheFormData, out UnModValue);
                string URL = FoundOnURL;
                if (SavedURL.StartsWith("/"))
                {
                    URL = SavedURL;
                }
                else if (SavedURL != "")
                {
                    URL = @"/" + HttpUtility.HtmlDecode(URL) + SavedURL;
                }
                string Results = "";                
                bws.FormElements = TheFormData;                
                try
                {
                    Results = bws.Post(URL);
                }
                catch (Exception)
                {
                    Results = null;
                }
                // A post that throws is treated like a null reply and reported as a missing search
                // form.
                if (Results == null)
                {
                    FireCondition(T_LISTING_CONDITION.UNABLE_TO_FIND_SEARCH_FORM, FoundOnURL, PR, "");
                    return false;
                }
                
                string Lower = Results.ToLower();
                bool Found = false;
                // Matches the reply holding the term either with its leading space or with all
                // spaces removed.
                if (Lower.Contains(SearchSpace) || Lower.Contains(SearchPlus))
                {
                    Found = true;
                }
                else
                {
                    Found = false;
                }
                if (Found)
                {
                    string FoundOn = URL + @" " + UnModValue;
                    FireCondition(T_LISTING_CONDITION.LISTING_FOUND, FoundOnURL, PR, FoundOn);
                }
                else
                {
                    FireCondition(T_LISTING_CONDITION.LISTING_NOT_FOUND, FoundOnURL, PR, "");
                }
            }
            else
            {
                FireCondition(T_LISTING_CONDITION.UNABLE_TO_FIND_SEARCH_FORM, FoundOnURL, PR, "");
            }
            return false;
        }
        /// <summary>
        /// Loops until the handler is missing, returns an empty or null URL, or throws. Each load
        /// failure is reported, and the loop then asks for the next address.
        /// </summary>
        void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            while (e.Cancel == false)
            {
                try
                {
                    if (NextURL == null)
                    {
                        return;
                    }
                    string TotalURL = "", PR = "100";
                    NextURL(this, out TotalURL, out PR);
                    if (String.IsNullOrEmpty(TotalURL))
                    {
                        return;
                    }
                    try
                    {
                        // For example, "dir.com/add" becomes "http://dir.com/add" before loading.
                        if (!TotalURL.StartsWith("http://") && !TotalURL.StartsWith("https://"))
                        {
                            TotalURL = "http://" + TotalURL;
                        }
                        string Results = "";
                        try
                        {
                            Results = bws.Get(TotalURL);
                        }
                        catch (Exception)
                        {
                            Results = null;
                        }
                        if (Results != null)
                        {
                            // After a successful load, the address the session now reports
                            // replaces the requested one, and that address is what the check and
                            // its events use.
                            TotalURL = bws.ResponseURL;
                            CheckForProgram(TotalURL, PR);
                        }
                        else
                        {
                            FireCondition(T_LISTING_CONDITION.UNABLE_TO_LOAD_URL, TotalURL, PR, "");
                        }
                    }
                    catch (Exception)
                    {
                        FireCondition(T_LISTING_CONDITION.UNABLE_TO_LOAD_URL, TotalURL, PR, "");
                    }

                }
                catch (Exception)
                {
                    // An exception outside the inner handlers, such as one thrown by the NextURL
                    // handler, is reported with an empty URL and PR "100", and the loop ends, as
                    // no next address can be had.
                    FireCondition(T_LISTING_CONDITION.UNABLE_TO_LOAD_URL, "", "100", "");
                    return;
                }
            }
        }
    }



}
