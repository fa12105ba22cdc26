/*
 * Holds the list of directory status entries and acts as their owner, receiving each entry's
 * change notice through StatusUpdated and passing it on to DirectoryStatusesUpdated subscribers.
 * Entries are linked to this instance when added or read from XML. Most changes mark an entry with
 * a status value rather than removing it, so deleted entries stay in the list until ReorderList
 * discards them. The statistics methods walk the list and, where present, the attached submit
 * records. The sort and reorder methods rebuild the order, and AddToData and ReadFromData write
 * and rebuild the list as child XML elements that share one element name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Core;
using TorbeTor;

namespace CalteLix
{
    public class CDirectoryStatuses : IDirectoryStatusUpdated
    {
        /// <summary>
        /// Optional; when set, the counting overload of DirectoryStats seeds its succeeded total
        /// from these records.
        /// </summary>
        private CDirectorySubmitRecords mSubmitRecords;
        /// <summary>
        /// Running total of the entries passed through CountPR; nothing here resets it, so it only
        /// grows.
        /// </summary>
        private int mCountedStatuses;
        /// <summary>
        /// The entry list itself. The sort methods and the Statuses setter swap in a new list
        /// object, while ReorderList, ReadFromData and the rest change this one in place.
        /// </summary>
        private List<CDirectoryStatus> mStatuses = new List<CDirectoryStatus>();

        public CDirectoryStatuses()
        {
        }

        public event DirectoryStatusesUpdatedHandler DirectoryStatusesUpdated;

        public CDirectorySubmitRecords SubmitRecords { get { return (mSubmitRecords); } set { mSubmitRecords = value; } }

        // ---------------------------------------------------------------
        // ResetToNotVisited
        // ---------------------------------------------------------------
        public void ResetToNotVisited()
        {
            // Deleted entries keep their state, so a reset never revives them. The owner is put
            // back after each change so that later changes are reported again.
            foreach (CDirectoryStatus Status in Statuses)
            {
                if (Status.Status != CDirectoryStatus.T_DIRECTORY_STATUS.DELETED)
                {
                    // Detach while changing so no update is reported
                    Status.Owner = null;
                    Status.SetStatus(CDirectoryStatus.T_DIRECTORY_STATUS.NOT_VISITED);
                    Status.Owner = this;
                }
            }
        }

        // ---------------------------------------------------------------
        // CountPR
        // ---------------------------------------------------------------
        private void CountPR(List<string> PRs, List<int> Counts, CDirectoryStatus Status)
        {
            string PR = Status.PageRank;
            // A PageRank equal to one embedded text is counted under a second embedded text, so
            // the two spellings share one tally.
            if (PR == EmbeddedData.sm(417))
            {
                PR = EmbeddedData.sm(422);
            }

            // PRs and Counts are parallel lists: Counts[i] is the tally for PRs[i], and each PR
            // text appears once. Example: with PRs ["3"] and Counts [2], a "3" gives Counts [3],
            // while a "5" appends to give ["3","5"] and [3,1].
            int Index = PRs.IndexOf(PR);
            mCountedStatuses++;

            if (Index == -1)
            {
                PRs.Add(PR);
                Counts.Add(1);
                return;
            }

            Counts[Index] = Counts[Index] + 1;
        }

        // ---------------------------------------------------------------
        // SortPRCounts
        // ---------------------------------------------------------------
        private void SortPRCounts(List<string> PRs, List<int> Counts)
        {
            List<string> SortedPRs = new List<string>();
            List<int> SortedCounts = new List<int>();

            SortedPRs.AddRange(PRs);
            SortedPRs.Sort();

            // Sorts the PR texts as strings, then rebuilds Counts by looking up each text's old
            // index; this relies on each text appearing once, as CountPR keeps it. Example:
            // ["5","2"] with [1,4] becomes ["2","5"] with [4,1].
            foreach (string PR in SortedPRs)
            {
                int Index = PRs.IndexOf(PR);
                if (Index != -1)
                {
                    SortedCounts.Add(Counts[Index]);
                }
            }

            // Refilling the caller's lists in place, rather than assigning new ones, is what makes
            // the sorted result visible through the parameters.
            PRs.Clear();
            Counts.Clear();
            PRs.AddRange(SortedPRs);
            Counts.AddRange(SortedCounts);
        }

        // ---------------------------------------------------------------
        // DirectoryStats
        // ---------------------------------------------------------------
        public void DirectoryStats(bool FreeOnly, out List<string> StandardPRs, out List<int> StandardCounts, out List<string> CustomPRs, out List<int> CustomCounts)
        {
            StandardPRs = new List<string>();
            StandardCounts = new List<int>();
            CustomPRs = new List<string>();
            CustomCounts = new List<int>();

            foreach (CDirectoryStatus Status in Statuses)
            {
                // With FreeOnly, only free entries are counted; all are split into standard and
                // custom tallies.
                if (!FreeOnly || Status.Paid == CDirectoryStatus.T_PAID.Free)
                {
                    if (Status.IsStandard)
                    {
                        CountPR(StandardPRs, StandardCounts, Status);
                    }
                    else
                    {
                        CountPR(CustomPRs, CustomCounts, Status);
                    }
                }
            }

            SortPRCounts(StandardPRs, StandardCounts);
            SortPRCounts(CustomPRs, CustomCounts);
        }

        /// <summary>
        /// NotVisited always equals NVFast plus NVSlow; LOADED, LOADING and DELETED entries fall
        /// into no counter.
        /// </summary>
        public void DirectoryStats(CDirectoryCategoryManager DirCatMan, bool FreeOnly, out int NotVisited, out int NumFailed, out int NumSkipped, out int NumSucceeded, out int NVSlow, out int NVFast)
        {
            NotVisited = 0;
            NumFailed = 0;
            NumSkipped = 0;
            NumSucceeded = 0;
            NVSlow = 0;
            NVFast = 0;

            int Ignored1, Ignored2, Ignored3;
            if (mSubmitRecords != null)
            {
                // Only the first count from the records is used; the other three are discarded.
                mSubmitRecords.Statistics(out NumSucceeded, out Ignored1, out Ignored2, out Ignored3);
            }

            foreach (CDirectoryStatus Status in Statuses)
            {
                // When a category manager is given, only entries whose URL it matches are counted;
                // null means no category filter.
                if (DirCatMan != null && !DirCatMan.URLIncluded(Status.URL))
                {
                    continue;
                }

                if (FreeOnly && Status.Paid != CDirectoryStatus.T_PAID.Free)
                {
                    continue;
                }

                CDirectoryStatus.T_DIRECTORY_STATUS DirStatus = Status.Status;

                if (DirStatus == CDirectoryStatus.T_DIRECTORY_STATUS.NOT_VISITED)
                {
                    NotVisited++;
                    if (Status.IsFast)
                    {
                        NVFast++;
                    }
                    else
                    {
                        NVSlow++;
                    }
                }

                if (DirStatus == CDirectoryStatus.T_DIRECTORY_STATUS.SKIPPED)
                {
                    NumSkipped++;
                }

                // When FreeOnly is set and submit records are present, succeeded entries in the
                // list are not counted, so the total is the records' figure alone.
                if ((!FreeOnly || mSubmitRecords == null) && DirStatus == CDirectoryStatus.T_DIRECTORY_STATUS.SUCCEEDED)
                {
                    NumSucceeded++;
                }

                // Timed-out visits count as failures.
                if (DirStatus == CDirectoryStatus.T_DIRECTORY_STATUS.FAILED ||
                    DirStatus == CDirectoryStatus.T_DIRECTORY_STATUS.TIMED_OUT)
                {
                    NumFailed++;
                }
            }
        }

        // ---------------------------------------------------------------
        // AddDirectoryStatus
        // ---------------------------------------------------------------
        public void AddDirectoryStatus(CDirectoryStatus Status)
        {
            // Null is ignored, and duplicates are not checked, so the same entry or URL can be
            // added twice.
            if (Status != null)
            {
                // Both links point the entry back at this collection; ResetToNotVisited clears the
                // first one to keep a change from being reported.
                Status.Owner = this;
                Status.Statuses = this;
                // Any exception from the add is swallowed, which leaves the entry linked but not
                // listed.
                try
                {
                    mStatuses.Add(Status);
                }
                catch (Exception)
                {
                }
            }
        }

        public List<CDirectoryStatus> Statuses { get { return (mStatuses); } set { mStatuses = value; } }

        // ---------------------------------------------------------------
        // InsertByPR
        // ---------------------------------------------------------------
        private void InsertByPR(List<CDirectoryStatus> List, CDirectoryStatus Status)
        {
            bool Inserted = false;
            // A URL containing one embedded text is preferred: on an equal PageRank it goes ahead
            // of the entries already there instead of after them.
            bool Preferred = Status.URL.ToLower().Contains(EmbeddedData.sm(425));

            // Keeps the list in descending PageRank order, compared as text, by inserting before
            // the first element with a smaller value. Example: with PRs ["6","4"], inserting "5"
            // gives ["6","5","4"], and a non-preferred "4" goes at the end.
            for (int i = 0; i < List.Count; i++)
            {
                int Comparison = List[i].PageRank.CompareTo(Status.PageRank);
                if (Comparison < 0 || (Comparison == 0 && Preferred))
                {
                    List.Insert(i, Status);
                    Inserted = true;
                    break;
                }
            }

            if (!Inserted)
            {
                List.Add(Status);
            }
        }

        // ---------------------------------------------------------------
        // StripURL
        // ---------------------------------------------------------------
        private static string StripURL(string URL)
        {
            // Removes one embedded text, cuts the URL at the first occurrence of a second one,
            // then removes a third; ReorderList uses the result as its duplicate key.
            string Result = URL.Replace(EmbeddedData.sm(378), "");
            int Index = Result.IndexOf(EmbeddedData.sm(450));
            if (Index != -1)
            {
                Result = Result.Substring(0, Index);
            }
            Result = Result.Replace(EmbeddedData.sm(453), "");
            return Result;
        }

        // ---------------------------------------------------------------
        // SortIntoNewestAtTop
        // ---------------------------------------------------------------
        public void SortIntoNewestAtTop()
        {
            List<CDirectoryStatus> Sorted = new List<CDirectoryStatus>();

            // Insertion sort: each entry goes before the first placed entry with an earlier date,
            // so entries with equal dates keep their original order. Example: A (old), B (new), C
            // (new) become B, C, A.
            for (int i = 0; i < mStatuses.Count; i++)
            {
                CDirectoryStatus Status = mStatuses[i];
                bool Inserted = false;

                for (int j = 0; j < Sorted.Count; j++)
                {
                    if (Status.Date.CompareTo(Sorted[j].Date) > 0)
                    {
                        Sorted.Insert(j, Status);
                        Inserted = true;
                        break;
                    }
                }

                if (!Inserted)
                {
                    Sorted.Add(Status);
                }
            }

            // Assigns a new list, so a list obtained earlier from Statuses keeps the old order.
            mStatuses = Sorted;
        }

        // ---------------------------------------------------------------
        // SortIntoOldestAtTop
        // ---------------------------------------------------------------
        public void SortIntoOldestAtTop()
        {
            List<CDirectoryStatus> Sorted = new List<CDirectoryStatus>();

            for (int i = 0; i < mStatuses.Count; i++)
            {
                CDirectoryStatus Status = mStatuses[i];
                bool Inserted = false;

                for (int j = 0; j < Sorted.Count; j++)
                {
                    // The same insertion sort with the comparison reversed; ties again keep their
                    // original order.
                    if (Status.Date.CompareTo(Sorted[j].Date) < 0)
                    {
                        Sorted.Insert(j, Status);
                        Inserted = true;
                        break;
                    }
                }

                if (!Inserted)
                {
                    Sorted.Add(Status);
                }
            }

            mStatuses = Sorted;
        }

        // ---------------------------------------------------------------
        // ReorderList
        // ---------------------------------------------------------------
        public void ReorderList(bool FreeOnly, bool DiscardDeleted, bool InOrder)
        {
            List<CDirectoryStatus> TopStatuses = new List<CDirectoryStatus>();
            List<CDirectoryStatus> PaidStatuses = new List<CDirectoryStatus>();
            // Keyed by the stripped, lowercased URL; the first entry kept for a key wins and later
            // ones are dropped.
            Dictionary<string, CDirectoryStatus> Seen = new Dictionary<string, CDirectoryStatus>();

            for (int i = 0; i < mStatuses.Count; i++)
            {
                CDirectoryStatus Status = mStatuses[i];
                string Key = StripURL(Status.URL).ToLower();

                if (!Seen.ContainsKey(Key))
                {
                    // A deleted entry that is being discarded is not recorded in Seen, so a later
                    // non-deleted duplicate of the same URL can still be kept.
                    if (Status.Status != CDirectoryStatus.T_DIRECTORY_STATUS.DELETED || !DiscardDeleted)
                    {
                        Seen.Add(Key, Status);
                        // InOrder splits entries into a free group and a paid-or-unknown group,
                        // each ordered by PageRank through InsertByPR. Otherwise every kept entry
                        // stays in list order in TopStatuses, so FreeOnly removes nothing.
                        if (InOrder)
                        {
                            CDirectoryStatus.T_PAID Paid = Status.Paid;
                            if (Paid == CDirectoryStatus.T_PAID.Paid || Paid == CDirectoryStatus.T_PAID.Unknown)
                            {
                                InsertByPR(PaidStatuses, Status);
                            }
                            else
                            {
                                InsertByPR(TopStatuses, Status);
                            }
                        }
                        else
                        {
                            TopStatuses.Add(Status);
                        }
                    }
                }
            }

            // The list is refilled in place, so references to it stay valid; with FreeOnly the
            // paid group is left out entirely.
            mStatuses.Clear();
            mStatuses.AddRange(TopStatuses);
            if (!FreeOnly)
            {
                mStatuses.AddRange(PaidStatuses);
            }
        }

        // ---------------------------------------------------------------
        // StatusForURL
        // ---------------------------------------------------------------
        public CDirectoryStatus StatusForURL(string URL)
        {
            // Matches the URL exactly but ignoring case, and returns the first hit, deleted
            // entries included; returns null when nothing matches.
            string LowerURL = URL.ToLower();

            foreach (CDirectoryStatus Status in mStatuses)
            {
                if (Status.URL.ToLower().Equals(LowerURL))
                {
                    return (Status);
                }
            }

            return (null);
        }

        // ---------------------------------------------------------------
        // DeleteURL
        // ---------------------------------------------------------------
        public void DeleteURL(string URL)
        {
            // Marks the entry rather than removing it, so it stays in the list and AddToData still
            // writes it; an unknown URL does nothing.
            CDirectoryStatus Status = StatusForURL(URL);
            if (Status != null)
            {
                Status.SetStatus(CDirectoryStatus.T_DIRECTORY_STATUS.DELETED);
            }
        }

        // ---------------------------------------------------------------
        // NormalisedURL
        // ---------------------------------------------------------------
        private string NormalisedURL(CDirectoryStatus Status)
        {
            // Like StripURL, but it lowercases first and only removes the two texts, without
            // cutting the URL short.
            string URL = Status.URL.ToLower();
            URL = URL.Replace(EmbeddedData.sm(378), "");
            URL = URL.Replace(EmbeddedData.sm(453), "");
            return URL;
        }

        // ---------------------------------------------------------------
        // TidyUpDirectories
        // ---------------------------------------------------------------
        public List<CDirectoryStatus> TidyUpDirectories()
        {
            List<CDirectoryStatus> Removed = new List<CDirectoryStatus>();

            // Compares every pair once, keeping the earlier entry and marking each later match
            // DELETED; entries stay in the list. Only pairs whose raw URLs have equal length are
            // compared, so URLs that normalise alike but differ in raw length are left alone.
            for (int i = 0; i < mStatuses.Count; i++)
            {
                CDirectoryStatus Status = Statuses[i];
                string URL = NormalisedURL(Status);

                for (int j = i + 1; j < mStatuses.Count; j++)
                {
                    CDirectoryStatus Other = mStatuses[j];
                    if (Other.URL.Length == Status.URL.Length)
                    {
                        if (NormalisedURL(Other).Equals(URL))
                        {
                            Other.SetStatus(CDirectoryStatus.T_DIRECTORY_STATUS.DELETED);
                            // Removed lists every entry marked here; an entry that matches several
                            // earlier ones is added once per match.
                            Removed.Add(Other);
                        }
                    }
                }
            }

            return (Removed);
        }

        // ---------------------------------------------------------------
        // ClearLoadingStatuses
        // ---------------------------------------------------------------
        public void ClearLoadingStatuses()
        {
            foreach (CDirectoryStatus Status in mStatuses)
            {
                CDirectoryStatus.T_DIRECTORY_STATUS DirStatus = Status.Status;
                // Entries left LOADED or LOADING go back to NOT_VISITED, so DirectoryStats counts
                // them as not visited again.
                if (DirStatus == CDirectoryStatus.T_DIRECTORY_STATUS.LOADED ||
                    DirStatus == CDirectoryStatus.T_DIRECTORY_STATUS.LOADING)
                {
                    Status.SetStatus(CDirectoryStatus.T_DIRECTORY_STATUS.NOT_VISITED);
                }
            }
        }

        // ---------------------------------------------------------------
        // AddGoodToData
        // ---------------------------------------------------------------
        public void AddGoodToData(CSimpleXmlElement ParentElement)
        {
            if (ParentElement != null)
            {
                foreach (CDirectoryStatus Status in mStatuses)
                {
                    // Only entries that are both good and fast are written, each as its own child
                    // element.
                    if (Status.IsGood && Status.IsFast)
                    {
                        CSimpleXmlElement Element = ParentElement.AddChildElement(EmbeddedData.sm(462));
                        if (Element != null)
                        {
                            Status.AddToData(Element, false);
                        }
                    }
                }
            }
        }

        // ---------------------------------------------------------------
        // AddToData
        // ---------------------------------------------------------------
        public void AddToData(CSimpleXmlElement ParentElement, bool SaveSiteRelatedData)
        {
            if (ParentElement != null)
            {
                // Directories not tied to a site are written first
                foreach (CDirectoryStatus Status in mStatuses)
                {
                    if (!Status.IsSiteRelated)
                    {
                        CSimpleXmlElement Element = ParentElement.AddChildElement(EmbeddedData.sm(462));
                        if (Element != null)
                        {
                            Status.AddToData(Element, SaveSiteRelatedData);
                        }
                    }
                }

                // The second pass writes the site-related entries, so each entry appears once and
                // ReadFromData restores them in this grouped order.
                foreach (CDirectoryStatus Status in mStatuses)
                {
                    if (Status.IsSiteRelated)
                    {
                        CSimpleXmlElement Element = ParentElement.AddChildElement(EmbeddedData.sm(462));
                        if (Element != null)
                        {
                            Status.AddToData(Element, SaveSiteRelatedData);
                        }
                    }
                }
            }
        }

        // ---------------------------------------------------------------
        // FindDeletedStatus
        // ---------------------------------------------------------------
        private static CDirectoryStatus FindDeletedStatus(List<CDirectoryStatus> List, string URL)
        {
            // Returns the first entry whose URL matches, ignoring case, and whose state is
            // DELETED; returns null when there is none.
            string LowerURL = URL.ToLower();

            for (int i = 0; i < List.Count; i++)
            {
                if (List[i].URL.ToLower().Equals(LowerURL) &&
                    List[i].Status == CDirectoryStatus.T_DIRECTORY_STATUS.DELETED)
                {
                    return (List[i]);
                }
            }

            return (null);
        }

        // ---------------------------------------------------------------
        // ReadFromData
        // ---------------------------------------------------------------
        public void ReadFromData(CSimpleXmlElement ParentElement)
        {
            // The list is cleared even when ParentElement is null, so a null parent leaves it
            // empty.
            mStatuses.Clear();

            if (ParentElement != null)
            {
                List<CSimpleXmlElement> Elements = ParentElement.GetSimpleXmlElements(EmbeddedData.sm(462));
                if (Elements != null)
                {
                    foreach (CSimpleXmlElement Element in Elements)
                    {
                        // Entries are built directly, with this collection passed to the
                        // constructor, rather than through AddDirectoryStatus; the element then
                        // fills them in.
                        CDirectoryStatus Status = new CDirectoryStatus("", this, this);
                        Status.ReadFromData(Element);
                        // An exception from the add is swallowed, and that entry is skipped.
                        try
                        {
                            mStatuses.Add(Status);
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }

        // ---------------------------------------------------------------
        // StatusUpdated
        // ---------------------------------------------------------------
        public void StatusUpdated(CDirectoryStatus DirectoryStatus)
        {
            // Relays one entry's change to subscribers; with none attached, the notice is dropped.
            if (DirectoryStatusesUpdated != null)
            {
                DirectoryStatusesUpdated(this, DirectoryStatus);
            }
        }

        /// <summary>
        /// Handler signature: the collection, and the entry that changed.
        /// </summary>
        public delegate void DirectoryStatusesUpdatedHandler(CDirectoryStatuses Statuses, CDirectoryStatus Status);
    }
}
