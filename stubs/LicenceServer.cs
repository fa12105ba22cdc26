// Stand-in for the licence server's client (CLogin, CounterLicense, CCheckForUpdates). The
// licence service cannot be had here, so this stand-in always refuses: every login ends in a
// failed LoginEvent, with no days left and no options.
using System;
using System.Threading;

namespace TorbeTor
{
    public sealed class CLogin
    {
        public enum T_STATUS
        {
            OK,
            FAIL,
            FAIL_INVALID_USER,
            FAIL_INVALID_PASSWORD,
            FAIL_TIMEOUT
        }

        public sealed class LoginEventArgs : EventArgs
        {
            public T_STATUS Status = T_STATUS.FAIL;
            public string FailReason = "";
            public string Message = "";
            public string Format = "";
            public string LatestVersion = "";
            public string RawData = "";
        }

        public delegate void LoginEventHandler(object sender, LoginEventArgs e);
        public event LoginEventHandler LoginEvent;

        private string m_LoginURL;

        public CLogin(string LoginURL)
        {
            m_LoginURL = LoginURL;
        }

        public bool Login(string UserName, string Password, string AppVersion, bool Wait)
        {
            return Refuse();
        }

        public bool Login120SecTimeout(string UserName, string Password, string AppVersion, string Data, bool Wait)
        {
            return Refuse();
        }

        /// <summary>Starts the login and answers it, later and on the caller's context, with a refusal.</summary>
        private bool Refuse()
        {
            SynchronizationContext Context = SynchronizationContext.Current ?? new SynchronizationContext();
            Context.Post(delegate
            {
                LoginEventArgs Args = new LoginEventArgs();
                Args.FailReason = "Login refused: no licence server is available (" + m_LoginURL + ").";
                LoginEventHandler Handler = LoginEvent;
                if (Handler != null)
                {
                    Handler(this, Args);
                }
            }, null);
            return true;
        }

        public static int HasOption(CLogin Login)
        {
            return 0;
        }

        public static string GetLogFileName()
        {
            return "";
        }
    }

    public sealed class CounterLicense
    {
        public static int DayLeft(CLogin Login)
        {
            return 0;
        }
    }

    public sealed class CCheckForUpdates
    {
        public enum T_STATUS
        {
            OK,
            FAIL
        }
    }
}
