// XmlConfig: key/value settings kept in an XML file. Keys may be any text, so they are stored as
// attribute values: <Setting Key="...">value</Setting>.
using System.Collections.Generic;
using System.IO;

namespace TorbeTor
{
    public sealed class XmlConfig
    {
        private string m_FileName;
        private Dictionary<string, string> m_Values = new Dictionary<string, string>();
        private bool m_AutoSave = true;

        /// <summary>Reads FileName when it exists; otherwise starts empty.</summary>
        public XmlConfig(string FileName)
        {
            m_FileName = FileName;
            if (!File.Exists(FileName))
            {
                return;
            }
            CSimpleXmlElement Root = CSimpleXmlElement.OpenDocument(FileName);
            List<CSimpleXmlElement> Settings = (Root == null) ? null : Root.GetSimpleXmlElements("Setting");
            if (Settings != null)
            {
                foreach (CSimpleXmlElement Setting in Settings)
                {
                    m_Values[Setting.GetAttribute("Key")] = Setting.Value;
                }
            }
        }

        /// <summary>When true (the default) every assignment is saved to the file at once.</summary>
        public bool AutoSave
        {
            get { return m_AutoSave; }
            set { m_AutoSave = value; }
        }

        public string this[string Key]
        {
            get { return ReadString(Key); }
            set
            {
                m_Values[Key] = value;
                if (m_AutoSave)
                {
                    Save();
                }
            }
        }

        /// <summary>The value stored under Key, or "" when there is none.</summary>
        public string ReadString(string Key)
        {
            string Value;
            return m_Values.TryGetValue(Key, out Value) ? Value : "";
        }

        public bool Save()
        {
            CSimpleXmlElement Root = new CSimpleXmlElement("XmlConfig");
            foreach (KeyValuePair<string, string> Pair in m_Values)
            {
                Root.AddChildElement("Setting", Pair.Value).SetAttribute("Key", Pair.Key);
            }
            return Root.SaveTo(m_FileName, true);
        }
    }
}
