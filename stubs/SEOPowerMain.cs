// Stand-in for SEOPowerMain, the page-rank service FastDirectoryChecker asks: that public
// PageRank service is gone, so every domain answers -1 (no rank).
namespace CalteLix
{
    public static class SEOPowerMain
    {
        public static int GetPageRank(string DomainName)
        {
            return -1;
        }
    }
}
