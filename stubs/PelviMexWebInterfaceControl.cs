// Stand-in for PelviMexWebInterfaceControl, the outside web control CUpdates uses: posts named
// values to a page in the background with a time-out and reports the reply text with T_STATUS.
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace PelviMexWebInterface
{
    public sealed class PelviMexWebInterfaceControl : Component
    {
        public enum T_STATUS
        {
            OK,
            TIME_OUT,
            FAILED
        }

        public delegate void WebPageDataHandler(T_STATUS Status, string WebData);
        public delegate void ProgressChangedHandler(int Percent);
        public event WebPageDataHandler WebDataEvent;
        public event ProgressChangedHandler ProgressChangedEvent;

        private HttpWebRequest m_Request;
        private bool m_Cancelled;

        public static PelviMexWebInterfaceControl CreatePelviMexWebInterfaceControl()
        {
            return new PelviMexWebInterfaceControl();
        }

        public static void Cancel(PelviMexWebInterfaceControl Control)
        {
            Control.m_Cancelled = true;
            HttpWebRequest Request = Control.m_Request;
            if (Request != null)
            {
                Request.Abort();
            }
        }

        /// <summary>
        /// Posts Names=Values (form-encoded) to URL on a background thread; WebDataEvent then
        /// comes from that thread. ShowBrowser is ignored: this stand-in has no window.
        /// </summary>
        public bool LoadUrl(string URL, string[] Names, string[] Values, int Timeout, bool ShowBrowser)
        {
            if (Names.Length != Values.Length)
            {
                return false;
            }
            try
            {
                m_Request = (HttpWebRequest)WebRequest.Create(URL);
            }
            catch (Exception)
            {
                return false;
            }
            StringBuilder Body = new StringBuilder();
            for (int Index = 0; Index < Names.Length; Index++)
            {
                Body.Append(Index == 0 ? "" : "&").Append(Uri.EscapeDataString(Names[Index])).Append('=').Append(Uri.EscapeDataString(Values[Index]));
            }
            m_Request.Method = "POST";
            m_Request.ContentType = "application/x-www-form-urlencoded";
            m_Request.Timeout = Timeout;
            m_Request.ReadWriteTimeout = Timeout;
            ThreadPool.QueueUserWorkItem(delegate { Post(Encoding.UTF8.GetBytes(Body.ToString())); });
            return true;
        }

        private void Post(byte[] Body)
        {
            T_STATUS Status = T_STATUS.OK;
            string Reply = "";
            try
            {
                using (Stream Out = m_Request.GetRequestStream())
                {
                    Out.Write(Body, 0, Body.Length);
                }
                Progress(50);
                using (WebResponse Response = m_Request.GetResponse())
                using (StreamReader Reader = new StreamReader(Response.GetResponseStream()))
                {
                    Reply = Reader.ReadToEnd();
                }
                Progress(100);
            }
            catch (WebException E)
            {
                Status = (E.Status == WebExceptionStatus.Timeout) ? T_STATUS.TIME_OUT : T_STATUS.FAILED;
            }
            catch (Exception)
            {
                Status = T_STATUS.FAILED;
            }
            WebPageDataHandler Handler = WebDataEvent;
            if (!m_Cancelled && Handler != null)
            {
                Handler(Status, Reply);
            }
        }

        private void Progress(int Percent)
        {
            ProgressChangedHandler Handler = ProgressChangedEvent;
            if (Handler != null)
            {
                Handler(Percent);
            }
        }
    }
}
