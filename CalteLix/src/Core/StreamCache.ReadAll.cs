/*
 * Reads a whole stream into a byte array.
 */
using System.IO;

namespace Core
{
    internal partial class StreamCache
    {
        /// <summary>All bytes of the stream from its current position; null for a null stream.</summary>
        internal static byte[] ReadAll(Stream Source)
        {
            if (Source == null)
            {
                return null;
            }
            using (MemoryStream Copy = new MemoryStream())
            {
                Source.CopyTo(Copy);
                return Copy.ToArray();
            }
        }
    }
}
