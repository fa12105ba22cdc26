using System.Collections.Generic;

namespace TorbeTor
{
    /// <summary>
    /// Holds which links in a downloaded message get followed and when a message is deleted, and
    /// reads and writes these settings as child XML elements.
    /// </summary>
    public sealed class EmailConfirmerConfiguration
    {
        private bool m_bOnlyDeleteEmailIfLinkClicked;
        private bool m_bClickAllLinks;
        private bool m_bClickEmailsWithURLQueryString;
        private bool m_bClickURLsWithKeywords;
        private System.Collections.Generic.List<string> m_lstKeywords;
        private System.Collections.Generic.List<string> m_lstExcludeKeywords;
        private bool m_bExcludeKeywordsEnabled;

        /// <summary>
        /// Defaults for a fresh configuration. ReadFromData replaces every value here, including
        /// both keyword lists.
        /// </summary>
        public EmailConfirmerConfiguration()
        {
            m_bOnlyDeleteEmailIfLinkClicked = true;
            ClickURLsWithKeywords = true;
            ClickEmailsWithURLQueryString = false;
            Keywords = new List<string>();
            Keywords.Add("login.aspx");
            Keywords.Add("currentblog");
            ClickAllLinks = true;
            ExcludeKeywordsEnabled = true;
            ExcludeKeywords = new List<string>();
            ExcludeKeywords.Add("bbc.co.uk/news");
            ExcludeKeywords.Add("bbci.co.uk");
        }

        public bool OnlyDeleteEmailIfLinkClicked
        {
            get
            {
                return m_bOnlyDeleteEmailIfLinkClicked;
            }
            set
            {
                m_bOnlyDeleteEmailIfLinkClicked = value;
            }
        }

        public bool ClickAllLinks
        {
            get
            {
                return m_bClickAllLinks;
            }

            set
            {
                m_bClickAllLinks = value;
            }
        }

        public bool ClickEmailsWithURLQueryString
        {
            get
            {
                return m_bClickEmailsWithURLQueryString;
            }

            set
            {
                m_bClickEmailsWithURLQueryString = value;
            }
        }

        public bool ClickURLsWithKeywords
        {
            get
            {
                return m_bClickURLsWithKeywords;
            }

            set
            {
                m_bClickURLsWithKeywords = value;
            }
        }

        public System.Collections.Generic.List<string> Keywords
        {
            get
            {
                return m_lstKeywords;
            }
            set
            {
                m_lstKeywords = value;
            }
        }

        public System.Collections.Generic.List<string> ExcludeKeywords
        {
            get
            {
                return m_lstExcludeKeywords;
            }
            set
            {
                m_lstExcludeKeywords = value;
            }
        }

        public bool ExcludeKeywordsEnabled
        {
            get
            {
                return m_bExcludeKeywordsEnabled;
            }
            set
            {
                m_bExcludeKeywordsEnabled = value;
            }
        }

        /// <summary>
        /// Each flag is written as "1" or "0" under a tag that ReadFromData reads back by the same
        /// name, so renaming a tag here breaks loading. A null parent writes nothing. A null list
        /// still writes its empty container element.
        /// </summary>
        public void AddToData(CSimpleXmlElement ParentElement)
        {
            if(ParentElement != null)
            {
                ParentElement.AddChildElement("ConfenOnlyDeleteIfLinkClicked", ((OnlyDeleteEmailIfLinkClicked == true) ? "1" : "0"));
                ParentElement.AddChildElement("ConfenClickAllLinks", ((ClickAllLinks == true) ? "1" : "0"));
                ParentElement.AddChildElement("ConfenClickEmailsWithURLQueryString", ((ClickEmailsWithURLQueryString == true) ? "1" : "0"));
                ParentElement.AddChildElement("ConfenClickLinksUsingKeywords", ((ClickURLsWithKeywords == true) ? "1" : "0"));
                ParentElement.AddChildElement("ConfexkEnabled", ((ExcludeKeywordsEnabled == true) ? "1" : "0"));
                //Write all keywords to file
                CSimpleXmlElement oKEYWORDS = ParentElement.AddChildElement("Keywords");
                if(Keywords != null)
                {
                    foreach(string Str in Keywords)
                    {
                        CSimpleXmlElement oKEYWORD = oKEYWORDS.AddChildElement("Keyword", Str);
                    }
                }
                //Write all exclude keywords to file
                CSimpleXmlElement oEXCLUDEKEYWORDS = ParentElement.AddChildElement("ExcludeKeywords");
                if(ExcludeKeywords != null)
                {
                    foreach(string Str in ExcludeKeywords)
                    {
                        CSimpleXmlElement oKEYWORD = oEXCLUDEKEYWORDS.AddChildElement("Keyword", Str);
                    }
                }
            }
        }

        /// <summary>
        /// A flag whose element is missing or holds anything but 1 reads as false. This differs
        /// from the constructor, where four of the five flags default to true. A null parent leaves
        /// every current value unchanged.
        /// </summary>
        public void ReadFromData(CSimpleXmlElement ParentElement)
        {
            if(ParentElement != null)
            {
                OnlyDeleteEmailIfLinkClicked = ParentElement.GetElementAsInt("ConfenOnlyDeleteIfLinkClicked", 0) == 1;
                ClickEmailsWithURLQueryString = ParentElement.GetElementAsInt("ConfenClickEmailsWithURLQueryString", 0) == 1;
                ExcludeKeywordsEnabled = ParentElement.GetElementAsInt("ConfexkEnabled", 0) == 1;
                ClickAllLinks = ParentElement.GetElementAsInt("ConfenClickAllLinks", 0) == 1;
                ClickURLsWithKeywords = ParentElement.GetElementAsInt("ConfenClickLinksUsingKeywords", 0) == 1;
                // Both lists are rebuilt from scratch, so the constructor's default keywords are
                // dropped. A missing "Keywords" or "ExcludeKeywords" element gives an empty list,
                // never null.
                Keywords = new List<string>();
                CSimpleXmlElement oKEYWORDS = ParentElement.GetSimpleXmlElement("Keywords");
                if(oKEYWORDS != null)
                {
                    List<CSimpleXmlElement> olstKEYWORDS = oKEYWORDS.GetSimpleXmlElements("Keyword");
                    if(olstKEYWORDS != null)
                    {
                        foreach(CSimpleXmlElement oKEYWORD in olstKEYWORDS)
                        {
                            Keywords.Add(oKEYWORD.Value);
                        }
                    }
                }
                ExcludeKeywords = new List<string>();
                CSimpleXmlElement oEXCLUDEKEYWORDS = ParentElement.GetSimpleXmlElement("ExcludeKeywords");
                if (oEXCLUDEKEYWORDS != null)
                {
                    List<CSimpleXmlElement> olstKEYWORDS = oEXCLUDEKEYWORDS.GetSimpleXmlElements("Keyword");
                    if (olstKEYWORDS != null)
                    {
                        foreach (CSimpleXmlElement oKEYWORD in olstKEYWORDS)
                        {
                            ExcludeKeywords.Add(oKEYWORD.Value);
                        }
                    }
                }
            }
        }
    }
}
