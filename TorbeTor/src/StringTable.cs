// SLLib.StringTable: stand-in for the product's embedded string table, which is not shipped and
// is not decoded here. ps(N) gives the entry's key, "ps" + N, so names built from it stay
// distinct, stable and valid as XML names.
namespace SLLib
{
    public static class StringTable
    {
        public static string ps(int Index)
        {
            return "ps" + Index.ToString();
        }
    }
}
