/*
 * Holds shared static state for a stream cache: two memory streams, a lock object, and a
 * lowest/highest pair started at the int extremes so that any first value replaces both.
 */
using System.IO;

namespace Core
{
    internal partial class StreamCache
    {
        private static MemoryStream mFirstStream;
        private static MemoryStream mSecondStream;
        private static object mLock;
        private static int mLowest;
        private static int mHighest;

        static StreamCache()
        {
            mLowest = int.MaxValue;
            mHighest = int.MinValue;
            mFirstStream = null;
            mSecondStream = null;
            mLock = new object();
        }

        public StreamCache()
        {
        }
    }
}
