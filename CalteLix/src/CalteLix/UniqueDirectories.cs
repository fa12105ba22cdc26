using System;
using System.Collections.Generic;
using System.Linq;

namespace CalteLix
{
    public class UniqueDirectories
    {
        /// <summary>
        /// The key is the SimpleName of the URL and the value is its record, one record per key.
        /// </summary>
        Dictionary<String, CDirectoryStatus> DirectoryStatusMap = new Dictionary<String, CDirectoryStatus>();

        public UniqueDirectories()
        {
        }

        //empty out all the entries
        public void Clear()
        {
            DirectoryStatusMap.Clear();
        }

        //normalize a URL for comparison
        public static String SimpleName(String URL)
        {
            URL = URL.ToLower();
            URL = URL.Replace("http://", "");
            URL = URL.Replace(C_PELVIMEX_DIR_UTIL.WWW_PREFIX, "");
            // When URL_FRAGMENT_MARK appears but not as the last character, the URL is cut at its
            // last occurrence and then all trailing '/' characters are removed, so a cut leaving
            // 'site/dir//' ends as 'site/dir'.
            Int32 Index = URL.LastIndexOf(C_PELVIMEX_DIR_UTIL.URL_FRAGMENT_MARK);
            if (Index != -1)
            {
                //get rid of anything that has a # in it, because Webkit (or is it WebBrowser Control?) ignores it
                if(Index == URL.Length-1) return URL;     //at the very end of the string
                URL = URL.Substring(0, Index);
                Int32 MyStart = URL.Length;
                for (; MyStart > 0 && URL[MyStart - 1].Equals('/'); URL=URL.Substring(0,MyStart-1), MyStart = URL.Length);
            }
            return URL;
        }

        //remove a directory from our list
        public void RemoveURL(String URL)
        {
            URL = UniqueDirectories.SimpleName(URL);
            if (DirectoryStatusMap.ContainsKey(URL)) DirectoryStatusMap.Remove(URL);
        }

        //get the status of a directory (only created from URL)
        public CDirectoryStatus StatusForURL(String URL)
        {
            String Key = UniqueDirectories.SimpleName(URL);
            if (DirectoryStatusMap.ContainsKey(Key))
            {
                return DirectoryStatusMap[Key];
            }

            // An unknown URL gets a new record holding the caller's URL rather than the key, and
            // the record is stored at once, so this never returns null.
            CDirectoryStatus NewRecord = new CDirectoryStatus(URL, null, null);
            DirectoryStatusMap.Add(Key, NewRecord);
            return NewRecord;
        }

        //find out if a 'new' directory already has been input
        public Boolean ExistsAlready(String URL)
        {
            URL = UniqueDirectories.SimpleName(URL);
            if (DirectoryStatusMap.ContainsKey(URL))
            {
                return true;
            }
            return false;
        }

        //add a new directory status record
        public void AddURL(CDirectoryStatus Status)
        {
            // A record with the same key replaces the earlier one, so the last record added wins.
            String StatusURL = UniqueDirectories.SimpleName(Status.URL);
            if (DirectoryStatusMap.ContainsKey(StatusURL))
            {
                DirectoryStatusMap[StatusURL] = Status;       //overwrite old status with new
            }
            else
            {
                DirectoryStatusMap.Add(StatusURL, Status);
            }
        }

        //get the directory status'
        public List<CDirectoryStatus> DirectoryRecords
        {
            get
            {
                // Builds a new list on each read, in the dictionary's enumeration order, which is
                // unspecified.
                List<CDirectoryStatus> TheStati = new List<CDirectoryStatus>();
                foreach (CDirectoryStatus Stat in DirectoryStatusMap.Values)
                {
                    TheStati.Add(Stat);
                }
                return TheStati;
            }
        }

        //get the URIs
        public List<String> Directories
        {
            get
            {
                List<String> URIs = new List<string>();
                foreach (CDirectoryStatus Stat in DirectoryStatusMap.Values)
                {
                    // Returns each URL as stored, not the normalized key.
                    URIs.Add(Stat.URL);
                }
                return URIs;
            }
        }
    }
}
