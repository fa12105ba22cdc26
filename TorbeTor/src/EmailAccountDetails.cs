/*
 * Holds the settings for one POP mail account (server, port, SSL flag, user name and password) and
 * moves them to and from a settings XML element. AddToData writes each value as a child element
 * and ReadFromData reads them back with defaults, so the two must use the same element names. The
 * password crosses that boundary encrypted for the current Windows user and Base64 encoded.
 */
using System;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;
using SLLib;
using AssemblyMetadata;


namespace TorbeTor
{
    //////////////////////////////////////////////////////

    public sealed class EmailAccountDetails
    {
        string m_PopServer;
        int    m_Port;
        bool   m_UseSSL;
        string m_Username;
        string m_Password;

        /// <summary>
        /// Starts with empty strings rather than null so DetailsSpecified can call Equals on them,
        /// and with port 110, the standard POP3 port that is also the read default.
        /// </summary>
        public EmailAccountDetails()
        {
            PopServer   = ""  ;
            Port        = 110 ;
            UseSSL      = false;
            Username    = ""  ;
            Password    = ""  ;
        }

        public string PopServer
        {
            get{ return m_PopServer; }
            set{ m_PopServer = value; }
        }

        public int Port
        {
            get{ return m_Port; }
            set{ m_Port = value; }
        }

        public bool UseSSL
        {
            get{ return m_UseSSL; }
            set{ m_UseSSL = value; }
        }

        public string Username
        {
            get{ return m_Username; }
            set{ m_Username = value; }
        }

        public string Password
        {
            get{ return m_Password; }
            set{ m_Password = value; }
        }

        /// <summary>
        /// Shows the account as its user name wherever the object is turned into text.
        /// </summary>
        public override string ToString ()
        {
            return Username;
        }

        /// <summary>
        /// Overwrites all five settings from Data, which must not be null.
        /// </summary>
        public void CopyFrom (EmailAccountDetails Data)
        {
            this.PopServer  = Data.PopServer;
            this.Port       = Data.Port;
            this.UseSSL     = Data.UseSSL;
            this.Username   = Data.Username;
            this.Password   = Data.Password;
        }

        public bool DetailsSpecified
        {
            get
            {
                // True only when the server, user name and password are all non-empty and the port
                // is positive; a null string here throws rather than counting as empty.
                return !PopServer.Equals("") && 
                       Port > 0 && 
                       !Username.Equals("") &&
                       !Password.Equals("");
            }
        }

        //-----------------------------------------------
        // Add To Data
        //-----------------------------------------------
        public void AddToData 
        (
            CSimpleXmlElement  ParentElement
        )
        {
            // A null parent writes nothing.
            if (ParentElement != null)
            { 
                CSimpleXmlElement XMLPopServer
                    = ParentElement.AddChildElement (StringTable.ps(13914), this.PopServer);
                CSimpleXmlElement XMLPort
                    = ParentElement.AddChildElement (StringTable.ps(13933), this.Port.ToString());
                CSimpleXmlElement XMLUseSSL
                    = ParentElement.AddChildElement (StringTable.ps(13942), this.UseSSL ? StringTable.ps(11622) : StringTable.ps(2318) );
                CSimpleXmlElement XMLUsername
                    = ParentElement.AddChildElement (StringTable.ps(13955), this.Username);
                // The password is stored encrypted for the current user, never as clear text.
                byte[] ProtectedPassword
                    = ProtectedData.Protect(Encoding.UTF8.GetBytes(this.Password), null, DataProtectionScope.CurrentUser);
                // Base64 turns the encrypted bytes into text that an XML element can hold, and
                // only the same Windows user can decrypt them later.
                CSimpleXmlElement XMLPassword
                    = ParentElement.AddChildElement (StringTable.ps(13972), Convert.ToBase64String(ProtectedPassword));
            }
        }

        //-----------------------------------------------
        // Read From Data
        //-----------------------------------------------
        public void ReadFromData 
        (
            CSimpleXmlElement  ParentElement
        )
        {
            if (ParentElement != null)
            {
                this.PopServer = ParentElement.GetElement(StringTable.ps(13914), "");
                // Missing elements fall back to the constructor's defaults, such as port 110, and
                // SSL is off unless the stored number is exactly 1.
                this.Port      = ParentElement.GetElementAsInt(StringTable.ps(13933), 110);
                this.UseSSL    = ParentElement.GetElementAsInt(StringTable.ps(13942),  0) == 1;
                this.Username  = ParentElement.GetElement(StringTable.ps(13955), "");
                string StoredPassword = ParentElement.GetElement(StringTable.ps(13972), "");
                // Decoding fails either on text that is not Base64 or on bytes this user's
                // protection key cannot decrypt, and both cases land in the catch below.
                try
                {
                    this.Password = Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(StoredPassword), null, DataProtectionScope.CurrentUser));
                }
                catch (Exception)
                {
                    // Settings saved before the password was encrypted hold it as clear text.
                    this.Password = StoredPassword;
                }
            }
        }

    }
}
