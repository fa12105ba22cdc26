/*
 * Holds the pages with field mappings together with the directory statuses, saves both under one
 * data element and reloads them, then links each directory status to its page by index. Pages must
 * be loaded before statuses are linked, because the index refers to their order in m_ThePages.
 */
using System.Collections.Generic;
using Core;

namespace CalteLix
{
	public class CPagesWithFields
	{
		private List<CPageWithFields> m_ThePages = new List<CPageWithFields>();
		private CDirectoryStatuses m_DirectoryStatuses = new CDirectoryStatuses();
		public List<CPageWithFields> ThePages
		{
			get
			{
				return this.m_ThePages;
			}
		}
		public CDirectoryStatuses DirectoryStatuses
		{
			get
			{
				return this.m_DirectoryStatuses;
			}
			set
			{
				this.m_DirectoryStatuses = value;
			}
		}
		public void AddToData(TorbeTor.CSimpleXmlElement Pages, bool SaveSiteRelatedData)
		{
			if (Pages != null)
			{
				foreach (CPageWithFields page in this.m_ThePages)
				{
					TorbeTor.CSimpleXmlElement newElement = Pages.AddChildElement(EmbeddedData.sm(1511));
					page.AddToData(newElement);
				}
				this.m_DirectoryStatuses.AddToData(Pages, SaveSiteRelatedData);
			}
		}
		public void ReadFromData(TorbeTor.CSimpleXmlElement Pages)
		{
			// Both collections are cleared first, so a null Pages leaves them empty instead of
			// keeping old data.
			this.m_ThePages.Clear();
			this.m_DirectoryStatuses.Statuses.Clear();
			if (Pages != null)
			{
				List<TorbeTor.CSimpleXmlElement> namedElements = Pages.GetSimpleXmlElements(EmbeddedData.sm(1511));
				if (namedElements != null)
				{
					foreach (TorbeTor.CSimpleXmlElement pageElement in namedElements)
					{
						CPageWithFields item = new CPageWithFields();
						item.ReadFromData(pageElement);
						this.m_ThePages.Add(item);
					}
				}
				this.m_DirectoryStatuses.ReadFromData(Pages);
				if (this.m_ThePages.Count != 0)
				{
					foreach (CDirectoryStatus status in this.m_DirectoryStatuses.Statuses)
					{
						int pageIndex = status.PageIndex;
						// An out-of-range index falls back to the first page: with 3 pages, an
						// index of -1 or 3 uses page 0. With no pages, no status is linked.
						if (pageIndex < 0 || pageIndex > this.m_ThePages.Count - 1)
						{
							status.PageFields = this.m_ThePages[0];
						}
						else
						{
							status.PageFields = this.m_ThePages[pageIndex];
						}
					}
				}
			}
		}
	}
}
