using PelviMexWebInterface;

namespace TorbeTor
{
    #region CUpdates class
    /// <summary>
    /// This class provides update functionality to the application
    /// </summary>
    public sealed class CUpdates
    {
        /// <summary>
        /// This method provides a event for download status
        /// </summary>
        /// <param name="Percent">percent of data downloaded</param>
        public delegate void ProgressChangedHandler(int Percent);

        /// <summary>
        /// The different kind of updates supported
        /// </summary>
        public enum T_STATUS
        {
            OK,
            NO_UPDATES,
            FAIL_INVALID_WEB_RESPONSE,
            FAIL_TIMEOUT,
            FAIL

        }

        /// <summary>
        /// This method provides a fail events
        /// </summary>
        /// <param name="Status">error code</param>
        /// <param name="Data">additional information</param>
        public delegate void UpdatesHandler(T_STATUS Status, string Data);

        private string UpdateScriptPage = "";

        private PelviMexWebInterfaceControl m_PelviMexWebControl = null;

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="AtWebPage">At Web page name</param>
        public CUpdates(string AtWebPage)
        {
            UpdateScriptPage = AtWebPage;
        }

        /// <summary>
        /// This event notifies the download status
        /// </summary>
        public event ProgressChangedHandler ProgressChanged;

        /// <summary>
        /// This event notifies updates
        /// </summary>
        public event UpdatesHandler UpdatesEvent;

        /// <summary>
        /// This Function Starts Update Download Operation.
        /// It Uses web to download xml string. This method
        /// Blocks UI, you can cancel at any time pressing "Cancel"
        /// After some timeout occurs, it returns "time_out" fail error.
        /// Timeout in this method is fixed to 120 seconds
        /// </summary>
        /// <param name="Day">Day as a last date or 0</param>
        /// <param name="Month">Month as a last date or 0</param>
        /// <param name="Year">Year as a last date or 0</param>
        /// <param name="UserName">Registered User name on the web</param>
        /// <param name="Password">Password for registered user on the web</param>
        /// <returns>True if Operation has Successfully started</returns>
        public bool Updates120SecTimeout(int Day, int Month, int Year, string UserName, string Password)
        {
            return Updates(Day, Month, Year, UserName,Password, 120 * 1000);
        }

        /// <summary>
        /// This Function Starts Update Download Operation.
        /// It Uses web to download xml string. This method
        /// Blocks UI, you can cancel at any time pressing "Cancel"
        /// After some timeout occurs, it returns "time_out" fail error.
        /// </summary>
        /// <param name="Day">Day as a last date or 0</param>
        /// <param name="Month">Month as a last date or 0</param>
        /// <param name="Year">Year as a last date or 0</param>
        /// <param name="UserName">Registered User name on the web</param>
        /// <param name="Password">Password for registered user on the web</param>
        /// <param name="Timeout">Timeout in milli seconds</param>
        /// <returns>True if Operation has Successfully started</returns>
        public bool Updates(int Day, int Month, int Year, string UserName, string Password, int Timeout)
        {
            if (m_PelviMexWebControl == null)
            {
                m_PelviMexWebControl = PelviMexWebInterface.PelviMexWebInterfaceControl.CreatePelviMexWebInterfaceControl();
                m_PelviMexWebControl.WebDataEvent += new PelviMexWebInterfaceControl.WebPageDataHandler(WEBDownloadEvent);
                m_PelviMexWebControl.ProgressChangedEvent += new PelviMexWebInterfaceControl.ProgressChangedHandler(OnProgressChangedEvent);
                bool retvalue = m_PelviMexWebControl.LoadUrl(UpdateScriptPage,
                    new string[] { "SPControlCAD1", "SPControlCAD2", "SPControlCAD3", "SPControlCAD4", "SPControlCAD5" },
                    new string[] { Day.ToString(), Month.ToString(), Year.ToString(), UserName, Password }, Timeout, false);
                if (retvalue == false)
                {
                    m_PelviMexWebControl.WebDataEvent -= new PelviMexWebInterfaceControl.WebPageDataHandler(WEBDownloadEvent);
                    m_PelviMexWebControl.ProgressChangedEvent -= new PelviMexWebInterfaceControl.ProgressChangedHandler(OnProgressChangedEvent); 
                    m_PelviMexWebControl = null;
                }
                return retvalue;
            }
            return false;
        }

        /// <summary>
        /// This Function Starts Update Download Operation.
        /// It Uses web to download xml string. This method send
        /// extra data using post method.
        /// Blocks UI, you can cancel at any time pressing "Cancel"
        /// After some timeout occurs, it returns "time_out" fail error.
        /// Timeout in this method is fixed to 120 seconds
        /// </summary>
        /// <param name="Day">Day as a last date or 0</param>
        /// <param name="Month">Month as a last date or 0</param>
        /// <param name="Year">Year as a last date or 0</param>
        /// <param name="UserName">Registered User name on the web</param>
        /// <param name="Password">Password for registered user on the web</param>
        /// <returns>True if Operation has Successfully started</returns>
        public bool Updates120SecTimeout(int Day, int Month, int Year, string UserName, string Password, string Data)
        {
            return Updates(Day, Month, Year, UserName, Password, 120 * 1000, Data);
        }

        /// <summary>
        /// This Function Starts Update Download Operation.
        /// It Uses web to download xml string. This method send
        /// extra data using post method.
        /// Blocks UI, you can cancel at any time pressing "Cancel"
        /// After some timeout occurs, it returns "time_out" fail error.
        /// </summary>
        /// <param name="Day">Day as a last date or 0</param>
        /// <param name="Month">Month as a last date or 0</param>
        /// <param name="Year">Year as a last date or 0</param>
        /// <param name="UserName">Registered User name on the web</param>
        /// <param name="Password">Password for registered user on the web</param>
        /// <param name="Timeout">Timeout in milli seconds</param>
        /// <returns>True if Operation has Successfully started</returns>
        public bool Updates(int Day, int Month, int Year, string UserName, string Password, int Timeout, string Data)
        {
            if (m_PelviMexWebControl == null)
            {
                m_PelviMexWebControl = PelviMexWebInterface.PelviMexWebInterfaceControl.CreatePelviMexWebInterfaceControl();
                m_PelviMexWebControl.WebDataEvent += new PelviMexWebInterfaceControl.WebPageDataHandler(WEBDownloadEvent);
                m_PelviMexWebControl.ProgressChangedEvent += new PelviMexWebInterfaceControl.ProgressChangedHandler(OnProgressChangedEvent);
                bool retvalue = m_PelviMexWebControl.LoadUrl(UpdateScriptPage,
                    new string[] { "SPControlCAD1", "SPControlCAD2", "SPControlCAD3", "SPControlCAD4", "SPControlCAD5", "SPControlCAD6" },
                    new string[] { Day.ToString(), Month.ToString(), Year.ToString(), UserName, Password, Data}, Timeout, false);
                if (retvalue == false)
                {
                    m_PelviMexWebControl.WebDataEvent -= new PelviMexWebInterfaceControl.WebPageDataHandler(WEBDownloadEvent);
                    m_PelviMexWebControl.ProgressChangedEvent -= new PelviMexWebInterfaceControl.ProgressChangedHandler(OnProgressChangedEvent); 
                    m_PelviMexWebControl = null;
                }
                return retvalue;
            }
            return false;
        }

        private void OnProgressChangedEvent(int Percent)
        {
            if (ProgressChanged !=null)
            {
                ProgressChanged(Percent);
            }
        }

        /// <summary>
        /// Web Handler
        /// </summary>
        /// <param name="WebData">The string contanig Xml format</param>
        private void WEBDownloadEvent(PelviMexWebInterfaceControl.T_STATUS Status, string WebData)
        {
            m_PelviMexWebControl.WebDataEvent -= new PelviMexWebInterfaceControl.WebPageDataHandler(WEBDownloadEvent);
            m_PelviMexWebControl.ProgressChangedEvent -= new PelviMexWebInterfaceControl.ProgressChangedHandler(OnProgressChangedEvent);
            m_PelviMexWebControl.Dispose();
            m_PelviMexWebControl = null;
            if (UpdatesEvent != null)
            {
                if (Status == PelviMexWebInterfaceControl.T_STATUS.TIME_OUT)
                {
                    UpdatesEvent(T_STATUS.FAIL_TIMEOUT, "");
                    return;
                }

                if (Status == PelviMexWebInterfaceControl.T_STATUS.FAILED)
                {
                    UpdatesEvent(T_STATUS.FAIL_INVALID_WEB_RESPONSE, "");
                    return;
                }

                CSimpleXmlElement Xml = CSimpleXmlElement.LoadXml(WebData);
                if (Xml == null)
                {
                    UpdatesEvent(T_STATUS.FAIL_INVALID_WEB_RESPONSE, "");
                    return;
                }

                if (Xml.NumberOfElements("SPControlException") != 0)
                {
                    UpdatesEvent(T_STATUS.NO_UPDATES, "");
                    return;
                }

                if (Xml.NumberOfElements("SPControlCADResultFail") != 0 ||
                    Xml.NumberOfElements("SPControlCADResultFail1") != 0 ||
                    Xml.NumberOfElements("SPControlCADResultFail2") != 0)
                {
                    UpdatesEvent(T_STATUS.FAIL, "");
                    return;
                }

                UpdatesEvent(T_STATUS.OK, WebData);

            }

        }

        /// <summary>
        /// This Function Cancels Update Download Operation.
        /// </summary>
        public void Cancel()
        {
            if (m_PelviMexWebControl != null)
            {
                PelviMexWebInterfaceControl.Cancel(m_PelviMexWebControl);
                m_PelviMexWebControl.WebDataEvent -= new PelviMexWebInterfaceControl.WebPageDataHandler(WEBDownloadEvent);
                m_PelviMexWebControl.ProgressChangedEvent -= new PelviMexWebInterfaceControl.ProgressChangedHandler(OnProgressChangedEvent);
                m_PelviMexWebControl = null;
            }
            return;
        }

    }
    #endregion

}
