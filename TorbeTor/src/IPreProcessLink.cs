/*
 * Lets an implementer rewrite a link in place or mark it to be discarded.
 */
namespace TorbeTor
{
  public  interface IPreProcessLink
    {
        void PreProcessLink(ref string Link, out bool Discard);
    }
}
