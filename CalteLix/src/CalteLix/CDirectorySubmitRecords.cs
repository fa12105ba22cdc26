/*
 * Keeps one submission record per directory URL, keyed by the URL in lower case, so URLs that
 * differ only in letter case count as the same directory. Records enter through Add or
 * ReadFromData, leave through Remove, and are read back through RecordForURL,
 * SuccessfulSubmissions and Statistics. AddToData and ReadFromData store and restore the whole set
 * as DirectorySubmitRecord children of an XML element.
 */
using System;
using System.Collections.Generic;

using PelviMexDatabaseUtilities;
using TorbeTor;

namespace CalteLix
{
    public class CDirectorySubmitRecords
    {
        private Dictionary<string, CDirectorySubmitRecord> mRecs = new Dictionary<string, CDirectorySubmitRecord>();

        /// <summary>
        /// Builds a new list on every read, so adding to or removing from it does not change the
        /// stored set; its order follows the dictionary's enumeration order.
        /// </summary>
        public List<CDirectorySubmitRecord> SuccessfulSubmissions
        {
            get
            {
                List<CDirectorySubmitRecord> retval;
                retval = new List<CDirectorySubmitRecord>();

                foreach (CDirectorySubmitRecord Record in mRecs.Values)
                {
                    if (Record.Status == CDirectoryStatus.T_DIRECTORY_STATUS.SUCCEEDED) { retval.Add(Record); }
                }

                return retval;
            }
        }

        /// <summary>
        /// The first record for a URL wins: a later record with the same lowercased URL is silently
        /// ignored, neither merged nor replaced. A null record or null URL throws
        /// NullReferenceException.
        /// </summary>
        public void Add(CDirectorySubmitRecord Record)
        {
            string key;
            key = Record.URL.ToLower();
            if (!mRecs.ContainsKey(key))
            {
                mRecs.Add(key, Record);
            }
        }

        /// <summary>
        /// Removes whatever record is stored under the same lowercased URL, which need not be the
        /// object passed in.
        /// </summary>
        public void Remove(CDirectorySubmitRecord Record)
        {
            string key;
            key = Record.URL.ToLower();
            if (mRecs.ContainsKey(key))
            {
                mRecs.Remove(key);
            }
        }

        /// <summary>
        /// Example: two SUCCEEDED, one TIMED_OUT, one FAILED and one DELETED record give 2
        /// successful, 2 failed, 0 skipped and a total of 4. Deleted records only lower the total;
        /// records with any status not listed here count toward the total but toward no other
        /// figure.
        /// </summary>
        public void Statistics(out int NumSuccessfulSubmissions, out int NumFailedSubmissions, out int NumSkippedSites, out int TotalNumber)
        {
            TotalNumber = mRecs.Count;
            NumSuccessfulSubmissions = 0;
            NumFailedSubmissions = 0;
            NumSkippedSites = 0;

            foreach (CDirectorySubmitRecord rec in mRecs.Values)
            {
                switch (rec.Status)
                {
                    case CDirectoryStatus.T_DIRECTORY_STATUS.TIMED_OUT:
                    case CDirectoryStatus.T_DIRECTORY_STATUS.FAILED:
                        {
                            NumFailedSubmissions++;
                            break;
                        }
                    case CDirectoryStatus.T_DIRECTORY_STATUS.SUCCEEDED:
                        {
                            NumSuccessfulSubmissions++;
                            break;
                        }
                    case CDirectoryStatus.T_DIRECTORY_STATUS.SKIPPED:
                        {
                            NumSkippedSites++;
                            break;
                        }
                    case CDirectoryStatus.T_DIRECTORY_STATUS.DELETED:
                        {
                            TotalNumber--;
                            break;
                        }
                }
            }
        }

        /// <summary>
        /// Returns null when no record matches; because the lookup ignores case, a URL in any
        /// letter case finds its record.
        /// </summary>
        public CDirectorySubmitRecord RecordForURL(string URL)
        {
            string key;
            key = URL.ToLower();
            if (mRecs.ContainsKey(key))
            {
                return mRecs[key];
            }
            return null;
        }


        #region NEW FORMAT

        #region Save and Load Data

        public void AddToData(CSimpleXmlElement ParentElement)
        {
            if (ParentElement != null)
            {
                foreach (CDirectorySubmitRecord rec in mRecs.Values)
                {
                    CSimpleXmlElement e;
                    e = ParentElement.AddChildElement("DirectorySubmitRecord");
                    if (e != null)
                    {
                        rec.AddToData(e);
                    }
                }
            }
        }

        /// <summary>
        /// The set is cleared before the null check, so a null element leaves it empty; when the
        /// XML holds duplicate URLs, the first record read is kept.
        /// </summary>
        public void ReadFromData(CSimpleXmlElement ParentElement)
        {
            this.mRecs.Clear();
            if (ParentElement != null)
            {
                List<CSimpleXmlElement> xmlcol;
                xmlcol = ParentElement.GetSimpleXmlElements("DirectorySubmitRecord");
                if (xmlcol != null)
                {
                    foreach (CSimpleXmlElement xml in xmlcol)
                    {
                        CDirectorySubmitRecord rec;
                        rec = new CDirectorySubmitRecord();
                        rec.ReadFromData(xml);

                        string key;
                        key = rec.URL.ToLower();
                        if (!this.mRecs.ContainsKey(key))
                        {
                            this.mRecs.Add(key, rec);
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
