/*
 * Stand-in for the embedded string table: the table is not shipped and is not decoded here.
 * sm(N) returns the entry's key, "sm" + N, so names built from it stay distinct, stable and valid
 * as XML names; text compared with it cannot match real text.
 */
namespace Core
{
    internal partial class EmbeddedData
    {
        internal static string sm(int Index)
        {
            return "sm" + Index.ToString();
        }
    }
}
