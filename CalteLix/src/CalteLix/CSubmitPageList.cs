/*
 * Coordinates a fixed set of submission panes, handing each free pane the next unvisited directory
 * and turning pane states into directory statuses. Each pane is tagged with a sequential index,
 * and its events are funnelled into this list. Field-data requests go to the list's own
 * GetFieldData handler, and load progress is forwarded only as a rising maximum. State changes
 * update the shared directory statuses under a lock before being passed on. SetDirectoryList must
 * be called before loading or AnyPagesLeft, since both walk the directory list it supplies.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;

namespace CalteLix
{
    public class CSubmitPageList
    {
        ArrayList TheFormControls = new ArrayList();
        public delegate CFieldData GetFieldDataHandler();
        public delegate void PageLoadProgressHandler(float Percent);
        public event GetFieldDataHandler GetFieldData;
        public event PageLoadProgressHandler PageLoadProgress;
        int Counter = 0;
        int ProcessorCount = 1;
        CDirectoryStatuses Directories;
        CConfig Config;
        float ProgressPercent = 0.0f;
        public CSubmitPageList(List<SubmitPageControl> SubmitPageControls)
        {
            ProcessorCount = SubmitPageControls.Count;
            foreach (SubmitPageControl SPC in SubmitPageControls)
            {
                AddSubmitPageControl(SPC);
            }
        }
        private void AddSubmitPageControl(SubmitPageControl SPC)
        {
            // Tag holds the pane's position: 0 for the first pane, 1 for the next, and so on.
            SPC.Tag = Counter;
            Counter++;
            SPC.StateChanged += new SubmitPageControl.StateChangedHandler(AllSubmitPageControl_StateChanged);
            SPC.GetFieldData += new SubmitPageControl.GetFieldDataHandler(TheSubmitPageControl_GetFieldData);
            SPC.PageLoadProgress += new SubmitPageControl.PageLoadProgressHandler(TheSubmitPageControl_PageLoadProgress);
            TheFormControls.Add(SPC);
        }
        public void ClearPageLoadProgress()
        {
            ProgressPercent = 0.0f;
        }
        /// <summary>
        /// Forwards only values above the highest seen since the last ClearPageLoadProgress.
        /// Reports of 0.3, 0.2 and 0.5 forward 0.3 and 0.5, so the shown progress never moves
        /// backwards.
        /// </summary>
        void TheSubmitPageControl_PageLoadProgress(float Percent)
        {
            if (Percent > ProgressPercent)
            {
                ProgressPercent = Percent;
                if (PageLoadProgress != null)
                {
                    PageLoadProgress(ProgressPercent);
                }
            }
        }
        /// <summary>
        /// Returns null when nobody has subscribed to the list's own GetFieldData event.
        /// </summary>
        private CFieldData TheSubmitPageControl_GetFieldData()
        {
            if (GetFieldData != null)
            {
                return GetFieldData();
            }
            return null;
        }
        public struct T_CONTROL_STATUS
        {
            public string URL;
            public SubmitPageControl.T_STATE State;
            public SubmitPageControl Control;
        }
        public delegate void StateChangedHandler(SubmitPageControl PageControl);
        public event StateChangedHandler StateChanged;
        void AllSubmitPageControl_StateChanged(SubmitPageControl PageControl)
        {
            // The lock keeps status updates from overlapping. StateChanged is raised after the
            // lock is released, so its handlers never run while holding it.
            lock (this)
            {
                CDirectoryStatus TheStatus = PageControl.DirectoryStatus;
                if (TheStatus != null)
                {
                    // Load and submit time-outs both map to TIMED_OUT. States not listed here,
                    // such as LOADED, leave the directory status untouched.
                    if (PageControl.State == SubmitPageControl.T_STATE.LOAD_TIMED_OUT || PageControl.State == SubmitPageControl.T_STATE.SUBMIT_TIMED_OUT)
                    {
                        TheStatus.SetStatus(CDirectoryStatus.T_DIRECTORY_STATUS.TIMED_OUT);
                    }
                    else if (PageControl.State == SubmitPageControl.T_STATE.SUBMIT_FAILED)
                    {
                        // The message is set first, so it is already in place when FAILED is
                        // recorded.
                        TheStatus.SetMessage(PageControl.ExponentMessage);
                        TheStatus.SetStatus(CDirectoryStatus.T_DIRECTORY_STATUS.FAILED);
                    }
                    else if (PageControl.State == SubmitPageControl.T_STATE.LOAD_INVALID_PAGE)
                    {
                        TheStatus.SetMessage("Page no Longer Exists");
                        TheStatus.SetStatus(CDirectoryStatus.T_DIRECTORY_STATUS.DELETED);
                    }
                    else if (PageControl.State == SubmitPageControl.T_STATE.SUBMIT_SUCCEEDED)
                    {
                        TheStatus.SetStatus(CDirectoryStatus.T_DIRECTORY_STATUS.SUCCEEDED);
                    }
                    else if (PageControl.State == SubmitPageControl.T_STATE.SUBMITTING)
                    {
                        TheStatus.SetStatus(CDirectoryStatus.T_DIRECTORY_STATUS.SUBMITTING);
                    }
                }
            }
            if (StateChanged != null)
            {
                StateChanged(PageControl);
            }
        }
        /// <summary>
        /// Only busy panes are checked, so a free pane never blocks a URL. The stored URL is
        /// lowercased but the argument is not, so callers pass it lowercased.
        /// </summary>
        private bool ControlInUse(string URL)
        {
            foreach (object Obj in TheFormControls)
            {
                SubmitPageControl SPC = (SubmitPageControl)Obj;
                if (SPC.Free())
                {
                    continue;
                }
                if (SPC.DirectoryStatus != null)
                {
                    if (SPC.DirectoryStatus.URL.ToLower().Equals(URL))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// First free pane in tag order, or null when every pane is busy.
        /// </summary>
        public SubmitPageControl FreePage
        {
            get
            {
                foreach (SubmitPageControl SPC in TheFormControls)
                {
                    if (SPC.Free())
                    {
                        return SPC;
                    }
                }
                return null;
            }
        }
        string LastDirectoryURL = @"";
        /// <summary>
        /// Keeps pairing free panes with the first NOT_VISITED directory that no busy pane is
        /// handling. Null entries are skipped. Stops when no pane is free or no such directory
        /// remains.
        /// </summary>
        private void LoadNextClientDirectory()
        {
            while (true)
            {
                SubmitPageControl SPC = FreePage;
                if (SPC == null)
                {
                    break;
                }
                bool FoundAvailableDirectory = false;
                foreach (CDirectoryStatus Directory in Directories.Statuses)
                {
                    if ((Directory != null) &&
                        (Directory.Status == CDirectoryStatus.T_DIRECTORY_STATUS.NOT_VISITED))
                    {
                        if (!ControlInUse(Directory.URL.ToLower()))
                        {
                            LastDirectoryURL = Directory.URL;
                            SPC.StartSubmit(Directory, Config);
                            FoundAvailableDirectory = true;
                            break;
                        }
                    }
                }
                if (FoundAvailableDirectory == false)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// True while any directory is NOT_VISITED, LOADED or LOADING. Other statuses and null
        /// entries are skipped, and an empty list gives false.
        /// </summary>
        public bool AnyPagesLeft()
        {
            foreach (CDirectoryStatus Directory in Directories.Statuses)
            {
                if (Directory != null)
                {
                    if (Directory.Status != CDirectoryStatus.T_DIRECTORY_STATUS.NOT_VISITED)
                    {
                        if (Directory.Status != CDirectoryStatus.T_DIRECTORY_STATUS.LOADED)
                        {
                            if (Directory.Status != CDirectoryStatus.T_DIRECTORY_STATUS.LOADING)
                            {
                                continue;
                            }
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// First pane in the LOADED state, or null.
        /// </summary>
        public SubmitPageControl LoadedControl
        {
            get
            {
                foreach (SubmitPageControl SPC in TheFormControls)
                {
                    if (SPC.State == SubmitPageControl.T_STATE.LOADED)
                    {
                        return SPC;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Starts work on every free pane first, then returns a pane whose page is ready, which may
        /// be null.
        /// </summary>
        public SubmitPageControl NextLoadingControl()
        {
            LoadNextClientDirectory();
            return LoadedControl;
        }
        public void LoadNextDirectory()
        {
            LoadNextClientDirectory();
        }
        /// <summary>
        /// Config is handed to each pane's StartSubmit when a directory is assigned.
        /// </summary>
        public void SetDirectoryList(CDirectoryStatuses Statuses, CConfig Config)
        {
            Directories = Statuses;
            this.Config = Config;
        }
        /// <summary>
        /// Asks every pane, busy or free, to stop navigating.
        /// </summary>
        public void Stop()
        {
            foreach (SubmitPageControl SPC in TheFormControls)
            {
                SPC.StopNavigate();
            }
        }
    }
}
