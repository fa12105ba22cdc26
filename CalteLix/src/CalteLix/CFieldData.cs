/*
 * Supplies the form values for one site, drawn from the choice lists that CSiteData holds
 * for CurrentSite. A shared cycle index picks the same position in the title, description and name
 * lists, so one submission gets values that belong together. ValueForName maps a form field name
 * to a value and expands random tags for the title, description and email fields. It caches the
 * expanded results so the Returned* properties report what was last handed out. AddCategory and
 * Keywords turn category paths and keyword text into deduplicated lists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using TorbeTor;

namespace CalteLix
{
    /// <summary>
    /// One instance serves one site; the constructor's site is read on every property access, so
    /// list changes in that site show up on the next read.
    /// </summary>
    public class CFieldData : InterfaceDataValues
    {
        public CFieldData(CSiteData SiteData)
        {
            CurrentSite = SiteData;
        }

        #region Properties

        /// <summary>
        /// Index shared by Title, Description and MarketerName; it may exceed a shorter list, in
        /// which case those getters fall back to that list's last entry.
        /// </summary>
        private int cycle;
        /// <summary>
        /// One generator is reused for every tag expansion, so successive expansions continue one
        /// random sequence instead of restarting it.
        /// </summary>
        private TorbeTor.PelviMexRandom m_Rand = new TorbeTor.PelviMexRandom();
        /// <summary>
        /// Cache of the last expanded title, written by ValueForName and ReturnedTitle.
        /// </summary>
        private string title = "";
        /// <summary>
        /// Written only by the ValueForName branch that expands the site's Email, and read
        /// back through ReturnedName.
        /// </summary>
        private string name = "";
        private string description = "";
        /// <summary>
        /// The constructor always overwrites this default; Keywords is the only member that checks
        /// it for null.
        /// </summary>
        private CSiteData CurrentSite = new CSiteData();

        public string ReturnedTitle
        {
            get
            {
                // Re-expands only when nothing is cached yet or the cached text still holds both
                // marker strings; otherwise repeated reads return the same text.
                if (title == "" || (title.Contains(EmbeddedData.sm(12975)) && title.Contains(EmbeddedData.sm(12978))))
                    title = clsHandleRandomTags.CalculateRandomTags(m_Rand, Title);
                return title;
            }
        }

        public string ReturnedName
        {
            get { return name; }
        }

        public bool DeepMatches
        {
            get { return CurrentSite.DeepCategoryMatching; }
        }

        public bool RandomMatch
        {
            get { return CurrentSite.RandomCategory; }
        }

        public string ReturnedDescription
        {
            get
            {
                // Same rule as ReturnedTitle: expand once, and expand again only while both
                // markers remain in the cached text.
                if (description == "" || (description.Contains(EmbeddedData.sm(12975)) && description.Contains(EmbeddedData.sm(12978))))
                    description = clsHandleRandomTags.CalculateRandomTags(m_Rand, Description);
                return description;
            }
        }

        public int Cycle
        {
            get { return cycle; }
            // Wraps to 0 only after the index has passed the end of all three lists. With 3
            // titles, 5 descriptions and 2 names, cycle 4 is kept because index 4 exists in the
            // descriptions, while cycle 5 becomes 0.
            set
            {
                cycle = value;

                int NumTitleChoices = CurrentSite.Titles.Count;
                int NumDescriptionChoices = CurrentSite.Descriptions.Count;
                int NumNameChoices = clsMarketerName.MarketerNameChoices(CurrentSite).Count;

                // In this mode MarketerName returns Description, so the description count stands
                // in for the name count when deciding when to wrap.
                if (CurrentSite.UseDescriptionForMeta)
                {
                    NumNameChoices = NumDescriptionChoices;
                }

                if (cycle > NumTitleChoices - 1 && cycle > NumDescriptionChoices - 1 && cycle > NumNameChoices - 1) // We only want to start back at the beginning of all 3 lists have been exhausted
                    cycle = 0;
            }
        }

        /// <summary>
        /// Returns the entry at cycle, clamped to the last entry. With 2 choices and cycle 4, this
        /// returns index 1. An empty list gives "".
        /// </summary>
        public string Title
        {
            get
            {
                // First case. There are no choices.
                if (CurrentSite.Titles.Count == 0)
                {
                    return "";
                }
                // Second case. Cycle is too high.
                else if (cycle >= CurrentSite.Titles.Count)
                {
                    return (string)CurrentSite.Titles[CurrentSite.Titles.Count - 1];
                }
                else
                {
                    return (string)CurrentSite.Titles[cycle];
                }
            }
        }

        /// <summary>
        /// Uses the same clamping as Title, applied to the description list.
        /// </summary>
        public string Description
        {
            get
            {
                // First case. There are no choices.
                if (CurrentSite.Descriptions.Count == 0)
                {
                    return "";
                }
                // Second case. Cycle is too high.
                else if (cycle >= CurrentSite.Descriptions.Count)
                {
                    return (string)CurrentSite.Descriptions[CurrentSite.Descriptions.Count - 1];
                }
                else
                {
                    return (string)CurrentSite.Descriptions[cycle];
                }
            }
        }
        #endregion

        /// <summary>
        /// Sets the cycle from a title and description pair that belong together, so later reads
        /// return the matching name as well.
        /// </summary>
        public void SetTitleDescription(string Title, string Description)
        {
            // The cycle will get set when the title and the description are correctly matched.
            int NewCycle = clsHandleTitleDescription.GetCycle(CurrentSite, Title, Description);

            // -1 means no match, and the current cycle is left as it is. The assignment goes to
            // the field directly, so the wrap rule in the Cycle setter is not applied.
            if (NewCycle != -1) // valid
                cycle = NewCycle;
        }

        /// <summary>
        /// Returns the unexpanded name for the current cycle; ValueForName applies the random tag
        /// expansion.
        /// </summary>
        private string MarketerName()
        {
            // In this mode the name field reuses the current description, which is the same case
            // the Cycle setter accounts for.
            if (CurrentSite.UseDescriptionForMeta)
            {
                return Description;
            }

            // First case. There are no choices.
            if (clsMarketerName.MarketerNameChoices(CurrentSite).Count == 0)
            {
                return "";
            }
            // Second case. Cycle is too high.
            else if (cycle >= clsMarketerName.MarketerNameChoices(CurrentSite).Count)
            {
                return (string)clsMarketerName.MarketerNameChoices(CurrentSite)[clsMarketerName.MarketerNameChoices(CurrentSite).Count - 1];
            }
            else
            {
                return (string)clsMarketerName.MarketerNameChoices(CurrentSite)[cycle];
            }
        }

        #region Polymorphism

        /// <summary>
        /// Unknown names give "". The title, description and email branches expand tags again on
        /// every call and overwrite their caches, so each call can return a different random
        /// variant.
        /// </summary>
        public string ValueForName(string Name)
        {
            if (Name == EmbeddedData.sm(12981))
            {
                title = clsHandleRandomTags.CalculateRandomTags(m_Rand, Title);
                return title;
            }
                
            else if (Name == EmbeddedData.sm(12992))
            {
                // These two branches return fixed strings that do not depend on the site.
                return EmbeddedData.sm(13013);
            }
            else if (Name == EmbeddedData.sm(13018))
            {
                return EmbeddedData.sm(80);
            }
            else if (Name == EmbeddedData.sm(872))
            {
                return CurrentSite.URL;
            }
            else if (Name == EmbeddedData.sm(13041))
            {
                description = clsHandleRandomTags.CalculateRandomTags(m_Rand, Description);
                return description;
            }
            else if (Name == EmbeddedData.sm(13064))
            {
                return clsHandleRandomTags.CalculateRandomTags(m_Rand, MarketerName());
            }
            else if (Name == EmbeddedData.sm(13097))
            {
                return CurrentSite.Keywords;
            }
            else if (Name == EmbeddedData.sm(3284))
            {
                name = clsHandleRandomTags.CalculateRandomTags(m_Rand, CurrentSite.Email);
                return name;
            }
            else if (Name == EmbeddedData.sm(13114))
            {
                return CurrentSite.Phone;
            }
            else if (Name == EmbeddedData.sm(2337))
            {
                return CurrentSite.PhoneExtension;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Returns false for a null or empty path or a duplicate. Otherwise it inserts a copy
        /// before the first stored path that is shorter, so longer paths stay ahead. With stored
        /// lengths [3,2,1], a new path of length 2 goes to index 2.
        /// </summary>
        public bool AddCategory(ArrayList CatNames, ArrayList Categories)
        {
            // CatNames contains the list of subcategories.
            // Categories is the current list of categories.  
            // Add the category to the right place depending on the category path, starting with [0]

            if (CatNames != null)
            {
                if (CatNames.Count > 0)
                {
                    // CatNames is the array consisting of the subcategory path up to the delimiting comma.
                    ArrayList NewCategory = new ArrayList(CatNames);

                    if (NewCategory.Count > 0)
                    {
                        // Loop through all other categories.  
                        foreach (ArrayList CategoryChoice in Categories)
                        {
                            // Empty stored paths are never treated as duplicates.
                            if (CategoryChoice.Count != 0) // No empty lists
                            {
                                if (CategoryChoice.Count == NewCategory.Count)
                                {
                                    bool OK = true;
                                    for (int i = 0; i < CategoryChoice.Count; i++)
                                    {
                                        // Both names are lowercased, so a duplicate is found
                                        // whatever its case. Every element must be a string, or
                                        // the cast throws.
                                        if (!((string)CategoryChoice[i]).ToLower().Equals(((string)CatNames[i]).ToLower()))
                                        {
                                            OK = false;
                                            break;
                                        }
                                    }
                                    if (OK) // Found identical category
                                    {
                                        return false;
                                    }
                                }
                            }
                        }

                        int n = NewCategory.Count;
                        bool Added = false;
                        // The list must already be ordered by descending length for this insertion
                        // point to keep that order.
                        for (int i = 0; i < Categories.Count; i++)
                        {
                            if (((ArrayList)Categories[i]).Count < n)
                            {
                                // A shallow copy is stored, so the list structure is not shared
                                // with the caller's CatNames.
                                Categories.Insert(i, NewCategory.Clone());
                                Added = true;
                                break;
                            }
                        }
                        if (!Added)
                        {
                            Categories.Add(NewCategory.Clone());
                        }
                        return true;
                    }
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Lowercases before the membership check, so the list stays free of case-insensitive
        /// duplicates.
        /// </summary>
        private void AddNewKeyword(List<string> Keywords, string key)
        {
            string ll = key.ToLower();
            if (!Keywords.Contains(ll))
            {
                Keywords.Add(ll);
            }
        }

        /// <summary>
        /// Category keywords come first, then the site's own keywords. Categories
        /// [["Arts","Music"]] with keywords "music, Jazz ,," give ["music","jazz"]: the second
        /// "music" is dropped and the empty pieces are skipped.
        /// </summary>
        public List<string> Keywords()
        {
            List<string> Keywords = new List<string>();
            if (CurrentSite != null)
            {
                // Start with describing all the categories
                ArrayList keys = CurrentSite.Categories;
                foreach (ArrayList cat in keys)
                {
                    if (cat.Count == 0)
                        continue;

                    // Only the deepest level of each category path becomes a keyword.
                    string j = (string)cat[cat.Count - 1]; // use last category as the keyword

                    AddNewKeyword(Keywords, j);
                }

                // Add the additional keywords for this site
                string[] kk = CurrentSite.Keywords.Split(',');
                if (kk != null)
                {
                    foreach (string k in kk)
                    {
                        string st = k.Trim();
                        if (st != "")
                        {
                            AddNewKeyword(Keywords, st);
                        }
                    }
                }
            }
            return Keywords;
        }

        /// <summary>
        /// Only the two recognised field names receive the site's category list; any other name
        /// receives a new empty list.
        /// </summary>
        public ArrayList CategoryChoiceForName(string Name)
        {
            if (Name == EmbeddedData.sm(13125) ||
                Name == EmbeddedData.sm(13148))
            {
                return CurrentSite.Categories;
            }
            else
            {
                return new ArrayList();
            }
        }
        #endregion
    }
}
