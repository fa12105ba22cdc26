/*
 * One directory's entry in a CDirectoryStatuses list: its URL, where it stands in the submission
 * run, what is known of it (paid or free, page rank, speed, chance) and the page whose field
 * mappings fill its form. SetStatus tells the owner of every change. AddToData and ReadFromData
 * write and read the stored members as child elements; the status and its message only when the
 * data is site related. Beside it: CDirectorySubmitRecord (one submission's outcome),
 * C_PELVIMEX_DIR_UTIL (fixed address and page texts) and T_URL_INFO (an address with its rank).
 */
using System;
using System.Globalization;
using TorbeTor;

namespace CalteLix
{
    public class CDirectoryStatus
    {
        public enum T_DIRECTORY_STATUS
        {
            NOT_VISITED,
            LOADING,
            LOADED,
            SUBMITTING,
            SUCCEEDED,
            FAILED,
            TIMED_OUT,
            SKIPPED,
            DELETED
        }

        public enum T_PAID
        {
            Free,
            Paid,
            Unknown
        }

        private T_DIRECTORY_STATUS m_Status = T_DIRECTORY_STATUS.NOT_VISITED;
        private string m_Message = "";

        public CDirectoryStatus(string URL, IDirectoryStatusUpdated Owner, CDirectoryStatuses Statuses)
        {
            this.URL = URL;
            this.Owner = Owner;
            this.Statuses = Statuses;
            Paid = T_PAID.Unknown;
            PageRank = "";
            Date = DateTime.Today;
            PageIndex = -1;
        }

        public string URL { get; set; }
        /// <summary>Told of every SetStatus while set; null detaches the entry.</summary>
        public IDirectoryStatusUpdated Owner { get; set; }
        public CDirectoryStatuses Statuses { get; set; }
        public T_PAID Paid { get; set; }
        public string PageRank { get; set; }
        public bool IsStandard { get; set; }
        public bool IsFast { get; set; }
        public bool IsGood { get; set; }
        public bool IsSiteRelated { get; set; }
        public DateTime Date { get; set; }
        /// <summary>The index of PageFields among the pages it is saved with.</summary>
        public int PageIndex { get; set; }
        public CPageWithFields PageFields { get; set; }

        public T_DIRECTORY_STATUS Status { get { return m_Status; } }
        public string Message { get { return m_Message; } }

        public void SetStatus(T_DIRECTORY_STATUS Status)
        {
            m_Status = Status;
            if (Owner != null)
            {
                Owner.StatusUpdated(this);
            }
        }

        public void SetMessage(string Message)
        {
            m_Message = Message;
        }

        public void AddToData(CSimpleXmlElement Element, bool SaveSiteRelatedData)
        {
            Element.AddChildElement("URL", URL);
            Element.AddChildElement("Paid", Paid.ToString());
            Element.AddChildElement("PageRank", PageRank);
            Element.AddChildElement("Standard", IsStandard ? "Yes" : "No");
            Element.AddChildElement("Fast", IsFast ? "Yes" : "No");
            Element.AddChildElement("Good", IsGood ? "Yes" : "No");
            Element.AddChildElement("SiteRelated", IsSiteRelated ? "Yes" : "No");
            Element.AddChildElement("Date", Date.ToString(CultureInfo.InvariantCulture));
            Element.AddChildElement("PageIndex", PageIndex.ToString());
            if (SaveSiteRelatedData)
            {
                Element.AddChildElement("Status", m_Status.ToString());
                Element.AddChildElement("Message", m_Message);
            }
        }

        /// <summary>A missing or unreadable value keeps the member's present value.</summary>
        public void ReadFromData(CSimpleXmlElement Element)
        {
            URL = Element.GetElement("URL", URL);
            T_PAID PaidRead;
            if (Enum.TryParse(Element.GetElement("Paid", ""), out PaidRead))
            {
                Paid = PaidRead;
            }
            PageRank = Element.GetElement("PageRank", PageRank);
            IsStandard = Element.GetElement("Standard", IsStandard ? "Yes" : "No") == "Yes";
            IsFast = Element.GetElement("Fast", IsFast ? "Yes" : "No") == "Yes";
            IsGood = Element.GetElement("Good", IsGood ? "Yes" : "No") == "Yes";
            IsSiteRelated = Element.GetElement("SiteRelated", IsSiteRelated ? "Yes" : "No") == "Yes";
            DateTime DateRead;
            if (DateTime.TryParse(Element.GetElement("Date", ""), CultureInfo.InvariantCulture, DateTimeStyles.None, out DateRead))
            {
                Date = DateRead;
            }
            PageIndex = Element.GetElementAsInt("PageIndex", PageIndex);
            T_DIRECTORY_STATUS StatusRead;
            if (Enum.TryParse(Element.GetElement("Status", ""), out StatusRead))
            {
                m_Status = StatusRead;
            }
            m_Message = Element.GetElement("Message", m_Message);
        }
    }

    /// <summary>One submission's outcome for a directory URL, kept in CDirectorySubmitRecords.</summary>
    public class CDirectorySubmitRecord
    {
        public CDirectorySubmitRecord()
        {
            URL = "";
            Status = CDirectoryStatus.T_DIRECTORY_STATUS.NOT_VISITED;
        }

        public string URL { get; set; }
        public CDirectoryStatus.T_DIRECTORY_STATUS Status { get; set; }

        public void AddToData(CSimpleXmlElement Element)
        {
            Element.AddChildElement("URL", URL);
            Element.AddChildElement("Status", Status.ToString());
        }

        public void ReadFromData(CSimpleXmlElement Element)
        {
            URL = Element.GetElement("URL", "");
            CDirectoryStatus.T_DIRECTORY_STATUS StatusRead;
            Status = Enum.TryParse(Element.GetElement("Status", ""), out StatusRead) ? StatusRead : CDirectoryStatus.T_DIRECTORY_STATUS.NOT_VISITED;
        }
    }

    /// <summary>Fixed texts the directory code looks for in addresses and pages.</summary>
    public static class C_PELVIMEX_DIR_UTIL
    {
        /// <summary>What a browser's InnerText holds for &amp;nbsp;.</summary>
        public const string NB_SPACE = "\u00A0";
        /// <summary>The fragment mark: an address is cut at it (see UniqueDirectories).</summary>
        public const string URL_FRAGMENT_MARK = "#";
        public const string WWW_PREFIX = "www.";
    }
}

namespace DatabaseDirectoryStatuses
{
    /// <summary>A directory address with its page rank.</summary>
    public struct T_URL_INFO
    {
        public string URL;
        public int PR;
    }
}
