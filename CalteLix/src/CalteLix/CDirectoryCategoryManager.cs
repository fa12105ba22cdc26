/*
 * Chooses the category to submit under for a directory URL and decides whether a URL is excluded.
 * Both answers come from two XmlConfig tables looked up through XmlConfig.ReadString, where
 * an empty string means no entry.
 */
using System;

using TorbeTor;

namespace CalteLix
{
    public class CDirectoryCategoryManager
    {
        private XmlConfig mDirectoryCategories;
        private XmlConfig mExcludeCategories;
        private string mDefaultCategory = "business.html";

        public CDirectoryCategoryManager(XmlConfig DirectoryCategories, XmlConfig ExcludeCategories)
        {
            mDirectoryCategories = DirectoryCategories;
            mExcludeCategories = ExcludeCategories;
        }

        public CDirectoryCategoryManager(XmlConfig DirectoryCategories, XmlConfig ExcludeCategories, string DefaultCategory)
        {
            mDirectoryCategories = DirectoryCategories;
            mExcludeCategories = ExcludeCategories;
            mDefaultCategory = DefaultCategory;
        }

        /// <summary>
        /// Lookup order is the full URL, then CUtilities.DomainName of it, then the default
        /// category, which is business.html unless the three-argument constructor set another.
        /// </summary>
        public string CategoryForDir(string URL)
        {
            string retval;
            retval = mDirectoryCategories.ReadString(URL);
            if (retval == "")
            {
                retval = mDirectoryCategories.ReadString(CUtilities.DomainName(URL));
                if (retval != "") { return retval; }
                return mDefaultCategory;
            }
            return retval;
        }

        public bool URLIncluded(string URL)
        {
            string Directory;
            Directory = CDirectoryCategoryManager.ShorterURL(URL);
            return (mExcludeCategories.ReadString(Directory) == "");
        }

        public static string ShorterURL(string URL)
        {
            string Directory;

            Directory = URL.Replace("http://", "");
            Directory = Directory.Replace("www.", "");
            Directory = Directory.Replace("https://", "");
            Directory = Directory.Replace("ftp://", "");
            return Directory;
        }
    }
}
