/*
 * Holds the settings for a text-rewriting service as enum, string and int properties, with
 * defaults set in the constructor. Save writes each setting into an XmlConfig under a fixed key,
 * writing enums as their integer values, and then saves that config. LoadFrom reads the same keys
 * back and turns each string into a value again. Every enum, count or address that LoadFrom does
 * not recognise gets the constructor's default. OKToUse reports whether both credentials have been
 * filled in.
 */
using System;
using System.Windows.Forms;
using TorbeTor;

namespace CalteLix
{
    public class SpinnerChiefData
    {
        /// <summary>
        /// Save stores each enum as its integer value and LoadFrom matches those numbers as
        /// strings, so reordering members or changing their values would change how saved settings
        /// load.
        /// </summary>
        public enum T_SPIN { BRACKETED, CLEAN_COPY };
        public enum T_AUTO_SPIN { ONLY_IN_BRACKETS, ALL };
        public enum T_SPIN_FREQUENCY { EVERY_WORD, EVERY_OTHER_WORD, EVERY_THIRD_WORD, EVERY_FOURTH_WORD };
        public enum T_ORIGINAL { DELETE_ORIGINAL_WORD, KEEP_ORIGINAL_WORD }
        public enum T_PROTECT_HTML { PROTECT, DO_NOT_PROTECT }
        public enum T_SPIN_HTML { DO_SPIN, DO_NOT_SPIN }
        /// <summary>
        /// The explicit numbers matter because LoadFrom's switch maps 1, 2, 3 and 9 back to
        /// members: a stored 9 loads as FAVOURITE, while 4 to 8 or any other integer loads as BEST.
        /// </summary>
        public enum T_WORD_QUALITY { BEST = 0, BETTER = 1, GOOD = 2, ALL = 3, FAVOURITE = 9 }

        private T_SPIN spintype;
        private T_AUTO_SPIN autospin;
        private string ipandport;
        private string username;
        private string password;
        private T_SPIN_FREQUENCY spinfrequency;
        private T_ORIGINAL original;
        private int wordscount;
        private T_PROTECT_HTML protecthtml;
        private T_SPIN_HTML spinhtml;
        private T_WORD_QUALITY wordquality;
        private string thesaurus;

        /// <summary>
        /// These are the same values LoadFrom falls back on for empty or unrecognised entries, so a
        /// new object and one loaded from empty entries agree.
        /// </summary>
        public SpinnerChiefData()
        {
            //default values
            SpinType = T_SPIN.BRACKETED;
            AutoSpin = T_AUTO_SPIN.ALL;
            IPAndPort = "127.0.0.1:1775";
            UserName = "";
            Password = "";
            SpinFrequency = T_SPIN_FREQUENCY.EVERY_FOURTH_WORD;
            Original = T_ORIGINAL.DELETE_ORIGINAL_WORD;
            WordsCount = 5;
            ProtectHtml = T_PROTECT_HTML.PROTECT;
            SpinHtml = T_SPIN_HTML.DO_SPIN;
            WordQuality = T_WORD_QUALITY.BEST;
            Thesaurus = "127.0.0.1:1843";
        }


        public T_SPIN SpinType
        {
            get { return spintype; }
            set { spintype = value; }
        }

        public T_AUTO_SPIN AutoSpin
        {
            get { return autospin; }
            set { autospin = value; }
        }

        public string IPAndPort
        {
            get { return ipandport; }
            set { ipandport = value; }
        }

        public string UserName
        {
            get { return username; }
            set { username = value; }
        }

        public string Password
        {
            get { return password; }
            set { password = value; }
        }

        public T_SPIN_FREQUENCY SpinFrequency
        {
            get { return spinfrequency; }
            set { spinfrequency = value; }
        }

        public T_ORIGINAL Original
        {
            get { return original; }
            set { original = value; }
        }

        public int WordsCount
        {
            get { return wordscount; }
            set { wordscount = value; }
        }

        public T_PROTECT_HTML ProtectHtml
        {
            get { return protecthtml; }
            set { protecthtml = value; }
        }

        public T_SPIN_HTML SpinHtml
        {
            get { return spinhtml; }
            set { spinhtml = value; }
        }

        public T_WORD_QUALITY WordQuality
        {
            get { return wordquality; }
            set { wordquality = value; }
        }

        public string Thesaurus
        {
            get { return thesaurus; }
            set { thesaurus = value; }
        }

        /// <summary>
        /// True only when both UserName and Password are non-empty, so it is false with the
        /// constructor defaults.
        /// </summary>
        public bool OKToUse
        {
            get
            {
                if (UserName != "")
                {
                    return Password != "";
                }
                else
                {
                    return false;
                }
            }
        }
        public void Save(XmlConfig Config)
        {
            // Config.AutoSave is cleared for the writes and the caller's value is put back after
            // Config.Save, so saving leaves that flag as it found it.
            bool oldAutoSave = Config.AutoSave;

            Config.AutoSave = false;
            Config["SpinType"] = ((int)SpinType).ToString();
            Config["AutoSpin"] = ((int)AutoSpin).ToString();
            Config["IPAndPort"] = IPAndPort;
            Config["UserName"] = UserName;
            Config["Password"] = Password;
            Config["SpinFrequency"] = ((int)SpinFrequency).ToString();
            Config["Original"] = ((int)Original).ToString();
            Config["WordsCount"] = WordsCount.ToString();
            Config["ProtectHtml"] = ((int)ProtectHtml).ToString();
            Config["SpinHtml"] = ((int)SpinHtml).ToString();
            Config["WordQuality"] = ((int)WordQuality).ToString();
            Config["Thesaurus"] = Thesaurus;
            Config.Save();

            Config.AutoSave = oldAutoSave;
        }

        /// <summary>
        /// Every property is assigned, so values set before the call are always replaced; a string
        /// that matches none of the tested values gives the constructor's default.
        /// </summary>
        public void LoadFrom(XmlConfig Config)
        {
            // Only "1" gives CLEAN_COPY; "0", an empty string or anything else gives BRACKETED,
            // which matches the integer Save wrote.
            if (Config.ReadString("SpinType").Equals("1"))
            {
                SpinType = T_SPIN.CLEAN_COPY;
            }
            else
            {
                SpinType = T_SPIN.BRACKETED;
            }

            // The test is inverted here: only "0" gives ONLY_IN_BRACKETS, so an empty or unknown
            // value yields ALL.
            if (Config.ReadString("AutoSpin").Equals("0"))
            {
                AutoSpin = T_AUTO_SPIN.ONLY_IN_BRACKETS;
            }
            else
            {
                AutoSpin = T_AUTO_SPIN.ALL;
            }

            IPAndPort = Config.ReadString("IPAndPort");
            // An empty stored address falls back to the default, while a non-empty value is taken
            // as it stands, with no format check.
            if (IPAndPort == "")
            {
                IPAndPort = "127.0.0.1:1775";
            }
            
            UserName = Config.ReadString("UserName");
            // UserName and Password get no fallback, so if either reads back empty, OKToUse
            // becomes false.
            Password = Config.ReadString("Password");

            string freq = Config.ReadString("SpinFrequency");
            // The strings "0" to "2" map to the first three frequencies; "3" and any other text
            // give EVERY_FOURTH_WORD.
            if (freq.Equals("0"))
            {
                SpinFrequency = T_SPIN_FREQUENCY.EVERY_WORD;
            }
            else if (freq.Equals("1"))
            {
                SpinFrequency = T_SPIN_FREQUENCY.EVERY_OTHER_WORD;
            }
            else if (freq.Equals("2"))
            {
                SpinFrequency = T_SPIN_FREQUENCY.EVERY_THIRD_WORD;
            }
            else
            {
                SpinFrequency = T_SPIN_FREQUENCY.EVERY_FOURTH_WORD;
            }

            if (Config.ReadString("Original").Equals("1"))
            {
                Original = T_ORIGINAL.KEEP_ORIGINAL_WORD;
            }
            else
            {
                Original = T_ORIGINAL.DELETE_ORIGINAL_WORD;
            }

            freq = Config.ReadString("WordsCount");
            int wcval;
            // Any text that int.TryParse accepts is kept, including zero or negative numbers; text
            // that does not parse, such as "" or "five", gives 5.
            if (int.TryParse(freq, out wcval))
            {
                WordsCount = wcval;
            }
            else
            {
                WordsCount = 5;
            }

            if (Config.ReadString("ProtectHtml").Equals("1"))
            {
                ProtectHtml = T_PROTECT_HTML.DO_NOT_PROTECT;
            }
            else
            {
                ProtectHtml = T_PROTECT_HTML.PROTECT;
            }

            if (Config.ReadString("SpinHtml").Equals("1"))
            {
                SpinHtml = T_SPIN_HTML.DO_NOT_SPIN;
            }
            else
            {
                SpinHtml = T_SPIN_HTML.DO_SPIN;
            }

            freq = Config.ReadString("WordQuality");
            int wqval;
            // The value is parsed before the switch, so "09" becomes 9 and loads as FAVOURITE,
            // while "abc" never reaches the switch and gives BEST.
            if (int.TryParse(freq, out wqval))
            {
                switch (wqval)
                {
                    case 1:
                        WordQuality = T_WORD_QUALITY.BETTER;
                        break;
                    case 2:
                        WordQuality = T_WORD_QUALITY.GOOD;
                        break;
                    case 3:
                        WordQuality = T_WORD_QUALITY.ALL;
                        break;
                    case 9:
                        WordQuality = T_WORD_QUALITY.FAVOURITE;
                        break;
                    default:
                        WordQuality = T_WORD_QUALITY.BEST;
                        break;
                }
            }
            else
            {
                WordQuality = T_WORD_QUALITY.BEST;
            }

            // Uses the same empty-string fallback as IPAndPort, with its own default address.
            Thesaurus = Config.ReadString("Thesaurus");
            if (Thesaurus == "")
            {
                Thesaurus = "127.0.0.1:1843";
            }
        }
    }
}
