/*
 * Holds one website's submission profile in memory and moves it to and from a CSimpleXmlElement
 * tree. AddToData writes each setting as a named child element, and ReadFromData reads the same
 * names back. On reading, it trims list entries, pads titles and descriptions to the same length,
 * and falls back to an AlreadySubmitted list when no SubmitRecords element exists. Titles and
 * Descriptions are parallel lists paired by index, which SetTitleDescription relies on; it raises
 * NewTitleOrDescriptionAdded after each change. Categories are a list of string lists, stored as
 * nested SubCategory elements, and can also be saved to or merged from a file of their own.
 */
using TorbeTor;
using System;
using System.Collections;

namespace CalteLix
{
    // This class contains all of the data for a source website
    public class CSiteData
    {
        /// <summary>
        /// Full path of the file the profile is kept in; it is only held here, and neither
        /// AddToData nor ReadFromData writes or reads it.
        /// </summary>
        string m_PathName = "";
        /// <summary>
        /// Starts as today's date at midnight; ReadFromData replaces it with the stored date, or
        /// with the current time when the stored date is missing or unreadable.
        /// </summary>
        DateTime m_LastSaveDate = System.DateTime.Today;
        /// <summary>
        /// Created with the object, so a fresh instance can serialize and count submissions at
        /// once; Statistics returns zero counts if the setter later makes it null.
        /// </summary>
        CDirectorySubmitRecords m_DirectorySubmitRecords = new CDirectorySubmitRecords();
        /// <summary>
        /// Stored as the text Yes or No; reading treats any other text, including a missing
        /// element, as false.
        /// </summary>
        bool m_UseDescriptionForMeta = true;
        /// <summary>
        /// Parallel to m_Descriptions: entry i of one belongs with entry i of the other, and both
        /// are written and read in list order to keep that pairing.
        /// </summary>
        ArrayList m_Titles = new ArrayList();
        string m_URL = "";
        ArrayList m_Descriptions = new ArrayList();
        string m_Name = "";
        string m_Email = "";
        string m_Phone = "";
        string m_PhoneExtension = "";
        ArrayList m_Categories = new ArrayList();
        string m_Reciprocal = "";
        /// <summary>
        /// A separate list that is written and read on its own, with no index link to the titles or
        /// descriptions.
        /// </summary>
        ArrayList m_MetaDescriptions = new ArrayList();
        string m_Keywords = "";
        string m_NegativeKeywords = "";
        /// <summary>
        /// Both limits are -1 after construction and when their element is missing on read.
        /// </summary>
        int m_SubmitLimit;
        int m_DailySubmitLimit;
        bool m_DeepCategoryMatching;
        bool m_RandomCategory;
        bool m_AutoSkipByDefault;

        /// <summary>
        /// Raised with no arguments only by SetTitleDescription, after it replaces a description or
        /// appends a new pair; the property setters and ReadFromData never raise it.
        /// </summary>
        public delegate void NewTitleOrDescriptionAddedHandler();
        public event NewTitleOrDescriptionAddedHandler NewTitleOrDescriptionAdded; 

        // Constructor
        public CSiteData()
        {
            // Initialize the directory settings to their defaults
            SubmitLimit = -1;
            // Both limits start at -1, the same value ReadFromData uses when a limit element is
            // absent.
            DailySubmitLimit = -1;
            // Deep category matching starts on, but a profile read from XML that lacks the
            // DeepCategoryMatching element gets No, so it ends up off.
            DeepCategoryMatching = true;
            RandomCategory = false;
            AutoSkipByDefault = false;
            URL = "";
        }

        // Used for storing the settings for the site
        public int SubmitLimit
        {
            get { return m_SubmitLimit; }
            set { m_SubmitLimit = value; }
        }
        public int DailySubmitLimit
        {
            get { return m_DailySubmitLimit; }
            set { m_DailySubmitLimit = value; }
        }
        public bool DeepCategoryMatching
        {
            get { return m_DeepCategoryMatching; }
            set { m_DeepCategoryMatching = value; }
        }
        public bool RandomCategory
        {
            get { return m_RandomCategory; }
            set { m_RandomCategory = value; }
        }
        public bool AutoSkipByDefault
        {
            get { return m_AutoSkipByDefault; }
            set { m_AutoSkipByDefault = value; }
        }

        // The date the data was last saved.
        public DateTime LastSaveDate
        {
            get { return m_LastSaveDate; }
            set { m_LastSaveDate = value; }
        }

        // The full path name to the data file
        public string PathName
        {
            get { return m_PathName; }
            set { m_PathName = value;  }
        }

        // The list of directories that this site was submitted to
        public CDirectorySubmitRecords DirectorySubmitRecords
        {
            get { return m_DirectorySubmitRecords; }
            set { m_DirectorySubmitRecords = value; }
        }

        public bool UseDescriptionForMeta
        {
            get { return m_UseDescriptionForMeta; }
            set { m_UseDescriptionForMeta = value; }
        }

        // The list of titles for the site
        public ArrayList Titles
        {
            get { return m_Titles; }
            set { m_Titles = value; }
        }

        // The site's URL that is submitted 
        public string URL
        {
            get { return m_URL; }
            set { m_URL = value;  }
        }

        // The list of descriptions for the site
        public ArrayList Descriptions
        {
            get { return m_Descriptions; }
            set 
            {  
                // A null assignment is ignored, so m_Descriptions keeps its previous list and this
                // property never sets it to null.
                if (value != null) 
                {
                    m_Descriptions = value;
                }
            }
        }
        // The site contact's name 
        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; }
        }

        // The site contact's email
        public string Email
        {
            get { return m_Email; }
            set { m_Email = value; }
        }

        // The site contact's phone number and extension
        public string Phone
        {
            get { return m_Phone; }
            set { m_Phone = value; }
        }
        public string PhoneExtension
        {
            get { return m_PhoneExtension; }
            set { m_PhoneExtension = value; }
        }

        // The list of categories for the site. Each "top-level" category item in this ArrayList contains
        // another ArrayList containing the "deep" categories for the top-level item.
        // For example, a site with a category of "News -> Websites -> Blogs" would have an ArrayList 
        // with "News," "Websites," and "Blogs" as Strings.  This ArrayList would be added to m_Categories.
        // If the site had additional "deep" categories under "News", those would be added to the "News"
        // ArrayList.
        public ArrayList Categories
        {
            get { return m_Categories; }
            set { m_Categories = value; }
        }

        // The site's reciprocal link address
        public string Reciprocal
        {
            get { return m_Reciprocal; }
            set { m_Reciprocal = value; }
        }

        // The list of meta descriptions for the site.  
        public ArrayList MetaDescriptions
        {
            get { return m_MetaDescriptions; }
            set { m_MetaDescriptions = value; }
        }

        // The site keywords
        public string Keywords
        {
            get { return m_Keywords; }
            set { m_Keywords = value; }
        }

        // The site negative keywords
        public string NegativeKeywords
        {
            get { return m_NegativeKeywords; }
            set { m_NegativeKeywords = value; }
        }

        // This function sets the m_Titles element at a given index
        // to the title that's passed and the m_Descriptions element 
        // at the same index to the description that's passed.
        public int SetTitleDescription(string Title, string Description)
        {
            // Returns -1 and changes nothing when either the title or the description is an empty
            // string.
            if (Title != "")
            {
                if (Description != "")
                {
                    int i = 0;
                    // Titles are matched exactly and case-sensitively, and i tracks the position
                    // so the description at the same index can be replaced. Example: with titles A
                    // and B, calling with B finds i = 1, replaces descriptions[1] and returns 1.
                    foreach (string CurrentTitle in m_Titles)
                    {
                        if (CurrentTitle.Equals(Title))
                        {
                            // If the matching title has no description at its index, the search
                            // goes on; if no later match qualifies, the title is appended again
                            // together with the new description.
                            if (m_Descriptions.Count > i)
                            {
                                m_Descriptions[i] = Description;
                                if (NewTitleOrDescriptionAdded != null)
                                {
                                    NewTitleOrDescriptionAdded();
                                }
                                return i;
                            }
                        }
                        i = i + 1;
                    }
                    // If we get here, we didn't find the title, so add it and the description
                    m_Titles.Add(Title);
                    m_Descriptions.Add(Description);
                    if (NewTitleOrDescriptionAdded != null)
                    {
                        NewTitleOrDescriptionAdded();
                    }
                    return m_Titles.Count - 1;
                }
            }
            return -1;
        }

        // This sub returns statistics for the number of successful,
        // failed, and skipped submissions stored in the DirectorySubmitRecords.
        public void Statistics(out int NumSuccessfulSubmissions, out int NumFailedSubmissions, 
            out int NumSkippedSites, out int TotalNumber)
        {
            // With no records collection, all four counts are zero instead of calling into the
            // collection.
            if (m_DirectorySubmitRecords == null)
            {
                NumSuccessfulSubmissions = 0;
                NumFailedSubmissions = 0;
                NumSkippedSites = 0;
                TotalNumber = 0;
                return;
            }
            // All four counts come from CDirectorySubmitRecords.Statistics, so this method adds no
            // counting rules of its own.
            m_DirectorySubmitRecords.Statistics(out NumSuccessfulSubmissions,
                out NumFailedSubmissions, out NumSkippedSites, out TotalNumber);
        }
        // This routine adds all of the site data to an XmlElement
        public void AddToData(TorbeTor.CSimpleXmlElement ParentElement)
        {
            // A null parent writes nothing. Each value goes under its own child name, and
            // ReadFromData looks up exactly these names, so renaming one here breaks reading back.
            if (ParentElement != null)
            {
                // Add the titles
                TorbeTor.CSimpleXmlElement TitlesElement = ParentElement.AddChildElement("Titles");

                // Each title becomes a Title child in list order; ReadFromData fetches them by
                // that name and index.
                if (TitlesElement != null)
                {
                    foreach (string Title in m_Titles)
                    {
                        TitlesElement.AddChildElement("Title",
                            Title);
                    }
                }

                // Add the URL
                ParentElement.AddChildElement("URL",
                    m_URL);

                // Add the last save date
                ParentElement.AddChildElement("LastSaveDate",
                    m_LastSaveDate.ToString(System.Globalization.CultureInfo.InvariantCulture));

                // Descriptions are written in the same order as the titles, so index i still pairs
                // them after a round trip.
                TorbeTor.CSimpleXmlElement DescriptionsElement = ParentElement.AddChildElement("Descriptions");
                if (DescriptionsElement != null)
                {
                    foreach (string Description in m_Descriptions)
                    {
                        DescriptionsElement.AddChildElement("Description", 
                            Description);
                    }
                }
                // Add the name
                ParentElement.AddChildElement("Name",
                    m_Name);
                // Add the email
                ParentElement.AddChildElement("Email",
                    m_Email);
                // Add the phone number and its extension
                ParentElement.AddChildElement("Phone",
                    m_Phone);
                ParentElement.AddChildElement("PhoneExtension",
                    m_PhoneExtension);
                // Add the "use the site's description for the meta description"
                ParentElement.AddChildElement("UseDescriptionForMeta",
                    m_UseDescriptionForMeta ? "Yes" : "No");
                // Add the categories 
                TorbeTor.CSimpleXmlElement CategoriesElement = ParentElement.AddChildElement("Categories");

                // Each inner list becomes a SubCategory element that holds one SubCategory child
                // per string. This is the same layout AddCategoriesToData writes. Example: the
                // list News, Websites, Blogs becomes one SubCategory with three SubCategory
                // values.
                if (CategoriesElement != null)
                {
                    // "Top-level" categories
                    foreach (ArrayList TopLevelCategories in m_Categories)
                    {
                        // Create an element for the top-level item
                        TorbeTor.CSimpleXmlElement TopLevelCategoryElement = CategoriesElement.AddChildElement("SubCategory");
                        if (TopLevelCategoryElement != null)
                        {
                            // Now add the "deep" categories
                            foreach (string DeepCategory in TopLevelCategories)
                            {
                                TorbeTor.CSimpleXmlElement DeepCategoryElement = TopLevelCategoryElement.AddChildElement("SubCategory",
                                    DeepCategory);
                            }
                        }
                    }
                }
                // Add the reciprocal
                ParentElement.AddChildElement("Reciprocal",
                    m_Reciprocal);
                // Add the submit limit
                ParentElement.AddChildElement("SubmitLimit",
                    SubmitLimit.ToString());
                // Add the daily submit limit
                ParentElement.AddChildElement("DailySubmitLimit",
                    DailySubmitLimit.ToString());
                // Add the deep category matching
                ParentElement.AddChildElement("DeepCategoryMatching",
                    DeepCategoryMatching ? "Yes" : "No");
                // Add the random category usage
                ParentElement.AddChildElement("RandomCategory",
                    RandomCategory ? "Yes" : "No");
                // Add the AutoSkipByDefault value
                ParentElement.AddChildElement("AutoSkipByDefault",
                    AutoSkipByDefault ? "Yes" : "No");
                // Add the meta descriptions
                TorbeTor.CSimpleXmlElement MetaDescriptionsElement = ParentElement.AddChildElement("MetaDescriptions");
                // Meta descriptions are written whether UseDescriptionForMeta is Yes or No; the
                // flag is stored next to them and does not filter them here.
                if (MetaDescriptionsElement != null)
                {
                    foreach (string MetaDescription in m_MetaDescriptions)
                    {
                        MetaDescriptionsElement.AddChildElement("MetaDescription",
                            MetaDescription);
                    }
                }
                // Add the keywords 
                ParentElement.AddChildElement("Keywords",
                    m_Keywords);
                // Add the negative keywords
                ParentElement.AddChildElement("NegativeKeywords",
                    m_NegativeKeywords);

                // Add the submit records
                TorbeTor.CSimpleXmlElement SubmitRecordsElement = ParentElement.AddChildElement("SubmitRecords");
                // The submission history is nested under SubmitRecords and written by the records
                // collection itself; ReadFromData looks for this element before the older
                // AlreadySubmitted form.
                if (SubmitRecordsElement != null)
                {
                    m_DirectorySubmitRecords.AddToData(SubmitRecordsElement);
                }
            }
        }

        // This function saves the m_Categories ArrayList to a file
        public bool SaveCategoriesToFile(string FileName)
        {
            // Create the element that holds the categories
            TorbeTor.CSimpleXmlElement CategoriesElement = new TorbeTor.CSimpleXmlElement("Categories");
            // The Categories element becomes the root of the written file and uses the same nested
            // SubCategory layout as a profile, so ReadCategoriesFromFile can load it back. A null
            // element writes nothing and returns false.
            if (CategoriesElement != null)
            {
                AddCategoriesToData(CategoriesElement);
                // Write the file
                return CategoriesElement.SaveTo(FileName, true);
            }
            return false;
        }

        // This function reads a list of categories and adds them to the Categories ArrayList
        public bool ReadCategoriesFromFile(string FileName)
        {
            // Open the data file
            TorbeTor.CSimpleXmlElement DocumentData = CSimpleXmlElement.OpenDocument(FileName);
            // Returns false when the file cannot be loaded into an element.
            if (DocumentData != null)
            {
                // Read the categories
                ArrayList AdditionalCategories = ReadCategoriesFromData(DocumentData);
                // Categories from the file are appended after the existing ones rather than
                // replacing them, so reading the same file twice lists each entry twice.
                if (AdditionalCategories != null)
                {
                    // Add the categories we just read to what we already have
                    m_Categories.AddRange(AdditionalCategories);
                    return true;
                }
                return false;
            }
            return false;
        }

        // This routine adds the category data to an XmlElement
        public void AddCategoriesToData(TorbeTor.CSimpleXmlElement ParentElement)
        {
            // Writes one SubCategory per inner list directly under the given parent; a null parent
            // writes nothing.
            if (ParentElement != null)
            {
                // Add each top-level category
                foreach (ArrayList TopLevelCategories in m_Categories)
                {
                    // Create an element for the top-level item
                    TorbeTor.CSimpleXmlElement TopLevelCategoryElement = ParentElement.AddChildElement("SubCategory");
                    if (TopLevelCategoryElement != null)
                    {
                        // Now add the "deep" categories
                        foreach (string DeepCategory in TopLevelCategories)
                        {
                            TorbeTor.CSimpleXmlElement DeepCategoryElement = TopLevelCategoryElement.AddChildElement("SubCategory",
                                DeepCategory);
                        }
                    }
                }
            }
        }

        // This function reads the categories and returns an ArrayList with them in it
        public ArrayList ReadCategoriesFromData(TorbeTor.CSimpleXmlElement ParentElement)
        {
            // Returns null only for a null parent. Otherwise it returns a new list, empty when
            // there are no SubCategory children, and leaves m_Categories unchanged; callers decide
            // whether to merge it.
            if (ParentElement != null)
            {
                // Get the number of top-level categories in the root node
                int NumTopLevelCategories = ParentElement.NumberOfElements("SubCategory");
                // Create an ArrayList to hold the categories we're going to read
                ArrayList AdditionalCategories = new ArrayList();
                
                // Read each top-level category
                for (int i = 0; i < NumTopLevelCategories; i++)
                {
                    // Create an array list to hold the "deep" categories for this top-level category
                    ArrayList DeepCategories = new ArrayList();
                    // Get the item as an element
                    TorbeTor.CSimpleXmlElement TopLevelCategoryElement = ParentElement.GetSimpleXmlElement("SubCategory", i);
                    // If a top-level element cannot be fetched, an empty inner list is still
                    // added, so the result always has NumTopLevelCategories entries.
                    if (TopLevelCategoryElement != null)
                    {
                        // Get the number of "deep" categories
                        int NumDeepCategories = TopLevelCategoryElement.NumberOfElements("SubCategory");
                        // Read each one
                        for (int j = 0; j < NumDeepCategories; j++)
                        {
                            // Get the category string
                            string DeepCategory = TopLevelCategoryElement.GetElement("SubCategory", j).Trim();
                            // And add it to the ArrayList
                            DeepCategories.Add(DeepCategory);
                        }
                    }
                    // The items are all added, so add this ArrayList to AdditionalCategories
                    AdditionalCategories.Add(DeepCategories);
                }
                return AdditionalCategories;
            }
            return null;
        }
        // Function to read the site data from an XmlElement
        public void ReadFromData(TorbeTor.CSimpleXmlElement ParentElement)
        {
            // A null parent leaves every field unchanged. The titles and descriptions are cleared
            // first so both lists match the XML.
            if (ParentElement != null)
            {
                // Clear the current titles
                m_Titles.Clear();
                m_Descriptions.Clear();
                // Get the title
                TorbeTor.CSimpleXmlElement TitlesElement = ParentElement.GetSimpleXmlElement("Titles");
                // See how many titles there are in the XmlElement
                int NumTitlesRead = 0;
                if (TitlesElement != null)
                {
                    // NumTitlesRead is kept for the alignment step below, which compares it with
                    // the number of descriptions read.
                    NumTitlesRead = TitlesElement.NumberOfElements("Title");
                    // Read each one
                    for (int i = 0; i < NumTitlesRead; i++)
                    {
                        // Get the title string
                        string Title = TitlesElement.GetElement("Title", i).Trim();
                        // And add it to the vector
                        m_Titles.Add(Title);
                    }
                }

                // Get the URL
                m_URL = ParentElement.GetElement("URL", "");
                // Get the last save date
                string LastSaveDateString = ParentElement.GetElement("LastSaveDate", "");
                // A missing date and one that fails to parse both fall back to the current time,
                // not to the date set at construction.
                if (LastSaveDateString != "")
                {
                    try
                    {
                        // Parsed with the invariant culture, the same culture AddToData formats
                        // the date with, so a saved date reads back the same on machines with
                        // different regional settings.
                        m_LastSaveDate = System.DateTime.Parse(LastSaveDateString,
                            System.Globalization.CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        m_LastSaveDate = System.DateTime.Now;
                    }
                }
                else
                {
                    m_LastSaveDate = System.DateTime.Now;
                }

                // Get the description
                TorbeTor.CSimpleXmlElement DescriptionsElement = ParentElement.GetSimpleXmlElement("Descriptions");
                // Stays 0 when there is no Descriptions element, and the padding below treats that
                // as having no descriptions.
                int NumDescriptionsRead = 0;
                if (DescriptionsElement != null)
                {
                    NumDescriptionsRead = DescriptionsElement.NumberOfElements("Description");

                    // Read each one
                    for (int j = 0; j < NumDescriptionsRead; j++)
                    {
                        // Get the description string
                        string Description = DescriptionsElement.GetElement("Description", j).Trim();
                        // And add it to the vector
                        m_Descriptions.Add(Description);
                    }
                }

                // Now make sure the titles and descriptions have the same number of items, so 
                // equal indices can be used to submit
                if (NumTitlesRead != NumDescriptionsRead)
                {
                    // The shorter list is padded with copies of its last read entry, or with empty
                    // strings when it read none. Example: 3 titles and 1 description D give
                    // descriptions D, D, D; 0 titles and 2 descriptions give two empty titles.
                    if (NumTitlesRead > NumDescriptionsRead)
                    {
                        string LastDescription = "";
                        if (NumDescriptionsRead != 0)
                        {
                            LastDescription = (string)m_Descriptions[NumDescriptionsRead - 1];
                        }
                        for (int j = 0; j < (NumTitlesRead - NumDescriptionsRead); j++)
                        {
                            m_Descriptions.Add(LastDescription);
                        }
                    }
                    else
                    {
                        string LastTitle = "";
                        if (NumTitlesRead != 0)
                        {
                            LastTitle = (string) m_Titles[NumTitlesRead - 1];
                        }
                        for (int j = 0; j < (NumDescriptionsRead - NumTitlesRead); j++)
                        {
                            m_Titles.Add(LastTitle);
                        }
                    }
                }

                // Get the name
                m_Name = ParentElement.GetElement("Name", "");
                // Get the email
                m_Email = ParentElement.GetElement("Email", "");
                // Get the phone number and its extension
                m_Phone = ParentElement.GetElement("Phone", "");
                m_PhoneExtension = ParentElement.GetElement("PhoneExtension", "");
                // Get the "use the site's description for the meta description" setting
                string m_DescFlag = ParentElement.GetElement("UseDescriptionForMeta", "No");
                // Only the exact text Yes turns the flag on; the No default covers a missing
                // element.
                m_UseDescriptionForMeta = (m_DescFlag == "Yes");
                // Read the categories
                TorbeTor.CSimpleXmlElement CategoriesElement = ParentElement.GetSimpleXmlElement("Categories");
                // Uses the same nested SubCategory parsing as ReadCategoriesFromData, but the
                // inner lists replace m_Categories.
                if (CategoriesElement != null)
                {
                    m_Categories.Clear();
                    // Get the number of top-level categories in the root node
                    int NumTopLevelCategories = CategoriesElement.NumberOfElements("SubCategory");
                    // Read each top-level category
                    for (int i = 0; i < NumTopLevelCategories; i++)
                    {
                        // Create an array list to hold the "deep" categories for this top-level category
                        ArrayList DeepCategories = new ArrayList();
                        // Get the item as an element
                        TorbeTor.CSimpleXmlElement TopLevelCategoryElement = CategoriesElement.GetSimpleXmlElement("SubCategory", i);
                        if (TopLevelCategoryElement != null)
                        {
                            // Get the number of "deep" categories
                            int NumDeepCategories = TopLevelCategoryElement.NumberOfElements("SubCategory");
                            // Read each one
                            for (int j = 0; j < NumDeepCategories; j++)
                            {
                                // Get the category string
                                string DeepCategory = TopLevelCategoryElement.GetElement("SubCategory", j).Trim();
                                // And add it to the ArrayList
                                DeepCategories.Add(DeepCategory);
                            }
                        }
                        // The items are all added, so add this ArrayList to m_Categories
                        m_Categories.Add(DeepCategories);
                    }
                }
                // Get the reciprocal link address
                m_Reciprocal = ParentElement.GetElement("Reciprocal", "");

                // Get the directory settings
                SubmitLimit = ParentElement.GetElementAsInt("SubmitLimit", -1);
                // Both limits fall back to -1 when their element is absent, and the value returned
                // for the numeric default is cast to int.
                DailySubmitLimit = ParentElement.GetElementAsInt("DailySubmitLimit", -1);
                // These flags count only the exact text Yes as true. A missing element or any
                // other text, such as yes or True, gives false.
                DeepCategoryMatching = ParentElement.GetElement("DeepCategoryMatching", "No").Equals("Yes");
                RandomCategory = ParentElement.GetElement("RandomCategory", "No").Equals("Yes");
                AutoSkipByDefault = ParentElement.GetElement("AutoSkipByDefault", "No").Equals("Yes");

                // Get the meta description
                TorbeTor.CSimpleXmlElement MetaDescriptionsElement = ParentElement.GetSimpleXmlElement("MetaDescriptions");
                // When there is no MetaDescriptions element, the list is left as it is; otherwise
                // it is replaced.
                if (MetaDescriptionsElement != null)
                {
                    m_MetaDescriptions.Clear();
                    int NumMetaDescriptionsRead = MetaDescriptionsElement.NumberOfElements("MetaDescription");

                    // Read each one
                    for (int j = 0; j < NumMetaDescriptionsRead; j++)
                    {
                        // Get the meta description string
                        string MetaDescription = MetaDescriptionsElement.GetElement("MetaDescription", j).Trim();
                        // And add it to the vector
                        m_MetaDescriptions.Add(MetaDescription);
                    }
                }

                // Get the keywords
                m_Keywords = ParentElement.GetElement("Keywords", "");
                // Get the negative keywords
                m_NegativeKeywords = ParentElement.GetElement("NegativeKeywords", "");

                // Get the submit records
                TorbeTor.CSimpleXmlElement SubmitRecordsElement = ParentElement.GetSimpleXmlElement("SubmitRecords");
                // SubmitRecords takes precedence; the AlreadySubmitted list is read only when
                // SubmitRecords is absent.
                if (SubmitRecordsElement != null)
                {
                    m_DirectorySubmitRecords.ReadFromData(SubmitRecordsElement);
                }
                else
                {
                    // Each SubmittedSite URL becomes a new record with status SUCCEEDED, so those
                    // directories appear in the history as successful submissions.
                    TorbeTor.CSimpleXmlElement AlreadySubmittedElement = ParentElement.GetSimpleXmlElement("AlreadySubmitted");
                    if (AlreadySubmittedElement != null)
                    {
                        // Create a successful CDirectorySubmitRecord for each site we've already submitted to.
                        int NumAlreadySubmittedSites = AlreadySubmittedElement.NumberOfElements("SubmittedSite");
                        for (int i = 0; i < NumAlreadySubmittedSites; i++)
                        {
                            string SubmitSiteURL = AlreadySubmittedElement.GetElement("SubmittedSite", i);
                            CDirectorySubmitRecord NewDirectorySubmitRecord = new CDirectorySubmitRecord();
                            NewDirectorySubmitRecord.URL = SubmitSiteURL;
                            NewDirectorySubmitRecord.Status = CDirectoryStatus.T_DIRECTORY_STATUS.SUCCEEDED;
                            m_DirectorySubmitRecords.Add(NewDirectorySubmitRecord);
                        }
                    }
                }
            }
        }
    }
}
