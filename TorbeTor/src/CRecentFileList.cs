using System;
using System.Collections.Generic;
using System.Linq;

namespace TorbeTor
{
    /// <summary>
    /// Most-recently-used file list kept in an XML file, newest first. Entries are lowercased so
    /// names differing only in case count as one.
    /// </summary>
    public sealed class CRecentFileList
    {
        private string m_strFileName = @"";
        private int m_iNumberRecentFiles = 10;
        private System.Collections.Generic.List<string> m_lstRecentFiles = new List<string>();

        public CRecentFileList(string FileName, int NumFiles)
        {
            m_strFileName = FileName;
            // Capacities below 3 are ignored and the default of 10 stays.
            if(NumFiles >= 3)
            {
                m_iNumberRecentFiles = NumFiles;
            }
            LoadFile();
        }

        private void LoadFile()
        {
            RecentFiles.Clear();
            CSimpleXmlElement oPARENT = CSimpleXmlElement.OpenDocument(m_strFileName);
            if(oPARENT != null)
            {
                List<CSimpleXmlElement> olstChildren = oPARENT.GetSimpleXmlElements(@"RecentlyOpenedFile");
                if(olstChildren != null)
                {
                    foreach(CSimpleXmlElement oCHILD in olstChildren)
                    {
                        try
                        {
                            // Lowercasing here gives the same key that AddFileName uses.
                            // Duplicates keep their first position, and loading stops once the
                            // capacity is reached. Unlike AddFileName, this does not trim.
                            string strFileName = oCHILD.Value.ToLower();
                            if(!m_lstRecentFiles.Contains(strFileName))
                            {
                                RecentFiles.Add(strFileName);
                            }
                            if(RecentFiles.Count == m_iNumberRecentFiles)
                            {
                                break;
                            }
                        }
                        catch(Exception)
                        {
                        }
                    }
                }
            }
        }

        public void Save()
        {
            CSimpleXmlElement oPARENT = new CSimpleXmlElement(@"RecentFileList");
            foreach(string strRecentFile in RecentFiles)
            {
                oPARENT.AddChildElement(@"RecentlyOpenedFile", strRecentFile);
            }
            oPARENT.SaveTo(m_strFileName, true);
        }

        public System.Collections.Generic.List<string> RecentFiles
        {
            get
            {
                return m_lstRecentFiles;
            }
        }

        public void AddFileName(string FileName)
        {
            string strTemp = FileName.ToLower().Trim();
            if(RecentFiles.Contains(strTemp))
            {
                int iIndex = RecentFiles.IndexOf(strTemp);
                RecentFiles.RemoveAt(iIndex);
                RecentFiles.Insert(0, strTemp);
            }
            else
            {
                if(RecentFiles.Count >= m_iNumberRecentFiles)
                {
                    // Cuts the list to capacity minus one so the insert below ends at capacity.
                    // For example, with capacity 10 and 10 entries, index 9 is removed and the
                    // count returns to 10.
                    RecentFiles.RemoveRange(m_iNumberRecentFiles - 1, RecentFiles.Count - m_iNumberRecentFiles + 1);
                }
                RecentFiles.Insert(0, strTemp);
            }
            // Every change is written to disk at once. The save result is ignored.
            Save();
        }

        public void RemoveFileName(string FileName)
        {
            string strTemp = FileName.ToLower().Trim();
            RecentFiles.Remove(strTemp);
            Save();
        }
    }
}
